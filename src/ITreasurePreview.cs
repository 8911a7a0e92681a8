/*
 * Treasure preview lifecycle: initialize, create a model from a prefab, rotate it on Y, change its
 * layout, and destroy it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ITreasurePreview
    {
        void Initialize();
        void CreateModel(GameObject prefab);
        void UpdateRotateY(float value);
        void ChangeLayout(TreasurePreview.LayoutMode mode);
        void Destroy();
    }
}
