/*
 * Mailbox popup whose SendNew button opens the write-new-mail popup, and which asks IOManager to
 * refresh the player state when destroyed.
 */
using CCGKit;
using Priririo_Main;
using UnityEngine;
using UnityEngine.UI;

public class PopupMailBox : Popup
{
    public Button SendNew;

    void Start() {

        SendNew.onClick.RemoveAllListeners();
        SendNew.onClick.AddListener(() => {
            GameController.Instance.scene.OpenPopup<PopupWriteNewMail>("PopupWriteNewMail", popup =>
                {
                }, true);
        });
    }

    void Update() {

    }

    void OnDestroy() {
        // The null-conditional call skips the refresh when no IOManager instance exists.
        IOManager.Instance?.UpdatePlayerState();
    }
}
