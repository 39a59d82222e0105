/*
 * A graphic that builds an empty mesh, so it draws nothing but still serves as a UI raycast
 * target.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class Empty4Raycast : MaskableGraphic
    {
        protected Empty4Raycast()
        {
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
}
