using UnityEngine;

/// <summary>
/// Sets its TextMesh's text to entry m_index of its texts in the current language (MgrLanguage),
/// each time it is enabled or told to reload.
/// </summary>
public class UITextSetter : MonoBehaviour
{
	[System.Serializable]
	public class LanguageTexts
	{
		public string[] m_texts = new string[0];
	}

	public int m_index;
	// Indexed by Language; a language without texts shows the first one's
	public LanguageTexts[] m_languages = new LanguageTexts[0];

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
		string[] texts = TextsOf((int)MgrLanguage.currLanguage);
		if (texts.Length == 0)
		{
			texts = TextsOf(0);
		}

		if (m_index < texts.Length)
		{
			GetComponentsInChildren<TextMesh>(true)[0].text = texts[m_index];
		}
	}

	string[] TextsOf(int language)
	{
		return (language < m_languages.Length) ? m_languages[language].m_texts : new string[0];
	}
}
