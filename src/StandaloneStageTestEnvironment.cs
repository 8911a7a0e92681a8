/*
 * Debug installer for playing one stage without going through stage selection. InstallBindings
 * builds the stub stage data and a prefab-based loader from the same area bindings in the settings
 * asset. It also binds a CurrentArea whose stage selection is preset to the configured world and
 * stage. Awake seeds game progress from the last saved world and stage, then copies the
 * inspector's ability list into the first ability slot.
 */
using Kogane;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Debug専用
    /// </summary>
    public class StandaloneStageTestEnvironment : MonoInstaller
    {
        [SerializeField] private StandaloneStageTestEnvironmentSettings settings;

        [SerializeField]
        [SearchableEnum]
        private ItemID[] abilities;


        [Inject] private IStageListSettings stageListSettings;
        [Inject] private IGameProgressSetter gameProgressSetter;
        [Inject] private IPlayerAbilitySlotList abilitySlotList;
        [Inject] private IItemDataRepository itemDataRepository;

        public override void InstallBindings()
        {
            var testData = new StandaloneStageTestData(settings.AreaBindings, settings.ExcelTableData);
            Container.BindInterfacesAndSelfTo<StandaloneStageTestData>().FromInstance(testData).AsSingle().NonLazy();

            var loader = new StandaloneStageTestLoader(Container, transform, settings.AreaBindings);
            Container.BindInterfacesAndSelfTo<StandaloneStageTestLoader>().FromInstance(loader).AsSingle().NonLazy();

            var selectedStageModel = new SelectedStageModel();
            selectedStageModel.SelectedStage(settings.World, settings.Stage);
            var currentArea = new CurrentArea(selectedStageModel);
            Container.BindInterfacesAndSelfTo<CurrentArea>().FromInstance(currentArea).AsSingle().NonLazy();
        }

        private void Awake()
        {
            // StandaloneStageTestのシーンだけで開始した際、最後に保存されている進行状況を参照する
            var lastWorld = stageListSettings.GetLastWorld();
            var lastStage = stageListSettings.GetLastStage(lastWorld);
            gameProgressSetter.SetProgress(lastWorld, lastStage);

            // Only slot 0 is filled, and abilities[i] goes to position i within it.
            var firstSlot = abilitySlotList.GetAbilitySlot(0);

            for (var i = 0; i < abilities.Length; i++)
            {
                // Entries beyond the slot capacity are dropped; with a SlotLength of 3 and five
                // abilities, only the first three are considered.
                if (AbilitySlot.SlotLength <= i)
                {
                    break;
                }

                var itemId = abilities[i];

                // An ID whose item data is not AbilityItemData is skipped and leaves position i
                // unchanged, so later entries keep their own positions.
                if (itemDataRepository.GetItemData(itemId) is AbilityItemData data)
                {
                    firstSlot.SetAbility(i, data);
                }
            }
        }

        private void ValidateExcelData()
        {
            if (settings == null || settings.ExcelTableData == null)
            {
                return;
            }

            var structure = StageListData.ConvertTableToData(settings.ExcelTableData);
            structure.Validate();
        }
    }
}
