// Stand-in for the Unity engine (UnityEngine): values, time, input, the application, the screen
// and PlayerPrefs, as far as this scene's scripts and the other stand-ins call them.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public record struct Rect(float x, float y, float width, float height);

public struct Color
{
    public float a;
}

public static class Mathf
{
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Abs(float f) => Math.Abs(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    /// <summary>
    /// NextSingle never gives 1, whereas Unity's Random.value includes both 0 and 1.
    /// </summary>
    public static float value => random.NextSingle();
    public static float Range(float min, float max) => min + value * (max - min);
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    public static float time => Engine.frame * Engine.step;
    public static int frameCount => Engine.frame;
}

public enum KeyCode { None, Escape }

public static class Input
{
    internal static KeyCode down;
    public static bool GetKeyDown(KeyCode key) => key == down;
}

public enum SystemLanguage { English, Russian }

public static class Application
{
    /// <summary>The setting PERSISTENT_DATA_PATH points it elsewhere.</summary>
    public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-scene", "files");

    public static SystemLanguage systemLanguage =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

    public static void OpenURL(string url) => Console.WriteLine("opens " + url);

    public static void Quit()
    {
        Console.WriteLine("the app quits");
        Engine.quit = true;
    }
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
}

public static class Screen
{
    /// <summary>
    /// The screen size is fixed at 720 by 1280 here and the fields are writable, whereas Unity
    /// reports the display's size read-only.
    /// </summary>
    public static int sleepTimeout, width = 720, height = 1280;
}

/// <summary>Kept in a file in persistentDataPath, so values last from run to run.</summary>
public static class PlayerPrefs
{
    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

    static string[] Lines() => File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0];

    public static int GetInt(string key, int defaultValue = 0) =>
        Lines().Where(l => l.StartsWith(key + "\t")).Select(l => int.Parse(l.Split('\t')[1])).DefaultIfEmpty(defaultValue).First();

    /// <summary>
    /// Each SetInt rewrites the file at once, whereas Unity keeps changes in memory until
    /// PlayerPrefs.Save is called or the app quits.
    /// </summary>
    public static void SetInt(string key, int value) => Save(Lines().Where(l => !l.StartsWith(key + "\t")).Append(key + "\t" + value).ToArray());

    public static void DeleteAll() => Save(new string[0]);

    static void Save(string[] lines)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllLines(FilePath, lines);
    }
}
