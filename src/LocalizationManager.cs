/*
 * Maps Unity's SystemLanguage values to the two-letter codes that the Localization module uses,
 * and back again. ChangeLanguage switches the active language. StringToLanguageCode turns a stored
 * code back into a SystemLanguage that can be passed to it.
 */
using UnityEngine;
using Framework.Utils;
using Framework.Localization;

public class LocalizationManager : MonoSingleton<LocalizationManager>
{
    public void ChangeLanguage(SystemLanguage languageCode)
    {
        string language;
        switch (languageCode)
        {
            case SystemLanguage.English:
                language = "EN";
                break;
            case SystemLanguage.Spanish:
                language = "ES";
                break;
            case SystemLanguage.Portuguese:
                language = "PT";
                break;
            case SystemLanguage.German:
                language = "DE";
                break;
            // Any language other than the four listed falls back to Spanish; for example, French
            // switches to "ES".
            default:
                language = "ES";
                break;
        }

        Debug.Log("Language set to: " + language);
        Localization.SwitchLanguage(language);
    }

    public SystemLanguage StringToLanguageCode(string languageCodeStr)
    {
        switch (languageCodeStr)
        {
            case "EN":
                return SystemLanguage.English;
            case "ES":
                return SystemLanguage.Spanish;
            case "PT":
                return SystemLanguage.Portuguese;
            case "DE":
                return SystemLanguage.German;
            // Matching is exact and case-sensitive, so "en" or an unknown code also gives Spanish,
            // the same fallback ChangeLanguage uses.
            default:
                return SystemLanguage.Spanish;
        }
    }
}
