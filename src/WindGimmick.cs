/*
 * Runs a repeating wind cycle: wait, warning wind, blast, warning wind again, then back to
 * waiting. Update moves one timer through these phases and resets it on each change. Each frame it
 * pushes the phase's force values to the blow area, which are zero unless the game state is
 * Playing. Phase changes also switch the child wind effects and start or stop sounds, with the
 * blast loop sound started on a delay after the blast's opening sound.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class WindGimmick : MonoBehaviour
    {
        public enum Condition
        {
            Wait,
            StartedSignWind,
            BlastWind,
            FinishedSignWind
        }

        [SerializeField, Header("プレイヤー向けの風の強さが有効か？")]
        bool enablePlayerForceAmount = false;

        [SerializeField, Header("予兆風の強さ")]
        float forceAmountOnSignWind = 0.5f;

        [SerializeField, Header("突風の強さ")]
        float forceAmountOnBlastWind = 1.0f;

        [SerializeField, Header("プレイヤー向けの予兆風の強さ")]
        float playerForceAmountOnSignWind = 0.0f;

        [SerializeField, Header("プレイヤー向けの突風の強さ")]
        float playerForceAmountOnBlastWind = 10.0f;

        [SerializeField, Header("プレイヤー向けの突風の加速度(空中時のみ)")]
        float playerAccelerationAmount = 0.0f;

        [SerializeField, Header("予兆風の長さ（時間）")]
        float signWindDuration = 0.3f;

        [SerializeField, Header("突風の長さ（時間）")]
        float blastWindDuration = 0.3f;

        [SerializeField, Header("クールタイム")]
        float coolTime = 5.0f;

        [SerializeField]
        BlowArea blowArea = default;

        [SerializeField, SoundGroup]
        string signWindSE = "";

        [SerializeField, SoundGroup]
        string blastWindStartSE = "";

        [SerializeField, SoundGroup]
        string blastWindLoopSE = "";

        private readonly ManuallySoundPlayer blastWindSoundPlayer = new ManuallySoundPlayer();

        IDisposable blastWindLoopTimer;

        WindEffect[] windEffects;
        /// <summary>
        /// Starts at Wait with the timer at 0, so the first warning wind comes after coolTime; with
        /// the defaults a full cycle is 5 + 0.3 + 0.3 + 0.3 = 5.9 s, give or take a frame per
        /// phase.
        /// </summary>
        Condition condition;
        float timer;

        [Inject]
        IGameState gameState;

        private void Awake()
        {
            // Collected once in Awake, so wind effects added as children later are not driven.
            windEffects = GetComponentsInChildren<WindEffect>();
        }

        // Start is called before the first frame update
        void Start()
        {
            Stop();
        }

        // Update is called once per frame
        void Update()
        {
            switch (condition)
            {
                case Condition.Wait:
                    // Wait clears force, player force and acceleration every frame, since the wind
                    // phases may have set them.
                    blowArea.SetForceAmount(0.0f);
                    blowArea.SetPlayerForceAmount(false, 0);
                    blowArea.SetAccelerationAmount(0.0f);

                    if (coolTime <= timer)
                    {
                        condition = Condition.StartedSignWind;
                        timer = 0;

                        ShowSignWind();
                    }
                    break;
                case Condition.StartedSignWind:
                    SetBlowAreaForce(false);

                    if (signWindDuration <= timer)
                    {
                        condition = Condition.BlastWind;
                        timer = 0;

                        ShowBlastWind();
                    }
                    break;

                case Condition.BlastWind:
                    SetBlowAreaForce(true);

                    if (blastWindDuration <= timer)
                    {
                        condition = Condition.FinishedSignWind;
                        timer = 0;

                        // Cancels the delayed loop start; with the default 0.3 s blast the 1.786 s
                        // delay has not yet elapsed, so the loop only plays when blastWindDuration
                        // is longer than that.
                        blastWindLoopTimer?.Dispose();
                        blastWindSoundPlayer.FadeOut();

                        ShowSignWind();
                    }
                    break;
                case Condition.FinishedSignWind:
                    SetBlowAreaForce(false);

                    if (signWindDuration <= timer)
                    {
                        condition = Condition.Wait;
                        timer = 0;

                        Stop();
                    }
                    break;
            }
            // The timer grows after the phase checks, so a phase ends on the first frame that
            // begins with the timer at or past its duration.
            timer += Time.deltaTime;
        }

        void SetBlowAreaForce(bool blastWind)
        {
            // Outside the Playing state both forces are 0, while the cycle, visuals and sounds
            // keep running.
            var isPlaying = gameState.Current.Value == GameState.Playing;

            blowArea.SetForceAmount(isPlaying
                ? blastWind ? forceAmountOnBlastWind : forceAmountOnSignWind
                : 0f);

            blowArea.SetPlayerForceAmount(enablePlayerForceAmount, isPlaying
                ? blastWind ? playerForceAmountOnBlastWind : playerForceAmountOnSignWind
                : 0f);

            // Acceleration is written only when player force is enabled; otherwise it keeps the 0
            // set during Wait.
            if (enablePlayerForceAmount)
            {
                blowArea.SetAccelerationAmount(playerAccelerationAmount);
            }
        }

        void ShowSignWind()
        {
            foreach (WindEffect windEffect in windEffects)
            {
                windEffect.PlaySignWind();
            }

            MasterAudio.PlaySoundAndForget(signWindSE);
        }

        /// <summary>
        /// Keeps the delayed loop subscription so the end of the blast phase can cancel it;
        /// TakeUntilDestroy also ends it along with the object.
        /// </summary>
        void ShowBlastWind()
        {
            foreach (WindEffect windEffect in windEffects)
            {
                windEffect.PlayBlastWind();
            }

            MasterAudio.PlaySoundAndForget(blastWindStartSE);

            //開始音の後にループを鳴らす
            blastWindLoopTimer = Observable.Timer(TimeSpan.FromSeconds(1.786))
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    blastWindSoundPlayer.Play(blastWindLoopSE);
                });
        }

        /// <summary>
        /// Pauses both emitters of every effect, at Start and when the cycle returns to Wait; the
        /// loop sound is faded separately, at the end of the blast and in OnDestroy.
        /// </summary>
        void Stop()
        {
            foreach (WindEffect windEffect in windEffects)
            {
                windEffect.Stop();
            }
        }

        private void OnDestroy()
        {
            blastWindSoundPlayer.FadeOut();
        }
    }
}
