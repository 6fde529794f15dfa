/*
 * Lets a squad panel be dragged between slots. It keeps its own static itemDraging and
 * startParent, separate from ItemDragHandler's. The begin and drag steps match ItemDragHandler:
 * the grid layout is disabled, raycasts pass through, and the panel follows the mouse at z = 0.
 * OnEndDrag handles a drop on a DropAndSwithHandler slot that already holds a different squad. The
 * squad already in the slot moves to the start slot, and SquadChangePosition is raised with the
 * dragged and displaced squad numbers. Any other release on such a slot puts the squad back in its
 * start slot. Outside both kinds of target, it snaps back to its start position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CCGKit.GUI;
using UnityEngine.UI;

namespace CCGKit
{
    public class SquadDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static GameObject itemDraging;
        Vector3 startPosition;
        public static Transform startParent;
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (transform.parent.GetComponentInParent<GridLayoutGroup>() != null) {
                if (transform.parent.GetComponentInParent<GridLayoutGroup>().enabled) {
                    transform.parent.GetComponentInParent<GridLayoutGroup>().enabled = false;
                }
            }

            transform.parent.SetAsLastSibling();
            itemDraging = this.gameObject;
            startPosition = transform.position;
            startParent = transform.parent;
            if (GetComponent<CanvasGroup>())
            {
                GetComponent<CanvasGroup>().blocksRaycasts = false;
            }

        }
        public void OnDrag(PointerEventData eventData)
        {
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

            if (transform.parent.gameObject.GetComponent<DropAndSwithHandler>())
            { 

                // This offset stays only after a swap. The other path below resets it to zero.
                itemDraging.transform.localPosition = new Vector3(1f, 20f, 0f);
                // The squad getter returns the first ArmySquadUI child. On an empty slot that is the
                // dragged squad itself, which then goes back to the slot the drag began in.
                if (transform.parent.GetComponent<DropAndSwithHandler>().squad != itemDraging)
                {
                    Debug.Log("NORMPArent");
                    var displacedSquad = transform.parent.GetComponent<DropAndSwithHandler>().squad;
                    // The squad number is read while the squad is still in the drop slot, before
                    // it moves.
                    var displacedNumber = transform.parent.GetComponent<DropAndSwithHandler>().squad.GetComponent<ArmySquadUI>().squad.squadNumber;
                    // The displaced squad is centred at zero in its new slot, unlike the (1, 20,
                    // 0) offset used for card icons.
                    displacedSquad.transform.SetParent(startParent);
                    displacedSquad.transform.localPosition = new Vector3(0f,0f,0f);
                    var draggedNumber = itemDraging.GetComponent<ArmySquadUI>().squad.squadNumber;
                    // Arguments are passed in the order dragged squad number, then displaced squad
                    // number.
                    itemDraging.GetComponent<ArmySquadUI>()?.SquadChangePosition.Invoke(draggedNumber, displacedNumber);

                }
                else
                {
                    transform.SetParent(startParent);
                    transform.localPosition = new Vector3(0f, 0f, 0f);
                }


            }
            else if (transform.parent.gameObject.GetComponent<DropOffHandler>())
            {

            }
            else
            {
                transform.position = startPosition;
            }
            itemDraging = null;
        }
    }
}
