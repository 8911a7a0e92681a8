/*
 * Adds no bindings, since InstallBindings is empty.
 */
using Zenject;

namespace Gardador.SBW
{
    public class GameBaseInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            
        }
    }
}
