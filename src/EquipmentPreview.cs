/*
 * Rebuilds a player's preview model from an equipment slot. Each call removes the previous model,
 * generates a new one under modelParent, registers its animation assets, moves its child objects
 * onto the preview layer, attaches an Animancer component to its Animator and starts the
 * "Locomotion" transition.
 */
using Animancer;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EquipmentPreview : ModelPreview, IEquipmentPreviewSetter
    {
        [SerializeField]
        AnimancerTransitionHolder transitionHolder;
        [Inject]
        IPlayerModelGenerator playerModelGenerator;

        PlayerModel playerModel;

        ITransition locomotionTransition;

        public void ApplyEquipment(int playerID, EquipmentSlot slot)
        {
            // Only one model exists at a time, so the old one goes before the new one is generated
            // and repeated calls do not stack models.
            if (playerModel != null)
            {
                Destroy(playerModel.gameObject);
            }

            playerModel = playerModelGenerator.Generate(slot, playerID, modelParent);
            // This registration has to happen before ResetAnimation, which looks up "Locomotion"
            // in the same holder.
            transitionHolder.Register(playerModel.AnimationAssetList);

            var previewLayer = LayerMask.NameToLayer(previewLayerName);
            foreach (Transform child in EnumChildrenRecursive(playerModel.transform))
            {
                child.gameObject.layer = previewLayer;
            }

            var animator = playerModel.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                // Each new model gets its own AnimancerComponent, pointed at that model's
                // Animator, so playback drives this rig.
                AnimancerComponent = animator.gameObject.AddComponent<AnimancerComponent>();
                AnimancerComponent.Animator = animator;
            }

            ResetAnimation();

            IEnumerable<Transform> EnumChildrenRecursive(Transform parent)
            {
                // Skip self. Transformエンジンの配列先頭には自身が含まれるため、これをスキップ。
                return parent.GetComponentsInChildren<Transform>().Skip(1);
            }
        }

        void ResetAnimation()
        {
            var animancer = AnimancerComponent;

            locomotionTransition = transitionHolder.GetTransition("Locomotion");
            animancer.Play(locomotionTransition);
        }
    }
}
