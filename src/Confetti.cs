/*
 * Plays a one-shot confetti burst from a singleton particle system. Explode rejects overlapping
 * runs and starts a coroutine that plays the system, then fires three sound-and-haptic beats while
 * shifting the emitter between them.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class Confetti : Singleton<Confetti>
{
    bool _started;
    ParticleSystem _system;
    [SerializeField]
    float _dispersionMultipler = 1;

    /// <summary>
    /// Returns without effect if a burst is running or no ParticleSystem is attached. The delay is
    /// in seconds before the first beat, and ended runs after the burst.
    /// </summary>
    public void Explode(float delay = 0, Action ended = null)
    {
        if (_started)
            return;

        _system = gameObject.GetComponent<ParticleSystem>();

        if (_system == null)
            return;

        _started = true;
        StartCoroutine(ExplodeInner(delay, ended));
    }

    IEnumerator ExplodeInner(float delay, Action ended)
    {
        yield return new WaitForSeconds(delay);

        _system.Play();
        PlayFireworksFx();
        yield return new WaitForSeconds(0.1f);
        // The three translations sum to zero on both axes (-150+300-150 and -90+20+70), so the
        // emitter ends where it started. _dispersionMultipler scales how far it moves.
        transform.Translate(-150 * _dispersionMultipler, -90 * _dispersionMultipler, 0);
        yield return new WaitForSeconds(0.5f);

        PlayFireworksFx();
        yield return new WaitForSeconds(0.1f);
        transform.Translate(300 * _dispersionMultipler, 20 * _dispersionMultipler, 0);
        yield return new WaitForSeconds(0.5f);

        PlayFireworksFx();
        yield return new WaitForSeconds(0.1f);
        transform.Translate(-150 * _dispersionMultipler, 70 * _dispersionMultipler, 0);
        yield return new WaitForSeconds(1);

        // _started is cleared before ended runs, so ended may start a new burst.
        _started = false;

        if (ended != null)
            ended();
    }

    void PlayFireworksFx()
    {
        SoundManager.Instance.PlaySfx("Audio/Sound/pixel_art_fireworks_03", false);
        Singleton<PixelArt.GameState>.Instance.DoTaptic();
    }
}
