/*
 * Tips option menu state: the option model, tips data, the current detail as a reactive property,
 * the scroll item builder and a lookup from category to entry key.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface ITipsOptionMenuModel
    {
        IOptionModel OptionModel { get; }

        ITipsDialogData TipsDialogData { get; }

        IReadOnlyReactiveProperty<TipsOptionMenuModel.TipsDetailData> CurrentTipsDetailData { get; }

        TipsOptionScrollItemBuilder ItemBuilder {  get; } 

        string FindCategoryEntryKey(TipsCategory category);
    }
}
