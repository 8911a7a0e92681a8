using UnityEngine;
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// キックバックボーナスビュー
    /// </summary>
    public interface IKickBackBonusView
    {
        /// <summary>
        /// QTEのステートに入った。時の表示ビュー
        /// </summary>
        /// <param name="worldPosition">目標位置</param>
        /// <param name="entryKey">テキストEntryKey</param>
        /// <param name="localVariables">テキストの変数ディクショナリ</param>
        void Spawn(Vector3 worldPosition, string entryKey, Dictionary<string, object> localVariables);
    }
}
