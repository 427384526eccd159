/*
 * Shows one of several renderers at a time as stages of a cut object, chosen from a remaining
 * fraction or by stepping forward, and stores a cut point relative to the object. It also runs in
 * edit mode, so the context menu commands work outside play.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Inventory;
using UnityEngine;

[ExecuteInEditMode]
public class MeshChange : MonoBehaviour
{
    [SerializeField] 
    Renderer[] renderers;

    [SerializeField]
    GameObject cut_obj;

    int currentCut = 0;

    [SerializeField] Vector3 deltaCut = Vector3.zero;

    public void UpdateMesh(float percents)
    {
         // Maps higher percents to earlier renderers: with 4 renderers, 0.5 gives 1, 1 gives -1
         // (clamped to 0) and 0 gives 3.
         int index = (int)((1 - percents) * (renderers.Length) - 1);
        
         Debug.Log(percents + "renderers.Length " + renderers.Length + "    cureent Mesh "  +index);
        
        
        index = Mathf.Clamp(index, 0, renderers.Length - 1);

        foreach (var r in renderers)
        {
            if (r == null) continue;
            r.enabled = renderers[index] == r;
        }

    }


    [ContextMenu("Next")]
    public void Next()
    {
        currentCut++;
        // Stepping stops at the last renderer.
        currentCut = Mathf.Clamp(currentCut, 0, renderers.Length - 1);
        
         foreach (var r in renderers)
        {
          
            if (r == null) continue;
            r.enabled = renderers[currentCut] == r;
        }

    }

    public int GetRenderersLength()
    {
        return renderers.Length;
    }

    public int GetCurrentCut()
    {
        return currentCut;
    }

    public Vector3 GetCutPosition()
    {
        return deltaCut + transform.position;
    }

    [ContextMenu("Cut")]
    public void SetDeltaCut()
    {
        // Stored as an offset so GetCutPosition follows the object when it moves.
        deltaCut = cut_obj.transform.position - transform.position;
    }
}
