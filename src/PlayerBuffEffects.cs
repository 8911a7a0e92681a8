/*
 * Shows player buffs and healing as particle effects. Adding a buff lazily instantiates and plays
 * the prefab bound to that buff, and removing the buff stops it. Heal events play a shared heal
 * effect and, when HP actually rose, show a pooled pop-up text. All three subscriptions are made
 * in Start and end when this component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーのバフを視覚化するクラス
    /// </summary>
    public class PlayerBuffEffects : MonoBehaviour
    {
        [SerializeField]
        private ItemEffectBindData[] bindDatas;
        [SerializeField]
        private ParticlePlayer healEffectPrefab;
        [SerializeField]
        private Transform buffEffectParent;
        [SerializeField]
        private ItemPopUpTextSettings popUpTextSettings;

        [Inject]
        private IPlayerBuffCondition buffCondition;
        [Inject]
        private IPlayerHealEvent healEvent;
        [Inject]
        private IIngamePopUpTextSpawner popUpTextSpawner;

        /// <summary>
        /// 生成済みのエフェクト
        /// </summary>
        private readonly Dictionary<PlayerBuff, ParticlePlayer> dictionary = new Dictionary<PlayerBuff, ParticlePlayer>();

        private ParticlePlayer healEffect;

        private ParticlePlayer HealEffect
        {
            get
            {
                // Unity's null check also treats a destroyed object as missing, so a destroyed
                // heal effect is recreated on its next use.
                if (healEffect == null)
                {
                    healEffect = Instantiate(healEffectPrefab, buffEffectParent);
                }
                return healEffect;
            }
        }

        private void Start()
        {
            buffCondition.OnAdded
                .TakeUntilDestroy(this)
                .Subscribe(buff =>
                {
                    if (!dictionary.TryGetValue(buff, out var entry))
                    {
                        var prefab = GetPrefab(buff);
                        //対応しているアイテムが無い場合
                        if (prefab == null)
                        {
                            // Nothing is cached for an unbound buff, so every later add repeats
                            // the lookup.
                            return;
                        }
                        entry = Instantiate(prefab, buffEffectParent);
                        dictionary.Add(buff, entry);
                    }

                    entry.Play(true);
            });

            buffCondition.OnRemoved
                .TakeUntilDestroy(this)
                .Subscribe(buff =>
            {
                // A removal for a buff that never got an effect is ignored.
                if (dictionary.TryGetValue(buff, out var entry))
                {
                    entry.Stop();
                }
            });

            healEvent.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(result =>
            {
                HealEffect.Play(true);
                // The heal particles play for every heal event, but the text appears only when HP
                // went up, e.g. not for 5 → 5.
                if (result.IsHpHealed)
                {
                    var popUpObject = popUpTextSpawner.Rent();

                    // Returns the pop-up to the spawner once it reports finished; TakeUntilDisable
                    // ends this handler when the pop-up object is disabled, so the handler does
                    // not outlive that active period.
                    popUpObject.OnFinished
                        .TakeUntilDisable(popUpObject.gameObject)
                        .Subscribe(_ => popUpTextSpawner.Return(popUpObject));

                    var item = popUpTextSettings.HealSettings;
                    popUpObject.SetText(item.Text);
                    popUpObject.SetColor(item.Color);
                    popUpObject.PopUp(transform, popUpTextSettings.PopUpTextOffset);
                }
            });
        }

        private ParticlePlayer GetPrefab(PlayerBuff buffType)
        {
            foreach (var t in bindDatas)
            {
                if (t.BuffType == buffType)
                {
                    return t.Prefab;
                }
            }

            return null;
        }

        [Serializable]
        public class ItemEffectBindData
        {
            [SerializeField]
            private PlayerBuff buffType;
            [SerializeField]
            private ParticlePlayer prefab;

            public PlayerBuff BuffType => buffType;
            public ParticlePlayer Prefab => prefab;
        }
    }
}
