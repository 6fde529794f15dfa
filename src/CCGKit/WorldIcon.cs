/*
 * Shows one region. It stores the region, hides the Locked object when the region is available,
 * and loads its picture from Resources at GUI/Campaign/worlds/ followed by the region name.
 */
using CCGKit;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit
{
    public class WorldIcon : MonoBehaviour
    {
        [HideInInspector]
        public Region world;
        public GameObject Locked;
        public Image Picture;
        public void PopulateWithInfo(Region world) {
            this.world = world;
            if (world.Available)
            {
                // Locked is only ever hidden here, never shown.
                Locked.active = false;
            }
            Picture.sprite = Resources.Load<Sprite>("GUI/Campaign/worlds/"+world.Name);
        }

    }
}
