// Stand-in for CnControls' SimpleJoystick: the on-screen stick's object; its axes come from CnInputManager.SetAxis.
using UnityEngine;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
    }
}
