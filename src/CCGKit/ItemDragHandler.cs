/*
 * Lets a card or reward icon be dragged. OnBeginDrag stores the start position and the static
 * start parent. It also stops the icon from blocking raycasts, so the drop target underneath
 * receives the drop event. OnDrag keeps the icon under the mouse on the z = 0 plane. OnEndDrag
 * checks the parent that a drop handler gave the icon. On a DropAndSwithHandler slot, any other
 * card icon there goes back to the start slot, and CardChangePosition is raised with the start and
 * drop slot positions. On a DropOffHandler, DropedBack is raised. Otherwise the icon snaps back to
 * where it started. The static itemDraging is cleared at the end.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CCGKit.GUI;
using UnityEngine.UI;

namespace CCGKit
{
    public class ItemDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static GameObject itemDraging;
        Vector3 startPosition;
        public static Transform startParent;
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Turns off the nearest enabled GridLayoutGroup on the parent or above it, so the
            // layout stops pulling icons back into the grid while they move.
            if (transform.parent.GetComponentInParent<GridLayoutGroup>() != null) {
                if (transform.parent.GetComponentInParent<GridLayoutGroup>().enabled) {
                    transform.parent.GetComponentInParent<GridLayoutGroup>().enabled = false;
                }
            }

            // Moves the parent to the end of its siblings, so the icon draws above the
            // neighbouring slots.
            transform.parent.SetAsLastSibling();
            itemDraging = this.gameObject;
            startPosition = transform.position;
            // This value is static, shared by every ItemDragHandler, and holds whichever drag
            // began most recently.
            startParent = transform.parent;
            if (GetComponent<CanvasGroup>())
            {
                GetComponent<CanvasGroup>().blocksRaycasts = false;
            }

        }
        public void OnDrag(PointerEventData eventData)
        {
            // Converts the mouse position through the main camera, then sets z to 0 so the icon
            // stays on the UI plane.
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 position = transform.position;
            position.z = 0.0f;
            transform.position = position;
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            if (GetComponent<CanvasGroup>())
            {
                GetComponent<CanvasGroup>().blocksRaycasts = true;
            }

            // Released outside any target, the icon still has its start parent. If that slot has a
            // DropAndSwithHandler, this branch runs with the same slot used as both start and
            // drop.
            if (transform.parent.gameObject.GetComponent<DropAndSwithHandler>())
            { 
                SlotContainer dropSlotContainer = transform.parent.gameObject.GetComponent<SlotContainer>();
                itemDraging.transform.localPosition = new Vector3(1f, 20f, 0f);

                if (transform.parent.GetComponent<DropAndSwithHandler>().item)
                {
                    // Sends every other card icon in the drop slot back to the start slot, which
                    // swaps the two icons.
                    foreach (Transform child  in transform.parent)
                    {
                        if (child.GetComponent<CardIconUI>() && child!=transform)
                        {
                            child.transform.SetParent(startParent);
                            child.transform.localPosition = new Vector3(1f, 20f, 0f);

                        }


                    }

                }
                // Both slot positions are read from SlotContainer components on the start and drop
                // slots.
                SlotContainer startSlotContainer = startParent.GetComponent<SlotContainer>();
                itemDraging.GetComponent<CardIconUI>()?.CardChangePosition.Invoke(startSlotContainer.position, dropSlotContainer.position);
                itemDraging.GetComponent<RewardIconUI>()?.CardChangePosition.Invoke(startSlotContainer.position, dropSlotContainer.position);


            }
            else if (transform.parent.gameObject.GetComponent<DropOffHandler>())
            {
                itemDraging.GetComponent<CardIconUI>()?.DropedBack.Invoke();
                itemDraging.GetComponent<RewardIconUI>()?.DropedBack.Invoke();
            }
            else
            {
                transform.position = startPosition;
            }
            itemDraging = null;
        }
    }
}
