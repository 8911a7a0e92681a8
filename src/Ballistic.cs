/*
 * Asset describing a trajectory; Create returns a new per-flight context.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 弾道
    /// </summary>
    public abstract class Ballistic : ScriptableObject
    {
        public abstract IBallisticContext Create();
    }
}
