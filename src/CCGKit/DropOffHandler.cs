/*
 * Drop target that moves an item dragged by ItemDragHandler under itself.
 * ItemDragHandler.OnEndDrag then sees this parent and raises DropedBack.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CCGKit;
using CCGKit.GUI;

namespace CCGKit
{
    public class DropOffHandler : MonoBehaviour, IDropHandler
    {

        public void OnDrop(PointerEventData eventData)
        {
            if (ItemDragHandler.itemDraging != null)
            {
                ItemDragHandler.itemDraging.transform.SetParent(transform);
            }

        }
    }
}
