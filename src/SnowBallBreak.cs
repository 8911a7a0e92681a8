/*
 * Destroys a snowball by a hit (Break) or by melting (Melt). Both paths hand every valid wrapped
 * object back to its own parent and empty the wrapper before the object is destroyed. Break also
 * launches the freed objects, may add one combo, requests prizes that grow with extra kicks, shows
 * a kick-back bonus text and plays an effect and a sound. Melt only frees the objects and can play
 * the effect and the melt sound. Both paths mark the shared condition as broken, which other
 * components read through IsBroken.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SnowBallBreak : MonoBehaviour
    {
        [SerializeField] private SnowBallWrapper wrapper;
        [SerializeField] private float forceAmountOnBreak = 5f;
        [SerializeField] private GameObject breakEffectPrefab;
        [SerializeField] private SnowBallConditionContainer conditionContainer;

        [Inject] private IHitComboUpdater comboUpdater;
        [Inject] private IPrizeSpawnEventTrigger prizeSpawnEventer;
        [Inject] private IPrizeSpawnerSettings spawnerSettings;
        [Inject] private IKickBackBonusView kickBackBonusView;

        [SerializeField, SoundGroup] private string breakSE = "";
        [SerializeField, SoundGroup] private string meltSE = "";

        private SnowBallCondition Condition => conditionContainer.Condition;

        public bool IsBroken()
        {
            return Condition.IsBroken;
        }

        /// <summary>
        /// Runs once per ball: the broken flag set further down makes later calls return at once,
        /// such as a hit and a burst on the same frame.
        /// </summary>
        public void Break(int damageAmount)
        {
            // 壊す処理が二度走らないように
            if (Condition.IsBroken) return;

            var hasComboTarget = false;

            foreach (var wrapable in wrapper.Wrapables)
            {
                if (WrapableUtility.IsValid(wrapable))
                {
                    wrapper.SetUpParent(wrapable, wrapable.WrapParent);
                    // 割れたものを飛ばす
                    var randomDir = Random.onUnitSphere;
                    // Mirroring the random direction into the upper half keeps pieces from flying
                    // downward: (0.6, -0.8, 0) becomes (0.6, 0.8, 0), and a force of 5 gives (3,
                    // 4, 0).
                    randomDir.y = Mathf.Abs(randomDir.y);
                    var breakForce = randomDir * forceAmountOnBreak;
                    var damage = new BallBreakDamage(damageAmount, breakForce, DamageLayer.Enemy);
                    damage.SetDamageOwner(Condition.DamageOwner);
                        
                    wrapable.OnBreak(damage);
                    if (wrapable.IsAddComboOnBreak)
                        hasComboTarget = true;
                }
            }

            // At most one combo is added however many pieces ask for it, and only if the ball's
            // damage owner is the player.
            hasComboTarget &= Condition.IsComboAchieved();

            if (hasComboTarget)
                comboUpdater.AddCombo();

            wrapper.Clear();

            var spawnNum = spawnerSettings.SushiSpawnNum + Condition.AdditionalKickedCount;
            // Each kick past the first adds one prize, up to the cap: a base of 3, two extra kicks
            // and a max of 4 give min(5, 4) = 4.
            spawnNum = Mathf.Min(spawnNum, spawnerSettings.SushiSpawnNumMax);
            var breakPosition = transform.position;

            // スポーン
            var request = new PrizeSpawnRequest(breakPosition, spawnNum);

            prizeSpawnEventer.RequestSushi(request);

            Condition.SetIsBroken(true);

            // キックバックボーナスのテキストを出現
            if (Condition.AdditionalKickedCount > 0)
            {
                const string bonusStringKey = "Ingame_KickBackResult";
                var pos = transform.position;
                var args = new Dictionary<string, object> { { "0", Condition.AdditionalKickedCount } };
                kickBackBonusView.Spawn(pos, bonusStringKey, args);
            }

            // 壊れたエフェクトを出す
            Instantiate(breakEffectPrefab, transform.position, breakEffectPrefab.transform.rotation);

            // 壊れた時のSE
            MasterAudio.PlaySound3DAtVector3AndForget(breakSE, transform.position);

            // 雪玉を壊す
            Destroy(gameObject);
        }

        public void Melt(bool isPlayEffect)
        {
            foreach (var wrapable in wrapper.Wrapables)
            {
                if (WrapableUtility.IsValid(wrapable))
                {
                    wrapper.SetUpParent(wrapable, wrapable.WrapParent);
                    // Melted pieces get an empty damage instead of a launch force.
                    wrapable.OnBreak(Damage.Empty);
                }
            }

            wrapper.Clear();
            Condition.SetIsBroken(true);

            if (isPlayEffect)
            {
                // 溶けたエフェクトを出す
                Instantiate(breakEffectPrefab, transform.position, breakEffectPrefab.transform.rotation);

                // 溶けた時のSE
                MasterAudio.PlaySound3DAtVector3AndForget(meltSE, transform.position);
            }

            Destroy(gameObject);
        }
    }
}
