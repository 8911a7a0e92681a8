/*
 * Holds the main game progress saved in a slot: progress markers, coin counts, slot items, and
 * lists of condition records, seen tutorial names, finished secret mission IDs and
 * HiddenTomCondition records. List fields are exposed only as IReadOnlyList views. They change
 * through the Set methods, which replace a whole list, or through the add methods, which skip
 * entries already present. Reset returns everything to a new-game state and takes the starting
 * coin count from the start setting. On load this object is filled in place by
 * JsonUtility.FromJsonOverwrite, which matches fields by name, so renaming a [SerializeField]
 * field stops it being read from existing save JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Gardador.SBW
{
    [System.Serializable]
    public class GameSaveData
    {
        /// <summary>
        /// Reset clears this same instance rather than replacing it, so references taken from
        /// Progress stay pointed at live data.
        /// </summary>
        [SerializeField] GameProgress progress = new();
        public GameProgress Progress => progress;

		/// <summary> データの達成情報 </summary>
		[SerializeField] ItemAcquisitionDictionary itemAcquisitionDictionary = new();
		public ItemAcquisitionDictionary ItemAcquisitionDictionary => itemAcquisitionDictionary;

        /// <summary> 最後に遊んだステージのワールドIndex </summary>
        [SerializeField] int lastPlayedWorld = 0;

        /// <summary> 最後に遊んだステージのIndex </summary>
        [SerializeField] int lastPlayedStage = 0;

        /// <summary> クリア済み最終ワールドIndex </summary>
        [SerializeField] int lastClearedWorld = 0;

        /// <summary> クリア済み最終ステージIndex </summary>
        [SerializeField] int lastClearedStage = 0;

        /// <summary> 所持SushCoin数 </summary>
        [SerializeField] int sushiCoinCount = 0;
        public int SushiCoinCount => sushiCoinCount;

		// コインを使用した総数
		[SerializeField]int totalNumberOfCoinsUsed = 0;
		public int TotalNumberOfCoinsUsed => totalNumberOfCoinsUsed;

        /// <summary>
        /// 隠しご飯のデータ
        /// </summary>
        [SerializeField] HiddenSushiCoinAcquiredRepositorySaveData hiddenSushiCoinAcquiredSaveData = new HiddenSushiCoinAcquiredRepositorySaveData();
		public HiddenSushiCoinAcquiredRepositorySaveData HiddenSushiCoinAcquiredSaveData => hiddenSushiCoinAcquiredSaveData;

		[SerializeField] AbilitySlotItems abilitySlot = new();
        public AbilitySlotItems AbilitySlot => abilitySlot;

        [SerializeField] EquipmentSlotItems equipmentSlot = new();
        public EquipmentSlotItems EquipmentSlot => equipmentSlot;

		/// <summary> そのワールドの導入マップ表示した時、表示したか </summary>
		[SerializeField]
		List<StageSelectMapIntroductionCondition> stageSelectMapIntroductionConditions = new List<StageSelectMapIntroductionCondition>();
		public IReadOnlyList<StageSelectMapIntroductionCondition> StageSelectMapIntroductionConditions => stageSelectMapIntroductionConditions;

		/// <summary> そのワールドをプレイした時、ステージセレクトマップを解放したか </summary>
		[SerializeField]
		List<StageSelectMapUnlockCondition> stageSelectMapUnlockConditions = new List<StageSelectMapUnlockCondition>();
		public IReadOnlyList<StageSelectMapUnlockCondition> StageSelectMapUnlockConditions => stageSelectMapUnlockConditions;

        /// <summary>
        /// 指定したステージの条件を達成したかのフラグのList
        /// </summary>
        [SerializeField]
        List<StageCondition> stageConditions = new List<StageCondition>();
        public IReadOnlyList<StageCondition> StageConditions => stageConditions;

		/// <summary> 見たことのあるチュートリアルの名前リスト </summary>
		[SerializeField] List<string> tutorialNames = new List<string>();

		/// <summary>
		/// Kept free of duplicates by SetCompletedSecretMissionID and queried with
		/// ExsistsCompletedSecretMission.
		/// </summary>
		[SerializeField] List<string> completedSecretMissionIDs = new List<string>();
		public IReadOnlyList<string> CompletedSecretMissionIDs => completedSecretMissionIDs;

        /// <summary> 見つけた隠しトム </summary>
        [SerializeField]
        List<HiddenTomCondition> hiddenTomConditions = new List<HiddenTomCondition>();
        public IReadOnlyList<HiddenTomCondition> HiddenTomConditions => hiddenTomConditions;

        /// <summary>
        /// ゲームセーブデータの初期化
        /// </summary>
		public void Reset(IGameSaveDataStartSetting startSetting)
		{
			progress.Reset();
			lastPlayedWorld = 0;
			lastPlayedStage = 0;
			lastClearedWorld = 0;
			lastClearedStage = 0;
			itemAcquisitionDictionary.Clear();
            // Coins are the one counter not set to zero here. The starting amount comes from the
            // start setting asset, so 100 there gives 100 coins here, while the used-coin total
            // still goes to 0.
            sushiCoinCount = startSetting.SushiCoinCount;
			stageSelectMapIntroductionConditions.Clear();
			stageSelectMapUnlockConditions.Clear();
			stageConditions.Clear();
			tutorialNames.Clear();
			completedSecretMissionIDs.Clear();
			abilitySlot.Clear();
			equipmentSlot.Clear();
            hiddenTomConditions.Clear();
			totalNumberOfCoinsUsed = 0;
            hiddenSushiCoinAcquiredSaveData.Clear();
		}

        /// <summary>
        /// ゲームで実際に使われるデータにセーブデータの値を反映する
        /// </summary>
        public void ApplyData()
        {
        }

        /// <summary>
        /// 最後にプレイしたステージ番号の取得
        /// </summary>
        public (int world, int stage) GetLastPlayedStage()
        {
            // Returns (0, 0) after Reset until SetLastPlayedStage is called.
            return (lastPlayedWorld, lastPlayedStage);
        }

        /// <summary>
        /// 最後にプレイしたステージ番号を設定する。
        /// セーブは行われない。
        /// </summary>
        public void SetLastPlayedStage(int world, int stage)
        {
            lastPlayedWorld = world;
            lastPlayedStage = stage;
        }

        /// <summary>
        /// クリアしたステージ番号の取得
        /// </summary>
        public (int world, int stage) GetLastClearedStage()
        {
            return (lastClearedWorld, lastClearedStage);
        }

		/// <summary>
		/// クリアしたステージ番号の設定
		/// </summary>
		/// <param name="world"></param>
		/// <param name="stage"></param>
		public void SetLastClearedStage(int world, int stage)
        {
            // These values are copied into the slot summary on every save by
            // SummarySaveData.ApplyData, so they are what the slot list shows for this slot.
            lastClearedWorld = world;
            lastClearedStage = stage;
        }

		/// <summary>
		/// 所持SushiCoin数を設定する
		/// </summary>
		public void SetSushiCoin(int value)
        {
            // Stored as given with no clamping, unlike the used-coin total.
            sushiCoinCount = value;
		}

		public void SetStageConditions(IEnumerable<StageCondition> conditions)
		{
            // The list is cleared first, so the call replaces it rather than merging, and an empty
            // sequence leaves it empty. Each element is passed to the StageCondition constructor
            // and that new object is stored, not the caller's instance.
            stageConditions.Clear();
			foreach (var condition in conditions)
            {
				stageConditions.Add(new StageCondition(condition));
            }
		}

		public void SetStageSelectMapIntroductionConditions(IEnumerable<StageSelectMapIntroductionCondition> conditions)
		{
			// Replaces the whole list the same way SetStageConditions does, storing a new object
			// built from each element.
			stageSelectMapIntroductionConditions.Clear();

			foreach (var condition in conditions)
			{
				stageSelectMapIntroductionConditions.Add(new StageSelectMapIntroductionCondition(condition));
			}
		}

		public void SetStageSelectMapUnlockConditions(IEnumerable<StageSelectMapUnlockCondition> conditions)
		{
			// Same replace-and-rebuild rule as the other condition setters.
			stageSelectMapUnlockConditions.Clear();
			foreach (var condition in conditions)
			{
				stageSelectMapUnlockConditions.Add(new StageSelectMapUnlockCondition(condition));
			}
		}

		/// <summary>
		/// チュートリアルの名前を設定
		/// </summary>
		/// <param name="name"></param>
		public void SetTutorialName(string name)
		{
			// A name already present is ignored, so each name is held once. List.Contains compares
			// strings ordinally and case-sensitively.
			if (tutorialNames.Contains(name)) return;
			tutorialNames.Add(name);
		}

		/// <summary>
		/// 指定したチュートリアルの名前があるか
		/// </summary>
		public bool ExistsTutorialName(string name)
		{
			return tutorialNames.Contains(name);
		}

		/// <summary>
		/// チュートリアルの名前をすべて消去
		/// </summary>
		public void ClearTutorials()
		{
			tutorialNames.Clear();
		}

		public void SetCompletedSecretMissionID(string id)
		{
			// Same uniqueness rule as SetTutorialName: an ID already stored is not added again.
			if (completedSecretMissionIDs.Contains(id)) return;
			completedSecretMissionIDs.Add(id);
		}

		public bool ExsistsCompletedSecretMission(string id)
		{
			return completedSecretMissionIDs.Contains(id);
		}

		public void ClearCompletedSecretMissions()
		{
			completedSecretMissionIDs.Clear();
		}
        
		/// <summary>
		/// コインを使用した数を増やす(上限は言語値 Int.Max)
		/// </summary>
		public void AddNumberOfCoinsUsed(int value)
		{
			// The sum goes through the setter, so a negative value that would take the total below
			// zero ends at 0. For example, a total of 5 with value -8 gives -3, which is stored as
			// 0.
			SetTotalNumberOfCoinsUsed(totalNumberOfCoinsUsed + value);
        }

		/// <summary>
		/// コインを使用した総数の値を指定(最少は0 最大は言語値 Int.Max)
		/// </summary>
		public void SetTotalNumberOfCoinsUsed(int value)
		{
			totalNumberOfCoinsUsed = Mathf.Clamp(value, 0, int.MaxValue);
		}

		public void SetHiddenTomConditions(IEnumerable<HiddenTomCondition> conditions)
		{
			// Replaces the list with new HiddenTomCondition objects built only from the World and
			// IsFind of each input.
			hiddenTomConditions.Clear();
			foreach (var c in conditions)
			{
                hiddenTomConditions.Add(new HiddenTomCondition(c.World, c.IsFind));
			}
		}
    }
}
