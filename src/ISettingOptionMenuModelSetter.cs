/*
 * Write side of the settings menu: initializing, changing locale as a UniTask, selecting by
 * horizontal axis or by submit, restoring defaults for given contents, saving, and setting the
 * loading flag.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;

namespace Gardador.SBW
{

    public interface ISettingOptionMenuModelSetter : ISettingOptionMenuModel
    {
        void Initialize();
        UniTask ChangeLocale();
        void OnSelect(SettingOptionItemContent content, float axisX);
        void OnSelect(SettingOptionItemContent content, bool submit);
        void RestoreDefault(IReadOnlyList<SettingOptionItemContent> contents);
        void Save();
        void SetLoading(bool loading);
    }

}
