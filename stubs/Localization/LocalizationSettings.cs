// Stand-in for Unity Localization's settings: the locales (ja, en), the selected locale and its change event, and a string database with no shipped tables.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;

namespace UnityEngine.Localization.Settings
{
    public enum FallbackBehavior
    {
        UseProjectSettings,
        DontUseFallback,
        UseFallback
    }

    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }
        Locale GetLocale(LocaleIdentifier id);
        void AddLocale(Locale locale);
        bool RemoveLocale(Locale locale);
    }

    public class LocalesProvider : ILocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();

        public Locale GetLocale(LocaleIdentifier id)
        {
            return Locales.Find(locale => locale != null && locale.Identifier == id);
        }

        public Locale GetLocale(string code)
        {
            return GetLocale(new LocaleIdentifier(code));
        }

        public void AddLocale(Locale locale)
        {
            Locales.Add(locale);
        }

        public bool RemoveLocale(Locale locale)
        {
            return Locales.Remove(locale);
        }
    }

    public class LocalizedStringDatabase
    {
        readonly Dictionary<(string, string), StringTable> tables = new Dictionary<(string, string), StringTable>();
        readonly List<FormatterBase> formatters = new List<FormatterBase>();

        public struct TableEntryResult
        {
            public StringTableEntry Entry { get; internal set; }
            public StringTable Table { get; internal set; }
        }

        // Every table reads as present and holding only what a test added with StandInAdd.
        internal StringTable TableFor(string code, string name)
        {
            // Any table name gives a table in this stub, made empty on first use, unlike Unity,
            // which loads only the tables that exist in the project.
            if (!tables.TryGetValue((code, name), out StringTable table) || table == null)
            {
                table = ScriptableObject.CreateInstance<StringTable>();
                table.name = name + "_" + code;
                table.LocaleIdentifier = new LocaleIdentifier(code);
                table.TableCollectionName = name;
                tables[(code, name)] = table;
            }
            return table;
        }

        public StringTable GetTable(TableReference tableReference, Locale locale = null)
        {
            return TableFor((locale ?? LocalizationSettings.SelectedLocale)?.Identifier.Code ?? string.Empty, tableReference.TableCollectionName);
        }

        public AsyncOperationHandle<StringTable> GetTableAsync(TableReference tableReference, Locale locale = null)
        {
            // The handle is already complete with the table, whereas in Unity it may still be
            // loading.
            return AsyncOperationHandle<StringTable>.StandInCompleted(GetTable(tableReference, locale));
        }

        // A missing entry reads as the engine's missing-entry text.
        public TableEntryResult GetTableEntry(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null, FallbackBehavior fallbackBehavior = FallbackBehavior.UseProjectSettings)
        {
            StringTable table = GetTable(tableReference, locale);
            // The fallbackBehavior argument is ignored and no fallback locale is searched. A
            // missing entry gives a made-up entry holding the missing-translation text, whereas
            // Unity leaves Entry null.
            StringTableEntry entry = FindEntry(table, tableEntryReference) ?? new StringTableEntry(table, tableEntryReference.Key, MissingText(table, tableEntryReference));
            return new TableEntryResult { Entry = entry, Table = table };
        }

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, params object[] arguments)
        {
            return StandInFormat(tableReference, tableEntryReference, arguments);
        }

        internal string StandInFormat(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments)
        {
            StringTable table = GetTable(tableReference);
            StringTableEntry entry = FindEntry(table, tableEntryReference);
            return entry == null ? MissingText(table, tableEntryReference) : SmartText.Format(entry.Value, arguments, formatters, table.LocaleIdentifier.CultureInfo);
        }

        static StringTableEntry FindEntry(StringTable table, TableEntryReference reference)
        {
            return table.GetEntry(reference.ReferenceType == TableEntryReference.Type.Id ? reference.KeyId.ToString() : reference.Key);
        }

        static string MissingText(StringTable table, TableEntryReference reference)
        {
            return "No translation found for '" + reference + "' in " + table.TableCollectionName;
        }

        public void StandInAdd(string localeCode, string table, string entry, string text)
        {
            TableFor(localeCode, table).AddEntry(entry, text);
        }

        public void StandInAddFormatter(FormatterBase formatter)
        {
            formatters.Add(formatter);
        }
    }

    public class LocalizationSettings : ScriptableObject
    {
        static LocalizationSettings instance;
        ILocalesProvider availableLocales;
        Locale selectedLocale;
        readonly LocalizedStringDatabase stringDatabase = new LocalizedStringDatabase();

        static LocalizationSettings()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public event Action<Locale> OnSelectedLocaleChanged;

        public static LocalizationSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    // The settings are built in memory with the two locales ja and en, and ja is
                    // selected. Unity instead reads the project's settings asset and its locales.
                    instance = CreateInstance<LocalizationSettings>();
                    instance.name = "LocalizationSettings";
                    LocalesProvider locales = new LocalesProvider();
                    locales.AddLocale(Locale.CreateLocale("ja"));
                    locales.AddLocale(Locale.CreateLocale("en"));
                    instance.availableLocales = locales;
                    instance.selectedLocale = locales.Locales[0];
                }
                return instance;
            }
        }

        public static event Action<Locale> SelectedLocaleChanged
        {
            add => Instance.OnSelectedLocaleChanged += value;
            remove => Instance.OnSelectedLocaleChanged -= value;
        }

        public static Locale SelectedLocale
        {
            get => Instance.selectedLocale;
            set
            {
                LocalizationSettings settings = Instance;
                if (settings.selectedLocale == value)
                {
                    return;
                }
                settings.selectedLocale = value;
                settings.OnSelectedLocaleChanged?.Invoke(value);
            }
        }

        public static ILocalesProvider AvailableLocales
        {
            get => Instance.availableLocales;
            set => Instance.availableLocales = value;
        }

        public static LocalizedStringDatabase StringDatabase => Instance.stringDatabase;

        /// <summary>
        /// This completes at once in the stub, whereas Unity runs initialization asynchronously.
        /// </summary>
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation => AsyncOperationHandle<LocalizationSettings>.StandInCompleted(Instance);

        public ILocalesProvider GetAvailableLocales()
        {
            return availableLocales;
        }
    }
}
