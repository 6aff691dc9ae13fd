using UnityEngine;

public class BGColorInverter : MonoBehaviour
{
    [SerializeField]
    tk2dBaseSprite _sprite;
    float grayscale = -1f;

    void Update ()
    {
        SwitchColor();
    }

    void SwitchColor()
    {
        // Recomputes only when grayscale changes. The field starts below any real grayscale, so
        // the first frame always sets the sprite.
        if (Game.Instance.WorldCamera.backgroundColor.grayscale != grayscale)
        {
            grayscale = Game.Instance.WorldCamera.backgroundColor.grayscale;

            // A near-white background gets a near-black sprite, and anything else gets white,
            // keeping the sprite visible.
            if (grayscale > 0.9f)
            {
                _sprite.color = new Color(0.05f, 0.05f, 0.05f, 1);
            }
            else
            {
                _sprite.color = Color.white;
            }
        }
    }
}
