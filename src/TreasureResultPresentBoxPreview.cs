/*
 * Renders a present box into its own render texture through a preview camera and plays the box's
 * entry tween and open animation. Create must run before RenderTexture is read. The page view
 * shows that texture on a raw image and awaits PlayEntryAnimationAsync and then OpenBoxAsync.
 * Destroy removes the object, and OnDestroy releases the texture.
 */
using System;
using System.Threading;
using Animancer;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

namespace Gardador.SBW
{
    public class TreasureResultPresentBoxPreview : MonoBehaviour
    {
        [SoundGroup] [SerializeField] private string openSE = "";

        [SerializeField] private Camera previewCamera;
        [SerializeField] private AnimancerComponent animancer;
        [SerializeField] private ClipTransition openClipTransition;

        [SerializeField] private DOTweenAnimation entryAnimation;

        private RenderTexture renderTexture;

        public RenderTexture RenderTexture => renderTexture;

        public void Create(Vector2Int previewSize)
        {
            previewCamera.transform.localPosition = Vector3.zero;
            // The camera clears to a solid colour and is forced to draw into a render texture.
            previewCamera.clearFlags = CameraClearFlags.SolidColor;
            previewCamera.forceIntoRenderTexture = true;
            renderTexture = new RenderTexture(previewSize.x, previewSize.y, 1, RenderTextureFormat.ARGBFloat,
                RenderTextureReadWrite.Default);
            renderTexture.name = "TreasureResultPresentBoxPreview";
            previewCamera.targetTexture = renderTexture;
            renderTexture.Create();
        }

        public async UniTask PlayEntryAnimationAsync(CancellationToken token)
        {
            entryAnimation.DORestart();
            // The wait covers the tween's delay plus its duration; for example, 0.2 + 0.5 gives
            // 0.7 s. Cancelling the token ends the wait early with an exception.
            await UniTask.Delay(TimeSpan.FromSeconds(entryAnimation.delay + entryAnimation.duration),
                cancellationToken: token);
        }

        public async UniTask OpenBoxAsync(CancellationToken token)
        {
            // An empty sound group name plays no sound.
            if (string.IsNullOrEmpty(openSE) == false) MasterAudio.PlaySoundAndForget(openSE);
            var state = animancer.Play(openClipTransition);
            // Completes once the clip's normalized time reaches 1, that is, after one full play of
            // the transition.
            await UniTask.WaitWhile(predicate: () => state.NormalizedTime < 1, cancellationToken: token);
        }

        public void Destroy()
        {
            // Completes and kills the entry tween before the GameObject is destroyed.
            entryAnimation.DOKill(true);
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            entryAnimation.DOKill(true);

            // Rendertextureを解放してMissing Reference回避
            if (renderTexture != null)
            {
                previewCamera.targetTexture = null;
                renderTexture.Release();
                renderTexture = null;
            }
        }
    }
}
