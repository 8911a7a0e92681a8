/*
 * Holds the layer indices used with Animancer: the base layer is 0 and the action layer is 1.
 */
using UnityEngine;
using UniRx;
using Animancer;

namespace Gardador.SBW
{
    /// <summary>
    /// AnimancerのLayer番号を管理するクラス
    /// </summary>
    public class AnimancerLayer
    {
        public readonly static int BaseLayer = 0;
        public readonly static int ActionLayer = 1;
    }
}
