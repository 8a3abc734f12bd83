/// <summary>
/// 使用的语言
/// </summary>
public enum LanguageType
{
	/// <summary>
	/// UN_SET is zero, so a default-initialised field reads as unset.
	/// </summary>
	UN_SET,		// 未定义
	CN,			// 中文
	EN,			// 英文
	DE,			// 德文
	JP,			// 日文
	TW			// 繁体中文
}
