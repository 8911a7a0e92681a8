/*
 * A UI mesh modifier that mirrors a Graphic's vertices horizontally and/or vertically inside its
 * RectTransform, driven by two serialized flags that can also be toggled through the FlipX and
 * FlipY properties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Gardador.SBW
{
/// <summary>
/// Imageコンポーネントを反転する
/// </summary>
[RequireComponent( typeof( Graphic ) )]
public class FlipImage : UIBehaviour, IMeshModifier
{
    [SerializeField]
    private bool isFlipX;
    [SerializeField]
    private bool isFlipY;

    private RectTransform rectTransform;

    public bool FlipX
    {
        get => isFlipX;
        set => isFlipX = value;
    }

    public bool FlipY
    {
        get => isFlipY;
        set => isFlipY = value;
    }

    protected override void Awake() { rectTransform = transform as RectTransform; }
    /// <summary>
    /// The Mesh overload does nothing; only the VertexHelper path flips.
    /// </summary>
    public    void         ModifyMesh( Mesh mesh ) {}

    public void ModifyMesh( VertexHelper verts )
    {
        // The list is reused across calls to avoid allocating a new one each time the mesh is
        // rebuilt.
        uiVertexList.Clear();
        verts.GetUIVertexStream( uiVertexList );

        var count = uiVertexList.Count;

        for ( var i = 0; i < count; i++ )
        {
            var vertex = uiVertexList[ i ];

            if ( isFlipX )
            {
                // The offset depends on the pivot. For width 100 and pivot 0 the Lerp gives -100,
                // so x 20 becomes (20 - 100) * -1 = 80, mirroring it within the rect; with pivot
                // 0.5 the offset is 0 and x simply negates.
                vertex.position.x += Mathf.Lerp( -rectTransform.rect.width, rectTransform.rect.width, rectTransform.pivot.x );
                vertex.position.x *= -1;
            }

            if ( isFlipY )
            {
                vertex.position.y += Mathf.Lerp( -rectTransform.rect.height, rectTransform.rect.height, rectTransform.pivot.y );
                vertex.position.y *= -1;
            }

            uiVertexList[ i ] = vertex;
        }

        // Replaces the mesh with the flipped triangle stream.
        verts.Clear();
        verts.AddUIVertexTriangleStream( uiVertexList );
    }

    private List<UIVertex> uiVertexList = new List<UIVertex>();
}
}
