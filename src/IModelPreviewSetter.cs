/*
 * Turns a model preview on or off according to a flag.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IModelPreviewSetter
    {
        void ActivatePreview(bool active);
    }
}
