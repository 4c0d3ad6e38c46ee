/// <summary>
/// The languages of LangDB.xml, by the name its Loc elements carry.
/// </summary>
public enum SupportedLanguage
{
	English = 0
}
