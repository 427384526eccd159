// Stand-in for Android Native's AndroidNativeUtility and AndroidMessage: the store page opens as a URL, popups are logged.
using UnityEngine;

public static class AndroidNativeUtility
{
    public static void OpenAppRatingPage(string url)
    {
        Application.OpenURL(url);
    }
}

public class AndroidMessage
{
    public static AndroidMessage Create(string title, string message)
    {
        Debug.Log("[AndroidMessage] " + title + ": " + message);
        return new AndroidMessage();
    }
}
