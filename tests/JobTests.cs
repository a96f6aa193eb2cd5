// One test a job of the scene (../shared/JOBS.md), driven like a user through the example's scene.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests : IDisposable
{
    static readonly string data = Path.Combine(Path.GetTempPath(), "scene-tests-" + Environment.ProcessId, "files");
    static readonly string formerApp = Path.Combine(data, "..", "shared_prefs", "settings.xml");
    readonly StringWriter output = new StringWriter();
    Game game;

    public JobTests()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        PlayerPrefs.DeleteAll();
        Preferences.soundEnabled.Value = true;
        UniAndroidPermission.granted.Add(AndroidPermission.RECORD_AUDIO);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Console.SetOut(output);
        game = Scene.Build();
    }

    public void Dispose()
    {
        Advertisement.ready = true;
        File.Delete(formerApp);
    }

    string Out => output.ToString();
    static bool Shown(string name) => GameObject.Find(name);
    bool Locked(int item) => VLab.findChildObj(game.btnChooseL[item].transform, "lock").activeSelf;

    static void Tap(string name)
    {
        Engine.Tap(Engine.Hit(name));
        Engine.Frame();
    }

    static void Hold(string name, float seconds, float[] heard = null)
    {
        Microphone.Hear(heard ?? new float[0]);
        Engine.PointerDown(Engine.Hit(name));
        Engine.Run(seconds);
        Engine.PointerUp(Engine.Hit(name));
        Engine.Frame();
    }

    static readonly float[] voice = Enumerable.Range(0, 88200).Select(i => 0.1f * MathF.Sin(i * 0.05f)).ToArray();

    void ToGame(int item)
    {
        Tap("btnPlay");
        Engine.Run(0.5f);
        Tap("btnChoose" + item);
        Engine.Run(0.5f);
    }

    void Scan()
    {
        ToGame(0);
        Hold("btnRecord", 1.2f, voice);
        Engine.Run(3.1f);
    }

    [Fact]
    public void StartMergesUnlocksAndShowsTheMenu()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(formerApp));
        File.WriteAllText(formerApp, "<map><string name=\"choose2\">1</string><string name=\"choose13\">1</string></map>");
        PlayerPrefs.SetInt("item3", 1);
        game = Scene.Build();
        Assert.Equal(new[] { false, false, false, false }, Enumerable.Range(0, 4).Select(Locked));
        Assert.Equal(1, PlayerPrefs.GetInt("sound_1_3"));
        Assert.True(Shown("menu") && !Shown("choose") && !Shown("game"));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        PlayerPrefs.DeleteAll();
        File.Delete(formerApp);
        game = Scene.Build();
        Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(Locked));
    }

    [Fact]
    public void LanguageFollowsTheSystem()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        Scene.Build();
        Assert.Equal("Переведи свой голос\nна кошачий", GameObject.Find("title").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Сохранено", LanguageController.GetString("saved"));
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Scene.Build();
        Assert.Equal("Translate your voice into cat", GameObject.Find("title").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Saved", LanguageController.GetString("saved"));
        Assert.Equal("no_such_key", LanguageController.GetString("no_such_key"));
    }
}
