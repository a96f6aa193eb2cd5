using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the tap and back sounds while sound is enabled, each on a sound object of its own, so
/// they can all be stopped and destroyed.
/// </summary>
public class VSound : MonoBehaviour
{
    static VSound instance;
    static readonly List<AudioSource> sounds = new List<AudioSource>();

    public AudioClip tap;
    public AudioClip back;

    void Awake()
    {
        instance = this;
    }

    public static void Tap()
    {
        Play(instance.tap);
    }

    public static void BackTap()
    {
        Play(instance.back);
    }

    static void Play(AudioClip clip)
    {
        if (!Preferences.soundEnabled.Value) return;
        var source = new GameObject(clip.name).AddComponent<AudioSource>();
        source.PlayOneShot(clip);
        sounds.Add(source);
    }

    public static void StopAllSounds()
    {
        foreach (var source in sounds)
            source.Stop();
    }

    public static void DestroyAllSounds()
    {
        foreach (var source in sounds)
            Destroy(source.gameObject);
        sounds.Clear();
    }
}
