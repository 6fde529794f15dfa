/*
 * Starts two endless yoyo tweens that move cubeA and cubeB by (-2, 2, 0) from where they start and
 * back, one second each way.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour 
{
    public Transform cubeA;
    public Transform cubeB;

    void Start() 
    {
        // Init runs before any tween is made, with recycling off, safe mode on and only errors
        // logged.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        cubeA.DOMove(new Vector3(-2.0f, 2.0f, 0.0f), 1.0f)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);

        // Example using To()
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2.0f, 2.0f, 0.0f), 1.0f)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);
    }
}
