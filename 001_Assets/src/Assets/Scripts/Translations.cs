public class Translations
{
    static LanguageCode currentLanguage = LanguageCode.EN;

    public static LanguageCode CurrentLanguage
    {
        get { return currentLanguage; }
        set { currentLanguage = value; }
    }

    // The keys are the English texts, marked with _t t_ (translate) and _s s_ (keep); no other language
    // is shipped with the game, so those answer "_missing_" and the labels fall back to the English text.
    public static string Get(string key, LanguageCode language)
    {
        if (string.IsNullOrEmpty(key) || language != LanguageCode.EN)
        {
            return "_missing_";
        }

        return key.Replace("_t", string.Empty).Replace("t_", string.Empty).Replace("_s", string.Empty).Replace("s_", string.Empty);
    }
}
