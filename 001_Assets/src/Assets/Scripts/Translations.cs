public class Translations
{
    // The language is the profile's (V0_ChangeLanguage, kept with its actions), by its English name as the profile's
    // default "English"; before the profile is there, and while the game quits, it is English.
    static readonly string[] names = { "None", "English", "Arabic", "Spanish", "Russian", "Chinese" };

    public static LanguageCode CurrentLanguage
    {
        get
        {
            int i = WizardManager.HasCurrent && !WizardManager.ApplicationIsQuiting ? System.Array.IndexOf(names, WizardManager.Current.Profile.CurrentLanguage) : -1;
            return i > 0 ? (LanguageCode)i : LanguageCode.EN;
        }
        set
        {
            if (value != CurrentLanguage) WizardManager.Current.SetLanguage(names[(int)value]);
        }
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
