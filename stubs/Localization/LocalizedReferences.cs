// Stand-in for Unity Localization's LocalizedString, LocalizedAsset and LocalizedStringTable: look up the selected locale's tables and call back on subscribe, on refresh and on a locale change.
using System;
using System.Collections.Generic;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization
{
    [Serializable]
    public abstract class LocalizedReference
    {
        [SerializeField]
        TableReference m_TableReference;
        [SerializeField]
        TableEntryReference m_TableEntryReference;
        Delegate changeHandler;

        public TableReference TableReference
        {
            get => m_TableReference;
            set
            {
                m_TableReference = value;
                ForceUpdate();
            }
        }

        public TableEntryReference TableEntryReference
        {
            get => m_TableEntryReference;
            set
            {
                m_TableEntryReference = value;
                ForceUpdate();
            }
        }

        public bool IsEmpty => m_TableReference.ReferenceType == TableReference.Type.Empty || m_TableEntryReference.ReferenceType == TableEntryReference.Type.Empty;

        public void SetReference(TableReference table, TableEntryReference entry)
        {
            m_TableReference = table;
            m_TableEntryReference = entry;
            ForceUpdate();
        }

        protected abstract void ForceUpdate();

        // Subscribers hear of a locale change only while they are registered; a new one hears the current value at once unless the reference is empty.
        private protected void Subscribe(Delegate value, Action tellCurrent)
        {
            if (value == null)
            {
                return;
            }
            if (changeHandler == null)
            {
                LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
            }
            changeHandler = Delegate.Combine(changeHandler, value);
            if (!IsEmpty)
            {
                tellCurrent();
            }
        }

        private protected void Unsubscribe(Delegate value)
        {
            changeHandler = Delegate.Remove(changeHandler, value);
            if (changeHandler == null)
            {
                LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
            }
        }

        // The subscribers, or null when there are none or the reference is empty.
        private protected THandler Subscribers<THandler>() where THandler : Delegate
        {
            return IsEmpty ? null : (THandler)changeHandler;
        }

        void OnLocaleChanged(Locale locale)
        {
            ForceUpdate();
        }

        public override string ToString()
        {
            return m_TableReference + "/" + m_TableEntryReference;
        }
    }

    [Serializable]
    public class LocalizedString : LocalizedReference
    {
        public delegate void ChangeHandler(string value);

        public LocalizedString()
        {
        }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            SetReference(tableReference, entryReference);
        }

        public IList<object> Arguments { get; set; }

        public event ChangeHandler StringChanged
        {
            add
            {
                Subscribe(value, () => value(GetLocalizedString()));
            }
            remove
            {
                Unsubscribe(value);
            }
        }

        public bool RefreshString()
        {
            var handler = Subscribers<ChangeHandler>();
            if (handler == null)
            {
                return false;
            }
            handler(GetLocalizedString());
            return true;
        }

        protected override void ForceUpdate()
        {
            RefreshString();
        }

        public string GetLocalizedString()
        {
            return LocalizationSettings.StringDatabase.StandInFormat(TableReference, TableEntryReference, Arguments);
        }

        public string GetLocalizedString(params object[] arguments)
        {
            return LocalizationSettings.StringDatabase.StandInFormat(TableReference, TableEntryReference, arguments);
        }
    }

    // An entry reads as a blank placeholder when TObject is an art type (sprites, fonts, ...), otherwise as not found (null).
    [Serializable]
    public class LocalizedAsset<TObject> : LocalizedReference where TObject : Object
    {
        public delegate void ChangeHandler(TObject value);

        public event ChangeHandler AssetChanged
        {
            add
            {
                Subscribe(value, () => value(LoadAsset()));
            }
            remove
            {
                Unsubscribe(value);
            }
        }

        public TObject LoadAsset()
        {
            // No asset table is read in this stub. A non-art type gives null with a warning, and
            // an art type is fetched with Addressables.LoadNow under a key made of the locale
            // code, table name and entry. Unity instead looks the entry up in the locale's asset
            // table.
            string key = LocalizationSettings.SelectedLocale?.Identifier.Code + "/" + TableReference.TableCollectionName + "/" + TableEntryReference;
            if (!Addressables.IsArt(typeof(TObject)))
            {
                Debug.LogWarning("[Localization] no localized asset for '" + key + "' (no asset tables exist here)");
                return null;
            }
            return (TObject)Addressables.LoadNow(key, typeof(TObject));
        }

        public AsyncOperationHandle<TObject> LoadAssetAsync()
        {
            // The handle is complete at once with the value LoadAsset gives, whereas in Unity the
            // load can still be pending.
            return AsyncOperationHandle<TObject>.StandInCompleted(LoadAsset());
        }

        protected override void ForceUpdate()
        {
            Subscribers<ChangeHandler>()?.Invoke(LoadAsset());
        }
    }

    [Serializable]
    public class LocalizedSprite : LocalizedAsset<Sprite>
    {
    }

    [Serializable]
    public class LocalizedStringTable
    {
        public delegate void ChangeHandler(StringTable value);

        [SerializeField]
        TableReference m_TableReference;
        ChangeHandler changeHandler;

        public LocalizedStringTable()
        {
        }

        public LocalizedStringTable(TableReference tableReference)
        {
            m_TableReference = tableReference;
        }

        public TableReference TableReference
        {
            get => m_TableReference;
            set
            {
                m_TableReference = value;
                changeHandler?.Invoke(GetTable());
            }
        }

        public bool IsEmpty => m_TableReference.ReferenceType == TableReference.Type.Empty;

        public event ChangeHandler TableChanged
        {
            add
            {
                if (changeHandler == null)
                {
                    LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
                }
                changeHandler += value;
                if (!IsEmpty)
                {
                    value(GetTable());
                }
            }
            remove
            {
                changeHandler -= value;
                if (changeHandler == null)
                {
                    LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
                }
            }
        }

        void OnLocaleChanged(Locale locale)
        {
            changeHandler?.Invoke(GetTable());
        }

        public StringTable GetTable()
        {
            return LocalizationSettings.StringDatabase.GetTable(m_TableReference);
        }

        public AsyncOperationHandle<StringTable> GetTableAsync()
        {
            // The handle is already complete with the table GetTable returns, whereas in Unity the
            // table may still be loading.
            return AsyncOperationHandle<StringTable>.StandInCompleted(GetTable());
        }
    }
}
