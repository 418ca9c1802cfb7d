// Stand-in for DOTween (DG.Tweening): the game only imports the namespace, so it holds a marker type and nothing else.
namespace DG.Tweening
{
    internal static class DOTweenNamespaceMarker { }
}
