/*
 * Button hooks that schedule a local Android notification or cancel all scheduled ones, through
 * the notification manager singleton.
 */
using UnityEngine;

public class LocalNotificationUIController : MonoBehaviour
{
	public void LocalNotify()
    {
        SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification("Notification", "10 second", 10);
    }

    public void ClearAll()
    {
        SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
    }
}
