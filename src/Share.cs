using System.IO;
using UniRx;
using UnityEngine;

/// <summary>
/// Captures the screen a frame later (so hidden panels stay out of it) into a PNG, then shares it
/// or reports it saved.
/// </summary>
public class Share : MonoBehaviour
{
    public void OnShareTextWithImage(string text, string imageName, RectTransform rect)
    {
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            var path = Capture(rect.rect, Path.Combine(Application.persistentDataPath, imageName + ".png"));
            UnityAndroidExtras.instance.shareTextWithImage(text, path);
        });
    }

    public void OnSaveImage(string folder, string fileName)
    {
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            Capture(new Rect(0, 0, Screen.width, Screen.height), Application.persistentDataPath + folder + fileName);
            UnityAndroidExtras.instance.makeToast(LanguageController.GetString("saved"), 0);
        });
    }

    static string Capture(Rect area, string path)
    {
        var texture = new Texture2D((int)area.width, (int)area.height);
        texture.ReadPixels(area, 0, 0);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, texture.EncodeToPNG());
        Debug.Log("writes " + path);
        return path;
    }
}
