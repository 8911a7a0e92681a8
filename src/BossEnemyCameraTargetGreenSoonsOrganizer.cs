/*
 * Drives a boss camera target that follows the summoned enemies. Each summon adds the enemy as an
 * equal-weight source of a position constraint, and that enemy's destruction removes it again. The
 * constraint lives on a separate object that is destroyed along with this component.
 */
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Animations;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// BossEnemyCameraTargetGreenSoonsOrganizer の召喚中の場合の中点をカメラ位置とするクラス。
    /// 召喚中でない場合は、このオブジェクトの位置をカメラターゲットに設定する
    /// </summary>
    public class BossEnemyCameraTargetGreenSoonsOrganizer : MonoBehaviour,IBossEnemyCameraTarget
    {
        [SerializeField] private PositionConstraint positionConstraintPrefab;
        
        Transform IBossEnemyCameraTarget.CameraTarget => positionConstraint.transform;

        [Inject] IEnemySummoner summoner;
        
        private PositionConstraint positionConstraint;
        
        /// <summary>
        /// Working list of current sources, pushed to the constraint in full after every change;
        /// two weight-1 sources at (0,0,0) and (4,0,2) put the target at (2,0,1).
        /// </summary>
        List<ConstraintSource> sources = new List<ConstraintSource>(2);

        private void Awake()
        {
            // Created under this object's parent rather than under this object, so it is not
            // destroyed with it, and OnDestroy destroys it explicitly.
            positionConstraint = Instantiate(positionConstraintPrefab, transform.parent);
        }

        
        private void Start()
        {
            summoner.OnSummonEnemy()
                .Subscribe(enemy =>
                {
                    ConstraintSource source = new ConstraintSource();
                    source.sourceTransform = enemy.transform;
                    source.weight = 1;
                    sources.Add(source);
                    positionConstraint.SetSources(sources);
                    positionConstraint.constraintActive = true;
                    
                    enemy.OnDestroyAsObservable()
                        .Subscribe(_ =>
                        {
                            sources.Remove(source);
                            positionConstraint.SetSources(sources);
                        })
                        .AddTo(this);
                    

                })
                .AddTo(this);
        }

        private void OnDestroy()
        {
            Destroy(positionConstraint.gameObject);
            positionConstraint = null;
        }
    }
}
