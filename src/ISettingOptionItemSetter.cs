/*
 * Write side of a settings option item, on top of its button access.
 */
namespace Gardador.SBW
{

    public interface ISettingOptionItemSetter : ISettingOptionItem
    {
        /// <summary> コンテンツの設定 </summary>
        void SetContent(SettingOptionItemContent content);
    }

}
