// Stand-in for UnityEngine.Localization.SmartFormat.Smart: fills "{name}", "{name.Member}" and "{0}" placeholders (with an optional ":format") from variables and arguments; a placeholder it cannot fill stays as written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace UnityEngine.Localization.SmartFormat
{
    /// <summary>
    /// Unity's smart strings also run formatter extensions such as plural, choose, conditional and
    /// list, and they support nested placeholders. This stub only passes the text after the colon
    /// to ToString as a .NET format, so "{0:plural:item|items}" does not come out as it would in
    /// Unity.
    /// </summary>
    public static class Smart
    {
        private static readonly Regex Placeholder = new Regex(@"\{([^{}:]+)(?::([^{}]*))?\}");

        public static string Format(string format, params object[] args)
        {
            return Format(format, null, args);
        }

        internal static string Format(string format, IDictionary<string, IVariable> variables, IList<object> args)
        {
            if (string.IsNullOrEmpty(format)) return format ?? string.Empty;
            return Placeholder.Replace(format, m =>
            {
                object value;
                if (!TryResolve(m.Groups[1].Value.Trim(), variables, args, out value)) return m.Value;
                if (value == null) return string.Empty;
                string spec = m.Groups[2].Success ? m.Groups[2].Value : null;
                IFormattable f = value as IFormattable;
                if (f != null) return f.ToString(spec, CultureInfo.CurrentCulture);
                return value.ToString();
            });
        }

        private static bool TryResolve(string path, IDictionary<string, IVariable> variables, IList<object> args, out object value)
        {
            value = null;
            string[] parts = path.Split('.');
            string head = parts[0];
            IVariable v;
            int index;
            if (variables != null && variables.TryGetValue(head, out v) && v != null)
            {
                value = v.GetSourceValue(null);
            }
            else if (int.TryParse(head, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && args != null && index >= 0 && index < args.Count)
            {
                value = args[index];
            }
            else if (args != null && args.Count > 0 && args[0] != null && TryMember(args[0], head, out value))
            {
            }
            else
            {
                return false;
            }
            for (int i = 1; i < parts.Length; i++)
            {
                if (value == null || !TryMember(value, parts[i], out value)) return false;
            }
            return true;
        }

        private static bool TryMember(object source, string name, out object value)
        {
            value = null;
            IDictionary<string, object> dict = source as IDictionary<string, object>;
            if (dict != null) return dict.TryGetValue(name, out value);
            Type t = source.GetType();
            PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.GetIndexParameters().Length == 0) { value = p.GetValue(source); return true; }
            FieldInfo fi = t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (fi != null) { value = fi.GetValue(source); return true; }
            return false;
        }
    }
}
