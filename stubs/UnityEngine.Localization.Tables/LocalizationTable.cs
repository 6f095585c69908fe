// Stand-in for UnityEngine.Localization.Tables.LocalizationTable: a table of one collection for one locale.
namespace UnityEngine.Localization.Tables
{
    public abstract class LocalizationTable : ScriptableObject
    {
        [SerializeField] private LocaleIdentifier m_LocaleId;
        [SerializeField] private string m_TableCollectionName;

        public LocaleIdentifier LocaleIdentifier
        {
            get { return m_LocaleId; }
            set { m_LocaleId = value; }
        }

        public SharedTableData SharedData { get; set; }

        public string TableCollectionName
        {
            get { return m_TableCollectionName; }
            set { m_TableCollectionName = value; }
        }
    }
}
