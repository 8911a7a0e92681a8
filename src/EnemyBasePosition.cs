/*
 * Holds the stage object reference passed in by the setter and reads that object's position and
 * rotation on each access, so the base pose follows the object. Enemy initialization does nothing
 * here.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyBasePosition : MonoBehaviour, IEnemyBasePositionSetter, IEnemyBasePositionGetter, IEnemyInitializable
    {
        /// <summary>
        /// Both base values need SetStageLocation to have run first.
        /// </summary>
        public Vector3 BasePosition => StageObjectReference.StageObject.transform.position;
        public Quaternion BaseRotation => StageObjectReference.StageObject.transform.rotation;
        public EnemyStageObjectReference StageObjectReference { get; private set; } = null;
        void IEnemyBasePositionSetter.SetStageLocation(EnemyStageObjectReference stageObjectReference) => StageObjectReference = stageObjectReference;
        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject) { }
    }
}
