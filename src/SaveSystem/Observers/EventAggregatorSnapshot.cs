/*
 * Snapshot of the aggregator's received events as a string dictionary. The parameterless
 * constructor lets Json.NET rebuild it and fill RecievedEvents, while the other constructor
 * captures the aggregator's current events.
 */
using System.Collections.Generic;

namespace SaveSystem.Observers
{
    /// <summary>
    /// Слепок сейва словаря событий.
    /// </summary>
    public class EventAggregatorSnapshot : AbstractSnapshot
    {
        public Dictionary<string, string> RecievedEvents;
        

        [Newtonsoft.Json.JsonConstructor]
        public EventAggregatorSnapshot()
        {

        }

        public EventAggregatorSnapshot(EventAggregator aggr)
        {
            RecievedEvents = aggr.GetRecievedEvents();
        }


        public override string GetData()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

    }
}
