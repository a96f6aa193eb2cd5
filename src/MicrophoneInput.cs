using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// Records from the microphone. While recording, loudness is the mean absolute value of the
/// newest samples times the sensitivity: a voice gives about 1 to 15, silence under 0.3.
/// </summary>
public class MicrophoneInput : MonoBehaviour
{
    public static Subject<Unit> startRecord = new Subject<Unit>();
    public static Subject<Unit> stopRecord = new Subject<Unit>();

    public ReactiveProperty<float> loudness = new ReactiveProperty<float>();
    public float sensitivity = 100f;

    AudioClip clip;
    bool recording;
    readonly float[] samples = new float[256];

    public void Record()
    {
        clip = Microphone.Start(null, true, 10, 44100);
        recording = true;
        startRecord.OnNext(Unit.Default);
    }

    public void StopRecord()
    {
        if (!recording) return;
        Microphone.End(null);
        recording = false;
        loudness.Value = 0f;
        stopRecord.OnNext(Unit.Default);
    }

    void Update()
    {
        if (!recording) return;
        var start = Microphone.GetPosition(null) - samples.Length;
        if (start < 0) return;
        clip.GetData(samples, start);
        loudness.Value = samples.Average(s => Mathf.Abs(s)) * sensitivity;
    }
}
