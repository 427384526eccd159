// Stand-in for Zenject's ZenjectBinding: a scene component whose listed components the scene context binds by their own type.
using UnityEngine;

namespace Zenject
{
    public class ZenjectBinding : MonoBehaviour
    {
        public Component[] Components = new Component[0];
    }
}
