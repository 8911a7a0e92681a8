// Working replacement for Zenject's contexts. Host: add ProjectInstaller (fields set) to a GameObject, then ProjectContext (its Awake installs); per scene add the installers, then SceneContext (on an object switched on after, it wakes first by its execution order; its Awake injects the installers and the scene's existing objects; with parent contract names its container is a child of the loaded scene context that has one as its contract name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        // Runtime state is kept outside the component, so Object.Instantiate (which copies stand-in fields) starts a copy fresh.
        static readonly ConditionalWeakTable<Context, ContextState> states = new ConditionalWeakTable<Context, ContextState>();
        /// <summary>
        /// Only MonoInstallers are held; Zenject's Context also runs scriptable-object installers
        /// and installer prefabs, which have no place here.
        /// </summary>
        [SerializeField] private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        public DiContainer Container
        {
            get
            {
                return State.Container;
            }
        }

        internal ContextState State
        {
            get
            {
                return states.GetValue(this, context => new ContextState());
            }
        }

        public IEnumerable<MonoInstaller> Installers
        {
            get
            {
                return _monoInstallers;
            }
            set
            {
                _monoInstallers = value.ToList();
            }
        }

        // Installs, binds ZenjectBindings, injects instances and the given hierarchies, then NonLazy, IInitializable and ticking.
        internal void RunContext(DiContainer container, IEnumerable<GameObject> roots)
        {
            ContextState state = State;
            state.Container = container;
            state.Running = true;
            List<GameObject> rootList = roots.Where(root => root != null).ToList();
            foreach (MonoInstaller installer in _monoInstallers.Concat(GetComponents<MonoInstaller>()).Where(installer => installer != null).Distinct().ToList())
            {
                installer.InstallInto(container);
            }
            foreach (ZenjectBinding binding in rootList.SelectMany(root => root.GetComponentsInChildren<ZenjectBinding>(true)).ToList())
            {
                if (binding.Context == this)
                {
                    binding.BindInto(container);
                }
            }
            HashSet<object> done = new HashSet<object>(ReferenceEqualityComparer.Instance);
            container.InjectInstances(done);
            foreach (GameObject root in rootList)
            {
                container.InjectHierarchy(root, this, done);
            }
            container.ResolveNonLazy();
            List<IInitializable> initializables = container.ResolveAllLocal<IInitializable>();
            Debug.Log("[Zenject] " + GetType().Name + " '" + name + "' installed in scene '" + gameObject.scene.name + "'; initializing " + initializables.Count + " IInitializable");
            state.Tickables = container.ResolveAllLocal<ITickable>();
            state.Disposables = container.ResolveAllLocal<IDisposable>();
            foreach (IInitializable initializable in initializables)
            {
                try
                {
                    initializable.Initialize();
                }
                catch (Exception exception)
                {
                    throw new ZenjectException("Error occurred while initializing IInitializable with type '" + DiContainer.TypeName(initializable.GetType()) + "': " + exception.Message, exception);
                }
            }
            if (state.Tickables.Count > 0)
            {
                EngineLoop.Schedule(LoopStage.Update, Tick);
            }
        }

        bool Tick()
        {
            if (State.Disposed || this == null)
            {
                return false;
            }
            foreach (ITickable tickable in State.Tickables.ToArray())
            {
                try
                {
                    tickable.Tick();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
            return true;
        }

        internal void Shutdown()
        {
            ContextState state = State;
            if (!state.Running || state.Disposed)
            {
                return;
            }
            state.Disposed = true;
            for (int index = state.Disposables.Count - 1; index >= 0; index--)
            {
                try
                {
                    state.Disposables[index].Dispose();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }

    public class ProjectContext : Context
    {
        static ProjectContext instance;
        internal readonly SceneContextRegistry Registry = new SceneContextRegistry();

        public static ProjectContext Instance
        {
            get
            {
                if (instance == null)
                {
                    // Zenject builds the project context from a ProjectContext prefab in
                    // Resources, with that prefab's installers; here it is a bare new object, so
                    // no project-wide installer runs.
                    new GameObject("ProjectContext").AddComponent<ProjectContext>().Run();
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get
            {
                return instance != null;
            }
        }

        private void Awake()
        {
            Run();
        }

        void Run()
        {
            if (State.Running)
            {
                return;
            }
            if (instance != null && instance != this)
            {
                Debug.LogError("A second ProjectContext was created; it is destroyed.");
                Destroy(gameObject);
                return;
            }
            instance = this;
            EngineLoop.Resetting -= OnResetting;
            EngineLoop.Resetting += OnResetting;
            DontDestroyOnLoad(gameObject);
            DiContainer container = new DiContainer { DefaultParent = transform };
            container.Bind<SceneContextRegistry>().FromInstance(Registry).AsSingle();
            container.Bind<Context>().FromInstance(this).AsSingle();
            RunContext(container, new[] { gameObject });
        }

        static void OnResetting()
        {
            ProjectContext current = instance;
            instance = null;
            if (!ReferenceEquals(current, null))
            {
                current.ShutdownAll();
            }
        }

        void ShutdownAll()
        {
            foreach (SceneContext sceneContext in Registry.SceneContexts.Reverse().ToList())
            {
                sceneContext.Shutdown();
            }
            Registry.Clear();
            Shutdown();
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
                ShutdownAll();
            }
        }
    }

    // Early in the execution order, so a scene object's components wake after its SceneContext has installed and injected them.
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        [SerializeField] private List<string> _contractNames = new List<string>();
        [SerializeField] private List<string> _parentContractNames = new List<string>();

        public IEnumerable<string> ContractNames
        {
            get
            {
                return _contractNames;
            }
            set
            {
                _contractNames = value.ToList();
            }
        }

        public IEnumerable<string> ParentContractNames
        {
            get
            {
                return _parentContractNames;
            }
            set
            {
                _parentContractNames = value.ToList();
            }
        }

        private void Awake()
        {
            Run();
        }

        public void Run()
        {
            if (State.Running)
            {
                return;
            }
            ProjectContext project = ProjectContext.Instance;
            DiContainer container = ParentContainer(project).CreateSubContainer();
            container.Bind<Context>().FromInstance(this).AsSingle();
            container.Bind<SceneContext>().FromInstance(this).AsSingle();
            container.Bind<ZenjectSceneLoader>().AsSingle();
            project.Registry.Add(this);
            RunContext(container, gameObject.scene.GetRootGameObjects());
        }

        // With parent contract names, the running scene context of a loaded scene that has one of them as a contract name; else the project context.
        DiContainer ParentContainer(ProjectContext project)
        {
            if (_parentContractNames.Count == 0)
            {
                return project.Container;
            }
            // Only the first running scene context whose contract names overlap becomes the
            // parent, while Zenject makes every matching scene context a parent of the new
            // container.
            SceneContext parent = project.Registry.SceneContexts.FirstOrDefault(sceneContext => sceneContext != null && sceneContext != this && sceneContext.State.Running && sceneContext._contractNames.Intersect(_parentContractNames).Any());
            if (parent == null)
            {
                throw new ZenjectException("SceneContext '" + name + "' in scene '" + gameObject.scene.name + "': no loaded scene context has the parent contract name(s) " + string.Join(", ", _parentContractNames));
            }
            return parent.Container;
        }

        private void OnDestroy()
        {
            if (ProjectContext.HasInstance)
            {
                ProjectContext.Instance.Registry.Remove(this);
            }
            Shutdown();
        }
    }

    public class GameObjectContext : Context
    {
        internal void Construct(DiContainer parentContainer)
        {
            if (State.Running)
            {
                return;
            }
            DiContainer container = parentContainer.CreateSubContainer();
            container.DefaultParent = transform;
            container.Bind<Context>().FromInstance(this).AsSingle();
            RunContext(container, new[] { gameObject });
        }

        private void OnDestroy()
        {
            Shutdown();
        }
    }

    internal sealed class ContextState
    {
        public DiContainer Container;
        public List<ITickable> Tickables = new List<ITickable>();
        public List<IDisposable> Disposables = new List<IDisposable>();
        public bool Running;
        public bool Disposed;
    }

    public class SceneContextRegistry
    {
        readonly List<SceneContext> sceneContexts = new List<SceneContext>();

        public IEnumerable<SceneContext> SceneContexts
        {
            get
            {
                return sceneContexts;
            }
        }

        public DiContainer GetContainerForScene(Scene scene)
        {
            SceneContext sceneContext = GetSceneContextForScene(scene);
            if (sceneContext == null)
            {
                throw new ZenjectException("Unable to find DiContainer for scene '" + scene.name + "'");
            }
            return sceneContext.Container;
        }

        public SceneContext GetSceneContextForScene(Scene scene)
        {
            return sceneContexts.FirstOrDefault(sceneContext => sceneContext != null && sceneContext.gameObject.scene == scene);
        }

        internal void Add(SceneContext sceneContext)
        {
            sceneContexts.Add(sceneContext);
        }

        internal void Remove(SceneContext sceneContext)
        {
            sceneContexts.Remove(sceneContext);
        }

        internal void Clear()
        {
            sceneContexts.Clear();
        }
    }

    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes
        {
            Self,
            AllInterfaces,
            AllInterfacesAndSelf,
            BaseType
        }

        [SerializeField] private Component[] _components = new Component[0];
        [SerializeField] private string _identifier = string.Empty;
        [SerializeField] private Context _context;
        [SerializeField] private bool _useSceneContext;
        [SerializeField] private BindTypes _bindType = BindTypes.Self;

        public Component[] Components { get => _components; set => _components = value; }

        public string Identifier { get => _identifier; set => _identifier = value; }

        public bool UseSceneContext { get => _useSceneContext; set => _useSceneContext = value; }

        public BindTypes BindType { get => _bindType; set => _bindType = value; }

        // Unset: the nearest GameObjectContext above (unless UseSceneContext), else the scene's SceneContext.
        public Context Context
        {
            get
            {
                if (_context != null)
                {
                    return _context;
                }
                for (Transform current = transform; current != null && !_useSceneContext; current = current.parent)
                {
                    GameObjectContext gameObjectContext = current.GetComponent<GameObjectContext>();
                    if (gameObjectContext != null)
                    {
                        return gameObjectContext;
                    }
                }
                return ProjectContext.HasInstance ? ProjectContext.Instance.Registry.GetSceneContextForScene(gameObject.scene) : null;
            }
            set
            {
                _context = value;
            }
        }

        internal void BindInto(DiContainer container)
        {
            object id = string.IsNullOrEmpty(_identifier) ? null : _identifier;
            foreach (Component component in _components.Where(component => component != null))
            {
                Type type = component.GetType();
                IEnumerable<Type> contracts = _bindType == BindTypes.Self ? new[] { type }
                    : _bindType == BindTypes.BaseType ? new[] { type.BaseType }
                    : _bindType == BindTypes.AllInterfaces ? type.GetInterfaces()
                    : type.GetInterfaces().Append(type);
                container.BindInstance(contracts, component, id);
            }
        }
    }
}
