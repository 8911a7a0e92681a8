// Working replacement for Zenject's DiContainer: binds, resolves, instantiates prefabs and injects [Inject] constructors and fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        static readonly Dictionary<Type, InjectTypeInfo> typeInfos = new Dictionary<Type, InjectTypeInfo>();
        readonly DiContainer parent;
        readonly List<Binding> bindings = new List<Binding>();
        readonly Dictionary<Type, List<Binding>> contractBindings = new Dictionary<Type, List<Binding>>();
        readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        readonly HashSet<Type> building = new HashSet<Type>();
        int depth;
        internal readonly HashSet<Type> DeclaredSignals = new HashSet<Type>();
        internal readonly List<KeyValuePair<Type, Action<object>>> SignalHandlers = new List<KeyValuePair<Type, Action<object>>>();

        public DiContainer()
        {
        }

        public DiContainer(DiContainer parentContainer)
        {
            parent = parentContainer;
        }

        public Transform DefaultParent { get; set; }

        /// <summary>
        /// At most one parent exists here, while Zenject containers can have several.
        /// </summary>
        public DiContainer[] ParentContainers
        {
            get
            {
                return parent == null ? new DiContainer[0] : new[] { parent };
            }
        }

        public DiContainer CreateSubContainer()
        {
            return new DiContainer(this);
        }

        public ConcreteIdBinder<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinder<TContract>(AddBinding(new[] { typeof(TContract) }, typeof(TContract)));
        }

        public ConcreteIdBinder<TConcrete> BindInterfacesTo<TConcrete>()
        {
            return new ConcreteIdBinder<TConcrete>(AddBinding(typeof(TConcrete).GetInterfaces(), typeof(TConcrete)));
        }

        public ConcreteIdBinder<TConcrete> BindInterfacesAndSelfTo<TConcrete>()
        {
            return new ConcreteIdBinder<TConcrete>(AddBinding(typeof(TConcrete).GetInterfaces().Append(typeof(TConcrete)), typeof(TConcrete)));
        }

        internal Binding AddBinding(IEnumerable<Type> contracts, Type concrete)
        {
            Binding binding = new Binding { Contracts = contracts.ToArray(), Concrete = concrete };
            bindings.Add(binding);
            foreach (Type contract in binding.Contracts)
            {
                if (!contractBindings.TryGetValue(contract, out List<Binding> list))
                {
                    contractBindings[contract] = list = new List<Binding>();
                }
                list.Add(binding);
            }
            return binding;
        }

        internal void BindInstance(IEnumerable<Type> contracts, object instance, object id)
        {
            Binding binding = AddBinding(contracts, instance.GetType());
            binding.Id = id;
            binding.HasInstance = true;
            binding.Instance = instance;
        }

        public bool HasBinding<TContract>()
        {
            for (DiContainer container = this; container != null; container = container.parent)
            {
                if (container.Matches(typeof(TContract), null).Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            return ResolveFor(contractType, null, false, null);
        }

        public TContract ResolveId<TContract>(object identifier)
        {
            return (TContract)ResolveFor(typeof(TContract), identifier, false, null);
        }

        public TContract TryResolve<TContract>() where TContract : class
        {
            return (TContract)ResolveFor(typeof(TContract), null, true, null);
        }

        public List<TContract> ResolveAll<TContract>()
        {
            return ResolveAllFor(typeof(TContract), null, false).Cast<TContract>().ToList();
        }

        public TConcrete Instantiate<TConcrete>()
        {
            return (TConcrete)Instantiate(typeof(TConcrete), null);
        }

        public TConcrete Instantiate<TConcrete>(IEnumerable<object> extraArgs)
        {
            return (TConcrete)Instantiate(typeof(TConcrete), extraArgs);
        }

        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs = null)
        {
            return Create(concreteType, extraArgs?.ToList(), null);
        }

        public void Inject(object injectable)
        {
            InjectMembers(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            InjectMembers(injectable, extraArgs?.ToList());
        }

        public void InjectGameObject(GameObject gameObject)
        {
            InjectHierarchy(gameObject, null, null);
        }

        public GameObject InstantiatePrefab(Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            return InstantiateAndInject(prefab, parentTransform, null, null, null, null, out _);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab)
        {
            return InstantiatePrefabForComponent<T>(prefab, null, null);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform)
        {
            return InstantiatePrefabForComponent<T>(prefab, parentTransform, null);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform, IEnumerable<object> extraArgs)
        {
            InstantiateAndInject(prefab, parentTransform, null, null, typeof(T), extraArgs, out Component component);
            return (T)(object)component;
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
        {
            InstantiateAndInject(prefab, parentTransform, position, rotation, typeof(T), null, out Component component);
            return (T)(object)component;
        }

        public object InstantiatePrefabForComponent(Type componentType, Object prefab, IEnumerable<object> extraArgs, GameObjectCreationParameters gameObjectBindInfo)
        {
            InstantiateAndInject(prefab, gameObjectBindInfo?.ParentTransform, gameObjectBindInfo?.Position, gameObjectBindInfo?.Rotation, componentType, extraArgs, out Component component);
            return component;
        }

        // The prefab is switched off while copied, so the copy's Awake and OnEnable run after its injection.
        GameObject InstantiateAndInject(Object prefab, Transform parentTransform, Vector3? position, Quaternion? rotation, Type componentType, IEnumerable<object> extraArgs, out Component component)
        {
            GameObject source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null)
            {
                throw new ZenjectException("Unable to instantiate prefab: it is null" + (componentType == null ? "" : " (wanted component '" + TypeName(componentType) + "')"));
            }
            Transform parentToUse = parentTransform != null ? parentTransform : DefaultParent != null ? DefaultParent : null;
            bool wasActive = source.activeSelf;
            GameObject copy;
            if (wasActive)
            {
                source.SetActive(false);
            }
            try
            {
                copy = position.HasValue || rotation.HasValue
                    ? Object.Instantiate(source, position ?? Vector3.zero, rotation ?? Quaternion.identity, parentToUse)
                    : Object.Instantiate(source, parentToUse, false);
            }
            finally
            {
                if (wasActive)
                {
                    source.SetActive(true);
                }
            }
            component = null;
            if (componentType != null)
            {
                component = copy.GetComponentInChildren(componentType, true);
                if (component == null)
                {
                    throw new ZenjectException("Could not find component with type '" + TypeName(componentType) + "' on prefab '" + source.name + "'");
                }
            }
            HashSet<object> done = new HashSet<object>(ReferenceEqualityComparer.Instance);
            List<object> arguments = extraArgs?.ToList();
            if (component != null && arguments != null && arguments.Count > 0)
            {
                InjectMembers(component, arguments);
                done.Add(component);
            }
            InjectHierarchy(copy, null, done);
            if (wasActive)
            {
                copy.SetActive(true);
            }
            return copy;
        }

        // A GameObjectContext below the root takes its own subtree; contexts and installers are left to their context; a ZenAutoInjecter is marked done.
        internal void InjectHierarchy(GameObject gameObject, Context owner, HashSet<object> done)
        {
            GameObjectContext context = gameObject.GetComponent<GameObjectContext>();
            if (context != null && context != owner)
            {
                context.Construct(this);
                return;
            }
            Transform transform = gameObject.transform;
            GameObject[] children = Enumerable.Range(0, transform.childCount).Select(index => transform.GetChild(index).gameObject).ToArray();
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                if (behaviour is ZenAutoInjecter autoInjecter)
                {
                    autoInjecter.MarkInjected();
                }
                else if (!(behaviour is Context) && !(behaviour is MonoInstaller) && (done == null || done.Add(behaviour)))
                {
                    InjectMembers(behaviour, null);
                }
            }
            foreach (GameObject child in children)
            {
                InjectHierarchy(child, owner, done);
            }
        }

        internal void InjectInstances(HashSet<object> done)
        {
            foreach (Binding binding in bindings.ToArray())
            {
                if (binding.HasInstance && binding.Instance != null && done.Add(binding.Instance))
                {
                    InjectMembers(binding.Instance, null);
                }
            }
        }

        internal void ResolveNonLazy()
        {
            foreach (Binding binding in bindings.ToArray())
            {
                if (binding.NonLazy)
                {
                    Produce(binding, null);
                }
            }
        }

        internal List<T> ResolveAllLocal<T>()
        {
            HashSet<object> seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            return ResolveAllFor(typeof(T), null, true).Where(instance => instance != null && seen.Add(instance)).Cast<T>().ToList();
        }

        List<Binding> Matches(Type contract, object id)
        {
            return contractBindings.TryGetValue(contract, out List<Binding> list) ? list.Where(binding => Equals(binding.Id, id)).ToList() : new List<Binding>();
        }

        object ResolveFor(Type type, object id, bool optional, Type requester)
        {
            if (type == typeof(DiContainer) && id == null)
            {
                return this;
            }
            Type elementType = type.IsArray ? type.GetElementType()
                : type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(IEnumerable<>)) ? type.GetGenericArguments()[0] : null;
            if (elementType != null)
            {
                List<object> all = ResolveAllFor(elementType, id, false);
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(elementType, all.Count);
                    for (int index = 0; index < all.Count; index++)
                    {
                        array.SetValue(all[index], index);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (object item in all)
                {
                    list.Add(item);
                }
                return list;
            }
            for (DiContainer container = this; container != null; container = container.parent)
            {
                List<Binding> matches = container.Matches(type, id);
                if (matches.Count > 1)
                {
                    throw new ZenjectException("Found multiple matches when only one was expected for type '" + TypeName(type) + "'" + Describe(id, requester));
                }
                if (matches.Count == 1)
                {
                    List<object> produced = container.Produce(matches[0], requester);
                    return produced.Count > 0 ? produced[0] : null;
                }
            }
            if (optional)
            {
                return null;
            }
            throw new ZenjectException("Unable to resolve '" + TypeName(type) + "'" + Describe(id, requester));
        }

        List<object> ResolveAllFor(Type type, object id, bool localOnly)
        {
            List<object> results = new List<object>();
            for (DiContainer container = this; container != null; container = localOnly ? null : container.parent)
            {
                foreach (Binding binding in container.Matches(type, id))
                {
                    results.AddRange(container.Produce(binding, null));
                }
            }
            return results;
        }

        List<object> Produce(Binding binding, Type requester)
        {
            if (binding.HasInstance)
            {
                return new List<object> { binding.Instance };
            }
            if (binding.Scope == BindingScope.Single && !binding.FromPrefab && singletons.TryGetValue(binding.Concrete, out object single))
            {
                return new List<object> { single };
            }
            if (binding.Scope != BindingScope.Transient && binding.Cache != null)
            {
                return binding.Cache;
            }
            List<object> made;
            if (binding.FromPrefab)
            {
                GameObject copy = InstantiateAndInject(binding.Prefab, null, null, null, null, null, out _);
                made = copy.GetComponentsInChildren(binding.Concrete, true).Cast<object>().Take(binding.AllComponents ? int.MaxValue : 1).ToList();
                if (made.Count == 0)
                {
                    throw new ZenjectException("Could not find component with type '" + TypeName(binding.Concrete) + "' on prefab '" + binding.Prefab.name + "'" + Describe(null, requester));
                }
            }
            else
            {
                Action<object> register = null;
                if (binding.Scope == BindingScope.Single)
                {
                    register = instance => singletons[binding.Concrete] = instance;
                }
                else if (binding.Scope == BindingScope.Cached)
                {
                    register = instance => binding.Cache = new List<object> { instance };
                }
                made = new List<object> { Create(binding.Concrete, null, register) };
            }
            if (binding.Scope != BindingScope.Transient)
            {
                binding.Cache = made;
            }
            return made;
        }

        // The new object is registered before its fields are filled, so circular field injection resolves.
        object Create(Type concrete, List<object> extraArgs, Action<object> onCreated)
        {
            if (concrete.IsAbstract || concrete.IsInterface)
            {
                throw new ZenjectException("Unable to instantiate abstract type '" + TypeName(concrete) + "'; bind it to a concrete type or an instance");
            }
            if (typeof(Object).IsAssignableFrom(concrete))
            {
                throw new ZenjectException("Unable to instantiate Unity object type '" + TypeName(concrete) + "' with new; bind it FromInstance or from a prefab");
            }
            if (!building.Add(concrete))
            {
                throw new ZenjectException("Circular dependency found in the constructor of '" + TypeName(concrete) + "'");
            }
            object instance;
            try
            {
                ConstructorInfo constructor = InfoFor(concrete).Constructor;
                if (constructor == null)
                {
                    instance = Activator.CreateInstance(concrete);
                }
                else
                {
                    ParameterInfo[] parameters = constructor.GetParameters();
                    object[] arguments = new object[parameters.Length];
                    for (int index = 0; index < parameters.Length; index++)
                    {
                        ParameterInfo parameter = parameters[index];
                        InjectAttribute attribute = parameter.GetCustomAttribute<InjectAttribute>();
                        if (!TakeArgument(extraArgs, parameter.ParameterType, out arguments[index]))
                        {
                            bool optional = parameter.HasDefaultValue || attribute != null && attribute.Optional;
                            arguments[index] = Enter(() => ResolveFor(parameter.ParameterType, attribute?.Id, optional, concrete)) ?? (parameter.HasDefaultValue ? parameter.DefaultValue : null);
                        }
                    }
                    try
                    {
                        instance = constructor.Invoke(arguments);
                    }
                    catch (TargetInvocationException exception)
                    {
                        throw new ZenjectException("Error in the constructor of '" + TypeName(concrete) + "': " + exception.InnerException?.Message, exception.InnerException);
                    }
                }
            }
            finally
            {
                building.Remove(concrete);
            }
            onCreated?.Invoke(instance);
            InjectMembers(instance, extraArgs);
            return instance;
        }

        void InjectMembers(object instance, List<object> extraArgs)
        {
            Type type = instance.GetType();
            foreach (InjectField field in InfoFor(type).Fields)
            {
                if (!TakeArgument(extraArgs, field.Field.FieldType, out object value))
                {
                    value = Enter(() => ResolveFor(field.Field.FieldType, field.Attribute.Id, field.Attribute.Optional, type));
                    if (value == null && field.Attribute.Optional)
                    {
                        continue;
                    }
                }
                field.Field.SetValue(instance, value);
            }
        }

        object Enter(Func<object> resolve)
        {
            if (++depth > 200)
            {
                depth = 0;
                throw new ZenjectException("Object graph is too deep; a circular dependency without AsSingle is likely");
            }
            try
            {
                return resolve();
            }
            finally
            {
                depth = Math.Max(0, depth - 1);
            }
        }

        /// <summary>
        /// Extra arguments that no parameter or field takes are dropped silently here, while
        /// Zenject throws when any passed argument goes unused.
        /// </summary>
        static bool TakeArgument(List<object> extraArgs, Type type, out object value)
        {
            int index = extraArgs == null ? -1 : extraArgs.FindIndex(type.IsInstanceOfType);
            value = index < 0 ? null : extraArgs[index];
            if (index >= 0)
            {
                extraArgs.RemoveAt(index);
            }
            return index >= 0;
        }

        static InjectTypeInfo InfoFor(Type type)
        {
            if (typeInfos.TryGetValue(type, out InjectTypeInfo info))
            {
                return info;
            }
            info = new InjectTypeInfo();
            ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.Constructor = constructors.FirstOrDefault(constructor => constructor.IsDefined(typeof(InjectAttribute), true))
                ?? (constructors.Length == 1 ? constructors[0] : constructors.Where(constructor => constructor.IsPublic).OrderBy(constructor => constructor.GetParameters().Length).FirstOrDefault());
            List<Type> chain = new List<Type>();
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                chain.Insert(0, current);
            }
            foreach (Type current in chain)
            {
                // Only fields are gathered, so [Inject] properties stay unfilled and [Inject]
                // methods such as Construct are never called, while Zenject injects both.
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    InjectAttribute attribute = field.GetCustomAttribute<InjectAttribute>(true);
                    if (attribute != null)
                    {
                        info.Fields.Add(new InjectField { Field = field, Attribute = attribute });
                    }
                }
            }
            typeInfos[type] = info;
            return info;
        }

        static string Describe(object id, Type requester)
        {
            return (id == null ? "" : " with ID '" + id + "'") + (requester == null ? "" : " while building object with type '" + TypeName(requester) + "'");
        }

        internal static string TypeName(Type type)
        {
            if (!type.IsGenericType)
            {
                return type.Name;
            }
            string name = type.Name.Substring(0, type.Name.IndexOf('`'));
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(TypeName)) + ">";
        }

        sealed class InjectTypeInfo
        {
            public ConstructorInfo Constructor;
            public readonly List<InjectField> Fields = new List<InjectField>();
        }

        sealed class InjectField
        {
            public FieldInfo Field;
            public InjectAttribute Attribute;
        }
    }

    internal enum BindingScope
    {
        Transient,
        Cached,
        Single
    }

    internal sealed class Binding
    {
        public Type[] Contracts;
        public Type Concrete;
        public object Id;
        public BindingScope Scope;
        public bool NonLazy;
        public bool HasInstance;
        public object Instance;
        public bool FromPrefab;
        public Object Prefab;
        public bool AllComponents;
        public List<object> Cache;
    }

    public class ConcreteIdBinder<TContract>
    {
        readonly Binding binding;

        internal ConcreteIdBinder(Binding binding)
        {
            this.binding = binding;
        }

        public ConcreteIdBinder<TContract> WithId(object identifier)
        {
            binding.Id = identifier;
            return this;
        }

        public ConcreteIdBinder<TContract> To<TConcrete>() where TConcrete : TContract
        {
            binding.Concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteIdBinder<TContract> FromInstance(TContract instance)
        {
            binding.HasInstance = true;
            binding.Instance = instance;
            return this;
        }

        public ConcreteIdBinder<TContract> FromComponentInNewPrefab(Object prefab)
        {
            binding.FromPrefab = true;
            binding.Prefab = prefab;
            return this;
        }

        public ConcreteIdBinder<TContract> FromComponentsInNewPrefab(Object prefab)
        {
            binding.FromPrefab = true;
            binding.Prefab = prefab;
            binding.AllComponents = true;
            return this;
        }

        public ConcreteIdBinder<TContract> AsSingle()
        {
            binding.Scope = BindingScope.Single;
            return this;
        }

        public ConcreteIdBinder<TContract> AsCached()
        {
            binding.Scope = BindingScope.Cached;
            return this;
        }

        public ConcreteIdBinder<TContract> AsTransient()
        {
            binding.Scope = BindingScope.Transient;
            return this;
        }

        public void NonLazy()
        {
            binding.NonLazy = true;
        }
    }

    public class GameObjectCreationParameters
    {
        public Transform ParentTransform { get; set; }

        public Vector3? Position { get; set; }

        public Quaternion? Rotation { get; set; }
    }
}
