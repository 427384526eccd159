/*
 * Holds version and login fields as plain public data with no behaviour.
 */
using UnityEngine;

public class LoginData
{
    public int version;

    public float AppControl;

    public float[] AwalibleVersions;

    public string LoginInformation;
}
