/*
 * Moves the Volf rect to Position in local space over Duration once at start, snapping to whole
 * values when Snapping is set.
 */
using DG.Tweening;
using UnityEngine;

public class Page2 : MonoBehaviour
{
    public Vector3 Position;
    public float Duration;
    public RectTransform Volf;
    
    public bool Snapping;
    
    void Start()
    {
        Volf.DOLocalMove(Position, Duration, Snapping);
    }
}
