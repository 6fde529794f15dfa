/*
 * Icon for a reward item or card shown inside popups. PopulateWithInfo picks the card or resource
 * fill by type, then listens to the Amount stat. On each change it animates the counter, and once
 * the amount falls below one it moves the icon to DropOutContainer and raises DropedBack. With
 * AllowDragIt set, the icon can be dragged: OnMouseDown lifts it onto PopUpCanvas, Update makes it
 * follow the mouse, and OnMouseUp either drops it out or returns it. A click opens a card or item
 * info popup on the current scene.
 */
using CCGKit;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CCGKit.GUI;

public class RewardIconUI : MonoBehaviour
{
    [SerializeField]
    protected Image glowSprite;
    [SerializeField]
    protected Image shadowSprite;
    [SerializeField]
    protected Image pictureSprite;
    [SerializeField]
    protected Image fogSprite;
    [SerializeField]
    protected Image CaptainSprite;           // The sprite for captain indicator.
    [SerializeField]
    protected Image RaritySprite;
    [SerializeField]
    protected Image EvolutionSprite;
    [SerializeField]
    protected TextMeshProUGUI sideText;
    public bool isSelected;
    // Whether the card is currently selected.
    protected bool startedDrag;      // Whether the drag operation has started.
    public bool AllowDragIt;
    public GameObject ParentCollaider;
    protected Vector3 initialPos;   // The initial position in worldspace.
    public GameObject DropOutContainer;

    /// <summary>
    /// DropedBack is replaced inside PopulateWithInfo, so listeners must be added after that call.
    /// </summary>
    public UnityEvent DropedBack;
    public ChangePosition CardChangePosition;
    public RuntimeResource resource { get; private set; }
    public Stat amountStat { get; protected set; }
    public Stat healthStat { get; protected set; }
    protected Action<int, int> onAmountChangedDelegate;    // Callback for when the amount of a card/item changes.
    protected Action<int, int> onHealthStatChangedDelegate;  // Callback for changes in the Health stat.
    protected Action<RuntimeEffect> onKeywordChanges;

    protected virtual void Awake()
    {
    }

    protected virtual void OnDestroy()
    {
        // Unregister from any delegate invocations.
        if (amountStat != null)
            amountStat.onValueChanged -= onAmountChangedDelegate;
    }

    private void OnEnable()
    {
        // We must initially make sure that the trigger is disabled (otherwise drag events will become enabled for cards that were once disabled, and then reenabled). 
        GetComponent<EventTrigger>().enabled = false;
        // textScale is captured on enable as the resting size that the counter's pop animation
        // returns to.
        textScale = sideText.transform.localScale;
    }

    // Populate the data for the card.
    public void PopulateWithInfo(RuntimeResource reward)
    {
        // Only the exact string "Card" uses the card layout; every other type is treated as a
        // resource.
        if (reward.type == "Card")
        {
            PopulateWithCardInfo(reward);
        }
        else
            PopulateWithResourceInfo(reward);

        DropedBack = new UnityEvent();
        onAmountChangedDelegate = (int oldValue, int newValue) =>
         {
             if (sideText != null)
             {
                 UpdateStatText(sideText, amountStat);
             }

             // Render empty if the amount reaches 0, remove the card icon, etc.
             if (resource.namedStats["Amount"].effectiveValue < 1 || resource.namedStats["Amount"].baseValue < 1)
             {
                 if (DropOutContainer != null)
                 {
                     transform.SetParent(DropOutContainer.transform);
                     transform.SetAsFirstSibling();
                 }
                 DropedBack.Invoke();

             }
         };
        // The delegate is subscribed only here, and OnDestroy removes it while amountStat is set.
        amountStat.onValueChanged += onAmountChangedDelegate;
    }

    // Populate the data for the card, based on its type.
    public virtual void PopulateWithCardInfo(RuntimeResource card)
    {
        resource = card;
        CardChangePosition = new ChangePosition();
        // If the card has a GraphicPartName value, load the card picture.
        var pair = GameController.Instance.graphics.GetCardIcon(card.cardType.GraphicPartName);
        if (pair != null)
        {
            pictureSprite.sprite = pair.Item1;
            pictureSprite.material = pair.Item2;
        }

        amountStat = card.namedStats["Amount"];
        sideText.text = GetFormatedCounter(amountStat.effectiveValue);

        // The rarity frame is loaded from Resources by appending the card's Rarity to a fixed
        // path; if no asset is found, the sprite is null.
        RaritySprite.sprite = Resources.Load<Sprite>("GUI/CardIcon/rate_" + card.cardType.Rarity);
        RaritySprite.gameObject.SetActive(true);
        gameObject.AddComponent<Button>().onClick.AddListener(() =>
            {
                // The popup opens on the first BaseScene found at click time, and nothing happens
                // if there is none.
                var MyScene = GameObject.FindObjectOfType<BaseScene>();
                if (MyScene)
                {
                    MyScene.OpenPopup<PopupFullCardInfo>("PopupCardInfo", popup =>
                    {
                        // A new RuntimeCard is built from the resource for the info popup.
                        popup.PopulateWithCardInfo(new RuntimeCard(card));
                    }, true);
                }
            });
    }

