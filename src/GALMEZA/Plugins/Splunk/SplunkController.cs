using GALMEZA.Portable.Singletons;
using UnityEngine;

namespace GALMEZA.Plugins.Splunk
{
    /// <summary>
    /// Reports handled faults with their context; each report goes to the error log.
    /// </summary>
    public class SplunkController : SingletonMonoBehaviour<SplunkController>
    {
        public void SendException(string message, string stackTrace)
        {
            Debug.LogError("[SplunkController] " + message + "\n" + stackTrace);
        }

        /// <summary>
        /// Same report as SendException; used where the game notes a broken state and goes on.
        /// </summary>
        public void LogException(string message, string details)
        {
            SendException(message, details);
        }
    }
}
