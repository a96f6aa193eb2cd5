/*
 * Holds a fixed table of UI strings in Russian and English and looks them up by key. GetString
 * returns the Russian text when the system language is Russian and the English text otherwise.
 */
using UnityEngine;

public class LanguageController
{
    public class Trans
    {
        /// <summary>
        /// val holds the Russian text at index 0 and the English text at index 1.
        /// </summary>
        public string code;
        public string[] val;

        public Trans(string code, string[] val)
        {
            this.code = code;
            this.val = val;
        }
    }

    /// <summary>
    /// Keys used by callers, such as record_failed for the GameMode toast and app_name in the share
    /// text and the save folder.
    /// </summary>
    public static Trans[] translations = new Trans[] {
        new Trans("unity_failed", new string[] {"Не удалось загрузить видео. Проверьте соединение с интернетом", "Failed to load the video. Check internet connection" } ),
        new Trans("record_failed", new string[] {"Не удалось определить голос", "Unable to determine the voice" } ),
        new Trans("video", new string[] {"Открыть нового кота за просмотр рекламы?", "Open new cat for viewing ads?" } ),
        new Trans("yes", new string[] {"Да", "Yes" } ),
        new Trans("saved", new string[] {"Сохранено", "Saved" } ),
        new Trans("iplay", new string[] {"Я узнал свой психологический возраст!", "I found my psychological age!" } ),
        new Trans("inapp", new string[] {"в приложении", "in the app" } ),
        new Trans("app_name", new string[] {"Сканер Возраста Фото Симулятор", "Age Scanner Photo Simulator" } ),
        new Trans("ios_alert_title", new string[] {"Ошибка", "Error" } ),
    };

    public static string GetString(string s)
    {
        // Linear search in which the first matching code wins. An unknown key is returned
        // unchanged, so GetString("missing") yields "missing".
        for (int i = 0; i < translations.Length; i++)
        {
            if (translations[i].code == s)
            {
                if (Application.systemLanguage == SystemLanguage.Russian)
                {
                    return translations[i].val[0];
                }
                else
                {
                    return translations[i].val[1];
                }
            }
        }

        return s;
    }
}
