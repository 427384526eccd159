using UnityEngine;

namespace GALMEZA.Portable.UI.ControllerUI
{
    /// <summary>
    /// Tween component for UI screens; the game only names it (BuildingUpgradeUIController's using alias).
    /// </summary>
    public class UITween : MonoBehaviour
    {
    }
}
