/*
 * An invisible Graphic: it clears its mesh, so nothing is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
 
public sealed class Touchable : Graphic
{
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
