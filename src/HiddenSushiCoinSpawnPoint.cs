using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// スシコインの配置位置を定義する空オブジェクトにつけるスクリプト
    /// </summary>
    public class HiddenSushiCoinSpawnPoint : MonoBehaviour
    {
    }
}
