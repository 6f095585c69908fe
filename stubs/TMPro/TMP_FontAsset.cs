// Stand-in for TMPro.TMP_FontAsset: a TextMeshPro font, kept as a named asset.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }
}
