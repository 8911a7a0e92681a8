/*
 * Gives other code access to an enemy's model renderer and animator; if no renderer is assigned,
 * Awake takes the first Renderer among children, including inactive ones.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyModel : MonoBehaviour
    {
        [SerializeField] private Renderer modelRenderer;
        [SerializeField] private Animator modelAnimator;

        private void Awake()
        {
            if (modelRenderer == null)
            {
                modelRenderer = GetComponentInChildren<Renderer>(true);
            }
        }

        public Renderer EnemyModelRenderer => modelRenderer;
        public Animator EnemyModelAnimator => modelAnimator;
    }
}
