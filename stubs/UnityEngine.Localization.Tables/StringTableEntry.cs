// Stand-in for UnityEngine.Localization.Tables.StringTableEntry: one keyed text of a string table.
namespace UnityEngine.Localization.Tables
{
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
        public string LocalizedValue { get { return Value; } }

        public string GetLocalizedString()
        {
            return Value;
        }

        public string GetLocalizedString(params object[] args)
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(Value, args);
        }
    }
}
