/*
 * Button with a hover overlay: pointer enter fades the overlay in over half a second, exit fades
 * it out over a quarter second, and a click raises a UnityEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MenuButtonNoGlow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{

    [SerializeField]
    protected Image onHoverOverlay;

    public UnityEvent onClickEvent;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // DOKill stops any fade still running, so a quick enter and exit never leaves two tweens
        // driving the same alpha.
        onHoverOverlay.DOKill();
        onHoverOverlay.DOFade(1, 0.5f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onHoverOverlay.DOKill();
        onHoverOverlay.DOFade(0, 0.25f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClickEvent.Invoke();
    }
}
