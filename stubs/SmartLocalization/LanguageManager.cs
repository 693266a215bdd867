// Stand-in for SmartLocalization's LanguageManager: a plain singleton that loads the language
// files (Resources/Language.<code>.json, a flat JSON object key -> text) and looks texts up.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

    public class LanguageManager
    {
        private const string DefaultLanguage = "en";

        private static LanguageManager _instance;

        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        /// <summary>Raised after ChangeLanguage has loaded the new language.</summary>
        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>Created on first use, with the default language (English) loaded.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var manager = new LanguageManager();
                    manager.Load(new SmartCultureInfo(DefaultLanguage));
                    _instance = manager;
                }
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        /// <summary>
        /// Keeps the manager across scene loads. This singleton belongs to no scene, so it already
        /// outlives every load; the call only makes sure it exists.
        /// </summary>
        public static void SetDontDestroyOnLoad()
        {
            var manager = Instance;
        }

        /// <summary>The text for the key in the current language, or null for an unknown key.</summary>
        public string GetTextValue(string key)
        {
            string text;
            if (key != null && _texts.TryGetValue(key, out text))
            {
                return text;
            }
            return null;
        }

        /// <summary>
        /// The process's UI language (CultureInfo.CurrentUICulture) when a language file exists
        /// for it, else null.
        /// </summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if (IsLanguageSupported(code))
            {
                return new SmartCultureInfo(code);
            }
            return null;
        }

        private static bool IsLanguageSupported(string languageCode)
        {
            return !string.IsNullOrEmpty(languageCode) && LoadFile(languageCode) != null;
        }

        /// <summary>Loads that language's file and raises OnChangeLanguage.</summary>
        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            Load(cultureInfo);
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        private void Load(SmartCultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                throw new System.ArgumentNullException("cultureInfo");
            }
            var asset = LoadFile(cultureInfo.languageCode);
            if (asset == null)
            {
                throw new System.ArgumentException("No language file Resources/" + FileName(cultureInfo.languageCode) + " for language '" + cultureInfo.languageCode + "'");
            }

            var texts = new Dictionary<string, string>();
            using (var document = JsonDocument.Parse(asset.text))
            {
                foreach (var property in document.RootElement.EnumerateObject())
                {
                    texts[property.Name] = property.Value.GetString();
                }
            }
            _texts = texts;
        }

        private static TextAsset LoadFile(string languageCode)
        {
            return Resources.Load<TextAsset>(FileName(languageCode));
        }

        private static string FileName(string languageCode)
        {
            return "Language." + languageCode;
        }
    }
}
