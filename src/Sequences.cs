/*
 * Builds a sequence on target: it rises to y 2 while turning to 135° on y over 1 s, then squashes
 * its y scale to 0.2 over 1 s. A relative 4-unit x move spans both steps, and the whole plays
 * forward and back twice.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour 
{
    public Transform target;

    void Start() 
    {
        Sequence s = DOTween.Sequence();
        s.Append(target.DOMoveY(2.0f, 1.0f));
        s.Join(target.DORotate(new Vector3(0.0f, 135.0f, 0.0f), 1.0f));
        s.Append(target.DOScaleY(0.2f, 1.0f));
        // Duration is read before SetLoops, so it is 2 s, the length of one pass.
        s.Insert(0.0f, target.DOMoveX(4.0f, s.Duration(true)).SetRelative());
        s.SetLoops(4, LoopType.Yoyo);
    }
}
