// Test wiring the job tests share: prefabs handed to containers by name, ProjectInstaller's assets, the project and save set-up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation.AssetLoader;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW.Tests
{
    // Hands a page or modal container the test's prefabs by name.
    internal sealed class PrefabLoader : IAssetLoader
    {
        private readonly IEnumerable<GameObject> prefabs;

        public PrefabLoader(params GameObject[] prefabs) => this.prefabs = prefabs;

        public PrefabLoader(IEnumerable<GameObject> prefabs) => this.prefabs = prefabs;

        public AssetLoadHandle<T> Load<T>(string key) where T : Object
        {
            var prefab = prefabs.FirstOrDefault(each => each.name == key) as T;
            return new AssetLoadHandle<T> { IsDone = true, Status = prefab != null ? AssetLoadStatus.Success : AssetLoadStatus.Failed, Result = prefab };
        }

        public AssetLoadHandle<T> LoadAsync<T>(string key) where T : Object => Load<T>(key);

        public void Release<T>(AssetLoadHandle<T> handle) where T : Object
        {
        }
    }

    // An installer making the bindings it is given.
    internal sealed class BindingsInstaller : MonoInstaller
    {
        public Action<DiContainer> Bindings;

        public override void InstallBindings() => Bindings(Container);
    }

    internal static class Wiring
    {
        public static readonly string InputActions = Path.Combine(AppContext.BaseDirectory, "GameInputActions.inputactions");

        // A context of type T on a new object of its name, its installer making the given bindings.
        public static DiContainer Context<T>(Action<DiContainer> bindings) where T : Context
        {
            var context = new GameObject(typeof(T).Name);
            context.AddComponent<BindingsInstaller>().Bindings = bindings;
            return context.AddComponent<T>().Container;
        }

        // A serialised asset field of the project context's ProjectInstaller.
        public static T ProjectAsset<T>(string field) => (T)typeof(ProjectInstaller).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ProjectContext.Instance.GetComponent<ProjectInstaller>());

        // Links the game's components' unset serialised references as a prefab does: to components at or below, a new child or asset;
        // an unset serialisable class of the game's is made blank.
        public static GameObject Wire(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true).Where(component => component.GetType().Assembly == typeof(ProjectInstaller).Assembly))
            {
                for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(field => (field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) is null or Array { Length: 0 }))
                    {
                        var element = field.FieldType.GetElementType() ?? field.FieldType;
                        object value = field.FieldType == typeof(GameObject) ? Part(component.gameObject, field.Name)
                            : field.FieldType == typeof(Transform) ? Part(component.gameObject, field.Name).transform
                            : typeof(ScriptableObject).IsAssignableFrom(field.FieldType) ? ScriptableObject.CreateInstance(field.FieldType)
                            : field.FieldType.IsArray ? Array.CreateInstance(element, 0)
                            : field.FieldType.IsClass && field.FieldType.IsSerializable && field.FieldType.Assembly == component.GetType().Assembly ? Activator.CreateInstance(field.FieldType, true)
                            : typeof(Component).IsAssignableFrom(element) ? component.GetComponentInChildren(element, true) : null;
                        if (value != null)
                        {
                            field.SetValue(component, value);
                        }
                    }
                }
            }
            return root;
        }

        public static GameObject Part(GameObject parent, string name, params Type[] components)
        {
            var part = Prefabs.Create(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            part.transform.SetParent(parent.transform, false);
            return part;
        }

        public static GameObject PlayerInputPrefab()
        {
            var prefab = Prefabs.Create("PlayerInput", typeof(PlayerInput));
            prefab.GetComponent<PlayerInput>().actions = InputActionAsset.FromJson(File.ReadAllText(InputActions));
            return prefab;
        }

        // A ScreenService prefab with the auto-save notice the save path shows.
        public static ScreenService ScreenServicePrefab()
        {
            var prefab = Prefabs.Create("ScreenService", typeof(ScreenService), typeof(AutoSaveNoticeController), typeof(CanvasGroup));
            Serialized.Set(prefab.GetComponent<ScreenService>(), "autoSaveNoticeController", prefab.GetComponent<AutoSaveNoticeController>());
            Serialized.Set(prefab.GetComponent<AutoSaveNoticeController>(), "canvasGroup", prefab.GetComponent<CanvasGroup>());
            return prefab.GetComponent<ScreenService>();
        }

        // A scene's start as its file holds it: the first page's container and page keys.
        public static GameObject FirstPage(string container, string page)
        {
            var start = new GameObject("FirstPage");
            Serialized.Set(start.AddComponent<FirstPagePusher>(), "pageContainerKey", container);
            Serialized.Set(start.GetComponent<FirstPagePusher>(), "pageKey", page);
            return start;
        }

        // The in-stage page that StageCommon's start pushes into the main container: InGamePresenter on a canvas holding its HUD
        // containers, added to the pages; each blank key of the given key data (in-game, mission, combo, score, option) takes its field's name.
        public static GameObject InGameStart(ICollection<GameObject> pages, string mainContainer, params ScriptableObject[] keyData)
        {
            foreach (var keys in keyData)
            {
                foreach (var field in keys.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(field => field.FieldType == typeof(string) && field.GetValue(keys) == null))
                {
                    field.SetValue(keys, field.Name);
                }
            }
            var page = Prefabs.Create("InGame", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(ZenAutoInjecter), typeof(PlayerIceShooterGaugeView), typeof(InGamePageView), typeof(InGamePresenter));
            var view = page.GetComponent<InGamePageView>();
            foreach (var (field, value) in new (string, object)[] { ("playerIceShooterGaugeView", page.GetComponent<PlayerIceShooterGaugeView>()), ("rootCanvasGroup", page.GetComponent<CanvasGroup>()), ("missionCanvasGroup", page.GetComponent<CanvasGroup>()) })
            {
                Serialized.Set(view, field, value);
            }
            var gauge = Wire(Prefabs.Create("IceShooterGauge", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(PlayerIceShooterGaugeElement)));
            Serialized.Set(page.GetComponent<PlayerIceShooterGaugeView>(), "prefab", gauge.GetComponent<PlayerIceShooterGaugeElement>());
            Serialized.Set(page.GetComponent<PlayerIceShooterGaugeView>(), "root", page.transform);
            Serialized.Set(page.GetComponent<InGamePresenter>(), "pageView", view);
            var inGame = keyData.OfType<InGameKeyData>().Single();
            foreach (var key in new[] { inGame.ComboCounterContainerKey, inGame.ScoreContainerKey, inGame.MissionGuidMessageContainerKey, inGame.BossLifeGaugeContainerKey, inGame.StageMapContainerKey,
                inGame.PortalKeyCounterPageContainerKey, inGame.LifeGaugePageCounterKey, inGame.PresentBoxCounterContainerKey, keyData.OfType<MissionKeyData>().Single().MissionContainerKey })
            {
                var container = Prefabs.Create(key, typeof(RectTransform), typeof(PageContainer));
                container.transform.SetParent(page.transform, false);
                container.GetComponent<PageContainer>().AssetLoader = new PrefabLoader(pages);
            }
            pages.Add(page);
            return FirstPage(mainContainer, "InGame");
        }

        // The MasterAudio scene as its file holds it, made when it loads: its VoiceLoader (the voices' root) with the address of the
        // voice table asset, whose locales ja (the fallback) and en (labels Voice_ja, Voice_en) each have a voice set prefab with a take for
        // "Tutorial_Kick"; its SceneContext.
        public static void MasterAudioScene()
        {
            var locales = new[] { "ja", "en" }.Select(code =>
            {
                var voices = Prefabs.Create("Voices_" + code, typeof(TalkVoiceRepository)).GetComponent<TalkVoiceRepository>();
                voices.talkVoiceTable = ScriptableObject.CreateInstance<TalkVoiceTable>();
                Serialized.Set(voices.talkVoiceTable, "voices", new List<TalkVoiceTable.TalkVoice> { new TalkVoiceTable.TalkVoice("Tutorial_Kick", code + "_kick") });
                var locale = new VoiceLocale();
                Serialized.Set(locale, "localeCode", code);
                Serialized.Set(locale, "voiceReference", new AssetReferenceGameObject(voices.name));
                Serialized.Set(locale, "labelTextEntryName", "Voice_" + code);
                return locale;
            }).ToList();
            var table = Prefabs.Asset<VoiceLocaleTable>("VoiceLocaleTable");
            Serialized.Set(table, "voiceLocales", locales);
            Serialized.Set(table, "fallbackLocale", locales[0]);
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> hook = null;
            hook = (scene, _) =>
            {
                if (scene.name == "MasterAudio")
                {
                    SceneManager.sceneLoaded -= hook;
                    var loader = new GameObject("VoiceLoader");
                    Serialized.Set(loader.AddComponent<VoiceLoader>(), "voiceLocaleTableReference", new AssetReferenceT<VoiceLocaleTable>(table.name));
                    var context = new GameObject("SceneContext");
                    SceneManager.MoveGameObjectToScene(loader, scene);
                    SceneManager.MoveGameObjectToScene(context, scene);
                    context.AddComponent<SceneContext>();
                }
            };
            SceneManager.sceneLoaded += hook;
        }

        // The GameBase scene's MasterAudioLoader and SceneContext in the active scene, run until it has loaded the MasterAudio scene and its
        // voices, and a frame more for the voice set's Start.
        public static void GameBase()
        {
            MasterAudioScene();
            Serialized.Set(new GameObject("MasterAudioLoader").AddComponent<MasterAudioLoader>(), "masterAudioScene", new AssetReferenceScene("MasterAudio"));
            new GameObject("SceneContext").AddComponent<SceneContext>();
            RunUntil(MasterAudioLoader.IsLoadCompleted, 300);
            EngineLoop.Frame();
        }

        public static SystemOptionSettings SystemOptionPrefab() => Prefabs.Create("SystemOptionSettings", typeof(SystemOptionSettings)).GetComponent<SystemOptionSettings>();

        // The save service started and a new game begun, as BootLoader and a new game do.
        public static ISaveLoadEventSetter NewGame(DiContainer container)
        {
            var saveLoadEvent = container.Resolve<ISaveLoadEventSetter>();
            saveLoadEvent.Initialize();
            saveLoadEvent.NewGame();
            return saveLoadEvent;
        }

        // Save work runs on a worker task that posts back to the loop's context, so frames run until it has come.
        public static void RunUntil(Func<bool> done, int frames = 1000)
        {
            for (var frame = 0; frame < frames && !done(); frame++)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
            Assert.True(done());
        }

        // What the engine logged as errors while the steps ran.
        public static string ErrorsWhile(Action steps)
        {
            var log = new StringWriter();
            var error = Console.Error;
            Console.SetError(log);
            try
            {
                steps();
            }
            finally
            {
                Console.SetError(error);
            }
            return log.ToString();
        }
    }
}
