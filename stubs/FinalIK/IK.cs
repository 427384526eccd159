// Stand-in for FinalIK's AimIK and LimbIK: components that src only holds references to.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
    }

    public class LimbIK : MonoBehaviour
    {
    }
}
