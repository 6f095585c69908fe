// Stand-in for DG.Tweening.TweenCallback: the callback a tween runs (OnComplete, DelayedCall).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
