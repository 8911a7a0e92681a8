/*
 * Extends the movie collection model with player input registration and an awaitable playback
 * sequence that takes both an addressable scene reference and a scene name.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IMovieCollectionModelSetter : IMovieCollectionModel
    {
        /// <summary>プレイヤーの入力を登録する</summary>
        void SetPlayerInput(PlayerInput playerInput);

        /// <summary>ムービー再生シーケンス</summary>
        UniTask PlayMovieSequenceAsync(AssetReferenceScene loadSceneReference, string sceneName);
    }
}
