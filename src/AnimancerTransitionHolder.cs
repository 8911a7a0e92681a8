/*
 * Keeps an instantiated copy of a PlayerAnimationAssetList and indexes both of its pair lists in a
 * dictionary, so callers can look up a transition by string key. Register replaces any earlier
 * registration. Clear, which OnDestroy also runs, destroys the copy and empties the dictionary.
 */
using UnityEngine;
using UniRx;
using Animancer;

namespace Gardador.SBW
{
    /// <summary>
    /// アセットからAnimancerの再生クリップの情報を作成し、所持するクラス。
    /// GotoTransition時にアニメーション指定文字列から、このクラスを経由してAnimationClipを取得して再生する。
    /// </summary>
    public class AnimancerTransitionHolder : MonoBehaviour
    {
        private AnimancerTransitionDictionary dictionary = new AnimancerTransitionDictionary();
        private PlayerAnimationAssetList instantiatedAsset;

        public ITransition GetTransition(string key)
        {
            // The found flag is ignored; the caller receives whatever TryGetTransition writes to
            // its out value and must handle a missing key itself.
            dictionary.TryGetTransition(key, out var transition);
            return transition;
        }

        /// <summary>再生用アニメーションアセットを登録する</summary>
        public void Register(PlayerAnimationAssetList animationAssetList)
        {
            Clear();
            // Only this copy is ever passed to Destroy in Clear, so the asset handed to Register
            // is left intact.
            instantiatedAsset = GameObject.Instantiate(animationAssetList);
            dictionary.AddAssets(instantiatedAsset.AssetPairs);
            dictionary.AddAssets(instantiatedAsset.Float1AssetPairs);
        }

        private void OnDestroy()
        {
            Clear();
        }

        private void Clear()
        {
            if (instantiatedAsset != null)
            {
                Destroy(instantiatedAsset);
                instantiatedAsset = null;
            }
            dictionary.Clear();
        }



    }
}
