// Stand-in for the Unity engine (UnityEngine): sound, the microphone and screen capture. The
// speaker prints what it plays; the microphone hears the samples that the host hands it; there is
// no renderer, so captured pixels stay blank.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine;

public class AudioClip : Object
{
    internal float[] data;
    internal int frequency;
    public float length => data.Length / (float)frequency;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, data = new float[lengthSamples], frequency = frequency };

    public bool GetData(float[] target, int offsetSamples)
    {
        Array.Copy(data, offsetSamples, target, 0, target.Length);
        return true;
    }
}

public class AudioSource : Component
{
    float end;
    public AudioClip clip;
    public float pitch = 1f;
    public bool isPlaying => Time.time < end;
    public void Play() => PlayOneShot(clip);
    public void Stop() => end = 0f;

    public void PlayOneShot(AudioClip sound)
    {
        Console.WriteLine($"plays sound {sound.name} at pitch {pitch}");
        end = Time.time + sound.length / Math.Abs(pitch);
    }
}

public static class Microphone
{
    static float[] heard = new float[0];
    static int heardAt, written;
    static AudioClip clip;
    static float started;

    /// <summary>What the microphone hears from now on (the host's part).</summary>
    public static void Hear(float[] samples) => (heard, heardAt) = (samples, 0);

    public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
    {
        (started, written) = (Time.time, 0);
        return clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
    }

    /// <summary>Fills the looping clip up to the game time that has passed; gives where it stands.</summary>
    public static int GetPosition(string deviceName)
    {
        for (var due = (int)((Time.time - started) * clip.frequency); written < due; written++)
            clip.data[written % clip.data.Length] = heardAt < heard.Length ? heard[heardAt++] : 0f;
        return written % clip.data.Length;
    }

    public static void End(string deviceName) => clip = null;
}

public class Texture2D(int width, int height) : Object
{
    public void ReadPixels(Rect source, int destX, int destY) { }

    public byte[] EncodeToPNG()
    {
        var png = new MemoryStream();
        new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, png);
        return png.ToArray();
    }
}
