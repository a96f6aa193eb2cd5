/*
 * Drives the app's three screens (menu, item choice and game), switching them with instant or
 * faded CanvasGroup changes, and keeps track of which items are unlocked. At Awake it initialises
 * the preferences store, merges unlock flags from three sources into openItemL, draws the lock
 * icons and wires the choice buttons. Later taps go through btnChoose, which either opens the game
 * screen or shows the ad popup and unlocks the item once the ad finishes. GameMode reads choose
 * when the game screen is enabled, and Escape steps back one screen or quits from the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Static handle to the last Game that ran Awake.
    /// </summary>
    public static Game instance;

    [Header("Контроллеры")]
    public VSharedPreferences preferences;
    public GameMode gameMode;

    [Header("Настройки")]
    public List<bool> openItemL;

    [Header("Экраны")]
    public CanvasGroup menuCanvasGroup;
    public CanvasGroup chooseCanvasGroup;
    public CanvasGroup gameCanvasGroup;

    [Header("Share")]
    public CanvasGroup shareCanvasGroup;
    public RectTransform shareRect;

    [Header("Выбор итема")]
    public List<Button> btnChooseL;
    /// <summary>
    /// Index of the last item tapped. GameMode.OnEnable switches between recorder and sound mode on
    /// whether it is 2, and the ad callback in btnChoose reads it when the ad ends.
    /// </summary>
    public int choose;

    [Header("Сcылки")]
    public string urlMoreGames;
    public string iOSUrlMoreGames;
    public string urlPolicy;

    [Header("Попап")]
    public AdPopup adpopup;

    /// <summary>
    /// Holds the pending ad-result subscription, so a new tap on a locked item can drop the
    /// previous one.
    /// </summary>
    private CompositeDisposable adsDisposible;

    void Awake()
    {
        // Order matters: the preferences store is initialised before loadOpenItem reads it, and
        // unlock flags are loaded before showChoose draws the locks.
        instance = this;
        AdPopup.instance = adpopup;
        preferences.init();
        loadOpenItem();
        showChoose();
        rxSubscribe();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void loadOpenItem()
    {
        var openedFromPrefs = new List<int>();
        // Keys choose1..choose18 map to item indices 0..17, so a stored 1 under choose5 marks
        // index 4 open. Values that do not parse as an integer, or are not 1, are ignored.
        for (int num = 1; num <= 18; num++)
        {
            int value = 0;
            if (int.TryParse(preferences.getPreferences("choose" + num), out value) && value == 1)
            {
                openedFromPrefs.Add(num - 1);
                // Items 13 to 18 opened this way also set a matching sound_ key to 1.
                if (num == 13) PlayerPrefs.SetInt("sound_1_3", 1);
                if (num == 14) PlayerPrefs.SetInt("sound_1_4", 1);
                if (num == 15) PlayerPrefs.SetInt("sound_1_5", 1);
                if (num == 16) PlayerPrefs.SetInt("sound_1_9", 1);
                if (num == 17) PlayerPrefs.SetInt("sound_1_10", 1);
                if (num == 18) PlayerPrefs.SetInt("sound_1_11", 1);
            }
        }

        // An item ends up open if any source says so: its Inspector flag, an item{i} PlayerPrefs
        // value of 1, or the choose keys above. Nothing here relocks an item that was already
        // open.
        for (int i = 0; i < openItemL.Count; i++)
        {
            if (openItemL[i] || PlayerPrefs.GetInt("item" + i, 0) == 1 || openedFromPrefs.Any(x => x == i))
                openItemL[i] = true;
            else
                openItemL[i] = false;
        }
    }

    private void rxSubscribe()
    {
        adsDisposible = new CompositeDisposable();
        var cd = new CompositeDisposable();
        var holdTimer = new CompositeDisposable();

        if (GameObject.Find("cheatBtn"))
        {
            var image = GameObject.Find("cheatBtn").GetComponent<Image>();

            // Pressing the cheatBtn image starts a 5-second timer, and releasing it before then
            // clears holdTimer, which cancels the timer. A full hold sets every flag in openItemL
            // to true in memory only: nothing is written to PlayerPrefs and the locks are not
            // redrawn.
            image.OnPointerDownAsObservable().Subscribe(_ =>
            {
                Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(__ =>
                {
                    for (int k = 0; k < openItemL.Count; k++)
                        openItemL[k] = true;
                }).AddTo(holdTimer);
            }).AddTo(cd);

            image.OnPointerUpAsObservable().Subscribe(_ =>
            {
                holdTimer.Clear();
            }).AddTo(cd);
        }

        for (int i = 0; i < btnChooseL.Count; i++)
        {
            // Per-button copy of the index, as the closure runs after the loop.
            int ii = i;
            btnChooseL[i].OnClickAsObservable().Subscribe(_ =>
            {
                btnChoose(ii);
            }).AddTo(this);
        }
    }

    public void btnChoose(int num)
    {
        VSound.Tap();
        choose = num;

        // Open items go straight to the game screen with a fade, while locked ones show the ad
        // popup instead.
        if (openItemL[num])
        {
            applyChoose();
            changeScreen(gameCanvasGroup, chooseCanvasGroup, 1);
        }
        else
        {
            // Drops any earlier pending ad subscription, then takes only the popup's next result.
            // Only ShowResult.Finished unlocks the item: it saves item{choose} so loadOpenItem
            // restores it on the next launch, then redraws the locks.
            adsDisposible.Clear();
            AdPopup.Show();
            AdPopup.Result.Take(1).Where(r => r == ShowResult.Finished).Subscribe(_ =>
            {
                AdPopup.Close();
                PlayerPrefs.SetInt("item" + choose, 1);
                openItemL[choose] = true;
                showChoose();
            }).AddTo(adsDisposible);
        }
    }

    public void btnBack()
    {
        VSound.BackTap();
        changeScreen(menuCanvasGroup, gameCanvasGroup, 1);
    }

    public void btnBack2()
    {
        VSound.BackTap();
        changeScreen(menuCanvasGroup, chooseCanvasGroup, 1);
    }

    public void changeScreen(CanvasGroup show, CanvasGroup hide, int mode = 0)
    {
        AdmobController.Instance.SceneLoading();

        // Mode 0 swaps instantly. Mode 1 cross-fades over 0.3 s and deactivates the hidden group
        // only when its fade completes. Any other mode changes nothing after the SceneLoading
        // call.
        switch (mode)
        {
            case 0:
                hide.alpha = 0f;
                show.alpha = 1f;
                hide.gameObject.SetActive(false);
                show.gameObject.SetActive(true);
                break;
            case 1:
                show.alpha = 0f;
                show.gameObject.SetActive(true);
                show.DOFade(1f, 0.3f);
                hide.DOFade(0f, 0.3f).OnComplete(() => hide.gameObject.SetActive(false));
                break;
        }
    }

    private void applyChoose()
    {
    }

    public void showChoose()
    {
        for (int i = 0; i < btnChooseL.Count; i++)
        {
            // Each button's child named lock is shown while its item is locked. Buttons without
            // such a child are skipped.
            var lockObj = VLab.findChildObj(btnChooseL[i].transform, "lock");
            if (lockObj)
                lockObj.SetActive(!openItemL[i]);
        }
    }

    public void btnPlay()
    {
        VSound.Tap();
        changeScreen(chooseCanvasGroup, menuCanvasGroup, 1);
    }

    public void btnMoreGames()
    {
        Application.OpenURL(urlMoreGames);
    }

    public void btnPolicy()
    {
        Application.OpenURL(urlPolicy);
    }

    public void btnSound()
    {
        VSound.Tap();
        Preferences.soundEnabled.Value = !Preferences.soundEnabled.Value;
    }

    public void btnVibro()
    {
        VSound.Tap();
        Preferences.vibrationEnabled.Value = !Preferences.vibrationEnabled.Value;
    }

    public void btnShare()
    {
        VSound.Tap();
        string hashtag = "#HASHTAG LINK";
        // The name comes from milliseconds since start with any decimal point removed, so a
        // Time.time of 1.5 s gives img_1500.
        string imageName = "img_" + (Time.time * 1000f).ToString().Replace(".", string.Empty);
        string text = LanguageController.GetString("iplay") + " " + LanguageController.GetString("inapp") + " " + LanguageController.GetString("app_name") + " " + hashtag;

        // The share panel is made transparent before the share call and restored two Update frames
        // later.
        shareCanvasGroup.alpha = 0f;
        GetComponent<Share>().OnShareTextWithImage(text, imageName, shareRect);
        Observable.TimerFrame(2, FrameCountType.Update).Subscribe(_ =>
        {
            shareCanvasGroup.alpha = 1f;
        });
    }

    public void btnSaveImage()
    {
        VSound.Tap();
        // The u format ends in Z and puts colons between time parts. Both are removed so the file
        // name contains no colons.
        string fileName = "img_" + DateTime.Now.ToString("u").Replace("Z", string.Empty).Replace(":", "_") + ".png";
        string folder = "/" + LanguageController.GetString("app_name") + "/";

        shareCanvasGroup.alpha = 0f;
        GetComponent<Share>().OnSaveImage(folder, fileName);
        Observable.TimerFrame(2, FrameCountType.Update).Subscribe(_ =>
        {
            shareCanvasGroup.alpha = 1f;
        });
    }

    void Update()
    {
        // Escape acts on the choose and game screens only when they are fully faded in, so a press
        // during a 0.3 s transition is ignored there. The menu check has no alpha test.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (menuCanvasGroup.gameObject.activeSelf)
            {
                Application.Quit();
            }

            if (chooseCanvasGroup.gameObject.activeSelf && chooseCanvasGroup.alpha == 1f)
            {
                btnBack2();
                AdPopup.Close();
            }

            if (gameCanvasGroup.gameObject.activeSelf && gameCanvasGroup.alpha == 1f)
            {
                btnBack();
                AdPopup.Close();
            }
        }
    }

    /// <summary>
    /// Editor context-menu action that wipes every PlayerPrefs key, including the item unlocks.
    /// </summary>
    [ContextMenu("Delete Prefs")]
    private void deletePrefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
