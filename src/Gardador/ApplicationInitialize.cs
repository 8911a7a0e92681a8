/*
 * Hooks startup twice: before the first scene loads it sets logging, and after that scene loads it
 * starts SRDebug through SRDebugEx.
 */
using UnityEngine;

namespace Gardador
{
    public static class ApplicationInitialize
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void BeforeSceneLoad()
        {
            // Unityのデフォルトのデバッグログ出力を無効化
            Debug.unityLogger.logEnabled = Debug.isDebugBuild;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void AfterSceneLoad()
        {
            // SRDebugの初期化
            SRDebugEx.Init();
        }
    }
}
