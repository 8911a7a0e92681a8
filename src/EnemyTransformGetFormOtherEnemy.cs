/*
 * Calculator that looks up a transform by id on another enemy. On each calculation it resolves
 * that enemy's own transform finder from the GameObjectContext container on its game object.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 他のエネミーの情報での取得クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyTransformGetFormOtherEnemy")]
    public class EnemyTransformGetFormOtherEnemy : Calculator
    {
        /// <summary>エネミオブジェクト</summary>
        [SerializeField] FlexibleGameObject enemyObject;

        /// <summary>取得するトランスフォームのID</summary>
        [SerializeField] FlexibleField<EnemyTransformId> id;

        /// <summary>取得したトランスフォーム</summary>
        [SerializeField] OutputSlotTransform outputTransform;

        /// <summary>計算する時にコールされる</summary>
        public override void OnCalculate()
        {
            // The bound object is expected to carry a GameObjectContext whose container can
            // resolve a transform finder.
            Zenject.GameObjectContext gameObject = enemyObject.value.GetComponent<Zenject.GameObjectContext>();

            var finder = gameObject.Container.Resolve<IEnemyTransformFinder>();

            outputTransform.SetValue(finder.FindTransform(id.value));
        }
    }
}
