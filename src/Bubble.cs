/*
 * Animates a recording indicator. When MicrophoneInput.startRecord fires, the bubble scales and
 * fades in and the dots start looping. On stopRecord the dots pause and the bubble animation runs
 * backwards.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class Bubble : MonoBehaviour
{
    public Image[] dots;

    Sequence dotz;
    Sequence record;

    public Ease ease;

    void Start()
    {
        // Auto-kill is off so this sequence survives to be played forward and backwards
        // repeatedly.
        record = DOTween.Sequence().SetAutoKill(false).Pause().SetEase(ease)
            .Insert(0, GetComponent<RectTransform>().DOScale(Vector3.one, 0.5f))
            .Insert(0, GetComponent<Image>().DOFade(1, 0.5f));
        dotz = DOTween.Sequence().SetLoops(-1).Pause();
        // Each dot's fade-in starts 0.1 s after the previous dot's, while its fade to 0.2 is
        // appended at the sequence end. With 3 dots, each tween lasts 0.5/3 ≈ 0.167 s.
        for (int i = 0; i < dots.Length; i++)
            dotz.Insert(i * 0.1f, dots[i].DOFade(1, 0.5f / dots.Length))
                .Append(dots[i].DOFade(0.2f, 0.5f / dots.Length));
        MicrophoneInput.startRecord.Subscribe(_ => {
            dotz.Play();
            record.PlayForward();
        });
        MicrophoneInput.stopRecord.Subscribe(_ => {
            // Pausing leaves the dots at whatever alpha they had reached.
            dotz.Pause();
            record.PlayBackwards();
        });
    }
}
