// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that a Mask can clip; the flag is kept as state.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
