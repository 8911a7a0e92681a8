// Stand-ins for small store assets src names: editor attributes (Kogane, Excel importer), TNRD's interface holder, LeTai's UI effects and MagicaCloth's gizmo helper; they hold what is set and draw nothing.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExcelAssetAttribute : Attribute
{
}

namespace Kogane
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SearchableEnumAttribute : PropertyAttribute
    {
    }
}

namespace TNRD
{
    [Serializable]
    public class SerializableInterface<TInterface> where TInterface : class
    {
        [SerializeField] private TInterface value;

        public TInterface Value { get => value; set => this.value = value; }
    }
}

namespace LeTai.TrueShadow
{
    public class TrueShadow : MonoBehaviour
    {
        // Tells the shadow its source changed so it is drawn again; nothing is drawn here.
        public int CustomHash { get; set; }
    }
}

namespace LeTai.Asset.TranslucentImage
{
    public class TranslucentImageSource : MonoBehaviour
    {
    }
}

namespace MagicaCloth
{
    public static class GizmoUtility
    {
        // Gizmos are editor drawing; the stand-in draws nothing.
        public static void DrawWireArrow(Vector3 position, Quaternion rotation, Vector3 size, bool cross)
        {
        }
    }
}
