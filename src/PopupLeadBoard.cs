/*
 * Shows an arena's members as one row each, highlights the local player's row and scrolls Content
 * toward it. While the popup is enabled, every CardView found in the scene has needPreview
 * switched off, and OnDestroy switches it back on.
 */
using CCGKit;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using CCGKit.GUI;


public class PopupLeadBoard : Popup
{
    public GameObject SlotPrefab;

    public Transform Content;

    public TabController Tabs;

    [HideInInspector]
    public RuntimeArena Arena;

    bool tabsActionsSeted = false;

    public void PopulateWithInfo(RuntimeArena arena)
    {
        Arena = arena;

        // Old rows are removed first so repeated calls do not stack rows; Destroy takes effect at
        // the end of the frame.
        foreach (Transform contentChild in Content.transform) {
            Destroy(contentChild.gameObject);
        }

        GameObject current = null;

        foreach (var member in Arena.Members)
        {
            GameObject leaderBoardObj = Instantiate(SlotPrefab, Content, false);
            float contentWidth = Content.transform.parent.GetComponent<RectTransform>().rect.width;
            // Stretches each row to the width of Content's parent.
            leaderBoardObj.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, contentWidth);
            leaderBoardObj.transform.localPosition = Vector3.zero;
            leaderBoardObj.transform.localScale = new Vector3(1, 1, 1);
            var board = leaderBoardObj.GetComponent<LeadBoardPrefab>();
            board.PopulateWithInfo(member);
            // If several members matched, the last one would be the row scrolled to.
            if (member.MemberID == Player.Instance.playerId) {
                current = leaderBoardObj;
                board.SetSelected(true);
            }
        }
        // Forces a layout pass so the chosen row's anchoredPosition is current before it is read.
        Canvas.ForceUpdateCanvases();
        if (current != null)
        {
            // Moves Content by the negative of the row's y offset over 0.2 seconds to bring that
            // row into view.
            Content.transform.DOLocalMoveY(-current.GetComponent<RectTransform>().anchoredPosition.y, 0.2f);
        }
    }

    void OnDestroy()
    {
        var cardViews = FindObjectsOfType<CardView>();
        if (cardViews.Length == 0) return;
        foreach (var card in cardViews) {
            card.needPreview = true;
        }
    }

    void OnEnable()
    {
        var cardViews = FindObjectsOfType<CardView>();
        if (cardViews.Length == 0) return;
        foreach (var card in cardViews) {
            card.needPreview = false;
        }
    }

    private void Update() {

    }
}
