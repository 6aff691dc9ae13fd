// Stand-in for Hive's global helpers: singletons, the game object, sound, the white mask, text labels.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    // The live T, else a new game object with one.
    public static T Instance
    {
        get
        {
            foreach (var obj in UnityEngine.Object.All)
            {
                var instance = obj as T;
                if (instance)
                    return instance;
            }
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}

public class Singleton<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{ }

public class Game : SingletonMonoBehaviour<Game>
{
    public static List<AudioClip> DefaultButtonSfxs;

    public Camera WorldCamera;

    void Awake()
    {
        WorldCamera = gameObject.AddComponent<Camera>();
    }
}

public class SoundManager
{
    public static SoundManager Instance { get { return Engine.Shared(() => new SoundManager()); } }

    public bool MuteMusic { get; set; }
    public bool MuteSfx { get; set; }

    public AudioClip GetClip(string path)
    {
        return Resources.Load<AudioClip>(path);
    }

    public void PlaySfx(string path, bool loop)
    {
        if (MuteSfx)
            return;
        var clip = GetClip(path);
        if (clip == null)
            Debug.LogError("Sound: no clip " + path);
        else
            Debug.Log("Sound: " + clip.name + " plays");
    }
}

public class WhiteMask : MonoBehaviour
{
    // Fades the white mask in over duration seconds of engine time, then calls done.
    public void Show(float duration, Action done)
    {
        StartCoroutine(FadeIn(duration, done));
    }

    IEnumerator FadeIn(float duration, Action done)
    {
        Debug.Log("WhiteMask: fading in");
        yield return new WaitForSeconds(duration);
        Debug.Log("WhiteMask: shown");
        if (done != null)
            done();
    }
}

public class AppProfile
{
    public static AppProfile Instance { get { return Engine.Shared(() => new AppProfile()); } }

    public string ProductName { get { return Application.productName; } }
}

public static class Help
{
    public static Vector3 Translate(Vector3 v, float x = 0f, float y = 0f, float z = 0f)
    {
        return new Vector3(v.x + x, v.y + y, v.z + z);
    }

    public static float Clamp(float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    // Eases out: fast at first, slowing down towards b.
    public static float LerpOut(float a, float b, float t)
    {
        t = Mathf.Clamp(t, 0f, 1f);
        return a + (b - a) * (1f - (1f - t) * (1f - t));
    }
}

public class TextLabel : MonoBehaviour
{
    Color _drawnColor;

    public Color Color;

    // Redraws the label's text in its colour.
    public void Update()
    {
        if (_drawnColor == Color)
            return;
        _drawnColor = Color;
        Debug.Log("TextLabel: " + gameObject.name + " drawn in " + Color);
    }
}
