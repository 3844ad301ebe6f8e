/*
 * ShortName and FullName are parallel arrays in the same order; currLanguageName casts
 * currLanguage to int and uses it as an index into ShortName, so every Language value must fall
 * within that array's range.
 */
using UnityEngine;

public static class MgrLanguage {
	public static readonly string [] ShortName = new string [] { "en_us", "en", "de", "es", "fr", "ru", "pt", "jp", "cn_simp", "cn_trad", "kr", "th", "idn" };
	public static readonly string [] FullName = new string [] {"English US", "English", "Deutsch", "Español", "Français", "ру́сский язы́к", "português", "日本語", "简体中文", "繁體中文", "한국어", "ไทย", "Bahasa Indonesia" };

	public static Language currLanguage = Language.EnglishUS;
	public static string currLanguageName { 
		get { return ShortName[(int)currLanguage]; }
	}
}
