/*
 * Controls a crown icon on the result screen: visibility, local placement, an entry animation, and
 * an effect that starts and stops.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IResultCrownIconSetter
    {
        void SetActive(bool isActive);
        void SetLocalPosition(Vector3 position);
        void PlayEnterAnimation();
        void PlayEffect();
        void StopEffect();
    }

}
