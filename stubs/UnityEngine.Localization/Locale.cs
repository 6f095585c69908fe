// Stand-in for UnityEngine.Localization.Locale: one language the game offers, named by its identifier.
namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        [SerializeField] private LocaleIdentifier m_Identifier;

        public LocaleIdentifier Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        public string LocaleName
        {
            get { return name; }
            set { name = value; }
        }

        public static Locale CreateLocale(string code)
        {
            Locale locale = CreateInstance<Locale>();
            locale.m_Identifier = new LocaleIdentifier(code);
            locale.name = locale.m_Identifier.ToString();
            return locale;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
