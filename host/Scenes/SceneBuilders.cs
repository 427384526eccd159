using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>One builder for each scene name that the code loads.</summary>
    public static class SceneBuilders
    {
        public static void Register(bool withLicence)
        {
            SceneManager.RegisterBuilder(Scenes.CONTENT_MANAGER, () => FirstScene.Build(withLicence));
        }
    }
}
