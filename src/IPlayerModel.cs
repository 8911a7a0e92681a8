/*
 * Pairs a model's Animancer component with its animation asset list.
 */
using Animancer;

namespace Gardador.SBW
{
    public interface IPlayerModel
    {
        AnimancerComponent Animator { get; }
        
        PlayerAnimationAssetList AnimationAssetList { get; }
    }
}
