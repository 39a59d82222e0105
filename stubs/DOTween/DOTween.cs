// Stand-in for the DOTween tweening library: src/test.cs only names its namespace.
namespace DG.Tweening
{
}
