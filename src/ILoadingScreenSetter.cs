using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ローディング画面の値をセットするインターフェース
    /// </summary>
    public interface ILoadingScreenSetter
    {
        /// <summary>
        /// ワールド番号をセット
        /// </summary>
        void SetWorld(int world);
    }
}
