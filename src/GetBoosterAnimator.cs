/*
 * Animates a booster reward. The object detaches into the game's scene, flashes the screen, waits
 * one second and runs the caller's action. It then drops and shrinks toward the booster's icon,
 * ends the booster's animation and destroys itself.
 */
using Hive.RectGraphics;
using System;
using Tween;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GetBoosterAnimator : MonoBehaviour
{
    public TkSprite Icon;
    public TkSprite Flash;
    public ShineController ShineEffect;

    public void Play(PixelArt.Gameplay.Booster booster, Action action)
    {
        // The world position is captured before reparenting and moving scenes and then reapplied,
        // so the object does not jump. Both the start and end points use z of -50.
        var start = Help.Translate(transform.position, z: -50);
        transform.SetParent(null);
        SceneManager.MoveGameObjectToScene(gameObject, Game.Instance.gameObject.scene);
        transform.position = start;
        // The target point sits 80 units above the booster's icon.
        var end = Help.Translate(booster.ViewIcon.transform.position, y: 80, z: -50);

        transform.RunTween(new Sequence(
            new InvokeAction(ScreenFlash),
            new Delay(1),
            new InvokeAction(action),

            new EaseExponentialIn(
                new EaseSinIn(new Union(
                    new PositionDropTo(end, 1.2f, 0.7f),
                    new ScaleTo(0.5f, 1.2f)))),

            new InvokeAction(() =>
            {
                booster.EndAnimation();
                Icon.gameObject.SetActive(false);
                Destroy(gameObject);
            })));
    }

    void ScreenFlash()
    {
        Flash.RunTween(new Sequence(
            new EaseExponentialIn(new OpacityTo(0.8f, 0.2f)),
            new EaseExponentialOut(new OpacityTo(0, 0.6f))));
    }
}