    /// <summary>
    /// The branch is picked by count, but the shown number is read from amountStat, so amountStat
    /// must be set first (callers pass its effectiveValue). Example: 999 gives "999", 1500 gives
    /// "1.5K" and 2500000 gives "2.5M".
    /// </summary>
    private string GetFormatedCounter(int count)
    {
        string value = "";
        if (count < 1000)
        {
            value = amountStat.effectiveValue.ToString();
        }

        else if (count < 1000000)
        {
            value = String.Format("{0:F1}K", (float)amountStat.effectiveValue / 1000);
        }
        else
        {
            value = String.Format("{0:F1}M", (float)amountStat.effectiveValue / 1000000);
        }

        return value;

    }



    // Populate the data for the card, based on its type.
    public virtual void PopulateWithResourceInfo(RuntimeResource item)
    {
        resource = item;
        CardChangePosition = new ChangePosition();
        // If the card has a GraphicPartName value, load the card picture.
        var pair = GameController.Instance.graphics.GetItemIconUI(item.graphicPartName);
        if (pair != null)
        {
            pictureSprite.sprite = pair.Item1;
            pictureSprite.material = pair.Item2;
        }

        amountStat = item.namedStats["Amount"];
        sideText.text = GetFormatedCounter(amountStat.effectiveValue);
        RaritySprite.gameObject.SetActive(false);

        gameObject.AddComponent<Button>().onClick.AddListener(() =>
        {
            var MyScene = GameObject.FindObjectOfType<BaseScene>();
            if (MyScene)
            {
                MyScene.OpenPopup<PopupUseItem>("PopupUSeItem", popup =>
                {
                    popup.PopulateWithInfo(item, item.description, "OK");
                    popup.Title.text = item.name;
                    // The popup's use button is rewired to only close it, so the item is shown and
                    // not used.
                    popup.UseButton.onClick.RemoveAllListeners();
                    popup.UseButton.onClick.AddListener(popup.Close);
                }, true);
            }
        });

    }


    public void UpdateFromSource()
    {
        Debug.Log("Ammount Effective Value ON UPDATEis " + resource.namedStats["Amount"].effectiveValue);
    }


    Vector3 textScale;
    private void UpdateStatText(TextMeshProUGUI text, Stat stat)
    {
        text.text = GetFormatedCounter(stat.effectiveValue);
        // The counter grows to 1.4 times its resting size over 0.2 s, then shrinks back over 0.1
        // s.
        Sequence textSequence = DOTween.Sequence();
        textSequence.Append(text.transform.DOScale(textScale * 1.4f, 0.2f));
        textSequence.Append(text.transform.DOScale(textScale, .1f));
        textSequence.Play();
    }

    public void SetHighlightingEnabled(bool enabled)
    {
        glowSprite.enabled = enabled;
        // Glow and shadow never show together: enabling highlighting swaps one for the other.
        shadowSprite.enabled = !enabled;
        isSelected = enabled;
    }

    public void OnMouseDown()
    {
        if (AllowDragIt)
        {
            // The current parent is saved so that a short drag can return the icon to it.
            ParentCollaider = transform.parent.gameObject;
            GameObject container = GameObject.Find("PopUpCanvas");
            transform.SetParent(container.transform);
            // The Button is disabled during the drag so that releasing the mouse does not count as
            // a click; OnMouseUp enables it again.
            GetComponent<Button>().enabled = false;
            startedDrag = true;
            initialPos = transform.position;
        }
    }

    void Update()
    {
        if (startedDrag)
        {
            // The mouse position is converted to world space, then z is fixed at -1.
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 pos = transform.position;
            pos.z = -1;
            transform.position = pos;
        }
    }

    public void OnMouseUp()
    {
        if (!startedDrag)
            return;

        startedDrag = false;
        Vector3 distVect = transform.position - initialPos;
        Debug.Log(distVect.sqrMagnitude);
        // The squared distance avoids a square root: a 100-unit drag gives 10000 and drops the
        // icon out, while a 90-unit drag gives 8100 and snaps back.
        if (distVect.sqrMagnitude > 8290)
        {
            Debug.Log("We IN!");
            // With no DropOutContainer the parent becomes null, which in Unity moves the icon to
            // the scene root.
            transform.SetParent(DropOutContainer?.transform);
            transform.SetAsFirstSibling();
            DropedBack.Invoke();
        }
        else
        {
            transform.SetParent(ParentCollaider.transform);
            transform.position = initialPos;
        }
        GetComponent<Button>().enabled = true;
    }

    public void ResetToInitialPosition()
    {
        // Only the position is restored; the icon keeps its current parent.
        transform.position = initialPos;
    }

    // Set the text object that appears on the left card side.
    public void SetText(string text)
    {
        this.sideText.text = text;
    }

    // Change the text color of the side text object.
    public void SetTextColor(Color color)
    {
        this.sideText.color = color;
    }
}
