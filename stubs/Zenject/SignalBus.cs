// Working replacement for Zenject's signals: declared signal types, BindSignal handlers resolved at each Fire, SignalBus.Fire.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public class SignalBus
    {
        readonly DiContainer container;

        public SignalBus(DiContainer container)
        {
            this.container = container;
        }

        public void Fire<TSignal>(TSignal signal)
        {
            List<DiContainer> chain = new List<DiContainer>();
            for (DiContainer current = container; current != null; current = current.ParentContainers.FirstOrDefault())
            {
                chain.Add(current);
            }
            if (!chain.Any(current => current.DeclaredSignals.Contains(typeof(TSignal))))
            {
                throw new ZenjectException("Fired undeclared signal '" + DiContainer.TypeName(typeof(TSignal)) + "'");
            }
            foreach (KeyValuePair<Type, Action<object>> handler in chain.SelectMany(current => current.SignalHandlers).Where(pair => pair.Key == typeof(TSignal)).ToList())
            {
                handler.Value(signal);
            }
        }
    }

    public static class SignalBusInstaller
    {
        public static void Install(DiContainer container)
        {
            container.Bind<SignalBus>().AsSingle();
        }
    }

    public static class SignalExtensions
    {
        /// <summary>
        /// In this stub DeclareSignal returns nothing, so no options can be chained after it. In
        /// Zenject it returns a binder, on which options such as OptionalSubscriber or RunAsync can
        /// be set.
        /// </summary>
        public static void DeclareSignal<TSignal>(this DiContainer container)
        {
            container.DeclaredSignals.Add(typeof(TSignal));
        }

        public static BindSignalToBinder<TSignal> BindSignal<TSignal>(this DiContainer container)
        {
            return new BindSignalToBinder<TSignal>(container);
        }
    }

    public class BindSignalToBinder<TSignal>
    {
        readonly DiContainer container;

        internal BindSignalToBinder(DiContainer container)
        {
            this.container = container;
        }

        public BindSignalFromBinder<TObject, TSignal> ToMethod<TObject>(Func<TObject, Action<TSignal>> handlerGetter)
        {
            BindSignalFromBinder<TObject, TSignal> binder = new BindSignalFromBinder<TObject, TSignal>();
            container.SignalHandlers.Add(new KeyValuePair<Type, Action<object>>(typeof(TSignal), signal =>
            {
                List<TObject> targets = binder.All ? container.ResolveAll<TObject>() : new List<TObject> { container.Resolve<TObject>() };
                foreach (TObject target in targets)
                {
                    handlerGetter(target)((TSignal)signal);
                }
            }));
            return binder;
        }
    }

    public class BindSignalFromBinder<TObject, TSignal>
    {
        internal bool All;

        public void FromResolve()
        {
            All = false;
        }

        public void FromResolveAll()
        {
            All = true;
        }
    }
}
