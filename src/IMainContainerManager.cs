using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    /// <summary>
    /// メインで使用するコンテナを所有するインターフェース
    /// </summary>
    public interface IMainContainerManager
    {
        /// <summary>
        /// 画面遷移に使用している PageContainer
        /// </summary>
        PageContainer MainPageContainer { get; }

        /// <summary>
        /// モーダル表示に使用している ModalContainer
        /// </summary>
        ModalContainer MainModalContainer { get; }
    }
}
