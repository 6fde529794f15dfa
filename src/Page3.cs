/*
 * At start, moves the Arrow, Skadi and Loki rects to their own local target positions, each over
 * its own duration. The three tweens start together and run independently; they share only the
 * Snapping flag, which rounds positions to whole values.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class Page3 : MonoBehaviour
{
    public Vector3 ArrowPosition;
    public float ArrowDuration;
    
    public Vector3 SkadiPosition;
    public float SkadiDuration;
    
    public Vector3 LokiPosition;
    public float LokiDuration;

    public RectTransform Skadi;
    public RectTransform Loki;
    public RectTransform Arrow;
    
    public bool Snapping;
    
    
    void Start()
    {
        Arrow.DOLocalMove(ArrowPosition, ArrowDuration, Snapping);
        Skadi.DOLocalMove(SkadiPosition, SkadiDuration, Snapping);
        Loki.DOLocalMove(LokiPosition, LokiDuration, Snapping);
    }
}
