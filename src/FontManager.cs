/*
 * Survives scene loads and registers itself with ChangeFont.Instance, supplying TextMeshPro font
 * assets for three languages.
 */
using UnityEngine;
using TMPro;

public class FontManager : MonoBehaviour {

	public TMP_FontAsset ChineseFont;
	public TMP_FontAsset RussianFont;
	public TMP_FontAsset KoreanFont;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        ChangeFont.Instance.FontManager = this;
    }

}
