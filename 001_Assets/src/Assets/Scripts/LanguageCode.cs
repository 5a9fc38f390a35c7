/// <summary>
/// Languages numbered as indexes into Translations' names; ar equals AR.
/// </summary>
public enum LanguageCode
{
    None = 0,
    EN,
    AR,
    ES,
    RU,
    CN,
    ar = AR,
}
