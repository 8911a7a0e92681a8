using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="MissionModel"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IMissionModel
    {
        /// <summary>
        /// ミッションデータを match しているアイコンスプライトを取得する
        /// </summary>
        Sprite GetIconSprite(ItemID fieldItemID);
        
        /// <summary>
        /// ミッションに設定されているアイコンのスプライトを取得する
        /// </summary>
        bool TryGetIconSprite(MissionData missionData, out Sprite sprite);

        /// <summary>
        /// 割り当てられた全てのミッションで設定されているアイテムを取得しているか
        /// </summary>
        bool HasAllMissionRewardItems(MissionData missionData);

        /// <summary>
        /// 表示するミッションのキュー数
        /// 0を超えている場合は、表示すべきミッションがある
        /// </summary>
        int ShowMissionDataQueueCount { get; }

        /// <summary>
        /// 今のエリア
        /// </summary>
        int CurrentArea { get; }
        
        /// <summary>
        /// ミッションView関係モデルが使用するKeyのデータ
        /// </summary>
        IMissionKeyData KeyData { get; }

        /// <summary>
        /// ミッションイベント
        /// </summary>
        IMissionEvent MissionEvent { get; }

        /// <summary>
        /// Condition of the mission with the given id.
        /// </summary>
        MissionCondition GetCondition(string id);

        /// <summary>
        /// Current hit combo count, used by combo missions.
        /// </summary>
        IReadOnlyReactiveProperty<int> CurrentComboCount { get; }

        /// <summary>
        /// エリアが完了したら発行するイベント
        /// </summary>
        IObservable<Unit> OnAreaFinished { get; }
        
        /// <summary>
        /// インゲームのチュートリアルイベント
        /// </summary>
        IInGameTutorialEvent InGameTutorialEvent { get; }
        
        /// <summary>
        /// いまのゲームの状態
        /// </summary>
        IGameState GameState { get; }
    }

    /// <summary>
    /// <see cref="IMissionModel"/> で使用するセッターメソッドを所有するインターフェース
    /// </summary>
    public interface IMissionModelSetter : IMissionModel
    {
        /// <summary>
        /// 表示完了したときにミッションデータをDequeueする
        /// </summary>
        MissionData DequeueShowMissionData();

        /// <summary>
        /// ヴィジュアル表示用のミッションを登録
        /// </summary>
        /// <returns>挿入データが存在した場合はtrue</returns>
        bool AddMission(MissionData missionData);
    }
}
