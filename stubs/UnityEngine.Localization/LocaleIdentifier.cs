// Stand-in for UnityEngine.Localization.LocaleIdentifier: a locale code such as "en" or "ru-RU".
using System;
using System.Globalization;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier>
    {
        [SerializeField] private string m_Code;

        /// <summary>
        /// This constructor is the only way to make an identifier here; Unity also converts
        /// implicitly from a string, a CultureInfo or a SystemLanguage.
        /// </summary>
        public LocaleIdentifier(string code)
        {
            m_Code = code;
        }

        public string Code { get { return m_Code; } }

        public CultureInfo CultureInfo
        {
            get
            {
                try { return string.IsNullOrEmpty(m_Code) ? null : CultureInfo.GetCultureInfo(m_Code); }
                catch (CultureNotFoundException) { return null; }
            }
        }

        public bool Equals(LocaleIdentifier other) { return string.Equals(m_Code, other.m_Code); }
        public override bool Equals(object obj) { return obj is LocaleIdentifier && Equals((LocaleIdentifier)obj); }
        public override int GetHashCode() { return m_Code != null ? m_Code.GetHashCode() : 0; }

        public override string ToString()
        {
            CultureInfo c = CultureInfo;
            return c != null ? c.EnglishName + " (" + m_Code + ")" : m_Code;
        }
    }
}
