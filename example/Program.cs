// The host's part: starts the scene (Scene.cs), runs the player loop and takes the user's
// actions, one a line, from standard input; after each it prints what is showing.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

var game = Scene.Build();
Console.WriteLine("actions: see README.md");
State();
for (string line; !Engine.quit && (line = Console.ReadLine()?.Trim()) != null; State())
{
    var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
    var target = Engine.Hit(words[1]);
    var dialog = UnityAndroidExtras.instance.dialog ?? new string[0];
    float.TryParse(words[words[0] == "hold" ? 2 : 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds);
    if (target != null && words[0] == "tap")
        Engine.Tap(target);
    else if (target != null && words[0] == "hold")
    {
        Engine.PointerDown(target);
        Engine.Run(seconds);
        Engine.PointerUp(target);
    }
    else if (line == "back")
        Engine.Press(KeyCode.Escape);
    else if (words[0] == "wait")
        Engine.Run(seconds);
    else if (words[0] == "hear" && File.Exists(line.Substring(5)))
        Microphone.Hear(Wav(File.ReadAllBytes(line.Substring(5))));
    else if (dialog.Contains(line))
        UnityAndroidExtras.instance.Answer(Array.IndexOf(dialog, line));
    else
        Console.WriteLine("cannot do that here: " + line);
    Engine.Frame();
}

void State()
{
    if (Engine.quit) return;
    var screens = new[] { game.menuCanvasGroup, game.chooseCanvasGroup, game.gameCanvasGroup }.Where(s => s.gameObject.activeSelf)
        .Select(s => s.alpha < 1f ? $"{s.name} (alpha {s.alpha:0.00})" : s.name);
    Console.WriteLine($"[screen: {string.Join(", ", screens)}{(AdPopup.instance.gameObject.activeSelf ? "; popup open" : "")}]");
}

// The first channel of a 16-bit PCM WAV file's data chunk, as samples from -1 to 1.
static float[] Wav(byte[] wav)
{
    int channels = BitConverter.ToInt16(wav, 22), at = 12;
    while (at + 8 < wav.Length && BitConverter.ToInt32(wav, at) != 0x61746164) at += 8 + BitConverter.ToInt32(wav, at + 4);
    return Enumerable.Range(0, Math.Max(0, wav.Length - at - 8) / 2 / channels).Select(i => BitConverter.ToInt16(wav, at + 8 + i * 2 * channels) / 32768f).ToArray();
}
