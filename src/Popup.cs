/*
 * Base MonoBehaviour for popups: Close first tells the owning BaseScene, if one is set, and then
 * destroys the popup's GameObject.
 */
using UnityEngine;
using CCGKit;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    [HideInInspector]
    public BaseScene parentScene;
    void Start()
    {
       
    }


    //! Удаляет этот попап.
    public void Close()
    {

        // The scene is notified before Destroy, while this component is still intact.
        if (parentScene != null) { parentScene.OnPopupClosed(this); }
        if (this.gameObject != null) { Destroy(this.gameObject); }
    }
}
