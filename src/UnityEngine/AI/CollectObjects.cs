namespace UnityEngine.AI
{
    /// <summary>
    /// Specifies which objects are collected to represent the meshes from which a NavMesh is generated.
    /// </summary>
    public enum CollectObjects
    {
        /// <summary>
        /// Collect all objects in the scene.
        /// </summary>
        All,
        /// <summary>
        /// Collect the objects within the volume.
        /// </summary>
        Volume,
        /// <summary>
        /// Collect the children of the surface object.
        /// </summary>
        Children
    }
}
