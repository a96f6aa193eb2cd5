// Stand-in for the UnityAndroidExtras plugin: it prints the device's toasts, dialogs and share
// sheet; the host answers an open dialog with Answer.
using System;

public class UnityAndroidExtras
{
    public static UnityAndroidExtras instance = new UnityAndroidExtras();
    public static event Action onAlertViewButtonClicked, onAlertViewNegativeButtonClicked;

    public string[] dialog;

    public void Init() { }

    public void makeToast(string text, int length) => Console.WriteLine("toast: " + text);

    public void shareTextWithImage(string text, string imagePath) => Console.WriteLine($"share sheet: {text} + {imagePath}");

    public void alert(string text, params string[] buttons)
    {
        dialog = buttons;
        Console.WriteLine($"dialog: {text} [{string.Join("] [", buttons)}]");
    }

    // The user presses the open dialog's first button (0) or its second (1).
    public void Answer(int button)
    {
        dialog = null;
        (button == 0 ? onAlertViewButtonClicked : onAlertViewNegativeButtonClicked)?.Invoke();
    }
}
