/*
 * Plays blink animations. Each second while enabled, with about 60% chance (Random.value > 0.4),
 * it schedules every times entry: x indexes sprites and y is the delay in milliseconds.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Eyes : MonoBehaviour
{
    Image eyes;
    public Sprite[] sprites;
    public Vector2[] times;

    void Start()
    {
        eyes = GetComponent<Image>();
        // StartWith starts the first timer without waiting for an enable event, and
        // TakeUntilDisable stops each timer when the object is disabled.
        gameObject.OnEnableAsObservable().StartWith(Unit.Default).SelectMany(_ => Observable.Interval(System.TimeSpan.FromMilliseconds(1000)).TakeUntilDisable(this).Select(__ => Random.value))
    .Where(r => r > 0.4f)
    .SelectMany(_ => Observable.Range(0, times.Length)
        .Select(i => Observable.Return(sprites[(int)times[i].x]).Delay(System.TimeSpan.FromMilliseconds(times[i].y))))
    .Merge()
    .Subscribe(s=>eyes.sprite = s);
    }
}
