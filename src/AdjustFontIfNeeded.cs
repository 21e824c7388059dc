/*
 * On Start, replaces this TextMeshPro's font with the shared font asset for Chinese, Russian or
 * Korean system languages. Other languages keep the font set on the component. A missing component
 * logs an error and changes nothing.
 */
using TMPro;
using UnityEngine;

public class AdjustFontIfNeeded : MonoBehaviour
{
    void Start()
    {
        var tmp = GetComponent<TextMeshPro>();
        if (tmp == null)
        {
            Debug.LogError("Cannot find needed text component on object: " + this.gameObject.name);
            return;
        }

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
                tmp.font = ChangeFont.Instance.FontManager.ChineseFont;
                break;
            case SystemLanguage.Russian:
                tmp.font = ChangeFont.Instance.FontManager.RussianFont;
                break;
            case SystemLanguage.Korean:
                tmp.font = ChangeFont.Instance.FontManager.KoreanFont;
                break;
        }
    }
}
