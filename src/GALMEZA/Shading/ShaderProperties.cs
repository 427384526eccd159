using GALMEZA.Patterns;
using UnityEngine;

namespace GALMEZA.Shading
{
    /// <summary>
    /// Global shader settings.
    /// </summary>
    public class ShaderProperties : Singleton<ShaderProperties>
    {
        /// <summary>
        /// Caps the shader level of detail for every shader, e.g. 200 drops subshaders above 200.
        /// </summary>
        public void SetShaderLOD(int lod)
        {
            Shader.globalMaximumLOD = lod;
            Debug.Log("[ShaderProperties] Shader LOD " + lod);
        }
    }
}
