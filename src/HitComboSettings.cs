/*
 * Asset holding the combo duration and the combo step at which a jingle check passes.
 */
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// ヒットコンボ設定
	/// </summary>
	[CreateAssetMenu(menuName = "SnowBros/Settings/HitCombo")]
	public class HitComboSettings : ScriptableObject, IHitComboSettings
	{
		[SerializeField, Header("コンボ持続時間")] float duration = 10f;
		[SerializeField, Header("ジンクルを再生する規定コンボ回数")]
		int specificComboCountForJignle;

		public float Duration => duration;

		/// <summary>
		/// With specificComboCountForJignle 5, counts 5 and 10 return true, 7 returns false, and 0
		/// returns false.
		/// </summary>
		public bool IsMultipleOfSpecificCombo(int count) => 0 < count && count % specificComboCountForJignle == 0;
	}
}
