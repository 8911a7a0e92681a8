/*
 * Yes/no dialog model with a price value for the unlock dialog.
 */
namespace Gardador.SBW
{
    public class UnlockDialogModel : YesNoDialogModel, IUnlockDialogModelSetter, IUnlockDialogModel
    {
        private int price;

        public int Price => price;

        public void SetPrice(int value) => price = value;
    }
}
