/*
 * Holds system options (difficulty, per-player controller layout, audio mixer volumes and
 * language) and mirrors them to and from system save data. Initialize loads the audio mixer asset
 * and subscribes to the save events. Before a system save, the mixer volumes, difficulty, player
 * 0's controller type and the text and voice locale codes are written; on a load they are applied
 * back. Both paths use the mixer, so Initialize must have run before either event arrives.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.Audio;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// システムオプション設定
    /// </summary>
    public class SystemOptionSettings : MonoBehaviour, ISystemOptionSettings, IInitializable
    {
        [Inject]
        private ISaveLoadEvent saveLoadEvent;

        [Inject]
        private IVoiceLocalizeSettings voiceLocalizeSettings;

        /// <summary>
        /// オーディオミキサーのパス
        /// </summary>
        private static readonly string AudioMixerPath = "Assets/Gardador-SBW/Sounds/AudioMixer/AudioMixer.mixer";

        /// <summary>
        /// オーディオミキサー
        /// </summary>
        private AudioMixer audioMixer;

        /// <summary>
        /// プレイヤーのオプションタイプ
        /// </summary>
        private ControllerOptionType[] playerControllerOptionTypes;

        /// <summary>
        /// オペレーションマップ設定通知
        /// </summary>
        private readonly Subject<int> onOperationMapChanged = new Subject<int>();

        /// <summary>
        /// ゲームの難易度
        /// </summary>
        private readonly ReactiveProperty<DifficultyType> difficulty = new ReactiveProperty<DifficultyType>(DifficultyType.Easy);

        /// <summary>
        /// ゲームの難易度
        /// </summary>
        public IReadOnlyReactiveProperty<DifficultyType> Difficulty => difficulty;

        /// <summary>
        /// 言語設定
        /// </summary>
        public Locale CurrentLocale => LocalizationSettings.SelectedLocale;

        /// <summary>
        /// オペレーションマップ設定通知
        /// </summary>
        public IObservable<int> OnOperationMapChanged => onOperationMapChanged;

        /// <summary>
        /// オーディオミキサー
        /// </summary>
        public AudioMixer AudioMixer => audioMixer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SystemOptionSettings()
        {
            // Every player index starts with the enum's default controller option until one is
            // set.
            playerControllerOptionTypes = new ControllerOptionType[PlayerInputAssigner.MaxPlayerCount];
        }

        /// <summary>
        /// ゲームの難易度
        /// </summary>
        public void SetDifficulty(DifficultyType value)
        {
            difficulty.Value = value;
        }

        /// <summary>
        /// プレイヤーのコントローラー割り当てタイプの取得
        /// </summary>
        public bool TryGetControllerOptionType(int playerIndex, out ControllerOptionType optionType)
        {
            // optionType is set to TypeA before the range check, so the out value is defined even
            // when false is returned. Example: index -1, or any index equal to or above the player
            // count, returns false with TypeA.
            optionType = ControllerOptionType.TypeA;
            if (playerIndex < 0 || playerControllerOptionTypes.Length <= playerIndex)
            {
                return false;
            }

            optionType = playerControllerOptionTypes[playerIndex];
            return true;
        }

        /// <summary>
        /// プレイヤーのコントローラー割り当てタイプの設定
        /// </summary>
        public void SetControllerOptionType(int playerIndex, ControllerOptionType optionType)
        {
            if (0 <= playerIndex && playerIndex < playerControllerOptionTypes.Length)
            {
                playerControllerOptionTypes[playerIndex] = optionType;
                // Listeners receive the index of the player that changed; out-of-range indexes are
                // ignored and send no notification.
                this.onOperationMapChanged.OnNext(playerIndex);
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            var loader = new AddressableAssetLoader();
            audioMixer = loader.Load<AudioMixer>(AudioMixerPath);

            // Both subscriptions are tied to this component with AddTo(this), so they end when its
            // GameObject is destroyed.
            this.saveLoadEvent.OnBeforeSaveSystemData
                .Subscribe(systemSaveData => {
                    Save(systemSaveData);
                })
                .AddTo(this);

            // システムデータのロードイベント処理登録
            this.saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => {
                    Load(result.SystemSave);
                })
                .AddTo(this);
        }

        /// <summary>
        /// セーブデータ作成
        /// </summary>
        private void Save(SystemSaveData systemSaveData)
        {
            // Volumes are read from the mixer's exposed parameters, so the saved values are
            // whatever the mixer holds at save time.
            audioMixer.GetFloat(AudioMixerExtension.BGM_MasterVolume, out var bgmVolume);
            audioMixer.GetFloat(AudioMixerExtension.SE_MasterVolume, out var seVolume);
            audioMixer.GetFloat(AudioMixerExtension.Voice_MasterVolume, out var voiceVolume);

            systemSaveData.SetBgmVolume(bgmVolume);
            systemSaveData.SetSeVolume(seVolume);
            systemSaveData.SetVoiceVolume(voiceVolume);

            systemSaveData.SetDifficulty(difficulty.Value);

            // Only player 0's controller type is persisted.
            systemSaveData.SetControllerOptionType(playerControllerOptionTypes[0]);

            systemSaveData.SetLocaleCode(CurrentLocale.Identifier.Code);
            systemSaveData.SetVoiceLocaleCode(this.voiceLocalizeSettings.CurrentLocaleCode);
        }

        /// <summary>
        /// セーブデータからロード
        /// </summary>
        private void Load(SystemSaveData systemSaveData)
        {
            audioMixer.SetFloat(AudioMixerExtension.BGM_MasterVolume, systemSaveData.BgmVolume);
            audioMixer.SetFloat(AudioMixerExtension.SE_MasterVolume, systemSaveData.SeVolume);
            audioMixer.SetFloat(AudioMixerExtension.Voice_MasterVolume, systemSaveData.VoiceVolume);

            // Setting the reactive property notifies Difficulty subscribers only when the value
            // actually changes.
            difficulty.Value = systemSaveData.Difficulty;

            // Going through SetControllerOptionType also raises the operation-map change for
            // player 0 on every load.
            SetControllerOptionType(0, systemSaveData.ControllerType);

            if (!string.IsNullOrEmpty(systemSaveData.LocaleCode))
            {
                // An empty locale code keeps the currently selected locale; otherwise the matching
                // available locale becomes the selected one.
                LocalizationSettings.SelectedLocale = LocalizationSettings.Instance.GetAvailableLocales().GetLocale(new LocaleIdentifier(systemSaveData.LocaleCode));
            }

            // Without a saved voice locale, the voice settings receive their own current code, so
            // SetSaveDataLocale is called on every load.
            if (!string.IsNullOrEmpty(systemSaveData.VoiceLocaleCode))
            {
                this.voiceLocalizeSettings.SetSaveDataLocale(systemSaveData.VoiceLocaleCode);
            }
            else
            {
                this.voiceLocalizeSettings.SetSaveDataLocale(this.voiceLocalizeSettings.CurrentLocaleCode);
            }
        }
    }
}
