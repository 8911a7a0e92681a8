/*
 * Extends the freezable view with a settable freezable flag, a resistance value, and ways to add
 * to or set the freeze amount.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IEnemyFreezeProcessor : IEnemyFreezable
    {
        bool Freezable { get; set; }
        float FreezeResistance { get; }
        void AddFreezeAmount(float freezeAmount);
        void SetFreezeAmount(float freezeAmount);
    }
}
