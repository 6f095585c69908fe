// Stand-in for DG.Tweening.Tweener: a tween that moves one value of its target between a start and an end.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }
}
