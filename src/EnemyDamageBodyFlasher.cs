/*
 * Flashes the renderer's "_Emission2" colour toward flashColor each time the enemy takes positive
 * damage. Setup waits one Update frame, reads the current property-block colour as the base, and
 * builds one paused tween that is reused for every hit.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyDamageBodyFlasher : MonoBehaviour
    {
        [SerializeField] private Renderer meshRenderer;
        [SerializeField] private Color flashColor = Color.white;
        [SerializeField] private float flashDuration = 0.25f;
        [SerializeField] private float flashOvershoot = 4f;
        [SerializeField] private Ease flashEase = Ease.InOutFlash;

        [Inject] private IEnemyDamageObservable enemyStatusObservable;

        private static readonly string propertyName = "_Emission2";

        private void Start()
        {
            if (meshRenderer == null)
            {
                Debug.LogError($"meshRenderer is null.");
                return;
            }

            Observable.NextFrame(FrameCountType.Update).Subscribe(_ =>
            {
                var materialPropertyBlock = new MaterialPropertyBlock();
                meshRenderer.GetPropertyBlock(materialPropertyBlock);
                var baseColor = materialPropertyBlock.GetColor(propertyName);

                void SetColor(Color color)
                {
                    // The block is reread before each write, so other values already in the
                    // renderer's property block are kept.
                    meshRenderer.GetPropertyBlock(materialPropertyBlock);
                    materialPropertyBlock.SetColor(propertyName, color);
                    meshRenderer.SetPropertyBlock(materialPropertyBlock);
                }

                // Auto-kill is off so the same tween can be restarted on every hit. It is linked
                // to the game object, and on completion it snaps the colour back to the base.
                var tween = DOTween.To(() => baseColor, SetColor, flashColor, flashDuration)
                    .SetEase(flashEase, flashOvershoot).SetAutoKill(false).SetLink(gameObject)
                    .OnComplete(() => { SetColor(baseColor); })
                    .Pause();

                enemyStatusObservable.OnDamage().TakeUntilDestroy(this).Subscribe(damage =>
                {
                    // Hits with zero or negative amount do not flash.
                    if (damage.DamageAmount > 0f)
                    {
                        tween.Restart();
                    }
                });
            });
        }
    }
}
