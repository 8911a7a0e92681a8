using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardador;
using UniRx;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// The save pipeline as the program joins it: SaveLoadEvent bound in the project context, its events
    /// subscribed by the program's holders and repositories, the work on a worker task posted back to the loop.
    /// </summary>
    public class SavePipelineTests : EngineTest
    {
        private const int StartCoins = 100;

        private readonly string saveFolder;

        public SavePipelineTests()
        {
            // SavefileService keeps its folder for the whole process; each test has its own persistentDataPath.
            SavefileService.initialized = false;
            saveFolder = Path.Combine(DataPath, "Save");
        }

        /// <summary>
        /// Binds the save path with the same chains as ProjectInstaller.
        /// </summary>
        private sealed class SaveInstaller : MonoInstaller
        {
            public StageListData StageListData;
            public ItemListData ItemListData;
            public ItemConditionSettings ItemConditionSettings;
            public GameSaveDataStartSetting GameSaveDataStartSetting;
            public SystemOptionSettings SystemOptionPrefab;
            public ScreenService ScreenServicePrefab;

            public override void InstallBindings()
            {
                Container.BindInterfacesAndSelfTo<StageListSettings>().FromInstance(new StageListSettings(StageListData)).AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<ItemListData>().FromInstance(ItemListData).AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<ItemDataRepository>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<PlayerEquipmentSlotList>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<SystemOptionSettings>().FromComponentsInNewPrefab(SystemOptionPrefab).AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<GameProgressHolder>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<SushiCoinHolder>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<StageConditionRepository>().AsSingle().NonLazy();
                Container.BindInterfacesTo<ItemConditionSettings>().FromInstance(ItemConditionSettings).AsSingle().NonLazy();
                Container.BindInterfacesTo<GameSaveDataStartSetting>().FromInstance(GameSaveDataStartSetting).AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<SaveDataHolder>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<SaveLoadEvent>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<ScreenService>().FromComponentInNewPrefab(ScreenServicePrefab).AsSingle().NonLazy();
                Container.BindInterfacesTo<VoiceLocalizeSettings>().AsSingle().NonLazy();
            }
        }

        /// <summary>
        /// What the engine would load: the assets and placeholder prefabs the installer names, the project
        /// context, and the scene's ElapsedTimeManager.
        /// </summary>
        private static DiContainer Boot()
        {
            var stageListData = ScriptableObject.CreateInstance<StageListData>();
            Serialized.Set(stageListData, "lastWorld", 2);
            Serialized.Set(stageListData, "stageCountPerWorld", 3);
            var itemListData = ScriptableObject.CreateInstance<ItemListData>();
            var hat = new EquipmentAccessoryItemData(ItemID.Accessory_KnitHat_Blue, new EquipmentItemExcelRow { parts = "Head" });
            Serialized.Set(itemListData, "items", new ItemData[] { new EquipmentCostumeItemData(ItemID.Costume_Ninja, 0), hat });
            var itemConditionSettings = ScriptableObject.CreateInstance<ItemConditionSettings>();
            Serialized.Set(itemConditionSettings, "defaultEquipmentSlotElements", new EquipmentSlotElement[0]);
            var startSetting = ScriptableObject.CreateInstance<GameSaveDataStartSetting>();
            Serialized.Set(startSetting, "sushiCoinCount", StartCoins);
            var screenService = Wiring.ScreenServicePrefab();

            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            var context = new GameObject("ProjectContext");
            var installer = context.AddComponent<SaveInstaller>();
            installer.StageListData = stageListData;
            installer.ItemListData = itemListData;
            installer.ItemConditionSettings = itemConditionSettings;
            installer.GameSaveDataStartSetting = startSetting;
            installer.SystemOptionPrefab = Wiring.SystemOptionPrefab();
            installer.ScreenServicePrefab = screenService;
            return context.AddComponent<ProjectContext>().Container;
        }

        private static void SaveSlot(ISaveLoadEventSetter saveLoadEvent, int slot)
        {
            GameSaveResult saved = null;
            using (saveLoadEvent.OnSavedataSaved.Subscribe(result => saved = result))
            {
                saveLoadEvent.SetSaveFileNumber(slot);
                Assert.True(saveLoadEvent.Save());
                Wiring.RunUntil(() => saved != null && !saveLoadEvent.Busying);
            }
            Assert.True(saved.Success);
            Assert.Equal(slot, saved.FileNo);
        }

        private static SaveDataFileInfo[] LoadSummaries(ISaveLoadEventSetter saveLoadEvent)
        {
            var done = false;
            using (saveLoadEvent.OnAllSummariesLoaded.Subscribe(_ => done = true))
            {
                Assert.True(saveLoadEvent.LoadSummaries());
                Wiring.RunUntil(() => done);
            }
            return saveLoadEvent.FileInfos;
        }

        private static ISaveLoadEventSetter Start(DiContainer container)
        {
            var saveLoadEvent = container.Resolve<ISaveLoadEventSetter>();
            saveLoadEvent.Initialize();
            return saveLoadEvent;
        }

        [Fact]
        public void AGameSavedToSlotOneLoadsBackWithTheSameProgress()
        {
            var container = Boot();
            var saveLoadEvent = Start(container);
            // The licence check has asked to quit (Steam refuses it); the test goes on behind it.
            Assert.Equal(1, EngineLoop.Run(1));
            saveLoadEvent.NewGame();
            Assert.Equal(StartCoins, container.Resolve<SushiCoinHolder>().Count.Value);

            container.Resolve<SushiCoinHolder>().Set(1234);
            container.Resolve<GameProgressHolder>().SetProgress(2, 1);
            var cleared = container.Resolve<StageConditionRepository>().GetCondition(1, 3);
            cleared.SetClearCount(2);
            cleared.SetHighScore(4500);
            var items = container.Resolve<ItemDataRepository>();
            var equipment = container.Resolve<PlayerEquipmentSlotList>().GetEquipmentSlot(0);
            equipment.SetCostume((EquipmentCostumeItemData)items.GetItemData(ItemID.Costume_Ninja));
            equipment.SetAccessory(AccessoryParts.Head, (EquipmentAccessoryItemData)items.GetItemData(ItemID.Accessory_KnitHat_Blue));
            var options = container.Resolve<SystemOptionSettings>();
            options.SetDifficulty(DifficultyType.Hard);
            options.SetControllerOptionType(0, ControllerOptionType.TypeB);
            options.AudioMixer.SetFloat(AudioMixerExtension.BGM_MasterVolume, -12f);
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(new LocaleIdentifier("en"));

            var notice = (AutoSaveNoticeController)container.Resolve<IScreenService>().AutoSaveNotice;
            saveLoadEvent.SetSaveFileNumber(1);
            Assert.True(saveLoadEvent.Save());
            Assert.True(notice.IsActive);
            Wiring.RunUntil(() => !saveLoadEvent.Busying);
            Assert.False(notice.IsActive);
            Assert.True(File.Exists(Path.Combine(saveFolder, "save01.dat")));

            // A fresh start of the program, loading slot 1.
            EngineLoop.Reset();
            container = Boot();
            saveLoadEvent = Start(container);
            GameLoadResult loaded = null;
            saveLoadEvent.OnSavedataLoaded.Subscribe(result => loaded = result);
            saveLoadEvent.SetSaveFileNumber(1);
            Assert.True(saveLoadEvent.Load());
            Wiring.RunUntil(() => loaded != null);

            Assert.True(loaded.Success);
            Assert.Equal(1234, container.Resolve<SushiCoinHolder>().Count.Value);
            Assert.Equal((2, 1), (container.Resolve<GameProgressHolder>().Progress.World, container.Resolve<GameProgressHolder>().Progress.Stage));
            cleared = container.Resolve<StageConditionRepository>().GetCondition(1, 3);
            Assert.Equal((2, 4500), (cleared.ClearCount, cleared.HighScore));
            Assert.False(container.Resolve<StageConditionRepository>().GetCondition(1, 2).IsSucceeded);
            equipment = container.Resolve<PlayerEquipmentSlotList>().GetEquipmentSlot(0);
            Assert.Equal(ItemID.Costume_Ninja, equipment.Costume.ID);
            Assert.Equal(ItemID.Accessory_KnitHat_Blue, equipment.GetAccessory(AccessoryParts.Head).ID);
            options = container.Resolve<SystemOptionSettings>();
            Assert.Equal(DifficultyType.Hard, options.Difficulty.Value);
            Assert.True(options.TryGetControllerOptionType(0, out var controllerType) && controllerType == ControllerOptionType.TypeB);
            Assert.True(options.AudioMixer.GetFloat(AudioMixerExtension.BGM_MasterVolume, out var bgmVolume) && bgmVolume == -12f);
            Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
        }

        [Fact]
        public void SummariesComeBackPerSlotAndTheNewestIsFoundByItsDate()
        {
            var container = Boot();
            var saveLoadEvent = Start(container);
            saveLoadEvent.NewGame();
            var holder = container.Resolve<ISaveDataHolder>();
            foreach (var slot in new[] { 2, 0, 1 })
            {
                // Written directly, as ResultModel does after a clear.
                holder.GameSave.SetLastClearedStage(slot + 1, slot + 2);
                SaveSlot(saveLoadEvent, slot);
            }

            EngineLoop.Reset();
            saveLoadEvent = Start(Boot());
            var seen = new List<int>();
            var all = false;
            saveLoadEvent.OnSummaryLoaded.Subscribe(info => seen.Add(all ? -1 : info.FileNo));
            saveLoadEvent.OnAllSummariesLoaded.Subscribe(_ => all = true);
            var infos = LoadSummaries(saveLoadEvent);

            Assert.Equal(new[] { 0, 1, 2 }, seen);
            Assert.All(infos, info => Assert.True(info.Loadable));
            Assert.Equal(new[] { (1, 2), (2, 3), (3, 4) }, infos.Select(info => (info.Summary.LastClearedWorld, info.Summary.LastClearedStage)));
            // Play time adds up from save to save: slot 2 first, then 0, then 1.
            Assert.True(infos[2].Summary.PlayTime < infos[0].Summary.PlayTime && infos[0].Summary.PlayTime < infos[1].Summary.PlayTime);
            // BootLoader loads the slot whose Summary.DateTime is largest: the one saved last.
            Assert.Equal(1, infos.OrderByDescending(info => info.Summary.DateTime).First().FileNo);
        }

        [Fact]
        public void ACorruptedFileReadsAsBrokenAndAMissingOneAsNotExisting()
        {
            var container = Boot();
            var saveLoadEvent = Start(container);
            saveLoadEvent.NewGame();
            SaveSlot(saveLoadEvent, 0);
            SaveSlot(saveLoadEvent, 2);
            // Each chunk: a 28-byte header, then the payload (length, 16-byte password, 16-byte salt, ciphertext).
            // A changed salt byte makes every chunk decrypt with the wrong key.
            var data = File.ReadAllBytes(Path.Combine(saveFolder, "save00.dat"));
            for (var at = 0; at < data.Length; at += 28 + BitConverter.ToInt32(data, at + 24))
            {
                data[at + 28 + 20] ^= 0xFF;
            }
            File.WriteAllBytes(Path.Combine(saveFolder, "save00.dat"), data);

            var infos = LoadSummaries(saveLoadEvent);
            Assert.True(infos[0].Exists && infos[0].Broken);
            Assert.False(infos[1].Exists);
            Assert.True(infos[2].Loadable);

            // The worker's load steps give the errors that SaveLoadEvent.Load posts back.
            var broken = new GameLoadResult { Success = true };
            var json = SaveLoadDetail.BinaryToLoadDataJson(SaveLoadDetail.ReadSaveData("save00.dat", broken), broken);
            SaveLoadDetail.LoadFromJson(json, new GameSaveData(), new SystemSaveData(), broken);
            Assert.Equal((false, GameLoadResult.LoadError.FileBroken), (broken.Success, broken.Error));
            var missing = new GameLoadResult { Success = true };
            Assert.Null(SaveLoadDetail.ReadSaveData("save01.dat", missing));
            Assert.Equal((false, GameLoadResult.LoadError.FileNotFind), (missing.Success, missing.Error));
        }

        [Fact]
        public void DeleteRemovesTheSlot()
        {
            var saveLoadEvent = Start(Boot());
            saveLoadEvent.NewGame();
            SaveSlot(saveLoadEvent, 0);
            SaveSlot(saveLoadEvent, 2);

            GameDeleteResult deleted = null;
            saveLoadEvent.OnSavedataDeleted.Subscribe(result => deleted = result);
            saveLoadEvent.SetSaveFileNumber(2);
            Assert.True(saveLoadEvent.Delete());
            Wiring.RunUntil(() => deleted != null);

            Assert.True(deleted.Success);
            Assert.False(File.Exists(Path.Combine(saveFolder, "save02.dat")));
            var infos = LoadSummaries(saveLoadEvent);
            Assert.False(infos[2].Exists);
            Assert.True(infos[0].Loadable);
        }
    }
}
