// Stand-in for UnityEngine.Localization.Tables.SharedTableData: the data the tables of one collection share (here only the collection's name).
namespace UnityEngine.Localization.Tables
{
    public class SharedTableData : ScriptableObject
    {
        [SerializeField] private string m_TableCollectionName;

        public string TableCollectionName
        {
            get { return m_TableCollectionName; }
            set { m_TableCollectionName = value; }
        }
    }
}
