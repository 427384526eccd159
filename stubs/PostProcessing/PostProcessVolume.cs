// Stand-in for Unity's Post Processing Stack v2 volume: a component that is switched on and off (the stealth look).
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
    }
}
