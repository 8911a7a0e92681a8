// Working replacement for the part of Unity Localization's Smart Format that src relies on: {selector} and {selector:format} placeholders, named formatters, persistent variables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace UnityEngine.Localization.SmartFormat.Core.Extensions
{
    public interface IFormattingInfo
    {
        object CurrentValue { get; }
        string FormatterOptions { get; }
        void Write(string text);
    }

    public interface IFormatter
    {
        string[] Names { get; set; }
        bool TryEvaluateFormat(IFormattingInfo formattingInfo);
    }

    [Serializable]
    public abstract class FormatterBase : IFormatter
    {
        [SerializeField]
        string[] m_Names;

        public string[] Names
        {
            get => m_Names ?? DefaultNames;
            set => m_Names = value;
        }

        public abstract string[] DefaultNames { get; }

        public abstract bool TryEvaluateFormat(IFormattingInfo formattingInfo);
    }
}

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    public interface IVariable
    {
        object GetSourceValue();
    }

    [Serializable]
    public class IntVariable : IVariable
    {
        [SerializeField]
        int m_Value;

        public int Value
        {
            get => m_Value;
            // Setting the value raises no change event in this stub, unlike Unity's IntVariable,
            // which notifies its listeners.
            set => m_Value = value;
        }

        public object GetSourceValue()
        {
            return m_Value;
        }
    }
}

namespace UnityEngine.Localization.SmartFormat
{
    internal static class SmartText
    {
        sealed class FormattingInfo : IFormattingInfo
        {
            internal readonly StringBuilder Output = new StringBuilder();
            public object CurrentValue { get; set; }
            public string FormatterOptions { get; set; }

            public void Write(string text)
            {
                Output.Append(text);
            }
        }

        // With no arguments the text stays as written. A placeholder that cannot be resolved is kept as written.
        internal static string Format(string text, IList<object> arguments, List<FormatterBase> formatters, CultureInfo culture)
        {
            if (text == null || arguments == null || arguments.Count == 0)
            {
                return text;
            }
            StringBuilder output = new StringBuilder();
            int index = 0;
            while (index < text.Length)
            {
                char character = text[index];
                if (character == '\\' && index + 1 < text.Length && (text[index + 1] == '{' || text[index + 1] == '}'))
                {
                    output.Append(text[index + 1]);
                    index += 2;
                    continue;
                }
                // Placeholders do not nest here: the first '}' after a '{' closes the placeholder.
                // In Smart Format, a placeholder's format can hold further placeholders.
                int close = character == '{' ? text.IndexOf('}', index) : -1;
                if (close < 0)
                {
                    output.Append(character);
                    index++;
                    continue;
                }
                string placeholder = text.Substring(index + 1, close - index - 1);
                output.Append(Evaluate(placeholder, arguments, formatters, culture ?? CultureInfo.CurrentCulture) ?? "{" + placeholder + "}");
                index = close + 1;
            }
            return output.ToString();
        }

        static string Evaluate(string placeholder, IList<object> arguments, List<FormatterBase> formatters, CultureInfo culture)
        {
            int colon = placeholder.IndexOf(':');
            string selector = colon < 0 ? placeholder : placeholder.Substring(0, colon);
            string format = colon < 0 ? null : placeholder.Substring(colon + 1);
            if (!TrySelect(selector, arguments, out object value))
            {
                return null;
            }
            if (format != null)
            {
                int parenthesis = format.IndexOf('(');
                string name = parenthesis < 0 ? format : format.Substring(0, parenthesis);
                string options = parenthesis < 0 ? string.Empty : format.Substring(parenthesis + 1).TrimEnd(')');
                // Only formatters added with StandInAddFormatter are tried, matched by name, with
                // the text in parentheses passed as options. Smart Format's built-in formatters,
                // such as plural and choose, are not present.
                foreach (FormatterBase formatter in formatters)
                {
                    FormattingInfo info = new FormattingInfo { CurrentValue = value, FormatterOptions = options };
                    if (Array.IndexOf(formatter.Names, name) >= 0 && formatter.TryEvaluateFormat(info))
                    {
                        return info.Output.ToString();
                    }
                }
                if (value is IFormattable formattable)
                {
                    return formattable.ToString(format, culture);
                }
            }
            return value is IFormattable plain ? plain.ToString(null, culture) : value?.ToString() ?? string.Empty;
        }

        // The first part is looked up as a key or member of the first argument, then as an argument index.
        static bool TrySelect(string selector, IList<object> arguments, out object value)
        {
            value = arguments[0];
            if (selector.Length == 0)
            {
                return true;
            }
            string[] parts = selector.Split('.');
            for (int part = 0; part < parts.Length; part++)
            {
                if (TryMember(value, parts[part], out object next))
                {
                    value = next;
                }
                else if (part == 0 && int.TryParse(parts[part], out int argumentIndex) && argumentIndex >= 0 && argumentIndex < arguments.Count)
                {
                    value = arguments[argumentIndex];
                }
                else
                {
                    return false;
                }
                if (value is IVariable variable)
                {
                    value = variable.GetSourceValue();
                }
            }
            return true;
        }

        static bool TryMember(object source, string name, out object value)
        {
            value = null;
            switch (source)
            {
                case null:
                    return false;
                case IDictionary<string, object> dictionary:
                    return dictionary.TryGetValue(name, out value);
                case IReadOnlyDictionary<string, object> readOnlyDictionary:
                    return readOnlyDictionary.TryGetValue(name, out value);
                case IDictionary plainDictionary:
                    value = plainDictionary.Contains(name) ? plainDictionary[name] : null;
                    return plainDictionary.Contains(name);
            }
            PropertyInfo property = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.GetIndexParameters().Length == 0)
            {
                value = property.GetValue(source);
                return true;
            }
            FieldInfo field = source.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            value = field?.GetValue(source);
            return field != null;
        }
    }
}
