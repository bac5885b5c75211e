/*
 * Checks that the language code stored as the default value of a per-user registry key picks the
 * UI culture, with an unknown code falling back to en-US, and that resource lookups give the
 * stored text or an empty string.
 */
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using WPFMapForms;
using Xunit;

namespace WPFMapForms.Tests
{
    public class LocalizationTests
    {
        const string LanguageKey = "Software\\BelneLia\\Engineering\\Language";

        [Theory]
        [InlineData("fra", "fr-FR")]
        [InlineData("XYZ", "en-US")]
        public void StoredLanguageSetsTheUICulture(string code, string culture)
        {
            CultureInfo oldCulture = Thread.CurrentThread.CurrentUICulture;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LanguageKey))
            {
                object oldCode = key.GetValue("");
                try
                {
                    // Starting from de-DE, which neither case expects, shows that the call really
                    // changed the culture.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                    key.SetValue("", code);

                    Localization.ApplyAspenLanguageSelection();

                    Assert.Equal(culture, Thread.CurrentThread.CurrentUICulture.Name);
                }
                finally
                {
                    // Puts back the earlier value, or removes the one the test wrote; false keeps
                    // DeleteValue from throwing if the value is already gone.
                    if (oldCode != null)
                        key.SetValue("", oldCode);
                    else
                        key.DeleteValue("", false);
                    Thread.CurrentThread.CurrentUICulture = oldCulture;
                }
            }
        }

        [Fact]
        public void LocalizedResourceValueGivesTheStoredTextOrEmpty()
        {
            Assert.Equal("WARNING", Localization.GetLocalizedResourceValue("MSG WARNING"));
            Assert.Equal("", Localization.GetLocalizedResourceValue("MSG NOT STORED"));
        }
    }
}
