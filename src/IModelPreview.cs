/*
 * Exposes the RenderTexture that holds a model preview.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IModelPreview
    {
        RenderTexture RenderTexture { get; }
    }
}
