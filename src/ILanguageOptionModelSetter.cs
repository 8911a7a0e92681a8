using UnityEngine.Localization;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Selection happens first and ChangeLocale applies it, so a choice can be previewed before it
    /// is committed.
    /// </summary>
    public interface ILanguageOptionModelSetter : ILanguageOptionModel
    {
        /// <summary>
        /// メニュー表示時の言語を設定
        /// </summary>
        void SetStartSelectedLocale();
        
        /// <summary>
        /// 言語選択
        /// </summary>
        void SelectLocale(Locale selectedLocale);

        /// <summary>
        /// 言語変更
        /// </summary>
        void ChangeLocale();
    }
}
