/*
 * Declares an awaitable fade controller with an active flag and fade-in and fade-out calls. Each
 * call either uses the defaults or takes a duration and a DOTween ease, and every call accepts a
 * cancellation token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;

namespace Gardador.SBW
{
    public interface IFadeController
    {
        /// <summary>
        /// Besides the awaited fades, IsActive is the state that callers can poll.
        /// </summary>
        bool IsActive { get; }
        
        /// <summary>
        /// 現在のイーズ、かつデフォルトの時間でフェードインする
        /// </summary>
        UniTask FadeInAsync(CancellationToken cancellationToken = default);
        
        /// <summary>
        /// 指定の時間と、現在のイーズでフェードインする
        /// </summary>
        UniTask FadeInAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// 現在のイーズ、かつデフォルトの時間でフェードアウトする
        /// </summary>
        UniTask FadeOutAsync(CancellationToken cancellationToken = default);
        
        /// <summary>
        /// 指定の時間、かつ現在のイーズでフェードアウトする
        /// </summary>
        UniTask FadeOutAsync(float duration, Ease ease = Ease.Unset, CancellationToken cancellationToken = default);
    }
}
