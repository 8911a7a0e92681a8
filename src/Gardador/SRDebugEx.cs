/*
 * Wraps SRDebug so its calls are made only in debug builds, and in other builds each method
 * returns at once. Init starts the tool. The other four methods pin or unpin options through
 * SRDebug.Instance, either by category or by name.
 */
using UnityEngine;

namespace Gardador
{
    public static class SRDebugEx
    {
        /// <summary>
        /// Every method checks this first, so callers need no build check of their own.
        /// </summary>
        public static bool IsEnabled => Debug.isDebugBuild;

        /// <summary>
        /// SRDebugの初期化を行います
        /// </summary>
        public static void Init()
        {
            if (!IsEnabled)
            {
                return;
            }
        
            // Called from ApplicationInitialize once the first scene has loaded.
            SRDebug.Init();
        }
    
        /// <summary>
        /// 指定したカテゴリのOptionをすべてPinned状態にします
        /// </summary>
        public static void PinAllOptions(string category)
        {
            if (!IsEnabled)
            {
                return;
            }
        
            SRDebug.Instance.PinAllOptions(category);
        }

        /// <summary>
        /// 指定したカテゴリのOptionをすべてUnpinned状態にします
        /// </summary>
        public static void UnpinAllOptions(string category)
        {
            if (!IsEnabled)
            {
                return;
            }
        
            SRDebug.Instance.UnpinAllOptions(category);
        }
    
        /// <summary>
        /// 指定したOptionをPinned状態にします
        /// </summary>
        public static void PinOption(string name)
        {
            if (!IsEnabled)
            {
                return;
            }
        
            // Pins a single option by name, where the category methods change a whole group.
            SRDebug.Instance.PinOption(name);
        }

        /// <summary>
        /// 指定したOptionをUnpinned状態にします
        /// </summary>
        public static void UnpinOption(string name)
        {
            if (!IsEnabled)
            {
                return;
            }
        
            SRDebug.Instance.UnpinOption(name);
        }
    }
}
