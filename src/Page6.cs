/*
 * Plays an endless spear animation: Start asks for SpearAnimation by name, and that builds a
 * looping sequence in SpearSecuence. The other two methods would build different loops into the
 * same field, but only SpearAnimation is started.
 */
using DG.Tweening;
using UnityEngine;

public class Page6 : MonoBehaviour
{
    public float Duration;
    public float Interval; 
    public Transform Spear;
    public Vector3 Position;

    private Sequence SpearSecuence;
    void Start()
    {
        StartCoroutine("SpearAnimation");
    }

    void Update()
    {
        
    }

    private void SpearAnimation()
    {
        SpearSecuence = DOTween.Sequence();
        // With vibrato 0 and elasticity 0, the punch goes out by Position and comes back once,
        // with no shaking.
        SpearSecuence.Append(Spear.DOPunchPosition(Position, Duration, 0, 0f));
        // Prepending puts the pause before the punch, so every loop waits Interval and then
        // punches.
        SpearSecuence.PrependInterval(Interval);
        SpearSecuence.SetLoops(-1);
        SpearSecuence.Play();
    }
    private void SpearAnimation2()
    {
        SpearSecuence = DOTween.Sequence();
        // These are world Y targets, not offsets; e.g. Position.y 2 moves to y 2, then to y -2.
        SpearSecuence.Append(Spear.DOMoveY(Position.y, Duration));
        SpearSecuence.Append(Spear.DOMoveY(-Position.y, Duration));
        SpearSecuence.PrependInterval(Interval);
        SpearSecuence.SetLoops(-1);
        SpearSecuence.Play();
    }
    private void SpearAnimation3()
    {
        SpearSecuence = DOTween.Sequence();
        // Spirals outward at speed 1, using the default direction because null is passed.
        SpearSecuence.Append(Spear.DOSpiral(Duration,null, SpiralMode.Expand, 1));
        SpearSecuence.PrependInterval(Interval);
        SpearSecuence.SetLoops(-1);
        SpearSecuence.Play();
    }
}
