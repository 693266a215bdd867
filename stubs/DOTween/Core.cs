// Stand-in for DOTween's DG.Tweening.Core namespace: the getter/setter delegates DOTween.To takes.
// Written from the game's calls only.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
