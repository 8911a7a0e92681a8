/*
 * Keeps a boss camera target on a position constraint with exactly one source, which behaviour
 * tree actions switch between a given enemy and this object. Awake creates the constraint beside
 * this object, with this transform as its source. SetCameraTarget and ResetCameraTarget each
 * remove source 0 and add a replacement, so the count stays at one. OnDestroy destroys the
 * constraint object, since it is not a child.
 */
using UnityEngine;
using UnityEngine.Animations;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// BossEnemyCameraTargetManipulatorSoul の本体のカメラターゲットポジションを操るスクリプト。
    /// ボスの挙動により、指定したターゲットポジションに移動する。
    /// 座標の変更はBehaviourTree上で行う。
    /// </summary>
    public class BossEnemyCameraTargetManipulatorSoul : MonoBehaviour,IBossEnemyCameraTarget,IBossEnemyCameraTargetSetter
    {
        [SerializeField] private PositionConstraint positionConstraintPrefab;
        

        Transform IBossEnemyCameraTarget.CameraTarget => positionConstraint.transform;

        [Inject] IEnemySummoner summoner;
        
        private PositionConstraint positionConstraint;

        public void SetCameraTarget(EnemyBehaviour enemy)
        {
            // Depends on the single source added in Awake being present at index 0.
            positionConstraint.RemoveSource(0);
            ConstraintSource source = new ConstraintSource();
            // An enemy that exposes its own camera target is followed through that transform;
            // otherwise its root transform is used.
            if (enemy.TryGetComponent<IBossEnemyCameraTarget>(out var target))
            {
                source.sourceTransform = target.CameraTarget;
            }
            else
            {
                source.sourceTransform = enemy.transform;    
            }
            
            source.weight = 1;
            positionConstraint.AddSource(source);
        }
        
        public void ResetCameraTarget()
        {
            // Restores the same single self source that Awake installs.
            positionConstraint.RemoveSource(0);
            ConstraintSource source = new ConstraintSource();
            source.sourceTransform = this.transform;
            source.weight = 1;
            positionConstraint.AddSource(source);
        }
        
        private void Awake()
        {
            positionConstraint = Instantiate(positionConstraintPrefab, transform.parent);
            
            ConstraintSource source = new ConstraintSource();
            source.sourceTransform = this.transform;
            source.weight = 1;
            positionConstraint.AddSource(source);
            positionConstraint.constraintActive = true;
        }


        private void OnDestroy()
        {
            Destroy(positionConstraint.gameObject);
            positionConstraint = null;
        }
    }
}
