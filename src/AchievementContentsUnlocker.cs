/*
 * Decides which achievements to unlock after gameplay events. Each public Unlock…Achievements
 * method is called with the data of its event. Every check first asks the injected achievement
 * service whether the achievement is already unlocked, so once an achievement is unlocked its
 * condition is not evaluated again. The costlier scans (every stage cleared, every item held) come
 * last in each condition, so && skips them when a cheaper test fails. Progress comes from injected
 * repositories for stage results, owned items and hidden Tom finds, and is compared against list
 * data for stages, items and shop stock.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class AchievementContentsUnlocker : IInitializable, IAchievementContentsUnlocker
    {
        /// <summary>
        /// These coin totals and counts are inclusive lower bounds. Each is compared with &lt;=, so
        /// reaching the value exactly is enough.
        /// </summary>
        private static readonly int SelfInvestmentCoinAmount = 10000;
        private static readonly int LuxuryLifestyleCoinAmount = 50000;
        private static readonly int ContinuousComboCount = 20;
        private static readonly int SuperbComboCount = 40;
        private static readonly int PackedWithSnowballsCount = 6;
        private static readonly int SuperCompressedSnowballsCount = 11;

        [Inject]
        IAchievementService achievementService;

        [Inject]
        IItemListData itemListData;

        [Inject]
        ItemDataRepository itemDataRepository;

        [Inject]
        private IItemConditionRepository itemConditionRepository;

        [Inject]
        IStageListSettings stageListSettings;

        [Inject]
        IShopItemListData shopItemListData;

        [Inject]
        private IStageConditionRepository stageConditionRepository;

        [Inject]
        IHiddenTomConditionRepository hiddenTomConditionRepository;

        /// <summary>
        /// Checks only the clear achievement of the given world, one per world from 1 to 6; for
        /// example, world 3 checks BreakingTheSinto alone. That achievement unlocks when every
        /// stage of the world has succeeded. The stage argument plays no part in any check.
        /// </summary>
        public void UnlockStageSuccessAchievements(int world, int stage)
        {
            if (!achievementService.IsUnlocked(AchievementID.SnowlandDefence)
             && world == 1
             && IsAllStageCompleted(world))
            {
                achievementService.Unlock(AchievementID.SnowlandDefence);
            }
            if (!achievementService.IsUnlocked(AchievementID.GreenPlaceExploration)
             && world == 2
             && IsAllStageCompleted(world))
            {
                achievementService.Unlock(AchievementID.GreenPlaceExploration);
            }

            if (!achievementService.IsUnlocked(AchievementID.BreakingTheSinto)
             && world == 3
             && IsAllStageCompleted(world))
            {
                achievementService.Unlock(AchievementID.BreakingTheSinto);
            }

            if (!achievementService.IsUnlocked(AchievementID.BottomSanctuaryAdventure)
             && world == 4
             && IsAllStageCompleted(world))
            {
                achievementService.Unlock(AchievementID.BottomSanctuaryAdventure);
            }

            if (!achievementService.IsUnlocked(AchievementID.LiberationOfTheWindCountry)
             && world == 5
             && IsAllStageCompleted(world))
            {
                achievementService.Unlock(AchievementID.LiberationOfTheWindCountry);
            }

            // ゲームクリア
            if (!achievementService.IsUnlocked(AchievementID.BreakingTheNewHotdaKingdom)
             && world == 6
             && IsAllStageCompleted(world))
            {
                achievementService.Unlock(AchievementID.BreakingTheNewHotdaKingdom);
            }

            // Checked on every call whatever the world. It scans every stage structure in the list
            // and stops at the first stage not succeeded with Winda.
            if (!achievementService.IsUnlocked(AchievementID.PrincessFightingForPeace))
            {
                var all = true;
                foreach (var x in stageListSettings.StageStructures)
                {
                    var stageCondition = stageConditionRepository.GetCondition(x.World, x.Stage);
                    if (!stageCondition.IsSucceededWithWinda)
                    {
                        all = false;
                        break;
                    }
                }

                if (all)
                {
                    achievementService.Unlock(AchievementID.PrincessFightingForPeace);
                }
            }
        }

        /// <summary>
        /// Looks up the obtained item's data and tests only the collection achievements that its
        /// type can complete. For example, getting a Picture can complete MasterpiecesAlbum but
        /// never triggers the Treasure, Sound or Movie collection checks.
        /// </summary>
        public void UnlockGetItemAchievements(ItemID itemID)
        {
            ItemData item = itemDataRepository.GetItemData(itemID);

            // 探し物発見
            if (!achievementService.IsUnlocked(AchievementID.DiscoveringTreasures)
                && IsCollectionItem(item))
            {
                // Unlocks on the first Treasure, Picture or Sound item obtained. Movie, Ability
                // and Equipment items are not collection items.
                achievementService.Unlock(AchievementID.DiscoveringTreasures);
            }

            // お宝ミュージアム
            if (!achievementService.IsUnlocked(AchievementID.TreasureMuseum)
                && item.ItemType == ItemType.Treasure
                && IsAllTreasuresObtained())
            {
                achievementService.Unlock(AchievementID.TreasureMuseum);
            }

            // 名画ノ巻物
            if (!achievementService.IsUnlocked(AchievementID.MasterpiecesAlbum)
                && item.ItemType == ItemType.Picture
                && IsAllPicturesObtained())
            {
                achievementService.Unlock(AchievementID.MasterpiecesAlbum);
            }
            // 音楽フェス
            if (!achievementService.IsUnlocked(AchievementID.MusicCarnival)
                && item.ItemType == ItemType.Sound
                && IsAllSoundsObtained())
            {
                achievementService.Unlock(AchievementID.MusicCarnival);
            }

            // 豪雪地帯国際映画祭
            if (!achievementService.IsUnlocked(AchievementID.SnowlandInternationalFilmFestival)
                && item.ItemType == ItemType.Movie
                && IsAllMoviesObtained())
            {
                achievementService.Unlock(AchievementID.SnowlandInternationalFilmFestival);
            }
            // コレクターの勇者心
            if (!achievementService.IsUnlocked(AchievementID.TheCollectorsBraveHeart)
                && IsCollectionItem(item)
                && IsAllCollectionsObtained())
            {
                // Requires all treasures, pictures and sounds. Movies are not part of this set, so
                // this can unlock while movies are still missing.
                achievementService.Unlock(AchievementID.TheCollectorsBraveHeart);
            }

            // BRAVEMENマスタリー
            if (!achievementService.IsUnlocked(AchievementID.MasteredAbilitiesBravemen)
                && item.ItemType == ItemType.Ability
                && IsAllAbilitiesObtained())
            {
                achievementService.Unlock(AchievementID.MasteredAbilitiesBravemen);
            }
            // ファッションリーダーブレイブメン
            if (!achievementService.IsUnlocked(AchievementID.FashionLeaderBravemen)
                && item.ItemType == ItemType.Equipment
                && IsAllCostumesObtained())
            {
                achievementService.Unlock(AchievementID.FashionLeaderBravemen);
            }
        }

        /// <summary>
        /// ThePowerOfCoins unlocks on the first call whatever the amount. The other two coin
        /// achievements compare the running total passed in: 10000 unlocks SelfInvestment, while
        /// 49999 does not yet unlock LuxuryLifestyle.
        /// </summary>
        public void UnlockItemPurchaseAchievements(int totalNumberOfCoinsUsed)
        {
            // コインの力
            if (!achievementService.IsUnlocked(AchievementID.ThePowerOfCoins))
            {
                achievementService.Unlock(AchievementID.ThePowerOfCoins);
            }

            // セルフインベストメント
            if (!achievementService.IsUnlocked(AchievementID.SelfInvestment)
                && SelfInvestmentCoinAmount <= totalNumberOfCoinsUsed)
            {
                achievementService.Unlock(AchievementID.SelfInvestment);
            }

            // ラグシュリー・ライフスタイル
            if (!achievementService.IsUnlocked(AchievementID.LuxuryLifestyle)
                && LuxuryLifestyleCoinAmount <= totalNumberOfCoinsUsed)
            {
                achievementService.Unlock(AchievementID.LuxuryLifestyle);
            }

            // ミリオネアブレイブハート
            if (!achievementService.IsUnlocked(AchievementID.TheMillionairesBraveheart)
                && IsAllShopItemsObtained())
            {
                // Checked after each purchase whatever was bought; unlocks once every item in the
                // shop list is held.
                achievementService.Unlock(AchievementID.TheMillionairesBraveheart);
            }
        }

        /// <summary>
        /// Unlocks PowerUp on the first call; nothing about the equipped ability is examined.
        /// </summary>
        public void UnlockEquipAbilityAchievements()
        {
            // パワーUP
            if (!achievementService.IsUnlocked(AchievementID.PowerUp))
            {
                achievementService.Unlock(AchievementID.PowerUp);
            }
        }

        /// <summary>
        /// The sequence is enumerated several times (by Any and by Contains inside each boss-stage
        /// check), so it must be re-enumerable. An empty sequence returns before any check, so none
        /// of the three secret mission achievements unlocks from a call with no completed missions.
        /// </summary>
        public void UnlockSecretMissionAchievements(System.Collections.Generic.IEnumerable<string> completedSecretMissions)
        {

            if (!completedSecretMissions.Any())
            {
                return;
            }

            // 見抜いていくテクニック
            if (!achievementService.IsUnlocked(AchievementID.ISawThroughIt))
            {
                // SecretMissionを1つでも達成したら
                achievementService.Unlock(AchievementID.ISawThroughIt);
            }

            // ボスマップステージの一覧
            var bossStages = stageListSettings.StageStructures.Where(x => stageListSettings.IsBossStage(x.World, x.Stage));

            // テクニシャン
            if (!achievementService.IsUnlocked(AchievementID.Technician))
            {

                // ボスステージのSecretMissionが1つでも達成していたら
                foreach (var item in bossStages)
                {
                    // bossStages is a deferred query, so each foreach filters the stage list with
                    // IsBossStage again. Technician unlocks as soon as one completed ID matches a
                    // secret mission of any boss stage.
                    var secretMissions = item.MissionDatas.Where(x => x.IsSecretMission).Select(x => x.ID);
                    if (completedSecretMissions.Where(x => secretMissions.Contains(x)).Any())
                    {
                        achievementService.Unlock(AchievementID.Technician);
                        break;
                    }
                }
            }

            // テクニシャンブラヴ
            if (!achievementService.IsUnlocked(AchievementID.TheMasterBrave))
            {

                // ボスステージのSecretMissionを全て達成していたら
                bool isAllComplete = true;
                // A boss stage passes when every one of its secret mission IDs is in the completed
                // set, and a boss stage with no secret missions passes trivially. With no boss
                // stages at all, the loop doesn't run and isAllComplete stays true.
                foreach (var item in bossStages)
                {
                    var secretMissions = item.MissionDatas.Where(x => x.IsSecretMission).Select(x => x.ID);
                    if (secretMissions.Where(x => !completedSecretMissions.Contains(x)).Any())
                    {
                        isAllComplete = false;
                        break;
                    }
                }

                if (isAllComplete)
                {
                    achievementService.Unlock(AchievementID.TheMasterBrave);
                }
            }

        }

        /// <summary>
        /// Compares the combo count with 20 and 40. A count of 40 unlocks both in the same call if
        /// neither was unlocked yet.
        /// </summary>
        public void UnlockComboAchievements(int comboCount)
        {
            // コンティニュアスコンボ
            if (!achievementService.IsUnlocked(AchievementID.ContinuousCombo)
                && ContinuousComboCount <= comboCount)
            {
                achievementService.Unlock(AchievementID.ContinuousCombo);
            }

            // スーパーブコンボ
            if (!achievementService.IsUnlocked(AchievementID.SuperbCombo)
                && SuperbComboCount <= comboCount)
            {
                achievementService.Unlock(AchievementID.SuperbCombo);
            }
        }

        /// <summary>
        /// The wrap count thresholds are 6 and 11; for example, a count of 8 unlocks
        /// PackedWithSnowballs only.
        /// </summary>
        public void UnlockSnowballWrapAchievement(int wrapCount)
        {
            // スノーボールジャンキー
            if (!achievementService.IsUnlocked(AchievementID.PackedWithSnowballs)
                && PackedWithSnowballsCount <= wrapCount)
            {
                achievementService.Unlock(AchievementID.PackedWithSnowballs);
            }

            // パーフェクトスノーボール
            if (!achievementService.IsUnlocked(AchievementID.SuperCompressedSnowballs)
                && SuperCompressedSnowballsCount <= wrapCount)
            {
                achievementService.Unlock(AchievementID.SuperCompressedSnowballs);
            }
        }

        /// <summary>
        /// Takes no argument: it reads totals from the hidden Tom repository, so it can be called
        /// after any find. One find unlocks WhatAreYouDoingTom, and finding all unlocks
        /// InSearchOfAncientLegends.
        /// </summary>
        public void UnlockHiddenTomAchievements()
        {
            if (!achievementService.IsUnlocked(AchievementID.WhatAreYouDoingTom)
                && 0 < hiddenTomConditionRepository.GetTotalFindCound())
            {
                achievementService.Unlock(AchievementID.WhatAreYouDoingTom);
            }

            if (!achievementService.IsUnlocked(AchievementID.InSearchOfAncientLegends)
                && hiddenTomConditionRepository.IsFindAll())
            {
                achievementService.Unlock(AchievementID.InSearchOfAncientLegends);
            }
        }

        /// <summary>
        /// Called by Zenject as an IInitializable; it forwards to the achievement service's own
        /// Initialize.
        /// </summary>
        public void Initialize()
        {
            achievementService.Initialize();
        }

        /// <summary>
        /// Each IsAll…Obtained helper turns a list's items into IDs and asks the item condition
        /// repository whether all of them are held.
        /// </summary>
        bool IsAllAbilitiesObtained()
        {
            return itemConditionRepository.HasAllItems(itemListData.AbilityItems.Select(x => x.ID));
        }

        bool IsAllCostumesObtained()
        {
            return itemConditionRepository.HasAllItems(itemListData.EquipmentItems.Select(x => x.ID));
        }

        bool IsAllTreasuresObtained()
        {
            return itemConditionRepository.HasAllItems(itemListData.TreasureItems.Select(x => x.ID));
        }

        bool IsAllPicturesObtained()
        {
            return itemConditionRepository.HasAllItems(itemListData.PictureItems.Select(x => x.ID));
        }

        bool IsAllSoundsObtained()
        {
            return itemConditionRepository.HasAllItems(itemListData.SoundItems.Select(x => x.ID));
        }

        bool IsAllMoviesObtained()
        {
            return itemConditionRepository.HasAllItems(itemListData.MovieItems.Select(x => x.ID));
        }

        bool IsAllShopItemsObtained()
        {
            return itemConditionRepository.HasAllItems(shopItemListData.ShopItems.Select(x => x.ID));
        }

        /// <summary>
        /// Collections means treasures, pictures and sounds; &amp;&amp; stops at the first
        /// incomplete category.
        /// </summary>
        bool IsAllCollectionsObtained()
        {
            return IsAllTreasuresObtained()
                && IsAllPicturesObtained()
                && IsAllSoundsObtained();
        }

        bool IsCollectionItem(ItemData itemData)
        {
            return itemData.ItemType == ItemType.Treasure
                || itemData.ItemType == ItemType.Picture
                || itemData.ItemType == ItemType.Sound;
        }

        /// <summary>
        /// Walks stage numbers 1 through GetLastStage(world) inclusive and stops at the first stage
        /// not succeeded; for example, a last stage of 4 checks stages 1, 2, 3 and 4. A last stage
        /// below 1 skips the loop and counts as completed.
        /// </summary>
        bool IsAllStageCompleted(int world)
        {

            var lastStage = stageListSettings.GetLastStage(world);
            for (int stage = 1; stage <= lastStage; stage++)
            {
                var stageCondition = stageConditionRepository.GetCondition(world, stage);
                if (!(stageCondition.IsSucceeded))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
