/*
 * Drop target for a slot. OnDrop moves the object being dragged under this slot. It reads that
 * object from the static itemDraging field of ItemDragHandler or SquadDragHandler. The item and
 * squad getters return the first child that has a CardIconUI or an ArmySquadUI, or null when there
 * is none. The drag handlers' OnEndDrag, which Unity runs after the drop event, uses these getters
 * to find the occupant to swap out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CCGKit;
using CCGKit.GUI;

namespace CCGKit
{
    public class DropAndSwithHandler : MonoBehaviour, IDropHandler
    {
        public GameObject item
        {
            get
            {
                // Walks the children in sibling order, so the first matching child wins. Once the
                // dragged icon has been dropped here, the previous occupant normally comes first.
                if (transform.childCount > 0)
                {
                    foreach (Transform child in transform)
                    {
                        if (child.GetComponent<CardIconUI>() != null)
                        {
                            return child.gameObject;
                        }
                    }
                }
                return null;
            }
        }
        public GameObject squad
        {
            get
            {
                if (transform.childCount > 0)
                {
                    foreach (Transform child in transform)
                    {
                        if (child.GetComponent<ArmySquadUI>() != null)
                        {
                            return child.gameObject;
                        }
                    }
                }
                return null;
            }
        }

        public void OnDrop(PointerEventData eventData)
        {
            // A Unity object tests false when it is null or destroyed. Both checks are
            // independent, so the two kinds of drag are handled the same way.
            if (ItemDragHandler.itemDraging)
            {
                ItemDragHandler.itemDraging.transform.SetParent(transform);

            }
            if (SquadDragHandler.itemDraging) {

                SquadDragHandler.itemDraging.transform.SetParent(transform);
                Debug.Log("Tis transform "+ transform.name +"   new parent "+ SquadDragHandler.itemDraging.transform.parent.name);
                Debug.Log("DROP Squad");
            }
        }
    }
}
