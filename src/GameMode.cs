/*
 * Runs the game screen. Holding the record button samples microphone loudness every 0.05 s into a
 * zigzag waveform on a LineRenderer, and releasing it either fires the recorded subject or shows a
 * failure toast. A recorded event starts the spinner and a 3-second DOTween sequence that hides
 * the record panel and reveals the play panel. The play button plays the chosen meow clip at the
 * current pitch; voice buttons set that pitch and command buttons play one-shot clips. OnEnable
 * wires the buttons each time the screen opens, and OnDisable tears everything down and restores
 * the record panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using System;

public class GameMode : MonoBehaviour
{
    public Game game;
    public MicrophoneInput microphone;

    [Header("New")]
    public Spinner spinner;

    public CanvasGroup play;
    public CanvasGroup record;

    public AudioSource audio;
    /// <summary>
    /// Pitch for each voice button, indexed by the number in the button's name.
    /// </summary>
    public float[] pitch;
    public AudioClip[] meow;
    public AudioClip[] commands;
    public AudioClip scanSound;

    public RectTransform GirlAndCat;
    public Button firstVoice;

    Sprite recordIdle;
    Sequence seq;

    [Header("UI")]
    public Button recordBtn;
    public Button restartBtn;
    public Button playBtn;

    [Header("Ресурсы Объекты")]
    public GameObject recordObj;
    public LineRenderer lineRend;
    public PathLine pathLine;
    public Transform pointTrans;

    public LoadIndicator indicatorScreen;

    public GameObject soundModeObj;

    private CompositeDisposable dis;
    private CompositeDisposable disBtn;
    private CompositeDisposable adsDisposible;

    private float timer;
    private float max;

    /// <summary>
    /// recorded fires after a hold that is long and loud enough. buttonPressed fires on every
    /// command or voice tap and ends the play button's pressed state early.
    /// </summary>
    private Subject<Unit> recorded = new Subject<Unit>();
    private Subject<Unit> buttonPressed = new Subject<Unit>();

    [Serializable]
    public class PathLine
    {
        public List<Vector3> v3List;
    }

    [Serializable]
    public class GroupContent
    {
        public List<AudioClip> clipL;
        public List<bool> lockL;
        public List<Sprite> spriteL;

        public string enPhrase;
        public string ruPhrase;
    }

    public void PlayCommand(Button button)
    {
        buttonPressed.OnNext(Unit.Default);

        if (audio.isPlaying)
            audio.Stop();

        // The first run of digits in the button name is the clip index, so a name like cmd3 plays
        // commands[3]. A name without digits makes int.Parse throw.
        var id = int.Parse(new System.Text.RegularExpressions.Regex("\\d+").Match(button.name).Value);
        audio.PlayOneShot(commands[id]);
    }

    public void VoiceCatSelectOnResult(Button button)
    {
        buttonPressed.OnNext(Unit.Default);

        if (audio.isPlaying)
            audio.Stop();

        var voiceNum = int.Parse(new System.Text.RegularExpressions.Regex("\\d+").Match(button.name).Value);
        // Only the pitch changes here. The clip chosen in OnEnable is kept, and the new pitch is
        // heard on the next play.
        audio.pitch = pitch[voiceNum];
    }

    void OnEnable()
    {
        dis = new CompositeDisposable();
        disBtn = new CompositeDisposable();
        adsDisposible = new CompositeDisposable();

        lineRend.sortingLayerName = "UI";
        lineRend.sortingOrder = 10;

        recordBtn.image.OnPointerDownAsObservable().Subscribe(_ =>
        {
            btnDown();
        }).AddTo(dis);

        recordBtn.image.OnPointerUpAsObservable().Subscribe(_ =>
        {
            btnUp();
        }).AddTo(dis);

        restartBtn.OnClickAsObservable().Subscribe(_ =>
        {
            game.btnBack();
        }).AddTo(dis);

        // A new random meow clip is picked each time the screen opens.
        audio.clip = meow[UnityEngine.Random.Range(0, meow.Length)];

        // Choice 2 shows the sound-mode panel in place of the recorder.
        recordObj.SetActive(game.choose != 2);
        soundModeObj.SetActive(game.choose == 2);
        indicatorScreen.gameObject.SetActive(false);
    }

    private void Start()
    {
        var idlePlaySprite = playBtn.image.sprite;
        recordIdle = recordBtn.image.sprite;

        playBtn.OnClickAsObservable().Subscribe(_ =>
        {
            audio.Play();

            // The pressed sprite shows at once. The idle sprite returns after the clip's real
            // duration or on the next command or voice tap, whichever comes first; for example, a
            // 2 s clip at pitch 2 resets after 1 s.
            Observable.Merge(Observable.Timer(TimeSpan.FromSeconds(audio.clip.length / audio.pitch)).AsUnitObservable(), buttonPressed)
            .Take(1)
            .Select(__ => idlePlaySprite)
            .StartWith(() => playBtn.spriteState.pressedSprite)
            .Subscribe(s =>
            {
                playBtn.image.sprite = s;
            });
        });

        recorded.Subscribe(_ =>
        {
            spinner.Recognize();
            audio.PlayOneShot(scanSound);
            // Record fades out over 1.5 s, then play fades in over 1.5 s while GirlAndCat shrinks
            // to 0.8 from the 1.5 s mark, so both finish at 3 s. Raycast blocking is switched so
            // only the visible panel takes input.
            seq = DOTween.Sequence()
                .Append(record.DOFade(0f, 1.5f).OnStart(() => record.blocksRaycasts = false))
                .Append(play.DOFade(1f, 1.5f).OnComplete(() => play.blocksRaycasts = true))
                .Insert(1.5f, GirlAndCat.DOScale(Vector3.one * 0.8f, 1.5f));
        });
    }

    public void btnDown()
    {
        int counter = 0;
        int pointCount = 50;
        timer = 0f;
        max = 0f;

        // Without the microphone permission this only asks for it and resets the button sprite.
        // btnUp also returns early in that case, so no recording state changes.
        if (!UniAndroidPermission.IsPermitted(AndroidPermission.RECORD_AUDIO))
        {
            UniAndroidPermission.RequestPermission(AndroidPermission.RECORD_AUDIO, () => { }, () => { });
            recordBtn.image.sprite = recordIdle;
            return;
        }

        microphone.Record();

        Observable.Interval(TimeSpan.FromSeconds(0.05f)).Subscribe(_ =>
        {
            timer += 0.05f;
            max = Mathf.Max(max, microphone.loudness.Value);

            for (int i = 0; i < pointCount; i++)
            {
                // Height is loudness clamped to 0.3..15, times a random 2..5, times a tent that is
                // 0 at the ends and 1 in the middle. With 50 points, i = 0 gives 1 - |-25/25| = 0
                // and i = 25 gives 1.
                var y = Mathf.Clamp(microphone.loudness.Value, 0.3f, 15f) * UnityEngine.Random.Range(2f, 5f) * (1f - Mathf.Abs((i - pointCount / 2) / (pointCount / 2f)));
                counter++;
                // counter alternates 1, 0, 1, 0..., so every other point is flipped below the
                // axis, drawing a zigzag.
                if (counter % 2 == 0) counter = 0;

                y *= counter == 0 ? 1f : -1f;
                pointTrans.localPosition = new Vector3(pointTrans.localPosition.x, y, pointTrans.localPosition.z);
                pathLine.v3List.Add(pointTrans.localPosition);
                // The list is kept between 2 and 50 entries, and the renderer grows by one point
                // per sample up to 50.
                if (pathLine.v3List.Count < 2) pathLine.v3List.Add(pointTrans.localPosition);
                if (pathLine.v3List.Count > pointCount) pathLine.v3List.RemoveAt(0);
                if (lineRend.positionCount < pointCount) lineRend.positionCount++;

                for (int j = 0; j < lineRend.positionCount; j++)
                {
                    // Each point is placed 10 units further right the older it is, so the newest
                    // sample sits at x offset 0.
                    lineRend.SetPosition(j, pathLine.v3List[j] + Vector3.right * 10f * (lineRend.positionCount - 1 - j));
                }
            }
        }).AddTo(disBtn);
    }

    public void btnUp()
    {
        if (!UniAndroidPermission.IsPermitted(AndroidPermission.RECORD_AUDIO))
        {            
            return;
        }

        // Stops the sampling interval before judging the take.
        disBtn.Clear();

        microphone.StopRecord();
        // A take counts only if it was held for over 0.5 s and peak loudness passed 1. Otherwise a
        // localized toast is shown.
        if (timer > 0.5f && max > 1f)
        {
            recorded.OnNext(Unit.Default);
            lineRend.positionCount = 1;
        }
        else
        {
            GetComponent<AndroidExtras>().showToast(LanguageController.GetString("record_failed"));
            timer = 0f;
        }
    }

    void OnDisable()
    {
        microphone.StopRecord();
        dis.Clear();
        disBtn.Clear();
        adsDisposible.Clear();

        VSound.StopAllSounds();
        VSound.DestroyAllSounds();

        pathLine.v3List.Clear();
        lineRend.positionCount = 1;
        pointTrans.localPosition = Vector3.zero;

        // Resets the panels with zero-length tweens so the changes apply at once, then restores
        // the first voice's pitch.
        seq.Kill();
        record.DOFade(1f, 0).OnStart(() => { record.blocksRaycasts = true; });
        play.DOFade(0f, 0).OnStart(() => { play.blocksRaycasts = false; });
        GirlAndCat.DOScale(Vector3.one, 0);

        VoiceCatSelectOnResult(firstVoice);
    }
}
