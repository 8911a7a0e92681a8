// Working replacement for Zenject's MonoInstaller: a component whose InstallBindings its context calls with Container set and its [Inject] fields filled.
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
        }

        internal void InstallInto(DiContainer container)
        {
            Container = container;
            container.Inject(this);
            InstallBindings();
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
