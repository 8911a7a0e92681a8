// Stand-in for SRDebugger and SRF: holds the option containers, options, pins and panel visibility set on it; shows nothing.
using System;
using System.Collections.Generic;
using SRDebugger;
using SRF.Service;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public static class SRDebug
{
    public static IDebugService Instance
    {
        get
        {
            return SRServiceManager.GetService<IDebugService>();
        }
    }

    public static void Init()
    {
        SRServiceManager.GetService<IDebugService>();
    }
}

namespace SRDebugger
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class SortAttribute : Attribute
    {
        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }

        public int SortPriority { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IncrementAttribute : Attribute
    {
        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }

        public double Increment { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NumberRangeAttribute : Attribute
    {
        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }

        public double Max { get; }
    }

    public sealed class OptionDefinition
    {
        OptionDefinition(string name, string category, int sortPriority, Action method)
        {
            Name = name;
            Category = category;
            SortPriority = sortPriority;
            Method = method;
        }

        public string Name { get; }

        public string Category { get; }

        public int SortPriority { get; }

        public Action Method { get; }

        public static OptionDefinition FromMethod(string name, Action callback, string category = "Default", int sortPriority = 0)
        {
            return new OptionDefinition(name, category, sortPriority, callback);
        }
    }

    public interface IDebugService
    {
        bool IsDebugPanelVisible { get; }

        event Action<bool> PanelVisibilityChanged;

        void ShowDebugPanel(bool requireEntryCode = true);

        void HideDebugPanel();

        void AddOption(OptionDefinition option);

        bool RemoveOption(OptionDefinition option);

        void PinAllOptions(string category);

        void UnpinAllOptions(string category);

        void PinOption(string name);

        void UnpinOption(string name);
    }

    public sealed class DebugService : IDebugService
    {
        readonly List<OptionDefinition> options = new List<OptionDefinition>();
        readonly HashSet<string> pinnedCategories = new HashSet<string>();
        readonly HashSet<string> pinnedOptions = new HashSet<string>();

        public bool IsDebugPanelVisible { get; private set; }

        public IReadOnlyList<OptionDefinition> Options
        {
            get
            {
                return options;
            }
        }

        public IReadOnlyCollection<string> PinnedCategories
        {
            get
            {
                return pinnedCategories;
            }
        }

        public IReadOnlyCollection<string> PinnedOptions
        {
            get
            {
                return pinnedOptions;
            }
        }

        public event Action<bool> PanelVisibilityChanged;

        public void ShowDebugPanel(bool requireEntryCode = true)
        {
            // requireEntryCode is ignored, whereas SRDebugger can ask for its entry code before
            // opening the panel when that option is enabled in its settings.
            SetVisible(true);
        }

        public void HideDebugPanel()
        {
            SetVisible(false);
        }

        void SetVisible(bool visible)
        {
            if (IsDebugPanelVisible == visible)
            {
                return;
            }
            IsDebugPanelVisible = visible;
            PanelVisibilityChanged?.Invoke(visible);
        }

        public void AddOption(OptionDefinition option)
        {
            options.Add(option);
        }

        public bool RemoveOption(OptionDefinition option)
        {
            return options.Remove(option);
        }

        public void PinAllOptions(string category)
        {
            // Only the category name is recorded and pinnedOptions is left alone, whereas
            // SRDebugger pins each option in that category one by one.
            pinnedCategories.Add(category);
        }

        public void UnpinAllOptions(string category)
        {
            // Only the category name is dropped, whereas SRDebugger unpins each option in the
            // category.
            pinnedCategories.Remove(category);
        }

        public void PinOption(string name)
        {
            pinnedOptions.Add(name);
        }

        public void UnpinOption(string name)
        {
            pinnedOptions.Remove(name);
        }
    }
}

namespace SRDebugger.Internal
{
    public sealed class InternalOptionsRegistry
    {
        readonly List<object> containers = new List<object>();

        public IReadOnlyList<object> Containers
        {
            get
            {
                return containers;
            }
        }

        public void AddOptionContainer(object container)
        {
            containers.Add(container);
        }

        public void RemoveOptionContainer(object container)
        {
            containers.Remove(container);
        }
    }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        static SRServiceManager()
        {
            UnityEngine.StandIn.EngineLoop.Resetting += services.Clear;
        }

        // Services are made on first request, as SRDebugger does for its own service types.
        public static T GetService<T>() where T : class
        {
            if (!services.TryGetValue(typeof(T), out object service))
            {
                service = typeof(T) == typeof(IDebugService) ? new DebugService() : Activator.CreateInstance(typeof(T));
                services[typeof(T)] = service;
            }
            return (T)service;
        }
    }
}
