/*
 * Component holding only a serialized BehaviourTree reference, set in the Inspector; it defines no
 * methods.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// BehaviourTree パラメーター設定クラス
    /// </summary>
    public class EnemyTreeParameterSetter : MonoBehaviour
    {
        [SerializeField]
        private BehaviourTree prefab;
    }
}
