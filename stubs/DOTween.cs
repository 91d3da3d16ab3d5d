// Stand-in for DOTween, which is not had here: the scripts only name its namespace in a using.
namespace DG.Tweening {
}
