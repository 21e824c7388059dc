/*
 * Sets the font of this object's TextMeshPro for a few system languages and fills its text from
 * LocalizationManager. When a tag override is set, Start shows that key's string. SetTag applies a
 * new tag at once and uses the current text as the key when the tag is empty. SetString only
 * stores the tag, which takes effect only if Start has not yet run.
 */
using UnityEngine;
using TMPro;

public class LocalizeTextMeshPro : MonoBehaviour
{
	[SerializeField] string _LocalizationTagOverride = string.Empty;

	// Use this for initialization
	void Start ()
	{
		TextMeshPro text = GetComponent<TextMeshPro>();
		if (text == null)
		{
			Debug.LogError("Cannot find needed text component on object: " + this.gameObject.name);
		}

		//Initial Localization goes here
		switch(Application.systemLanguage)
		{
		case SystemLanguage.ChineseTraditional:
			text.font = ChangeFont.Instance.FontManager.ChineseFont;
			break;

		case SystemLanguage.Russian:
			text.font = ChangeFont.Instance.FontManager.RussianFont;
			break;

		case SystemLanguage.Korean:
			text.font = ChangeFont.Instance.FontManager.KoreanFont;
			break;
		}

		if (_LocalizationTagOverride != string.Empty)
		{
			TextMeshPro meshText = GetComponent<TextMeshPro> ();
			meshText.SetText(LocalizationManager.Instance.Get(_LocalizationTagOverride));
		}

	}

	public void SetTag(string newTag)
	{
		_LocalizationTagOverride = newTag;

		TextMeshPro meshText = GetComponent<TextMeshPro> ();
		string key = _LocalizationTagOverride != string.Empty ? _LocalizationTagOverride : meshText.text;
		meshText.SetText(LocalizationManager.Instance.Get(key));
	}

	public void SetString(string newTag)
	{
		_LocalizationTagOverride = newTag;
	}

}
