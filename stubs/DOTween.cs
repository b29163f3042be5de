// Stand-in for the DOTween plug-in: nothing of it is called, so only its namespace is here, for the using to compile.
namespace DG.Tweening
{
}
