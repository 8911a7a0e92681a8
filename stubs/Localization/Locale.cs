// Stand-in for Unity Localization's Locale and LocaleIdentifier: a language by its code, with its .NET culture.
using System;
using System.Globalization;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier>
    {
        [SerializeField]
        string m_Code;

        public LocaleIdentifier(string code)
        {
            m_Code = code;
        }

        public string Code => m_Code;

        public CultureInfo CultureInfo
        {
            get
            {
                if (string.IsNullOrEmpty(m_Code))
                {
                    return null;
                }
                try
                {
                    return CultureInfo.GetCultureInfo(m_Code);
                }
                catch (CultureNotFoundException)
                {
                    return null;
                }
            }
        }

        public static implicit operator LocaleIdentifier(string code)
        {
            return new LocaleIdentifier(code);
        }

        public static bool operator ==(LocaleIdentifier left, LocaleIdentifier right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(LocaleIdentifier left, LocaleIdentifier right)
        {
            return !left.Equals(right);
        }

        public bool Equals(LocaleIdentifier other)
        {
            return string.IsNullOrEmpty(m_Code) ? string.IsNullOrEmpty(other.m_Code) : m_Code == other.m_Code;
        }

        public override bool Equals(object other)
        {
            return other is LocaleIdentifier identifier && Equals(identifier);
        }

        public override int GetHashCode()
        {
            return m_Code?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return m_Code;
        }
    }

    public class Locale : ScriptableObject
    {
        [SerializeField]
        LocaleIdentifier m_Identifier;
        [SerializeField]
        string m_LocaleName;

        public LocaleIdentifier Identifier
        {
            get => m_Identifier;
            set => m_Identifier = value;
        }

        public string LocaleName
        {
            get => m_LocaleName;
            set => m_LocaleName = value;
        }

        public static Locale CreateLocale(string code)
        {
            return CreateLocale(new LocaleIdentifier(code));
        }

        public static Locale CreateLocale(LocaleIdentifier identifier)
        {
            Locale locale = CreateInstance<Locale>();
            locale.m_Identifier = identifier;
            locale.m_LocaleName = identifier.CultureInfo?.EnglishName ?? identifier.Code;
            locale.name = locale.m_LocaleName + " (" + identifier.Code + ")";
            return locale;
        }
    }
}
