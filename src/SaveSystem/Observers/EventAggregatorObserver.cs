/*
 * Saves and restores the event aggregator's received events under the fixed key "EAGGR". On save
 * it writes a JSON snapshot of the aggregator to DataBasePrefs. On load, which is skipped for a
 * new game or missing data, it deserializes the snapshot and pushes the events back into the
 * aggregator.
 */
using Newtonsoft.Json;
using GALMEZA.SaveSystem.Database;

namespace SaveSystem.Observers
{
    /// <summary>
    /// Обзервер словаря событий. Слушает сигналы сохранения из SaveController и обрабатывает события.
    /// </summary>
    public class EventAggregatorObserver : AbstractObserver
    {
        private EventAggregator _eventAggregator;
        private EventAggregatorSnapshot _snapshot;

        public EventAggregatorObserver(EventAggregator aggr)
        {
            _eventAggregator = aggr;
            // The base constructor has already subscribed to SaveController, so this extra call
            // restores saved events immediately at construction.
            OnLoadHandler(GALMEZA.Survival.SaveLoadModule.SaveController.GlobalSaveId);
        }

        protected override string SAVE_KEY
        {
            get { return "EAGGR"; }
        }

        protected override void OnLoadHandler(int Id)
        {
            if (GALMEZA.Survival.SaveLoadModule.SaveController.IsNewGame)
            {
                return;
            }

            string data = DataBasePrefs.GetKey<string>(SAVE_KEY);
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            _snapshot = JsonConvert.DeserializeObject<EventAggregatorSnapshot>(data);
            ApplySnapshot();
        }

        protected override void OnSaveHandler(int saveID)
        {
            // A fresh snapshot is taken on each save, so the stored JSON reflects the aggregator
            // at the moment of saving.
            _snapshot = new EventAggregatorSnapshot(_eventAggregator);
            DataBasePrefs.WriteKey<string>(SAVE_KEY, _snapshot.GetData());
        }

        protected override void ApplySnapshot()
        {
            _eventAggregator.SetRecievedEvents(_snapshot.RecievedEvents);
        }
    }
}
