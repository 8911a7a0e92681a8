/*
 * Read side of the movie collection screen. It exposes the page container key, the movie master
 * data and item data, a reactive flag for whether a playback sequence is running, and the selected
 * stage model, with a lookup from item ID to movie item data.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.InputSystem;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UniRx;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IMovieCollectionModel
    {
        string MainPageContainerKey { get; }

        /// <summary>ムービー一覧のマスターデータ</summary>
        IMovieMasterData MovieMasterData { get; }

        /// <summary>映像データ</summary>
        ItemData[] MovieData { get; }

        /// <summary>ムービー再生シーケンス中か</summary>
        IReadOnlyReactiveProperty<bool> IsPlayMovieSequence { get; }
        
        /// <summary>選択されたステージのモデル</summary>
        ISelectedStageModelSetter SelectedStageModel { get; } 

        /// <summary>ムービー情報のデータを取得する</summary>
        MovieItemData FindMovieItemData(ItemID itemID);
    }
}
