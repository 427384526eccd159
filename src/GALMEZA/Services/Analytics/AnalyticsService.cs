/*
 * Opens the DevToDev session when this singleton starts and closes it when it is destroyed. It
 * also exposes a one-parameter event helper used by other code.
 */
using UnityEngine;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Services.Analytics
{
    public class AnalyticsService : SingletonMonoBehaviour<AnalyticsService>
    {
		void Start()
		{
			DevToDev.Analytics.StartSession();
			// systemMemorySize is in megabytes, so devices under 850 MB are reported once per
			// session, with model and name as the parameter key.
			if(SystemInfo.systemMemorySize < 850)
			{
				AnalyticsService.SendEvent("Low Device",  SystemInfo.deviceModel + " | " + SystemInfo.deviceName, "SystemInfo.systemMemorySize < 850");
			}
		}

		public override void OnDestroy()
		{
			DevToDev.Analytics.EndSession();
			// Ends the session before the base singleton teardown runs.
			base.OnDestroy();
		}

        #region STATICS

        public static void TrackTime(string category, string variable, int time, string label)
        {
        }

        public static void SendEvent(string category, string action, string lable = "")
        {
			var evnt = new DevToDev.CustomEventParams();
			// The action becomes the parameter name and the label its value, so each call sends
			// one key/value pair under the category.
			evnt.AddParam(action, lable);
			DevToDev.Analytics.CustomEvent(category, evnt);
        }

        #endregion
    }
}
