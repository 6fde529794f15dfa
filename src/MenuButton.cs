using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The button of the one- and two-button popups and of the password popup; whoever opens the popup
/// sets what onClickEvent does.
/// </summary>
public class MenuButton : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent onClickEvent = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        onClickEvent.Invoke();
    }
}
