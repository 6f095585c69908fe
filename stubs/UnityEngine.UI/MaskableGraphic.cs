// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that a Mask can clip (nothing is drawn, so nothing is clipped).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
