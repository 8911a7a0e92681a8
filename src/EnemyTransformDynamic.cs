/*
 * On Start, registers a target transform under an id in the injected dictionary, using its own
 * transform when no target is set. On destroy, it unregisters by disposing the handle the
 * registration returned.
 */
using System;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    /// <summary>
    /// 動的に生成されるEnemyTransform用。
    /// </summary>
    public class EnemyTransformDynamic : MonoBehaviour
    {
        [SerializeField]
        EnemyTransformId id;
        [SerializeField]
        Transform target;

        [Inject]
        IEnemyTransformDictionary enemyTransformDictionary;
        IDisposable disposer;

        // 依存性の問題発生しないようStartタイミングで登録を行う
        public void Start()
        {
            disposer = enemyTransformDictionary.AddTransform(id, target != null ? target : transform);
        }
        private void OnDestroy()
        {
            // The null-conditional covers objects destroyed before Start ran.
            disposer?.Dispose();
        }
    }
}
