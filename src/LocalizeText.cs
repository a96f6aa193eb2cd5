/*
 * Only on Russian systems, sets the sibling Text to text_ru with each [enter] turned into a line
 * break. Other languages keep the authored text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    public string text_ru;

    void Awake()
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            GetComponent<Text>().text = text_ru.Replace("[enter]", "\n");
        }
    }
}
