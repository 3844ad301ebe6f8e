/// <summary>
/// Indexes MgrLanguage.ShortName; UITextSetter falls back to EnglishUS, value 0, when a language
/// has no texts.
/// </summary>
public enum Language {
	EnglishUS,
	English,
	German,
	Spanish,
	French,
	Russian,
	Portuguese,
	Japanese,
	ChineseSimplified,
	ChineseTraditional,
	Korean,
	Thai,
	Indonesian
}
