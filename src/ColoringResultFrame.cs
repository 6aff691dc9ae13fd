/*
 * Fades a set of frame sprites in and out by tweening their alpha. Each sprite's authored color is
 * kept so that Show can return the sprite to it.
 */
using System.Collections.Generic;
using Tween;
using UnityEngine;

public class ColoringResultFrame : MonoBehaviour
{
    [SerializeField]
    tk2dBaseSprite[] _sprites;
    Dictionary<tk2dBaseSprite, Color> _colors;

    /// <summary>
    /// Runs once: it stores each sprite's inspector color and makes the sprite fully transparent.
    /// Later calls do nothing because _colors is already set, and a sprite listed twice in the
    /// array would make Add throw.
    /// </summary>
    void Init()
    {
        if (_colors == null)
        {
            _colors = new Dictionary<tk2dBaseSprite, Color>();

            foreach (var sprite in _sprites)
            {
                _colors.Add(sprite, sprite.color);
                var color = _colors[sprite];
                color.a = 0;
                sprite.color = color;
            }
        }
    }

    public void Show(float duration)
    {
        Init();

        foreach (var sprite in _sprites)
        {
            // Alpha is reset to zero before tweening, so Show always fades in from transparent to
            // the stored color, even if a fade was underway.
            var color = _colors[sprite];
            color.a = 0;
            sprite.color = color;
            sprite.RunTween(new ColorTo(_colors[sprite], duration, ColorChannels.RGBA));
        }
    }

    public void Hide(float duration)
    {
        Init();

        foreach (var sprite in _sprites)
        {
            var color = _colors[sprite];
            color.a = 0;
            sprite.RunTween(new ColorTo(color, duration, ColorChannels.RGBA));
        }
    }
}
