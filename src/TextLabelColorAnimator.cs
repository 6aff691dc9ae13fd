/*
 * Copies the public Color onto a TextLabel whenever the two differ, in edit mode too, so animating
 * Color recolors the label. The label's Update is called after each change.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(TextLabel))]
public class TextLabelColorAnimator : MonoBehaviour
{
    [SerializeField]
    TextLabel _text;
    public Color Color;

    void Awake()
    {
        _text = GetComponent<TextLabel>();
        Color = _text.Color;
    }

    void LateUpdate()
    {
        if (Color == _text.Color)
            return;

        _text.Color = Color;
		_text.Update();
    }
}
