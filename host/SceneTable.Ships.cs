// The start's scene table: the ship popup, found by its tag when the ship list is refreshed, and its ship's journey animation.
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        static partial void Ships()
        {
            Prefab("_Popups/PopupShip", new ObjectSpec("Journey", typeof(JourneyAnimation))).Setup = popup => popup.tag = "ShipTag";
        }
    }
}
