// Stand-in for UnityEngine.Localization.LocalizedString: a text named by table and key, formatted with its local variables and arguments in the selected locale; StringChanged reports the text to listeners when it changes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString : LocalizedReference, IDictionary<string, IVariable>
    {
        public delegate void ChangeHandler(string value);

        private readonly Dictionary<string, IVariable> variables = new Dictionary<string, IVariable>();
        private ChangeHandler changeHandler;

        public LocalizedString() { }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            TableReference = tableReference;
            TableEntryReference = entryReference;
        }

        /// <summary>Positional arguments for "{0}" style placeholders.</summary>
        public IList<object> Arguments { get; set; }

        /// <summary>A new listener gets the current text at once, as in Unity; later it hears locale and variable changes.</summary>
        public event ChangeHandler StringChanged
        {
            add
            {
                if (value == null) return;
                bool first = changeHandler == null;
                changeHandler += value;
                if (first) LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
                value(GetLocalizedString());
            }
            remove
            {
                changeHandler -= value;
                if (changeHandler == null) LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
            }
        }

        private void OnLocaleChanged(Locale locale)
        {
            RefreshString();
        }

        private void OnVariableChanged(IVariable variable)
        {
            RefreshString();
        }

        public bool RefreshString()
        {
            if (changeHandler == null) return false;
            changeHandler(GetLocalizedString());
            return true;
        }

        protected override void ForceUpdate()
        {
            RefreshString();
        }

        public string GetLocalizedString()
        {
            if (IsEmpty) return string.Empty;
            return LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference, variables, Arguments, null);
        }

        public string GetLocalizedString(params object[] arguments)
        {
            if (IsEmpty) return string.Empty;
            return LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference, variables, arguments, null);
        }

        // ---- local variables ----
        private void Hook(IVariable v, bool on)
        {
            // Only Variable<string> and Variable<int> are watched. Changing a variable of any
            // other type does not refresh the text or notify listeners. In Unity, any variable
            // that reports value changes causes a refresh.
            Variable<string> s = v as Variable<string>;
            if (s != null) { if (on) s.ValueChanged += OnVariableChanged; else s.ValueChanged -= OnVariableChanged; return; }
            Variable<int> i = v as Variable<int>;
            if (i != null) { if (on) i.ValueChanged += OnVariableChanged; else i.ValueChanged -= OnVariableChanged; }
        }

        public IVariable this[string name]
        {
            get { return variables[name]; }
            set
            {
                IVariable old;
                if (variables.TryGetValue(name, out old)) Hook(old, false);
                variables[name] = value;
                Hook(value, true);
                RefreshString();
            }
        }

        public void Add(string name, IVariable variable)
        {
            variables.Add(name, variable);
            Hook(variable, true);
            RefreshString();
        }

        public bool Remove(string name)
        {
            IVariable old;
            if (!variables.TryGetValue(name, out old)) return false;
            Hook(old, false);
            variables.Remove(name);
            RefreshString();
            return true;
        }

        public bool ContainsKey(string name) { return variables.ContainsKey(name); }
        public bool TryGetValue(string name, out IVariable value) { return variables.TryGetValue(name, out value); }
        public ICollection<string> Keys { get { return variables.Keys; } }
        public ICollection<IVariable> Values { get { return variables.Values; } }
        public int Count { get { return variables.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Clear()
        {
            foreach (IVariable v in variables.Values) Hook(v, false);
            variables.Clear();
            RefreshString();
        }

        public void Add(KeyValuePair<string, IVariable> item) { Add(item.Key, item.Value); }
        public bool Contains(KeyValuePair<string, IVariable> item) { return ((ICollection<KeyValuePair<string, IVariable>>)variables).Contains(item); }
        public void CopyTo(KeyValuePair<string, IVariable>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, IVariable>>)variables).CopyTo(array, arrayIndex); }
        public bool Remove(KeyValuePair<string, IVariable> item) { return Contains(item) && Remove(item.Key); }
        public IEnumerator<KeyValuePair<string, IVariable>> GetEnumerator() { return variables.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return variables.GetEnumerator(); }
    }
}
