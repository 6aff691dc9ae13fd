/*
 * Pushes the public Color onto the sprite in LateUpdate whenever the two differ, in edit mode too,
 * so animating Color recolors the sprite. Awake seeds Color from the sprite, so nothing changes at
 * start.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(tk2dBaseSprite))]
public class tk2dColorAnimator : MonoBehaviour
{
    [SerializeField]
    tk2dBaseSprite _sprite;
    public Color Color;

    void Awake()
    {
        _sprite = GetComponent<tk2dBaseSprite>();
        Color = _sprite.color;
    }

    void LateUpdate()
    {
        if (Color == _sprite.color)
            return;

        _sprite.color = Color;
    }
}
