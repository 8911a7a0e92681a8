/*
 * Gift boxes that are field items holding a list of contents. When picked up, the white box stops
 * its spin, plays the get effect and sound, and marks itself as got. It then plays an open
 * animation whose Open event scatters the contents, and destroys itself once the animation ends.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレゼントボックスベース
    /// </summary>
    public abstract class PresentBox : FieldItemObject
    {
        /// <summary>
        /// アイテム情報リストに要素を追加
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(ItemData item)
        {
            // Adds to the container made by CreateContainer, so CreateContainer has to have run
            // first.
            this.Container.Add(item);
        }
    }

    /// <summary>
    /// 金色のプレゼントボックス
    /// </summary>
    public class PresentBoxGold : PresentBox
    {

    }

    /// <summary>
    /// 白いプレゼントボックス
    /// </summary>
    public class PresentBoxWhite : PresentBox
    {
        /// <summary>
        /// ボックスの開封SE
        /// </summary>
        [SerializeField, DarkTonic.MasterAudio.SoundGroup]
        private string openSE = "";

        /// <summary>
        /// 回転を管理するアニメーター
        /// </summary>
        [SerializeField]
        private Animator rotationAnimator;

        /// <summary>
        /// 開封アニメーションを行うAnimancer
        /// </summary>
        [SerializeField]
        private Animancer.AnimancerComponent animancer;

        /// <summary>
        /// 開封アニメーションを行うTransition
        /// </summary>
        [SerializeField]
        private Animancer.ClipTransition openClipTransition;

        /// <summary>
        /// 開封時のエフェクトプレハブ
        /// </summary>
        [SerializeField]
        private GameObject openEffectPrefab;

        /// <summary>
        /// 開封時のエフェクト位置
        /// </summary>
        [SerializeField]
        private Transform openEffectPoint;

        /// <summary>
        /// アイテムを散布するクラス
        /// </summary>
        [SerializeField]
        private FieldItemSpreader fieldItemSpreader;

        /// <summary>
        /// Unlike the base class, this override does not publish the pick-up notification and does
        /// not destroy the object at once; destruction waits for the open animation.
        /// </summary>
        public override void OnPickedUp(IItemPickUpper pickUpper)
        {
            // Ignores a second pick-up while the opening is still playing.
            if (isGot.Value) return;

            StopRotation();
            SpawnGetEffect();
            PlayGetSE();
            isGot.Value = true;

            OpenBoxAsync().Forget();
        }

        /// <summary>
        /// 回転アニメーションを停止
        /// </summary>
        private void StopRotation()
        {
            rotationAnimator.enabled = false;
            rotationAnimator.transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// 取得時のボックス開封
        /// </summary>
        /// <returns></returns>
        private async UniTaskVoid OpenBoxAsync()
        {
            var eventName = "Open";
            // The callback is attached to the transition before playing and removed afterward, so
            // SpawnContents runs when the clip reaches its Open event.
            openClipTransition.Events.SetCallback(eventName, SpawnContents);

            var state = animancer.Play(openClipTransition);

            Instantiate(openEffectPrefab, openEffectPoint.position, openEffectPrefab.transform.rotation);

            // Waits until the normalized time reaches 1, one full play of the clip.
            await UniTask.WaitWhile(() => state.NormalizedTime < 1f);

            openClipTransition.Events.RemoveCallback(eventName, SpawnContents);



            Destroy(this.gameObject);
        }

        /// <summary>
        /// ボックスから中身を生成
        /// </summary>
        private void SpawnContents()
        {
            // An empty box spawns nothing and plays no open sound.
            if (Container.Container.Count <= 0) return;

            fieldItemSpreader.Spread(Container.Container, openEffectPoint.position);

            if(!string.IsNullOrEmpty(openSE)) DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(openSE);
        }
    }
}
