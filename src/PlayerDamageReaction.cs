/*
 * Turns hits passed on by PlayerDamageReciever into health loss and a physical reaction, but only
 * while the game is Playing. Health loss goes through IsIgnoreDamage and ApplyDamage, which
 * subtract HP, start timed invincibility, play feedback and notify the shared damage event.
 * Knock-back goes through IsIgnoreReaction and DamageReaction. OnDamaged fires for every hit that
 * passes IsIgnoreDamage, even when ApplyDamage returns early because the player is already dead.
 */
using System;
using Cinemachine;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    public class PlayerDamageReaction : MonoBehaviour
    {
        [SerializeField]
        private PlayerCharacterController controller;

        [SerializeField]
        private PlayerDamageReciever damageReciever;

        [SerializeField]
        private PlayerEffects effects;

        [SerializeField]
        private PlayerInvincibleBlinker blinker;

        [SerializeField]
        private PlayerKnockBacker knockBacker;

        [SerializeField]
        private CinemachineImpulseSource damageImpulse;

        [SerializeField, SoundGroup]
        private string damageSE = "";

        [Inject] private IGameState gameState;
        [Inject] private IPlayerParameters parameters;
        [Inject] private IPlayerConditionSetter condition;
        [Inject] private IGamepadVibrationEventTrigger vibrationEventer;
        [Inject] private IPlayerDamageEventTrigger damageEventTrigger;
        [Inject] private IPlayerGamingInput playerGamingInput;

        private readonly Subject<Damage> onDamaged = new Subject<Damage>();

        public IObservable<Damage> OnDamaged => onDamaged;

        private void Start()
        {
            damageReciever.OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(recievedDamage =>
                {
                    OnDamageRecieved(recievedDamage.Damage);
                });
        }

        private void OnDamageRecieved(Damage damage)
        {
            if (gameState.Current.Value != GameState.Playing) return;

            // Health loss and reaction are decided separately, so an ignored hit can still knock
            // the player back. Invincibility is read before this hit starts its own.
            var isInvincible = condition.IsInvincible;
            if (!IsIgnoreDamage(damage))
            {
                ApplyDamage(damage);
                onDamaged.OnNext(damage);
            }

            if (!IsIgnoreReaction(damage))
            {
                DamageReaction(damage, isInvincible);
            }
        }

        private void ApplyDamage(Damage damage)
        {
            // A dead player gets no further HP loss, invincibility or feedback.
            if (condition.IsDead) return;

            // If Amount is fractional, the int cast truncates it, so 2.7 becomes 2 and an amount
            // between 0 and 1 passes IsIgnoreDamage yet removes no HP.
            condition.Health.Sub((int)damage.Amount);
            // Invincibility starts after the subtraction, so it guards against the following hits,
            // not this one.
            condition.SetInvincible(parameters.InvincibleTimeOnDamage);
            blinker.StartBlink();

            MasterAudio.PlaySoundAndForget(damageSE);
            damageImpulse.GenerateImpulse();

            DamageVibration();

            effects.SpawnHitEffect();

            // The condition itself is passed as the IPlayerID of the damaged player.
            damageEventTrigger.Notify(condition);
        }

        private bool IsIgnoreDamage(Damage damage)
        {
            // 無敵状態はダメージを無効
            if (condition.IsInvincible) return true;

            // ダメージ0以下の処理は無視
            if (damage.Amount <= 0) return true;

            // プレイヤーからのダメージは無視
            if (damage.Owner is DamageOwnerPlayer) return true;

            // ギミックからのダメージを無視する設定の場合は無視
            if (parameters.IsIgnoreDamageGimmick && damage.Source == DamageSource.Gimmick) return true;

            return false;
        }

        private void DamageReaction(Damage damage, bool isInvincible)
        {
            if (damage is AddForceDamage addForceDamage)
            {
                // 無敵状態（ギミック以外）はリアクションを無効
                if (isInvincible && addForceDamage.Source != DamageSource.Gimmick) return;

                // The player turns to face against the push, flattened to the horizontal plane,
                // and is then knocked along the full force, including its vertical part.
                Vector3 rotateForce = -addForceDamage.Force;
                rotateForce.y = 0;
                rotateForce = rotateForce.normalized;

                controller.SetRotation(Quaternion.LookRotation(rotateForce));
                knockBacker.KnockBack(addForceDamage.Force, addForceDamage.Duration);
            }

            if (damage is ExplosionForceDamage explosionForceDamage)
            {
                // 無敵状態（ギミック以外）はリアクションを無効
                if (isInvincible && explosionForceDamage.Source != DamageSource.Gimmick) return;

                ExplosionForce force = explosionForceDamage.Force;
                float duration = explosionForceDamage.Duration;

                // The push points away from the blast centre on the horizontal plane. At (3,0,4)
                // with the centre at the origin and HorizontalForce 10, forceVector is (6,0,8),
                // and UpwardModifier is added as lift; the player turns to face the centre.
                Vector3 forceVector = controller.transform.position - force.Center;
                forceVector.y = 0;
                forceVector = forceVector.normalized * force.HorizontalForce;

                controller.SetRotation(Quaternion.LookRotation(-forceVector));
                knockBacker.KnockBack(forceVector + (Vector3.up * force.UpwardModifier), duration);
            }
        }

        private bool IsIgnoreReaction(Damage damage)
        {
            // 自機が自機にダメージを与えた場合はリアクションしない
            if (damage.Owner is DamageOwnerPlayer) return true;

            // Player-owned hits are also filtered by IsIgnoreDamage, so they cause neither HP loss
            // nor knock-back.
            return false;
        }

        private void DamageVibration()
        {
            // The rumble goes to the gamepad bound to this player's own input.
            var gamepad = playerGamingInput.Input.GetDevice<UnityEngine.InputSystem.Gamepad>();
            vibrationEventer.Vibration(new GamepadVibrationEventParam(gamepad, 0f, 0.8f, 0.4f));
        }
    }
}
