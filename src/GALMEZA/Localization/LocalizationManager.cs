using System;
using SmartLocalization;

namespace GALMEZA.Localization
{
    /// <summary>
    /// Looks texts up in the loaded SmartLocalization language by "Category.Key". A missing text
    /// falls back to the key itself, except tips, which give an empty string so the caller decides.
    /// </summary>
    public static class LocalizationManager
    {
        private const string ITEM_CATEGORY = "Item.";
        private const string TIP_CATEGORY = "Tip.";
        private const string QUEST_NOTIFICATION_CATEGORY = "QuestNotification.";
        private const string DIALOGUE_CATEGORY = "Dialogue.";

        private static readonly string[] _hieroglyphLanguages = { "zh", "ja", "ko" };

        /// <summary>
        /// Raised with the new language code whenever SmartLocalization changes language.
        /// </summary>
        public static event Action<string> OnLocalizationChanged;

        static LocalizationManager()
        {
            LanguageManager.Instance.OnChangeLanguage += manager =>
            {
                if (OnLocalizationChanged != null)
                {
                    OnLocalizationChanged(manager.LoadedLanguage);
                }
            };
        }

        public static string GetValue(string key)
        {
            return Localize(key, key);
        }

        /// <summary>
        /// The category is put before the key as given, e.g. ("Shop.", "StarterPack") reads
        /// "Shop.StarterPack"; the bare key is the fallback.
        /// </summary>
        public static string GetValueWithinCategory(string category, string key)
        {
            return Localize(category + key, key);
        }

        public static string GetItemName(string itemName)
        {
            return GetValueWithinCategory(ITEM_CATEGORY, itemName);
        }

        public static string GetTip(string message)
        {
            return Localize(TIP_CATEGORY + message, string.Empty);
        }

        public static string GetQuestNotification(string notification)
        {
            return GetValueWithinCategory(QUEST_NOTIFICATION_CATEGORY, notification);
        }

        public static string GetDialogueLane(string line)
        {
            return GetValueWithinCategory(DIALOGUE_CATEGORY, line);
        }

        /// <summary>
        /// Chinese, Japanese and Korean texts have no spaces to wrap at, so best-fit is off for them.
        /// </summary>
        public static bool IsHieroglyphLanguageActive()
        {
            var language = LanguageManager.Instance.LoadedLanguage;
            if (string.IsNullOrEmpty(language))
            {
                return false;
            }
            foreach (var code in _hieroglyphLanguages)
            {
                if (language.StartsWith(code, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static string Localize(string key, string fallback)
        {
            var value = LanguageManager.Instance.GetTextValue(key);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
