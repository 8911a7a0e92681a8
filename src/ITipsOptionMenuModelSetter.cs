/*
 * Replaces the tips array and steps the current detail forward or back.
 */
namespace Gardador.SBW
{
    public interface ITipsOptionMenuModelSetter : ITipsOptionMenuModel
    {
        void UpdateTipsDataArray(ITipsData[] data);

        void NextTipsData();
        void PreviousTipsData();
    }
}
