/*
 * Page that shows unlocked item icons and a localized description, filled by the presenter through
 * its two setters, and plays an unlock particle on initialization.
 */
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    using System.Collections;

	/// <summary>
	/// アンロックされた、あるいはロックが解除されたアイテムを表示するビュー
	/// </summary>
	public class ItemUnlockView : Page
    {
        [SerializeField]
        private Transform iconParent;

        [SerializeField]
        private TreasureItemIcon itemIconPrefab;

        [SerializeField]
        private ParticlePlayer unlockEffectParticle;

        [SerializeField]
        private LocalizeString descriptionLocalizeString;

        public void AddUnlockItem(Sprite itemIcon)
        {
	        // Each call adds a new icon under iconParent; earlier icons stay, so they accumulate
	        // in call order.
	        var icon = Instantiate(this.itemIconPrefab, this.iconParent);
	        icon.SetIconSprite(itemIcon);
        }

        public void SetDescriptionEntry(string entryName)
        {
	        this.descriptionLocalizeString.SetEntry(entryName);
        }

        public override IEnumerator Initialize()
        {
	        this.unlockEffectParticle.Play();

	        // Ends at once, so initialization does not wait for the particle.
	        yield break;
        }
	}
}
