// One test a job of the scene (../shared/JOBS.md), driven like a user through the example's scene,
// then the rules and error paths that the jobs rest on.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor rebuilds the scene every time; the
/// assembly attribute runs tests one at a time because they share static state such as PlayerPrefs,
/// the console, the engine's objects and the data folder.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The folder is unique to each test process, so parallel runs never see each other's saved
    /// pictures; the constructor points PERSISTENT_DATA_PATH at it.
    /// </summary>
    static readonly string data = Path.Combine(Path.GetTempPath(), "scene-tests-" + Environment.ProcessId, "files");
    /// <summary>
    /// A settings file in a shared_prefs folder beside the data folder; the constructor deletes it
    /// so that only the first test, which writes it, sees one.
    /// </summary>
    static readonly string formerApp = Path.Combine(data, "..", "shared_prefs", "settings.xml");
    /// <summary>
    /// A sine of amplitude 0.1 advancing 0.05 radians per sample, so one period is about 126
    /// samples; the microphone stub plays these samples back in order and then zeros.
    /// </summary>
    static readonly float[] voice = Enumerable.Range(0, 88200).Select(i => 0.1f * MathF.Sin(i * 0.05f)).ToArray();
    /// <summary>
    /// The stubs report sounds, toasts, dialogs and opened links by printing, so the tests read
    /// their effects from this captured output.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    Game game;
    GameMode mode => game.gameMode;

    public JobTests()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        PlayerPrefs.DeleteAll();
        Directory.CreateDirectory(Path.GetDirectoryName(formerApp));
        File.Delete(formerApp);
        Advertisement.ready = true;
        Preferences.soundEnabled.Value = true;
        UniAndroidPermission.granted.Add(AndroidPermission.RECORD_AUDIO);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Console.SetOut(output);
        game = Scene.Build();
    }

    /// <summary>
    /// The output is split on the text, and the number of pieces minus one is the number of
    /// occurrences: "a x b x" split on "x" gives three pieces, so 2.
    /// </summary>
    int Count(string text) => output.ToString().Split(text).Length - 1;
    /// <summary>
    /// GameObject.Find only returns objects active in the hierarchy, and the implicit bool gives
    /// false for null, so this is true only for a visible object.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name);
    /// <summary>
    /// Reads the item's own lock child by activeSelf, so the answer does not depend on whether the
    /// choice screen itself is showing.
    /// </summary>
    bool Locked(int item) => VLab.findChildObj(game.btnChooseL[item].transform, "lock").activeSelf;

    /// <summary>Taps each named object, waits each number of seconds, presses "back".</summary>
    static void Go(params object[] steps)
    {
        // Each step must be a float or a string; any other type, such as an int, fails the string
        // cast and throws.
        foreach (var step in steps)
            if (step is float seconds) Engine.Run(seconds);
            else if ((string)step == "back") Engine.Press(KeyCode.Escape);
            else
            {
                // A frame follows each tap so the tap's effects settle before the next step runs.
                Engine.Tap(Engine.Hit((string)step));
                Engine.Frame();
            }
    }

    static void Hold(string name, float seconds, float[] heard)
    {
        // The samples are queued before the press, so recording hears them from the first frame of
        // the hold.
        Microphone.Hear(heard);
        Engine.PointerDown(Engine.Hit(name));
        Engine.Run(seconds);
        Engine.PointerUp(Engine.Hit(name));
        Engine.Frame();
    }

    [Fact]
    public void StartMergesUnlocksAndShowsTheMenu()
    {
        // The rebuilt scene must read both the file and the prefs; the asserts expect all four
        // items unlocked and sound_1_3 set to 1.
        File.WriteAllText(formerApp, "<map><string name=\"choose2\">1</string><string name=\"choose13\">1</string></map>");
        PlayerPrefs.SetInt("item3", 1);
        game = Scene.Build();
        Assert.Equal(new[] { false, false, false, false }, Enumerable.Range(0, 4).Select(Locked));
        Assert.Equal(1, PlayerPrefs.GetInt("sound_1_3"));
        Assert.True(Shown("menu") && !Shown("choose") && !Shown("game") && Screen.sleepTimeout == SleepTimeout.NeverSleep);
    }

    [Fact]
    public void LanguageFollowsTheSystem()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        Scene.Build();
        Assert.Equal("Переведи свой голос\nна кошачий", GameObject.Find("title").GetComponent<Text>().text);
        Assert.Equal("Сохранено", LanguageController.GetString("saved"));
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Scene.Build();
        Assert.Equal("Translate your voice into cat", GameObject.Find("title").GetComponent<Text>().text);
        Assert.Equal("Saved", LanguageController.GetString("saved"));
        // A key with no translation comes back unchanged.
        Assert.Equal("no_such_key", LanguageController.GetString("no_such_key"));
    }

    [Fact]
    public void PlayCrossfadesToTheChoice()
    {
        // At 0.15 s the fade is midway with both screens up; by 0.35 s the menu is gone and the
        // choice is fully opaque.
        Go("btnPlay", 0.15f);
        Assert.True(Shown("menu") && game.chooseCanvasGroup.alpha is > 0 and < 1);
        Go(0.2f);
        Assert.True(!Shown("menu") && game.chooseCanvasGroup.alpha == 1);
    }

    [Fact]
    public void ChoosingAnOpenItemShowsItsPanel()
    {
        Go("btnPlay", 0.5f, "btnChoose0", 0.5f);
        Assert.True(Shown("record") && !Shown("soundMode") && mode.meow.Contains(mode.audio.clip));
        Go("btnBack", "btnPlay", 0.5f, "btnChoose2", 0.5f);
        Assert.True(!Shown("record") && Shown("soundMode"));
    }

    [Fact]
    public void LockedItemOpensOnlyForAWatchedVideo()
    {
        // Cancel closes the first popup; with no ad ready, Watch gives one failure toast and
        // leaves the item locked.
        Go("btnPlay", "btnChoose1", "btnCancel");
        Advertisement.ready = false;
        Go("btnChoose1", "btnWatch");
        Assert.Equal(1, Count("toast: Failed to load the video"));
        Assert.True(Locked(1) && !Shown("popup"));
        Advertisement.ready = true;
        Go("btnChoose1", "btnWatch");
        Assert.True(!Locked(1) && !Shown("popup"));
        // The unlock must survive a rebuild, so it is stored rather than kept in memory.
        game = Scene.Build();
        Assert.False(Locked(1));
    }

    [Fact]
    public void BackReturnsToTheMenu()
    {
        // Back is pressed right after the tap, before the crossfade ends, and must still leave the
        // game screen in place.
        Go("btnPlay", 0.5f, "btnChoose0", "back", 0.5f);
        Assert.True(Shown("game") && !Shown("choose"));
        Go("btnBack", 0.5f, "btnPlay", 0.5f, "btnChoose0", 0.5f, "back", 0.5f, "btnPlay", 0.5f, "btnBack2", 0.5f);
        Assert.True(Shown("menu") && !Shown("game") && !Shown("choose"));
        Go("btnPlay", 0.5f, "btnChoose1", "back", 0.5f);
        Assert.True(Shown("menu") && !Shown("popup"));
        Go("back");
        // Back on the menu with nothing open ends the app.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RecordingAVoiceStartsTheScan()
    {
        // With the permission removed, the first hold asks for it and no scan starts.
        UniAndroidPermission.granted.Clear();
        Go("btnPlay", 0.5f, "btnChoose0", 0.5f);
        Hold("btnRecord", 1.2f, voice);
        Assert.True(Count("permission RECORD_AUDIO") == 1 && Count("scan") == 0);
        Hold("btnRecord", 0.3f, voice);
        // The empty array makes the microphone stub record only zeros; together with the too-short
        // 0.3 s hold and the first hold, three failures are expected.
        Hold("btnRecord", 1.2f, new float[0]);
        Assert.Equal(3, Count("Unable to determine the voice"));
        Microphone.Hear(voice);
        Engine.PointerDown(Engine.Hit("btnRecord"));
        Go(1.2f);
        // While the button is still held, the waveform has 50 points and the first dot is visible.
        Assert.True(mode.lineRend.positionCount == 50 && GameObject.Find("dot0").GetComponent<Image>().color.a > 0);
        Engine.PointerUp(Engine.Hit("btnRecord"));
        Go(0.01f);
        Assert.True(Shown("spinner") && Count("plays sound scan") == 1);
        Go(3.1f);
        // After 3.1 s the scan has ended: the spinner is hidden, the play panel has replaced the
        // record panel and the picture is scaled to 0.8.
        Assert.True(!Shown("spinner") && mode.play.alpha == 1 && mode.record.alpha == 0 && mode.GirlAndCat.localScale.x == 0.8f);
    }

    [Fact]
    public void VoicePitchPlaysAndLeavingResets()
    {
        Go("btnPlay", 0.5f, "btnChoose0", 0.5f);
        Hold("btnRecord", 1.2f, voice);
        Go(3.1f, "voice1", "btnTranslate");
        Assert.Equal(1, Count("at pitch 1.5"));
        Assert.Equal("btnTranslate pressed", mode.playBtn.image.sprite.name);
        // The stub's isPlaying lasts length divided by the absolute pitch, so at pitch 1.5 waiting
        // the full clip length leaves ample time for playback to end.
        Go(mode.audio.clip.length);
        Assert.Equal("btnTranslate", mode.playBtn.image.sprite.name);
        Go("btnTranslate", "voice2");
        Assert.Equal("btnTranslate", mode.playBtn.image.sprite.name);
        Go("btnRestart", 0.5f);
        // Restarting must return pitch to 1 and show the record panel again for the next visit.
        Assert.True(Shown("menu") && mode.play.alpha == 0 && mode.record.alpha == 1 && mode.audio.pitch == 1);
    }

    [Fact]
    public void CommandsPlayAndTheLockedOneOpensForAVideo()
    {
        Go("btnPlay", 0.5f, "btnChoose2", 0.5f, "command0", "command2");
        // The first command plays at once; the locked third one opens a popup instead of playing.
        Assert.True(Count("plays sound sit") == 1 && Count("hunt") == 0 && Shown("popup"));
        Go("btnWatch", "command2");
        Assert.Equal(1, Count("plays sound hunt"));
        game = Scene.Build();
        Go("btnPlay", 0.5f, "btnChoose2", 0.5f, "command2");
        Assert.Equal(2, Count("plays sound hunt"));
    }

    [Fact]
    public void ShareCapturesWithThePanelHidden()
    {
        Go("btnShare");
        // Single fails unless exactly one picture was written; the file is deleted at the end so
        // later tests in the process still find one.
        var png = Directory.GetFiles(data, "img_*.png").Single();
        // The panel is hidden during the capture frame and shown again once time moves on.
        Assert.Equal(0, game.shareCanvasGroup.alpha);
        Go(0.01f);
        Assert.Equal(1, game.shareCanvasGroup.alpha);
        Assert.Equal(1, Count("share sheet: I found my psychological age! in the app Age Scanner Photo Simulator #HASHTAG LINK + " + png));
        // The stub's pixels are blank, so only the size of the encoded picture can be checked.
        Assert.Equal(600, StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(png)).Width);
        File.Delete(png);
    }

    [Fact]
    public void SaveImageWritesThePicture()
    {
        Go("btnSaveImage", 0.01f);
        Assert.Single(Directory.GetFiles(Path.Combine(data, "Age Scanner Photo Simulator"), "img_*.png"));
        Assert.Equal(1, Count("toast: Saved"));
    }

    [Fact]
    public void SoundAndVibrationSwitchesAreKept()
    {
        Go("btnSound", "btnVibro", "btnPlay");
        Assert.Equal(1, Count("plays sound tap"));
        // Vibration defaults to 2 when unset, so a sum of 0 means both settings were saved as 0;
        // of the three taps only one plays the tap sound.
        Assert.Equal(0, PlayerPrefs.GetInt("sound") + PlayerPrefs.GetInt("vibration", 2));
        Go("btnVibro");
    }

    [Fact]
    public void LinksOpen()
    {
        Go("btnMoreGames", "btnPolicy");
        Assert.Equal(1, Count("opens https://example.com/more-games\nopens https://example.com/privacy-policy"));
    }

    [Fact]
    public void HoldingTheHiddenButtonFiveSecondsOpensAll()
    {
        // A 4.5 s hold followed by a 1 s wait does not unlock, so the five seconds must be spent
        // holding.
        Hold("cheatBtn", 4.5f, voice);
        Go(1f);
        Assert.False(game.openItemL.All(open => open));
        Hold("cheatBtn", 5.1f, voice);
        Assert.True(game.openItemL.All(open => open));
    }

    [Fact]
    public void EyesBlinkOnlyWhileEnabled()
    {
        Go("btnPlay", 0.5f, "btnChoose0", 0.5f);
        var eyes = GameObject.Find("eyes").GetComponent<Image>();
        Go(10f);
        Assert.NotNull(eyes.sprite);
        Go("btnBack", 1f);
        // With the panel left, clearing the sprite and waiting shows that blinking has stopped.
        eyes.sprite = null;
        Go(10f);
        Assert.Null(eyes.sprite);
    }

    [Fact]
    public void AndroidDialogsAnswerEnabledComponents()
    {
        var extras = game.GetComponent<AndroidExtras>();
        extras.showToast("hello");
        extras.showAlertDialog("Sure?", "Yes", "No");
        // Answer 1 is expected to give the negative reply; once the panel is open, a single Answer
        // 0 is expected to print "positive clicked" twice.
        UnityAndroidExtras.instance.Answer(1);
        Go("btnPlay", 0.5f, "btnChoose0", 0.5f);
        extras.showAlertDialog("Sure?", "Yes");
        UnityAndroidExtras.instance.Answer(0);
        Assert.True(Count("toast: hello") == 1 && Count("dialog: Sure? [Yes] [No]") == 1 && Count("dialog: Sure? [Yes]\n") == 1);
        Assert.True(Count("negative clicked") == 1 && Count("positive clicked") == 2);
    }
}
