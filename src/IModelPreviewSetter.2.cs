/*
 * Declares the write side of a model preview: create it at a texture size, swap its model, play a
 * clip, rotate it about Y and destroy it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public  interface IModelPreviewSetter : IModelPreview
    {
        void Create(Vector2Int textureSize);
        void ChangeModel(GameObject prefab);
        void PlayAnimation(AnimationClip animationClip);
        void UpdateRotateY(float value);
        void Destroy();
    }
}
