using GALMEZA.Portable.Singletons;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Holds the scene's post-processing volumes; the stealth volume is on while the player crouches.
/// </summary>
public class PostProcessManager : SingletonMonoBehaviour<PostProcessManager>
{
    public PostProcessVolume _stealthVolume;
}
