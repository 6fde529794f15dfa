/*
 * Loops a UI arrow endlessly: it slides to local x -100 over half of Duration, then snaps back to
 * local x 0 in a sixth of Duration, and repeats.
 */
using DG.Tweening;
using UnityEngine;

public class ArrowScript : MonoBehaviour
{
    public Sequence PunchSequence;
    public float Distance;
    public float Duration;
    public int jumpPower;
    public float Elasticity;
    public RectTransform Arrow;
    void Start()
    {
        PunchSequence.Kill();
        PunchSequence = DOTween.Sequence();
        // A loop count of -1 makes the sequence repeat until it is killed.
        PunchSequence.SetLoops(-1);
        PunchSequence.Append(Arrow.DOLocalMoveX(-100, Duration/2));
        PunchSequence.Append(Arrow.DOLocalMoveX(0, Duration/6));
        PunchSequence.Play();
    }
}
