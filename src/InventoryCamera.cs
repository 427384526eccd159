/*
 * Turns the inventory camera on or off to follow EquipSystemUIController.OnSupermanSetActive, and
 * starts it disabled each time the component is enabled.
 */
using GALMEZA.Patterns;
using GALMEZA.Survival.Person.Equip.UI;
using UnityEngine;

public class InventoryCamera : SingletonMono<InventoryCamera>
{

    public Camera _camera;

    private void OnEnable()
    {
        ListenSetActive(false);
        EquipSystemUIController.OnSupermanSetActive += ListenSetActive;
    }

    private void OnDisable()
    {
        EquipSystemUIController.OnSupermanSetActive -= ListenSetActive;
    }

    public void ListenSetActive(bool state)
    {
        // Unity's implicit bool skips an unassigned or destroyed camera.
        if (_camera)
            _camera.enabled = state;
    }
}
