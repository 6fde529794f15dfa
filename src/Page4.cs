/*
 * At start, moves Staff and Loki to their local target positions while rotating them to their
 * target angles. All four tweens use the same Duration, so each object arrives and turns at the
 * same time.
 */
using DG.Tweening;
using UnityEngine;

public class Page4 : MonoBehaviour
{
    public Vector3 PositionStaff;
    public Vector3 RotationStaff;
    
    [Space]
    public Vector3 PositionLoki;
    public Vector3 RotationLoki;

    public float Duration;

    public RectTransform Loki;
    public RectTransform Staff;
    
    public bool Snapping;
    
    void Start()
    {
        Staff.DOLocalMove(PositionStaff, Duration, Snapping);
        // DORotate sets world euler angles, while the moves use local positions.
        Staff.DORotate(RotationStaff, Duration);
        
        Loki.DOLocalMove(PositionLoki, Duration, Snapping);
        Loki.DORotate(RotationLoki,Duration);
    }
}
