/*
 * On Start, hands this object's transform and the locale table reference to
 * IVoiceLocalizeSettings, which later instantiates voice prefabs under that transform. Nothing is
 * loaded here.
 */
using UniRx;
using UnityEngine;
using Zenject;
using Cysharp.Threading.Tasks.Linq;
using UnityEngine.AddressableAssets;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    /// <summary>
    /// ボイスのロード
    /// </summary>
    public class VoiceLoader : MonoBehaviour
    {
        [SerializeField] private AssetReferenceT<VoiceLocaleTable> voiceLocaleTableReference;

        [Inject] private IVoiceLocalizeSettings voiceLocalizeSettings;

        private void Start()
        {
            voiceLocalizeSettings.BootStartMasterAudio(transform, voiceLocaleTableReference);
        }
    }
}
