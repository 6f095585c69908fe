// Stand-in for UnityEngine.Localization.SmartFormat.PersistentVariables.Variable<T>: a typed variable whose change is announced.
using System;

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    [Serializable]
    public class Variable<T> : IVariable
    {
        [SerializeField] private T m_Value;

        public event Action<IVariable> ValueChanged;

        public T Value
        {
            get { return m_Value; }
            set
            {
                if (Equals(m_Value, value)) return;
                m_Value = value;
                if (ValueChanged != null) ValueChanged(this);
            }
        }

        public object GetSourceValue(object selector)
        {
            return m_Value;
        }

        public override string ToString()
        {
            return m_Value != null ? m_Value.ToString() : string.Empty;
        }
    }
}
