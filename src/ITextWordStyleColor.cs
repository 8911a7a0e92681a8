/*
 * Exposes the Color32 vertex color of a text word style.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ITextWordStyleColor
    {
        Color32 VertexColor { get; }
    }
}
