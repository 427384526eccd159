/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace GALMEZA.Survival.Craft
{
    public class CraftWorkbenchManager : MonoBehaviour
    {
    }
}
