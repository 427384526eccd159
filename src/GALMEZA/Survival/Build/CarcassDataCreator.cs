/*
 * Editor tool that fills a CarcassData asset from marker transforms, storing each dot's position
 * relative to this object and a sequential grid offset.
 */
using UnityEngine;
using System.Linq;

namespace GALMEZA.Survival.Build
{
    public class CarcassDataCreator : MonoBehaviour
    {
        [SerializeField] private Transform[] dots;
        public BuildType BuildType;
        public CarcassData dataToFill;
        public int delta;
        [ContextMenu("Rewrite Carcass data")]
        public void Set()
        {
            delta = 0;
            // delta is raised inside the Select, and ToArray runs the Select at once. The dots get
            // MatrixLocalDelta of right*1, right*2, and so on, and delta ends equal to the number
            // of dots.
            var data = dots.Select(x=> { delta++; return new CarcassDot{BuildType = BuildType,WorldLocalDelta = transform.InverseTransformPoint(x.transform.position),
                MatrixLocalDelta = Vector3.right*delta}; }).ToArray();
            dataToFill.Dots = data;
        }
    }
}
