/*
 * Plays a 3D sound effect at this object's position whenever the injected dead state reports a
 * death, but only for the Normal dead state; other dead states play nothing.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 死んだ時にBossらしい音を鳴らす
    /// </summary>
    public class BossEnemyDeadSEPlayer: MonoBehaviour
    {
        [SerializeField] private string deadSE = "SE_Boss01_Dead_A_01";
        [Inject] private IEnemyDeadState enemyDead;

        private void Start()
        {
            enemyDead.OnDeadAlways()
                .Where(deadState => deadState == EnemyDeadState.Normal)
                .Subscribe(_=>
                {
                    MasterAudio.PlaySound3DAtVector3(deadSE, transform.position);
                })
                .AddTo(this);
        }
    }
}
