// Stand-in for Unity Localization's table references and string tables: names of tables and entries, and the entries a test adds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference : IEquatable<TableReference>
    {
        public enum Type
        {
            Empty,
            Guid,
            Name
        }

        [SerializeField]
        string m_TableCollectionName;

        /// <summary>
        /// Only Empty and Name arise in this stub, so no reference by Guid can be made. In Unity, a
        /// table can be named by its Guid.
        /// </summary>
        public Type ReferenceType => string.IsNullOrEmpty(m_TableCollectionName) ? Type.Empty : Type.Name;
        public string TableCollectionName => m_TableCollectionName ?? string.Empty;

        public static implicit operator TableReference(string tableCollectionName)
        {
            return new TableReference { m_TableCollectionName = tableCollectionName };
        }

        public bool Equals(TableReference other)
        {
            return TableCollectionName == other.TableCollectionName;
        }

        public override bool Equals(object other)
        {
            return other is TableReference reference && Equals(reference);
        }

        public override int GetHashCode()
        {
            return TableCollectionName.GetHashCode();
        }

        public override string ToString()
        {
            return ReferenceType == Type.Empty ? "TableReference(Empty)" : TableCollectionName;
        }
    }

    [Serializable]
    public struct TableEntryReference : IEquatable<TableEntryReference>
    {
        public enum Type
        {
            Empty,
            Name,
            Id
        }

        [SerializeField]
        long m_KeyId;
        [SerializeField]
        string m_Key;

        public Type ReferenceType => !string.IsNullOrEmpty(m_Key) ? Type.Name : m_KeyId != 0 ? Type.Id : Type.Empty;
        public long KeyId => m_KeyId;
        public string Key => m_Key;

        public static implicit operator TableEntryReference(string key)
        {
            return new TableEntryReference { m_Key = key };
        }

        public static implicit operator TableEntryReference(long keyId)
        {
            return new TableEntryReference { m_KeyId = keyId };
        }

        public bool Equals(TableEntryReference other)
        {
            return m_Key == other.m_Key && m_KeyId == other.m_KeyId;
        }

        public override bool Equals(object other)
        {
            return other is TableEntryReference reference && Equals(reference);
        }

        public override int GetHashCode()
        {
            return (m_Key?.GetHashCode() ?? 0) ^ m_KeyId.GetHashCode();
        }

        public override string ToString()
        {
            return ReferenceType == Type.Id ? m_KeyId.ToString() : ReferenceType == Type.Name ? m_Key : "TableEntryReference(Empty)";
        }
    }

    public class StringTableEntry
    {
        internal StringTableEntry(StringTable table, string key, string value)
        {
            Table = table;
            Key = key;
            Value = value;
        }

        public StringTable Table { get; }
        public string Key { get; }
        public string Value { get; set; }
    }

    public class StringTable : ScriptableObject
    {
        readonly Dictionary<string, StringTableEntry> entries = new Dictionary<string, StringTableEntry>();

        public LocaleIdentifier LocaleIdentifier { get; set; }
        public string TableCollectionName { get; set; }

        public StringTableEntry GetEntry(string key)
        {
            // Entries are kept by string key only, so an Id reference finds an entry added under
            // the same number written as text. Unity resolves both keys and ids through shared
            // table data.
            return key != null && entries.TryGetValue(key, out StringTableEntry entry) ? entry : null;
        }

        public StringTableEntry AddEntry(string key, string localized)
        {
            StringTableEntry entry = new StringTableEntry(this, key, localized);
            entries[key] = entry;
            return entry;
        }
    }
}
