// Stand-in for SmartLocalization's SmartCultureInfo: names one language the game has a
// language file for.
namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        /// <summary>Two-letter language code, e.g. "en"; the file is Resources/Language.&lt;code&gt;.json.</summary>
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }
}
