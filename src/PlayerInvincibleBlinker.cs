/*
 * Tints every material on the player's child renderers with a gradient while the player is
 * invincible. StartBlink resets the phase and arms the effect. Update then advances the phase and
 * samples the gradient at the absolute sine of it. Once the player dies or loses invincibility,
 * Update restores the default color and stops.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW 
{
    public class PlayerInvincibleBlinker : MonoBehaviour
    {
        [SerializeField]
        private float speed = 1f;

        [SerializeField]
        private string propertyName;

        [SerializeField]
        private Color defaultColor;

        [SerializeField]
        private Gradient gradient;

        [Inject]
        private IPlayerCondition condition;

        /// <summary>
        /// Filled from Renderer.materials, which gives per-renderer material instances, so they are
        /// destroyed in OnDestroy.
        /// </summary>
        private readonly List<Material> materialList = new();

        private Renderer[] playerRenderers;

        private float t;
        private bool isOnBlink;

        public void StartBlink()
        {
            t = 0f;
            SetColor(defaultColor);
            isOnBlink = true;
        }

        private void Start()
        {
            playerRenderers = GetComponentsInChildren<Renderer>();

            foreach (var renderer in playerRenderers)
            {
                materialList.AddRange(renderer.materials);
            }
        }

        private void Update()
        {
            if (!isOnBlink)
            {
                return;
            }

            // Death also ends the blink, so the default color is restored even if the invincible
            // flag is still set.
            if (condition.IsDead || !condition.IsInvincible)
            {
                isOnBlink = false;
                SetColor(defaultColor);
                return;
            }

            t += Time.deltaTime * speed;

            // Example: with speed 1, t reaches about 1.57 after 1.57 seconds, giving gradient key
            // 1. The absolute sine makes the key run 0 to 1 to 0 every 3.14 units of t.
            float blinkT = Mathf.Sin(t);
            var color = gradient.Evaluate(Mathf.Abs(blinkT));

            SetColor(color);
        }

        private void SetColor(Color c)
        {
            foreach (var m in materialList)
            {
                m.SetColor(propertyName, c);
            }
        }

        private void OnDestroy()
        {
            foreach (var m in materialList)
            {
                Destroy(m);
            }
            materialList.Clear();
        }
    }
}
