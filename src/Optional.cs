/*
 * Holds a value plus a use flag that Unity can serialize, so a field can be marked present or
 * absent. Reads go through GetOr, HasValue or TryGet. The extensions convert to a Nullable or a
 * null reference and back, for structs and for classes respectively.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public struct Optional<T>
    {
        [SerializeField]
        internal bool use;

        [SerializeField]
        internal T value;

        public Optional(T value, bool use)
        {
            this.value = value;
            this.use = use;
        }

        public T GetOr(T defaultValue)
        {
            if (!use)
            {
                return defaultValue;
            }

            return value;
        }

        public bool HasValue()
        {
            return use;
        }
        
        /// <param name="value"> 見つかったら入っている値 </param>
        /// <returns> 値がなかったらfalse </returns>
        public bool TryGet(out T value)
        {
            if (use)
            {
                value = this.value;
                return true;
            }
            
            value = default(T);
            return false;
        }
    }

    public static class OptionalExtensions
    {
        public static Nullable<T> AsNullable<T>(this Optional<T> optional)
            where T:struct
        {
            if (optional.use)
            {
                return new Nullable<T>(optional.value);
            }

            return null;
        }

        public static T GetOrNull<T>(this Optional<T> optional)
            where T:class
        {
            if (!optional.use)
            {
                return null;
            }

            return optional.value;
        }

        public static void Set<T>(this ref Optional<T> optional, Nullable<T> value)
            where T:struct
        {
            // A null Nullable stores default(T) with the flag off, e.g. setting null on an
            // Optional<int> leaves value 0 and HasValue false.
            optional = new Optional<T>(value.GetValueOrDefault(), value.HasValue);
        }

        public static void Set<T>(this ref Optional<T> optional, T value)
            where T:class
        {
            // A null reference turns the flag off, so after Set(null) GetOrNull returns null.
            optional = new Optional<T>(value, value != null);
        }
    }
}
