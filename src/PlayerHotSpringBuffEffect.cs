/*
 * Heals the player 1 HP per interval during the hot spring buff. OnStarted stores the settings,
 * resets the timer and raises the HotSpring flag, Update ticks only while settings are present,
 * and OnFinished clears both the settings and the flag.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    /// <summary>
    /// 温泉からくるバフ
    /// </summary>
    public class PlayerHotSpringBuffEffect
    {
        // 再生するSE名
        private static readonly string HotSpringSE = "SE_World_Gimmick_W0_B_01";

        /// <summary>
        /// 経過時間
        /// </summary>
        private float elapsedTime;

        private IHotSpringSettings settings;
        private IPlayerBuffConditionSetter buffConditionSetter;
        private IPlayerHealEventTrigger healEventTrigger;

        /// <param name="buffConditionSetter">温泉バフを設定するインターフェース</param>
        /// <param name="healEventTrigger">HP回復イベントを通知するインターフェース</param>
        public PlayerHotSpringBuffEffect(IPlayerBuffConditionSetter buffConditionSetter, IPlayerHealEventTrigger healEventTrigger)
        {
            this.buffConditionSetter = buffConditionSetter;
            this.healEventTrigger = healEventTrigger;
        }

        public void Update(float deltaTime)
        {
            // Null settings means the effect is inactive, so Update does nothing before OnStarted
            // and after OnFinished.
            if (settings == null)
            {
                return;
            }

            elapsedTime += deltaTime;

            // At most one heal per Update, and the timer resets to zero, dropping any overshoot.
            // For example, an interval of 2 with 0.5 s frames heals on the fourth frame, while a
            // single 5 s frame heals only once.
            if (settings.HealInterval <= elapsedTime)
            {
                //通知する回復イベント
                var e = new HealEvent(1);

                healEventTrigger.Notify(e);
                elapsedTime = 0;

                //SEを再生
                MasterAudio.PlaySoundAndForget(HotSpringSE);
            }
        }

        public void OnStarted(IHotSpringSettings settings)
        {
            this.settings = settings;
            elapsedTime = 0;
            buffConditionSetter.Add(PlayerBuff.HotSpring);
        }

        public void OnFinished()
        {
            settings = null;
            buffConditionSetter.Remove(PlayerBuff.HotSpring);
        }
    }
}
