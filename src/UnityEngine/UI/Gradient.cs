/*
 * Tints a UI graphic with a vertical gradient by multiplying each vertex colour. ModifyMesh pulls
 * the vertex stream, and ModifyVertices finds its lowest and highest y and blends from bottomColor
 * to topColor by height. The mesh is then rebuilt from the changed list.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseMeshEffect
    {
        [SerializeField] private Color topColor = Color.white;
        [SerializeField] private Color bottomColor = Color.black;
        [SerializeField] private float Center = 1f;


        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive())
                return;

            var vertexList = new List<UIVertex>();
            vertexHelper.GetUIVertexStream(vertexList);

            ModifyVertices(vertexList);

            vertexHelper.Clear();
            vertexHelper.AddUIVertexTriangleStream(vertexList);
        }

        public void ModifyVertices(List<UIVertex> vertexList)
        {
            if (!IsActive() )
                return;

            var count = vertexList.Count;
            if (count == 0)
                return;
            
            // Both bounds start at the first vertex. The else-if is enough, since one y cannot
            // both exceed the top and fall below the bottom.
            float bottomY = vertexList[0].position.y;
            float topY = vertexList[0].position.y;

            for (int i = 1; i < count; i++)
            {
                float y = vertexList[i].position.y;
                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            float uiElementHeight = topY - bottomY;
            
            for (int i = 0; i < count; i++)
            {
                UIVertex uiVertex = vertexList[i];
                // t = (y - bottomY*Center)/height, clamped to 0..1 by Color.Lerp. With y from -50
                // to 50 and Center 1, a vertex at 0 gets t 0.5; with Center 0.5 it gets 0.25, and
                // the bottom clamps to 0. Multiplying keeps the graphic's own colour as the base.
                uiVertex.color = (Color32)((Color)uiVertex.color * Color.Lerp(bottomColor, topColor, (uiVertex.position.y - (bottomY * Center)) / uiElementHeight));
                vertexList[i] = uiVertex;
            }
        }
    }
}
