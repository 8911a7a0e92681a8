/*
 * Keeps this GameObject alive across scene loads from its first Start onward; Unity applies this
 * to root objects.
 */
using UnityEngine;
using Zenject;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace Gardador.SBW
{
    /// <summary>
    /// シーン遷移しても破棄されないオーディオオブジェクト
    /// </summary>
    public class ResidentAudioObject : MonoBehaviour
    {
        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
