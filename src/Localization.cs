using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Globalization;


namespace WPFMapForms
{
    /// <summary>
    /// Class to support localization in the UI.
    /// </summary>
    public class Localization
    {

        /// <summary>
        /// Supported languages
        /// </summary>
        public static readonly List<string> SupportedLanguages = new List<string>() { "ENG", "FRA", "ITA", "DEU", "SPA", "JPN", "CHS", "KOR", "RUS", "PTB" };
        

        /// <summary>
        /// Sets current thread CurrentUICulture property based on the language registry key.
        /// CurrentUICulture property is set to culture name associated with registry entry
        /// </summary>
        internal static void ApplyAspenLanguageSelection()
        {
            // well known registry entry where the suite language is saved
            string aspenLangRegistryKey = "HKEY_CURRENT_USER\\Software\\BelneLia\\Engineering\\Language";

            // Reads the key's default value. GetValue returns null when the key is missing, so the
            // "as string" cast and the empty check below cover both a missing and an empty entry.
            string aspenLanguage = Registry.GetValue(aspenLangRegistryKey, null, string.Empty) as string;

            if (string.IsNullOrEmpty(aspenLanguage))
            { // registry entry not found
                // get the languate name based on OS language
                string osLang = Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName;
                // Windows names Spanish by region (ESN, ESM and so on); its code here is SPA.
                if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "es")
                    osLang = "SPA";

                // Only codes in SupportedLanguages map to a culture below; any other OS code would
                // fall through to English anyway.
                if (!SupportedLanguages.Contains(osLang))
                { // not a supported language
                    osLang = "ENG"; // default to English
                }

                // Writing the value back makes the first run fix the language for later runs, even
                // if the OS language changes afterwards.
                Registry.SetValue(aspenLangRegistryKey, null, osLang); // save the OS langauge the registry using the correct format

                aspenLanguage = osLang;
            }

            string newCultureName = string.Empty;
            // Comparison is case-insensitive, so "eng" and "ENG" both map to en-US. Unknown codes
            // also end as en-US, so newCultureName is never empty after this switch.
            switch (aspenLanguage.ToUpperInvariant())
            {
                case "ENG":
                    newCultureName = "en-US";
                    break;
                case "FRA":
                    newCultureName = "fr-FR";
                    break;
                case "ITA":
                    newCultureName = "it-IT";
                    break;
                case "DEU":
                    newCultureName = "de-DE";
                    break;
                case "SPA":
                    newCultureName = "es-ES";
                    break;
                case "JPN":
                    newCultureName = "ja-JP";
                    break;
                case "CHS":
                    newCultureName = "zh-HANS";
                    break;
                case "KOR":
                    newCultureName = "ko-KR";
                    break;
                case "RUS":
                    newCultureName = "ru-RU";
                    break;
                case "PTB":
                    newCultureName = "pt-BR";
                    break;
                default:
                    newCultureName = "en-US";
                    break;
            }

            // if culture information could not be extracted from registry, then don't set the app to specific culture
            // because the result of the default CurrentThread.CurrentUICulture value may not be accurate
            if (!string.IsNullOrEmpty(newCultureName))
            {
                // Skips the reassignment when the thread already uses the target culture, for
                // example en-US on an English system.
                if (Thread.CurrentThread.CurrentUICulture.Name != newCultureName)
                { // new culture name of different than existing
                    // set the CurrentUICulture. All dependent threads will inherit value specified
                    // (most thread that are not explicitly started by custom code. ToolTipServices is one of those threads).

                    CultureInfo newCulture = null;
                    try
                    {
                        // CreateSpecificCulture turns a neutral name into a specific one;
                        // "zh-HANS" is the case here that is not already specific.
                        var specificName = CultureInfo.CreateSpecificCulture(newCultureName).Name; // might throw exception
                        // The second argument true means the user's overrides from Control Panel
                        // are honoured.
                        newCulture = new CultureInfo(specificName, true);
                    }
                    catch (CultureNotFoundException){ }
                    

                    // newCulture is null only when the try block threw CultureNotFoundException.
                    if (newCulture != null)
                    { // ALWAYS   (should find culture in supported languages which is a subset of MS Windows supported languages)
                        Thread.CurrentThread.CurrentUICulture = newCulture; // this has a side effect that resource in RESX that match the name will be used
                    }
                    else
                    { // DEFAULT to english
                        CultureInfo defaultCulture = new CultureInfo("en-US");
                        Thread.CurrentThread.CurrentUICulture = defaultCulture; // this has a side effect that resource default resource in RESX will be used
                    }
                }
            }
        }

        /// <summary>
        /// Get localized resource value from loaded Properties.Resource object
        /// </summary>
        /// <param name="strKey">resource key name</param>
        /// <returns>String Value</returns>
        internal static string GetLocalizedResourceValue(string strKey)
        {
            // An empty string is returned, never null, when the key is blank or missing or the
            // lookup throws.
            string resVal = string.Empty;

            // fix up resource name as they cannot contain spaces
            string resKey = strKey.Replace(" ", "_");

            // Checked after the replace because the key keeps its length; an empty strKey stays
            // empty. A null strKey would throw on Replace before reaching this check.
            if (!string.IsNullOrEmpty(resKey))
            {
                try
                {
                    // GetString looks up the current UI culture set by ApplyAspenLanguageSelection
                    // and falls back to the neutral resources.
                    string str = Properties.Resources.ResourceManager.GetString(resKey);

                    if (!string.IsNullOrEmpty(str))
                    { // something was found
                        resVal = str;
                    }
                }
                catch (Exception )
                {
                }
            }

            return resVal;
        }

    }

}
