// Stand-in for SmartLocalization's LanguageManager: the texts of the loaded language, read from a .resx-style file in Resources.
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private const string LanguageFilePath = "SmartLocalizationLanguage/Language.";
        private const string DefaultLanguage = "en";

        private static LanguageManager _instance;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        private LanguageManager()
        {
            Load(DefaultLanguage);
        }

        public static LanguageManager Instance
        {
            get { return _instance ?? (_instance = new LanguageManager()); }
        }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public string LoadedLanguage { get; private set; }

        /// <summary>Null when the loaded language has no such key.</summary>
        public string GetTextValue(string key)
        {
            return key != null && _texts.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>Reads Resources/SmartLocalizationLanguage/Language.{code}, a .resx-style list of data entries (name, value).</summary>
        private void Load(string languageCode)
        {
            var file = Resources.Load<TextAsset>(LanguageFilePath + languageCode);
            if (file == null)
            {
                Debug.LogError("[LanguageManager] Language file not found: " + LanguageFilePath + languageCode);
                return;
            }
            foreach (var data in XDocument.Parse(file.text).Root.Elements("data"))
            {
                _texts[(string)data.Attribute("name")] = (string)data.Element("value");
            }
            LoadedLanguage = languageCode;
        }
    }
}
