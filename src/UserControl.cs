using System;
using CnControls;
using UnityEngine;

/// <summary>
/// Turns a released screen tap into OnClicked with the tap's screen position.
/// </summary>
public class UserControl : MonoBehaviour
{
    public static event Action<Vector3> OnClicked;

    public string ButtonName = "Screen Touch";

    private void Update()
    {
        if (CnInputManager.GetButtonUp(ButtonName))
        {
            OnClicked?.Invoke(CnInputManager.GetButtonPossition(ButtonName));
        }
    }
}
