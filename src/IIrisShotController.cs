using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;

namespace Gardador.SBW
{
    /// <summary>
    /// Iris transition that covers or uncovers the screen; each call returns a task that completes
    /// when the animation ends.
    /// </summary>
    public interface IIrisShotController
    {
        /// <summary>
        /// アクティブかどうか
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// 四角を animationTime 秒かけて画面いっぱいに表示する（ ease の設定を使用する）
        /// </summary>
        UniTask IrisInAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 四角を duration 秒かけて指定した ease 値で画面いっぱいに表示する
        /// </summary>
        UniTask IrisInAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default);

        /// <summary>
        /// 四角を animationTime 秒かけて非表示にする（ ease の設定を使用する）
        /// </summary>
        UniTask IrisOutAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 四角を duration 秒かけて指定した ease 値で非表示にする
        /// </summary>
        UniTask IrisOutAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default);
    }
}
