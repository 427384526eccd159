/*
 * Forwards a UI action to the event aggregator in two forms. For example, ReportUIEvent("Bag")
 * reports ("OpenMenu", "Bag") and then the bare event "OpenMenuBag".
 */
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem
{
	public class QuestUIReporter : MonoBehaviour
	{
		[Inject]
		private EventAggregator _aggregator;

		public void ReportEvent(string action, string value)
		{
			_aggregator.ReportEvent(action, value);
			_aggregator.ReportEvent(action + value, string.Empty);
		}

		public void ReportUIEvent(string value)
		{
			ReportEvent("OpenMenu", value);
		}
	}
}
