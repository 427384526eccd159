/*
 * Downloads the sale campaign config when the singleton wakes and caches the raw JSON in
 * PlayerPrefs. If the request fails, it falls back to the cached copy. Subscribers to
 * OnLoadedConfig are notified after either path yields a config; anything that subscribes later
 * should read ConfigStorage instead.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

namespace GALMEZA.StoreSale
{
    public class StoreSaleController : GALMEZA.Portable.Singletons.SingletonMonoBehaviour<StoreSaleController>
    {
        private string _textConfig;
        private SaleConfigStorage _config;

        private const string URL = "http://203.0.113.10/actionConfig";
        private const string SALE_CFG = "SALE_CFG";

        [SerializeField]
        private bool _isTest = false;

        private double _mockDate = 1;

        public SaleConfigStorage ConfigStorage { get { return this._config; } }
        public event Action<SaleConfigStorage> OnLoadedConfig;

        /// <summary>
        /// First entry of the list, or null while nothing is loaded or the list is empty.
        /// </summary>
        public SaleConfig GetFistConfig()
        {
            if (ConfigStorage == null) return null;
            if (ConfigStorage.ActionSurvival == null || ConfigStorage.ActionSurvival.Length == 0) return null;
            return ConfigStorage.ActionSurvival[0];
        }

        protected override void OnAwake ()
        {
            base.OnAwake();
            // Runs from OnAwake, so the request starts as soon as the singleton exists.
            StartCoroutine(GetSaleConfig());
        }

        void CreateMockConfig()
        {
            var listSku = new List<string> { "coins100.50", "coins200.50", "coins500.30", "coins1000.50", "coins1000.70", "coins2000.40", "coins2000.60", "coins6000.30", "coins6000.80" };

            this._config = new SaleConfigStorage();
            this._config.ActionSurvival = new SaleConfig[1];
            // Writes dates in the day.month.year form that SaleConfig parses. Only the day is
            // kept, so with _mockDate 1 the sale runs from the start of today to the start of
            // tomorrow.
            var nowDate = string.Format(@"{0}.{1}.{2}", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year);
            var nextDate = string.Format(@"{0}.{1}.{2}", DateTime.Now.AddDays(_mockDate).Day, DateTime.Now.AddDays(_mockDate).Month, DateTime.Now.AddDays(_mockDate).Year);
            this._config.ActionSurvival[0] = new SaleConfig(listSku.PeekRandom(), "1", nowDate, nextDate);
        }
        IEnumerator GetSaleConfig()
        {
            WWW www = new WWW(URL);
            yield return www;
            if (www.error != null)
            {
                // With no cached copy, no config is loaded and the event is not raised.
                GetConfigFromPrefs();
                yield break;
            }

            _textConfig = www.text;
            this._config = JsonUtility.FromJson<SaleConfigStorage>(_textConfig);

            // Caches before notifying, so listeners always run after the new copy is stored.
            WriteConfig();
            RaiseOnLoadedConfig();

            www.Dispose();
        }

        void RaiseOnLoadedConfig()
        {
            if (this.OnLoadedConfig != null) this.OnLoadedConfig(_config);
        }

        void GetConfigFromPrefs()
        {
            var currectConfig = PlayerPrefs.GetString(SALE_CFG, string.Empty);
            if (!string.IsNullOrEmpty(currectConfig))
            {
                this._config = JsonUtility.FromJson<SaleConfigStorage>(currectConfig);
                RaiseOnLoadedConfig();
            }

        }

        void WriteConfig()
        {
            // Stores the raw response text, which is the same text the fallback parses on the next
            // failed request.
            if (this._config != null)
                PlayerPrefs.SetString(SALE_CFG, _textConfig);
        }
    }
}
