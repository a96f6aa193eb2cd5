using UniRx;
using UnityEngine;

/// <summary>
/// The sound and vibration switches, on by default and kept in PlayerPrefs.
/// </summary>
public static class Preferences
{
    public static ReactiveProperty<bool> soundEnabled = Kept("sound");
    public static ReactiveProperty<bool> vibrationEnabled = Kept("vibration");

    static ReactiveProperty<bool> Kept(string key)
    {
        var property = new ReactiveProperty<bool>(PlayerPrefs.GetInt(key, 1) == 1);
        property.Subscribe(on => PlayerPrefs.SetInt(key, on ? 1 : 0));
        return property;
    }
}
