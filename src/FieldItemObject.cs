using Cinemachine;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Gardador.SBW;
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// フィールド上に配置されたアイテムオブジェクト
	/// </summary>
	public class FieldItemObject : MonoBehaviour, IFieldItemObject
	{
		#region SerializeField
		/// <summary>
		/// 回収エフェクト
		/// </summary>
		[SerializeField]
		protected GameObject getEffect;

		/// <summary>
		/// エフェクト中心
		/// </summary>
		[SerializeField]
		private Transform centerPivot;

		/// <summary>
		/// アイテム取得判定
		/// </summary>
		[SerializeField]
		private Collider getTrigger;

		/// <summary>
		/// アイテム出現SE
		/// </summary>
		[SerializeField, SoundGroup]
		protected string appearSE = "";

		/// <summary>
		/// アイテム取得時SE
		/// </summary>
		[SerializeField, SoundGroup]
		protected string getSE = "";
		#endregion

		#region Property

		/// <summary>
		/// アイテム情報(ゲームオブジェクト間で共有)
		/// </summary>
		public FieldItemContainer Container { get; private set; }

		/// <summary>
		/// フィールドに配置されいるかどうか
		/// </summary>
		public bool IsStayOnField { get; private set; }
		#endregion

		#region Field

		/// <summary>
		/// Rx用
		/// </summary>
		private readonly CompositeDisposable disposables = new CompositeDisposable();

		/// <summary>
		/// アイテム回収通知
		/// </summary>
		private readonly Subject<IItemPickUpper> onPickedUp = new Subject<IItemPickUpper>();

		/// <summary>
		/// フラグ : アイテムを回収したかどうか
		/// </summary>
		protected readonly ReactiveProperty<bool> isGot = new ReactiveProperty<bool>(false);

		/// <summary>
		/// フラグ : 消滅時
		/// </summary>
		protected readonly Subject<Unit> onDestroyed = new Subject<Unit>();

		#endregion

		#region Getter
		/// <summary>
		/// フラグ : アイテムを回収しているかどうか
		/// </summary>
		public IReadOnlyReactiveProperty<bool> IsGot => isGot;

		/// <summary>
		/// 死亡通知
		/// </summary>
		public IObservable<Unit> OnDestroyed => onDestroyed;
		/// <summary>
		/// アイテム回収通知
		/// </summary>
		public IObservable<IItemPickUpper> OnPickedUpAsObservable => onPickedUp;
		#endregion

		#region Public
		/// <summary>
		/// アイテム回収通知
		/// </summary>
		/// <param name="pickUpper"></param>
		public virtual void OnPickedUp(IItemPickUpper pickUpper)
		{
			// Subscribers are notified before the effect, the sound and the isGot flag, so a
			// subscriber filtering on IsGot still sees false here and the pickup is handled once.
			onPickedUp.OnNext(pickUpper);

			// アイテムを回収したら回収エフェクトを即時生成(SE再生)
			// ボール消滅時には常に呼ばれる
			// そのため、生成したら常にエフェクトが生成されてしまう
			// なので、ここで生成するようにしておく
			SpawnGetEffect();
			PlayGetSE();
			isGot.Value = true;

			// The object is destroyed right after pickup, so OnDestroy fires OnDestroyed as the
			// last notification.
			Destroy(gameObject);
		}

		/// <summary>
		/// アイテム情報作成
		/// </summary>
		public virtual void CreateContainer(FieldItemData item)
		{
			// Each call replaces the container with a new one built from the given data, so items
			// added earlier are dropped.
			Container = new FieldItemContainer(item);
		}
		#endregion

		#region Pravate
		/// <summary>
		/// 生成直後
		/// </summary>
		protected virtual void Start()
		{
			// An empty sound group name skips playback.
			if (!string.IsNullOrEmpty(appearSE)) MasterAudio.PlaySoundAndForget(appearSE);
		}

		/// <summary>
		/// 消滅直前
		/// </summary>
		protected virtual void OnDestroy()
		{
			// Disposing first stops any pending pick-up delay timer before destruction listeners
			// run.
			disposables.Dispose();

			onDestroyed.OnNext(Unit.Default);
		}

		/// <summary>
		/// 回収エフェクトスポーン
		/// </summary>
		protected void SpawnGetEffect()
		{
			if (getEffect != null)
			{
				// The effect takes the prefab's own rotation, not this object's, so it is not
				// tilted by the item's pose.
				Instantiate(getEffect, centerPivot.position, getEffect.transform.rotation);
			}
		}

		/// <summary>
		/// 回収SEを鳴らす
		/// </summary>
		protected void PlayGetSE()
		{
			if (!string.IsNullOrEmpty(getSE)) MasterAudio.PlaySoundAndForget(getSE);
		}
		#endregion

		/// <summary>
		/// 生成直後は回収ができないようにする
		/// </summary>
		/// <param name="delay"></param>
		public void SetPickUpableDelay(float delay)
		{
			getTrigger.enabled = false;
			// Clearing cancels an earlier delay timer, so only the most recent delay re-enables
			// the trigger.
			disposables.Clear();

			// With a delay of zero the trigger is still off until the timer fires on a later tick.
			Observable.Timer(TimeSpan.FromSeconds(delay))
				.Subscribe(_ =>
				{
					getTrigger.enabled = true;
				}).AddTo(disposables);
		}

		/// <summary>
		/// フィールドに存在するか
		/// </summary>
		/// <param name="isStayOnField"></param>
		public void SetIsStayOnField(bool isStayOnField)
		{
			this.IsStayOnField = isStayOnField;
		}

		GameObject IFieldItemObject.gameObject => gameObject;
	}
}
