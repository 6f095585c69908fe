// Stand-in for DG.Tweening.ShortcutExtensionsTMPText: tween shortcuts on TextMeshPro texts (fading).
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return new FloatTweener(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }
    }
}
