using System.Collections.Generic;
using UnityEngine;
using WelleVo.MatchEngine.Libs.DataStore;

/// <summary>
/// Looks up the game's texts in the language file Resources/Localization/{language}, one
/// "key=text" per line. The language is the stored one, English when none is stored; when the
/// stored language changes, the next read takes the new one. A key the file does not hold reads as
/// the key itself.
/// </summary>
public class TranslationHelper
{
	private static TranslationHelper _instance;

	private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

	private readonly string _language;

	public static TranslationHelper Instance
	{
		get
		{
			if (_instance == null || _instance._language != StoredLanguage())
			{
				_instance = new TranslationHelper();
			}
			return _instance;
		}
	}

	private static string StoredLanguage()
	{
		return Services.GetDataService().GetValue(DataStoreKey.Language) as string ?? "en";
	}

	private TranslationHelper()
	{
		string language = _language = StoredLanguage();
		TextAsset file = Resources.Load<TextAsset>("Localization/" + language) ?? Resources.Load<TextAsset>("Localization/en");
		if (file == null)
		{
			return;
		}
		foreach (string line in file.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				_texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			}
		}
	}

	public string GetTextValue(string key)
	{
		string text;
		return key != null && _texts.TryGetValue(key, out text) ? text : key;
	}
}
