using System;
using UniRx;
using UnityEngine;

/// <summary>
/// The scan indicator: shown for the scan (the 1.5 s fade of the record panel), then hidden.
/// </summary>
public class Spinner : MonoBehaviour
{
    public void Recognize()
    {
        gameObject.SetActive(true);
        Observable.Timer(TimeSpan.FromSeconds(1.5f)).Subscribe(_ => gameObject.SetActive(false));
    }
}
