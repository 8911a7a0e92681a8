/*
 * Loads and swaps the per-language voice prefab whose TalkVoiceRepository answers FindTakeVoice.
 * VoiceLoader first supplies the parent transform and table reference through
 * BootStartMasterAudio. The requested code arrives through SetSaveDataLocale or
 * OptionSettingChanged, and LoadVoices or OptionSettingChanged load it through LoadAsset.
 * LoadAsset releases the previous instance, resolves the code through the table, instantiates the
 * prefab and takes its repository. isLoading keeps loads from overlapping, and currentLocale,
 * currentGameObject and talkVoiceRepository are set together by loading and cleared together by
 * ReleaseAsset.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Gardador.SBW
{


    public class VoiceLocalizeSettings : IVoiceLocalizeSettings, IDisposable
    {
        public string CurrentLocaleCode => currentLocaleCode;
        
        public IReadOnlyList<VoiceLocale> VoiceLocales => voiceLocaleTable.VoiceLocales;

        private string         currentLocaleCode;
        private VoiceLocale    currentLocale;
        private GameObject     currentGameObject;
        private bool isLoading;
        private Transform      voiceObjectRoot;
        
        // 言語自体はオートになって英語が言語にリターンされた時に英語だと保持できないのでフォールバックを作成
        private VoiceLocale    fallbackLocale;
        /// <summary>
        /// The requested code; LoadAsset overwrites it with the code it actually resolves.
        /// </summary>
        private string         saveDataLocaleCode;
        private VoiceLocaleTable    voiceLocaleTable;
        private AssetReferenceT<VoiceLocaleTable> voiceLocaleTableReference;
        /// <summary>
        /// ボイス翻訳データのリポジトリ
        /// 現在の言語情報に紐づく
        /// </summary>
        private TalkVoiceRepository talkVoiceRepository;
        
        /// <summary>
        /// Must run before the first load, because LoadAsset needs both the table reference and the
        /// parent transform.
        /// </summary>
        public void BootStartMasterAudio(Transform voiceObjectRoot, AssetReferenceT<VoiceLocaleTable> voiceLocaleTableReference)
        {
            this.voiceObjectRoot = voiceObjectRoot;
            this.voiceLocaleTableReference = voiceLocaleTableReference; 
        }
        
        // 言語設定装置起動時は1回呼ぶ
        public void SetSaveDataLocale(string localeCode)
        {
            saveDataLocaleCode = localeCode;
        }

        ///Address絡みの例外防止のため、言語切り替え直前の時点でリリースする
        public void ReleaseOldVoices()
        {
            // Nothing is released when the requested code equals the loaded one.
            if (saveDataLocaleCode == currentLocaleCode)
            {
                return;
            }

            ReleaseAsset();
        }
        // Title画面かその直前でLoad
        public async UniTask LoadVoices()
        {
            await LoadAsset(saveDataLocaleCode);
        }

        /// <summary>
        /// 言語変更した時
        /// </summary>
        /// <param name="localeCode"></param>
        /// <returns></returns>
        public async UniTask OptionSettingChanged(string localeCode)
        {
            // Stored even when no load follows, so a later LoadVoices uses it.
            saveDataLocaleCode = localeCode;
            // 既にロード済みの言語なら何もしない
            if (saveDataLocaleCode == currentLocaleCode)
            {
                return;
            }

            await LoadAsset(saveDataLocaleCode);
        }

        public void Dispose()
        {
            ReleaseAsset();
        }
        
        private void ReleaseAsset()
        {
            // With nothing loaded there is nothing to release, so repeated calls and Dispose after
            // a release do nothing.
            if (currentLocale == null)
            {
                return;
            }

            // Cleared first so that FindTakeVoice returns empty instead of querying an object that
            // is being released.
            talkVoiceRepository = null;
            var voiceReference = currentLocale.VoiceReference;
            if (currentGameObject != null)
            {
                voiceReference.ReleaseInstance(currentGameObject);
                currentGameObject = null;
            }

            // IsValid checks that the reference still holds a handle before the asset is released.
            if (voiceReference.IsValid())
            {
                voiceReference.ReleaseAsset();
            }

            currentLocale = null;
        }

        private async UniTask LoadAsset(string localeCode)
        {
            // ロード中なら、何もしない
            if (isLoading)
            {
                // A request that arrives during a load is dropped, not queued.
                return; 
            }

            isLoading = true;
            try
            {
                ReleaseAsset();
                // A null or empty code falls back to the locale currently selected in Unity
                // Localization.
                if (string.IsNullOrEmpty(localeCode))
                {
                    var locale = LocalizationSettings.SelectedLocale;
                    localeCode = locale.Identifier.Code;
                }

                // The table is loaded once and kept for later language changes.
                if (voiceLocaleTable == null)
                {
                    // テーブルを取得
                    var tableOperationHandle = voiceLocaleTableReference.LoadAssetAsync();
                    voiceLocaleTable = await tableOperationHandle.Task;
                }

                // FindLocale returns the fallback entry when no code matches, so both codes below
                // take the fallback's value. Example: a request for "fr", with no such entry and a
                // fallback coded "en", leaves both the current and the saved code at "en".
                currentLocale = voiceLocaleTable.FindLocale(localeCode);
                currentLocaleCode = currentLocale.LocaleCode;
                saveDataLocaleCode = currentLocaleCode;
                // The prefab is instantiated under the root given to BootStartMasterAudio, and its
                // TalkVoiceRepository becomes the source for FindTakeVoice.
                var handle = currentLocale.VoiceReference.InstantiateAsync(voiceObjectRoot);

                await handle;
                currentGameObject = handle.Result;
                talkVoiceRepository = currentGameObject.GetComponent<TalkVoiceRepository>();
            }
            finally
            {
                // Cleared even when loading throws, so later loads can run.
                isLoading = false;
            }
        }

        /// <summary>
        /// Finishes at once when no load is running; otherwise it checks each frame until isLoading
        /// clears.
        /// </summary>
        public async void WaitLoading()
        {
            // ロード中でなければ、何もしない
            if (!isLoading)
            {
                return;
            }

            await UniTask.WaitUntil(() => !isLoading);
        }

        /// <summary>
        /// ボイス検索
        /// </summary>
        public string FindTakeVoice(string key)
        {
            // 見つからなかった場合は、無音を発生させるために空文字列を返す
            if (talkVoiceRepository == null)
            {
                // Empty while nothing is loaded and during a load, since ReleaseAsset has already
                // cleared the repository.
                return "";
            }

            return talkVoiceRepository.Find(key);
        }
    }
}
