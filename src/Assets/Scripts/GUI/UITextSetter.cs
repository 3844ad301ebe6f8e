using UnityEngine;

/// <summary>
/// Sets its TextMesh's text to entry m_index of its texts in the current language (MgrLanguage),
/// each time it is enabled or told to reload. The texts are data: the line "m_key=text 0|text 1|..."
/// of Resources/Texts/(language's short name).txt; a language without them shows English (US)'s.
/// </summary>
public class UITextSetter : MonoBehaviour
{
	public string m_key = string.Empty;
	public int m_index;

	void OnEnable()
	{
		Reload();
	}

	public void SetIndexAndReload(int index)
	{
		m_index = index;
		Reload();
	}

	void Reload()
	{
		string[] texts = TextsOf(MgrLanguage.currLanguageName);
		if (texts.Length == 0)
		{
			texts = TextsOf(MgrLanguage.ShortName[(int)Language.EnglishUS]);
		}

		if (m_index < texts.Length)
		{
			GetComponentsInChildren<TextMesh>(true)[0].text = texts[m_index];
		}
	}

	string[] TextsOf(string language)
	{
		TextAsset file = Resources.Load<TextAsset>("Texts/" + language);
		if (file == null)
		{
			return new string[0];
		}
		foreach (string line in file.text.Split('\n'))
		{
			if (line.StartsWith(m_key + "="))
			{
				return line.Substring(m_key.Length + 1).TrimEnd('\r').Split('|');
			}
		}
		return new string[0];
	}
}
