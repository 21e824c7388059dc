/*
 * Loads a key=value string table for the system language from a Resources text asset and serves
 * lookups by key. The single instance is created on the first access to Instance, and its
 * constructor does the loading once. Languages without a case here use the English table.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class LocalizationManager
{
    private static LocalizationManager _Instance = null;

	private string _LoadedFileName = string.Empty;
	private Dictionary<string, string> _Strings = new Dictionary<string, string>();

    public static LocalizationManager Instance
    {
        get
        {
			if (_Instance == null)
			{
				_Instance = new LocalizationManager();
			}

            return LocalizationManager._Instance;
        }
    }
	public LocalizationManager()
	{
		LoadLocalization();
	}

	private void LoadLocalization()
	{
		_Strings.Clear();

		switch (Application.systemLanguage)
		{
		case SystemLanguage.ChineseTraditional:
			_LoadedFileName = "TraditionalChinese";
			break;

		case SystemLanguage.English:
			_LoadedFileName = "English";
			break;

			case SystemLanguage.French:
			_LoadedFileName = "French";
			break;

			case SystemLanguage.Italian:
			_LoadedFileName = "Italian";
			break;

			case SystemLanguage.Korean:
			_LoadedFileName = "Korean";
			break;

			case SystemLanguage.Japanese:
			_LoadedFileName = "Japanese";
			break;

			case SystemLanguage.German:
			_LoadedFileName = "German";
			break;

			case SystemLanguage.Russian:
			_LoadedFileName = "Russian";
			break;

		case SystemLanguage.Spanish:
			_LoadedFileName = "Spanish";
			break;


		default:
			_LoadedFileName = "English";
			break;
		}

		TextAsset file = Resources.Load(_LoadedFileName) as TextAsset;

		// A language whose asset is not found falls back to the English asset.
		if (file == null)
		{
			_LoadedFileName = "English";
			file = Resources.Load(_LoadedFileName) as TextAsset;
		}

		string fileContents = file.text;

		// The alternation tries "\n" and "\r" before "\r\n". A "\r\n" pair therefore splits twice,
		// leaving an empty entry that the empty-line check skips.
		string[] lines = Regex.Split(fileContents, "\n|\r|\r\n");

		foreach (string line in lines) 
		{
			//if the line is empty it will cause the game to crash, this if fixes that
			if (line == string.Empty)
			{
				continue;
			}

			// Each line is key=value, split at the first '=' so the value may hold more; a line
			// without one logs an error and is skipped.
			string[] vals = line.Split(new char[] { '=' }, 2); 
			if (vals.Length != 2)
			{
				Debug.LogError("Formatting issue in line " + line); 
				continue;
			}

			// A duplicate key makes Dictionary.Add throw, and the remaining lines are not loaded.
			_Strings.Add (vals [0], vals [1]);
		}
	}

	public string Get(string inKey)
	{
		// A null key does not equal string.Empty, so it passes this check and reaches TryGetValue.
		if (inKey == string.Empty)
		{
			Debug.LogWarning("Empty Key! " + StackTraceUtility.ExtractStackTrace());
			return string.Empty;
		}
		string val;
		// On a missing key the error is logged and val is still null, so the method returns null.
		if (!_Strings.TryGetValue (inKey, out val)) 
		{
			Debug.LogError("String with key " + inKey + " is missing from " + _LoadedFileName);
		}
		
		return val;
	}
}
