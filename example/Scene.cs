// The host's part: builds in code the objects that the scene would hold, wired as the scripts'
// inspector fields and the buttons' persistent listeners expect. Art and sounds are blank
// placeholders (blank sprites, silent clips with a length).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scene's object tree in code. Each script gets the objects, clips and lists its fields
/// hold, and each button gets its listeners as persistent ones, so a tap from the host calls the
/// wired method.
/// </summary>
public static class Scene
{
    /// <summary>Destroys any former scene, builds this one and starts the player loop.</summary>
    public static Game Build()
    {
        // Reset comes first so that the objects, scheduled work and tweens of an earlier Build are
        // gone and the frame count is back to 0 before anything new is made.
        Engine.Reset();
        var canvas = new GameObject("Canvas");
        var game = canvas.AddComponent<Game>();
        // With fileName "settings", VSharedPreferences.init looks for shared_prefs/settings.xml;
        // without that file, every getPreferences call gives null.
        game.preferences = canvas.AddComponent<VSharedPreferences>();
        game.preferences.fileName = "settings";
        canvas.AddComponent<Share>();
        canvas.AddComponent<AndroidExtras>();
        var sound = canvas.AddComponent<VSound>();
        (sound.tap, sound.back) = (Clip("tap", 0.1f), Clip("back", 0.1f));
        // Four flags, as many as the choose buttons built below.
        game.openItemL = new List<bool> { true, false, true, false };
        game.urlMoreGames = "https://example.com/more-games";
        game.urlPolicy = "https://example.com/privacy-policy";

        // The menu is the only top-level panel left active; choose, popup and game are built
        // inactive, so the host starts on the menu screen.
        game.menuCanvasGroup = Panel("menu", canvas);
        var menu = game.menuCanvasGroup.gameObject;
        var title = Add<Text>("title", menu);
        title.text = "Translate your voice into cat";
        title.gameObject.AddComponent<LocalizeText>().text_ru = "Переведи свой голос[enter]на кошачий";
        Add<Image>("cheatBtn", menu);
        // Method groups of game become the persistent listeners, so a tap on btnPlay calls
        // game.btnPlay, and likewise for the rest.
        Btn("btnPlay", menu, game.btnPlay);
        Btn("btnSound", menu, game.btnSound);
        Btn("btnVibro", menu, game.btnVibro);
        Btn("btnMoreGames", menu, game.btnMoreGames);
        Btn("btnPolicy", menu, game.btnPolicy);
        game.shareCanvasGroup = Panel("sharePanel", menu);
        Btn("btnShare", game.shareCanvasGroup.gameObject, game.btnShare);
        Btn("btnSaveImage", game.shareCanvasGroup.gameObject, game.btnSaveImage);
        // The share area is a plain object whose rect is set to 600 by 400, so a capture of that
        // rect through Share gives a 600 by 400 PNG.
        game.shareRect = new GameObject("shareArea", menu).transform;
        game.shareRect.rect = new Rect(0, 0, 600, 400);

        game.chooseCanvasGroup = Panel("choose", canvas, false);
        var choose = game.chooseCanvasGroup.gameObject;
        // btnChoose0 to btnChoose3 get no listener here; each gets a child Image named lock.
        game.btnChooseL = Enumerable.Range(0, 4).Select(i => Btn("btnChoose" + i, choose)).ToList();
        game.btnChooseL.ForEach(b => Add<Image>("lock", b.gameObject));
        Btn("btnBack2", choose, game.btnBack2);

        var popup = Panel("popup", canvas, false).gameObject;
        // The AdPopup must exist before the two buttons below, because game.adpopup.Cancel and
        // ShowRewardedVideo bind to this instance when their delegates are made; a null adpopup
        // would throw there.
        game.adpopup = popup.AddComponent<AdPopup>();
        popup.AddComponent<AndroidExtras>();
        Btn("btnCancel", popup, game.adpopup.Cancel);
        Btn("btnWatch", popup, game.adpopup.ShowRewardedVideo);

        game.gameCanvasGroup = Panel("game", canvas, false);
        var screen = game.gameCanvasGroup.gameObject;
        var mode = game.gameMode = screen.AddComponent<GameMode>();
        mode.game = game;
        mode.microphone = screen.AddComponent<MicrophoneInput>();
        screen.AddComponent<AndroidExtras>();
        mode.audio = screen.AddComponent<AudioSource>();
        // Four pitches, as many as the voice buttons, and three command clips, as many as the
        // command buttons.
        mode.pitch = new[] { 1f, 1.5f, 0.7f, 2f };
        mode.meow = new[] { Clip("meow0", 1f), Clip("meow1", 1.2f), Clip("meow2", 0.8f) };
        mode.commands = new[] { Clip("sit", 1f), Clip("come", 1f), Clip("hunt", 1.5f) };
        // The scan clip lasts 1.5 s, the same as the Spinner's timer.
        mode.scanSound = Clip("scan", 1.5f);
        mode.spinner = Add<Spinner>("spinner", screen);
        // The spinner starts hidden; Spinner.Recognize shows it and hides it again after 1.5 s.
        mode.spinner.gameObject.SetActive(false);
        mode.indicatorScreen = Add<LoadIndicator>("loading", screen);
        mode.GirlAndCat = new GameObject("cat", screen).transform;
        var eyes = Add<Eyes>("eyes", mode.GirlAndCat.gameObject);
        eyes.gameObject.AddComponent<Image>();
        eyes.sprites = new[] { "eyes open", "eyes half", "eyes shut" }.Select(n => new Sprite { name = n }).ToArray();
        eyes.times = new[] { new Vector2(1, 0), new Vector2(2, 100), new Vector2(1, 200), new Vector2(0, 300) };
        mode.lineRend = Add<LineRenderer>("wave", screen);
        mode.lineRend.positionCount = 1;
        mode.pathLine = new GameMode.PathLine { v3List = new List<Vector3>() };
        mode.pointTrans = new GameObject("point", screen).transform;
        Btn("btnBack", screen, game.btnBack);

        mode.record = Panel("record", screen);
        mode.recordObj = mode.record.gameObject;
        mode.recordBtn = Btn("btnRecord", mode.recordObj);
        var bubble = Add<Bubble>("bubble", mode.recordObj);
        bubble.gameObject.AddComponent<Image>();
        bubble.dots = Enumerable.Range(0, 3).Select(i => Add<Image>("dot" + i, bubble.gameObject)).ToArray();

        // The play panel starts fully faded with blocksRaycasts false. While that holds,
        // Engine.Hit returns null for btnTranslate, btnRestart and voice0 to voice3, so the input
        // "tap btnTranslate" prints "cannot do that here".
        mode.play = Panel("play", screen);
        (mode.play.alpha, mode.play.blocksRaycasts) = (0f, false);
        mode.playBtn = Btn("btnTranslate", mode.play.gameObject);
        mode.playBtn.spriteState.pressedSprite = new Sprite { name = "btnTranslate pressed" };
        mode.restartBtn = Btn("btnRestart", mode.play.gameObject);
        for (int i = 0; i < 4; i++)
        {
            var voice = Btn("voice" + i, mode.play.gameObject);
            // voice is declared inside the loop body, so each lambda keeps its own button: a tap
            // on voice2 passes voice2, not the last button built.
            voice.onClick.AddPersistentListener(() => mode.VoiceCatSelectOnResult(voice));
            // ??= keeps only the first button, so firstVoice is voice0.
            mode.firstVoice ??= voice;
        }

        mode.soundModeObj = new GameObject("soundMode", screen);
        for (int i = 0; i < 3; i++)
        {
            var command = Btn("command" + i, mode.soundModeObj);
            // As with the voices, each listener passes its own command button.
            command.onClick.AddPersistentListener(() => mode.PlayCommand(command));
            // Only command2 gets an Item, whose _lock is its child Image named lock.
            if (i == 2) command.gameObject.AddComponent<Item>()._lock = Add<Image>("lock", command.gameObject);
        }

        // Start runs once the whole tree exists. It calls Awake and OnEnable only on behaviours
        // under active objects, so VSound.Awake sets the instance that Tap and BackTap use.
        // Behaviours under the inactive choose, popup and game panels get none of these calls
        // here.
        Engine.Start();
        return game;
    }

    /// <summary>
    /// Every helper below makes its object here, as a child of parent, with one component of type
    /// T.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new() => new GameObject(name, parent).AddComponent<T>();

    static CanvasGroup Panel(string name, GameObject parent, bool active = true)
    {
        var panel = Add<CanvasGroup>(name, parent);
        panel.gameObject.SetActive(active);
        return panel;
    }

    /// <summary>
    /// Each button gets an Image whose sprite carries the button's name. With no onClick the button
    /// has no listener, and callers add their own.
    /// </summary>
    static Button Btn(string name, GameObject parent, UnityAction onClick = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>().sprite = new Sprite { name = name };
        if (onClick != null) button.onClick.AddPersistentListener(onClick);
        return button;
    }

    /// <summary>
    /// Silent mono clips at 44100 Hz with seconds × 44100 samples, truncated: 1.5 s gives 66150.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
}
