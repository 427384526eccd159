/*
 * Declares a Unity component class with no fields, methods or behaviour.
 */
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Inventory;
using UnityEngine;
using UnityEngine.UI;

public class CraftTakeUIController : MonoBehaviour
{
    
}
