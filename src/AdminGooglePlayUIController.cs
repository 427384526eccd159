/*
 * Three button handlers that each pass the request straight to the shared GooglePlayConnection
 * instance, to connect, disconnect or sign out of Google Play.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Services.PlayServices;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdminGooglePlayUIController : UIController
{
    public void Connect()
    {
        Singleton<GooglePlayConnection>.Instance.Connect();
    }

    public void Disconnect()
    {
        Singleton<GooglePlayConnection>.Instance.Disconnect();
    }

    public void SignOut()
    {
        Singleton<GooglePlayConnection>.Instance.SignOut();
    }
}
