/*
 * Turns each child mesh renderer, in the order found, into its own LOD level of the group fetched
 * on reset, through an editor context menu command.
 */
using UnityEngine;

public class LODSetup : MonoBehaviour
{
    [SerializeField]
    private LODGroup _lodGroup;
    public float    CULL_PERCENTS = 0.05f;

    void Reset()
    {
        _lodGroup = GetComponent<LODGroup>();
    }

    [ContextMenu("SetUp")]
    void SetUp()
    {
        MeshRenderer[]  renderers = GetComponentsInChildren<MeshRenderer>();
        LOD[]           lods = new LOD[renderers.Length];

        for (var i = 0; i < lods.Length; ++i)
        {
            // With three renderers, the thresholds come out about 0.683, 0.367 and 0.05.
            lods[i] = new LOD();
            // Levels split the range above CULL_PERCENTS equally; the last level culls at CULL_PERCENTS.
            lods[i].screenRelativeTransitionHeight = 1f - (1f - CULL_PERCENTS) * (i + 1) / lods.Length;
            lods[i].renderers = new Renderer[1] { renderers[i] };
        }
        _lodGroup.SetLODs(lods);
        _lodGroup.RecalculateBounds();
    }
}
