/*
 * Unlock entry for one world and stage, holding the contents it grants.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Gardador.SBW
{
	[Serializable]
	public class ItemUnlockStageData
	{
		[SerializeField] private int       world;
		[SerializeField] private int       stage;
		[SerializeField] private UnlockItemContents[] contents;

		public int World => world;
		public int Stage => stage;
		public UnlockItemContents[] Contents => contents;

		/// <summary>
		/// True when at least one content entry has IsAnnounce set; an empty array gives false.
		/// </summary>
		public bool IsAnnounce =>
			contents.Where(x => x.IsAnnounce)
			        .Any();
	}
}
