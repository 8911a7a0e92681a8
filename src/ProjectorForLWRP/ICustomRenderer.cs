/*
 * Lets an object report a Universal Render Pipeline pass event and render with that frame's
 * context and rendering data.
 */
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace ProjectorForLWRP
{
    public interface ICustomRenderer
    {
        RenderPassEvent renderPassEvent { get; }

        void Render(
            ScriptableRenderContext context,
            ref RenderingData renderingData);
    }
}
