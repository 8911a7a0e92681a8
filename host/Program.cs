// The start: does the engine's part (start hooks, the project context, the boot scene with its objects), then runs frames until the program quits.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Zenject;

namespace Gardador.SBW.Host
{
    public static class Boot
    {
        /// <summary>
        /// Every RuntimeInitialize.Run call is given this assembly, the one that defines
        /// ProjectInstaller.
        /// </summary>
        static readonly Assembly Game = typeof(ProjectInstaller).Assembly;

        public static int Main()
        {
            // AppContext.BaseDirectory makes the input actions file resolve beside the program,
            // whatever the working directory is.
            Build(Path.Combine(AppContext.BaseDirectory, "GameInputActions.inputactions"));
            // Main returns whatever EngineLoop.Run returns, so that value becomes the process exit
            // code.
            return EngineLoop.Run();
        }

        // Start hooks in the engine's order, the boot scene with the project context its SceneContext needs, then the hook after the scene load.
        public static void Build(string inputActionsPath)
        {
            // Array order is run order; AfterSceneLoad is left out here and run at the end, once
            // the scene objects exist.
            RuntimeInitializeLoadType[] beforeScene = { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad };
            foreach (RuntimeInitializeLoadType loadType in beforeScene)
            {
                RuntimeInitialize.Run(Game, loadType);
            }
            Scenes.Create("Boot", LoadSceneMode.Single);
            // Built before SceneContext is added, so the project context already exists when the
            // SceneContext is created.
            BuildProjectContext(inputActionsPath);
            BootLoader bootLoader = new GameObject("BootLoader").AddComponent<BootLoader>();
            ScriptableObject regionData = ScriptableObject.CreateInstance<RegionData>();
            // Serialized.Set names fields by string, as the FieldInfo names passed in
            // BuildProjectContext show, so these strings must match the target fields exactly.
            Serialized.Set(regionData, "logoSplashScene", new AssetReferenceScene("LogoSplash"));
            Serialized.Set(bootLoader, "regionData", regionData);
            Serialized.Set(bootLoader, "gameBaseSceneReference", new AssetReferenceScene("GameBase"));
            new GameObject("SceneContext").AddComponent<SceneContext>();
            RuntimeInitialize.Run(Game, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        // The ProjectContext object: ProjectInstaller with blank assets and prefabs in its fields, then ProjectContext, whose Awake installs.
        public static void BuildProjectContext(string inputActionsPath)
        {
            GameObject project = new GameObject("ProjectContext");
            ProjectInstaller installer = project.AddComponent<ProjectInstaller>();
            // NonPublic with DeclaredOnly scans only private, protected or internal instance
            // fields declared on ProjectInstaller itself; public and inherited fields are not
            // filled.
            foreach (FieldInfo field in typeof(ProjectInstaller).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
                {
                    // Each such field gets a blank instance of its exact declared type; the prefab
                    // fields hold GameObjects or components, not ScriptableObjects, and are set by
                    // hand below.
                    Serialized.Set(installer, field.Name, ScriptableObject.CreateInstance(field.FieldType));
                }
            }
            GameObject playerInput = Prefabs.Create("PlayerInput", typeof(PlayerInput));
            // File.ReadAllText throws if the file is missing, which stops the build before
            // ProjectContext is added.
            playerInput.GetComponent<PlayerInput>().actions = InputActionAsset.FromJson(File.ReadAllText(inputActionsPath));
            Serialized.Set(installer, "playerInputPrefab", playerInput);
            Serialized.Set(installer, "systemOptionPrefab", Prefabs.Create("SystemOptionSettings", typeof(SystemOptionSettings)).GetComponent<SystemOptionSettings>());
            ScreenService screenService = Prefabs.Create("ScreenService", typeof(RectTransform), typeof(ScreenService)).GetComponent<ScreenService>();
            Part<FadeController>(screenService, "fadeController");
            IrisShotController iris = Part<IrisShotController>(screenService, "irisShotController", typeof(Image));
            // The unmask image is the Image that Part added to the iris controller's own object.
            Serialized.Set(iris, "unmaskImage", iris.GetComponent<Image>());
            LoadingController loading = Part<LoadingController>(screenService, "loadingController", typeof(Image), typeof(LoadingView));
            Serialized.Set(loading, "loadingView", loading.GetComponent<LoadingView>());
            Serialized.Set(loading.GetComponent<LoadingView>(), "worldIcon", loading.GetComponent<Image>());
            Serialized.Set(loading.GetComponent<LoadingView>(), "screenData", ScriptableObject.CreateInstance<LoadingScreenData>());
            Part<AutoSaveNoticeController>(screenService, "autoSaveNoticeController");
            // Stored after all four parts are attached, so the installer's screen service prefab
            // already holds every controller.
            Serialized.Set(installer, "screenServicePrefab", screenService);
            // Kept last: since its Awake installs, every installer field above must already be
            // set.
            project.AddComponent<ProjectContext>();
        }

        // A child of the screen service prefab with controller T and its CanvasGroup, set in the service's field.
        static T Part<T>(ScreenService screenService, string field, params Type[] more) where T : Component
        {
            // For LoadingController with Image and LoadingView, the child is named
            // "LoadingController" and gets RectTransform, CanvasGroup, LoadingController, Image
            // and LoadingView.
            GameObject part = Prefabs.Create(typeof(T).Name, [typeof(RectTransform), typeof(CanvasGroup), typeof(T), .. more]);
            part.transform.SetParent(screenService.transform, false);
            T controller = part.GetComponent<T>();
            // Each controller made here must have a field named canvasGroup, filled with the
            // CanvasGroup on its own object.
            Serialized.Set(controller, "canvasGroup", part.GetComponent<CanvasGroup>());
            Serialized.Set(screenService, field, controller);
            return controller;
        }
    }
}
