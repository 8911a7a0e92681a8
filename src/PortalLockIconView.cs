/*
 * Shows one icon per key that a portal needs in order to unlock. The icon prefab and unlock effect
 * are chosen by the key item. Add builds the icons, ShakeIcons flashes them when an unlock attempt
 * fails, and UnlocK replaces them with unlock effects.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ポータルのアンロックに必要な鍵を取得したときに表示させるアイコンのビュー
    /// </summary>
    public class PortalLockIconView : MonoBehaviour
    {
        [Serializable]
        private class BindData
        {
            [SerializeField] private ItemID keyID;
            [SerializeField] private PortalLockIcon iconPrefab;
            [SerializeField] private GameObject unlockEffectPrefab;
            
            public ItemID KeyID => keyID;
            public PortalLockIcon IconPrefab => iconPrefab;
            public GameObject UnlockEffectPrefab => unlockEffectPrefab;
        }
        
        [SerializeField] private BindData[] bindDatas;
        [SerializeField] private Transform iconParent;
        [SerializeField] private Transform unlockEffectParent;
        [SerializeField] private Color shakeIconColor = Color.red;
        [SerializeField] private Ease coloringEase = Ease.InCubic;
        [SerializeField] private DOTweenAnimation shakeAnimation;
        [SerializeField, SoundGroup]private string shakeSE = "";
        [SerializeField, SoundGroup]private string unlockSE = "";
        
        /// <summary>
        /// Set by Add and reused by UnlocK to pick the effect prefab.
        /// </summary>
        private BindData keyBindData;
       
        private PortalLockIcon[] icons=Array.Empty<PortalLockIcon>();

        public void Add(ItemID id, int count)
        {
            // A count of zero or less, or a key with no matching entry, leaves the current icons
            // unchanged.
            if (count <= 0)
            {
                return;
            }
            
            // The first entry whose key matches is used if several share a key.
            keyBindData = bindDatas
                .Where(x => x.KeyID == id)
                .FirstOrDefault();

            if (keyBindData == null)
            {
                return;
            }
            
            // Replaces the icon array with count fresh instances under iconParent.
            icons = new PortalLockIcon[count];
            for (int i = 0; i < count; i++)
            {
                icons[i] = Instantiate(keyBindData.IconPrefab, iconParent);
            }
        }
        
        public void UnlocK()
        {
            foreach (var icon in icons)
            {
                var position = icon.transform.position;
                var rotation = icon.transform.rotation;
                // Each effect is spawned at its icon's position and rotation, and the icon is then
                // hidden.
                var effect = Instantiate(keyBindData.UnlockEffectPrefab, position, rotation, unlockEffectParent);
                icon.gameObject.SetActive(false);
            }
            
            // The unlock sound plays once for the whole set, not once per icon.
            MasterAudio.PlaySoundAndForget(unlockSE);
        }

        public void ShakeIcons()
        {
            // Rewinding first lets a repeated failure restart the shake from the beginning.
            shakeAnimation.tween.Rewind(true);
            shakeAnimation.tween.Play();
            var duration = shakeAnimation.duration;
            
            foreach (var icon in icons)
            {
                // The colour flash uses the shake duration so the tint fades back to white as the
                // shake ends.
                icon.DOColor(shakeIconColor, duration, coloringEase);
            }
            
            MasterAudio.PlaySoundAndForget(shakeSE);
        }
    }
}
