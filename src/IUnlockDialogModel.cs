/*
 * Unlock dialog price, read through one interface and set through its extension.
 */
namespace Gardador.SBW
{
    public interface IUnlockDialogModel
    {
        public int Price { get; }
    }

    public interface IUnlockDialogModelSetter : IUnlockDialogModel
    {
        public void SetPrice(int value);
    }
}
