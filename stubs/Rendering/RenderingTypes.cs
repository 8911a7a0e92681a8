// Stand-in for SRP core's plain rendering types that src names: shadow casting modes, the render context and RTHandles; nothing is rendered.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }

    public struct ScriptableRenderContext
    {
    }

    public static class RTHandles
    {
    }
}
