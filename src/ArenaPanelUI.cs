/*
 * Shows one arena as a selectable panel: PopulateWithInfo copies a RuntimeArena's name, remaining
 * time, member count and item icon into the child widgets. Selection is stored as the enabled flag
 * of the panel's own Image component rather than in a field. IsSelected and SetSelected both
 * toggle that Image and restyle text with DOTween scale tweens over 0.4 seconds. IsSelected
 * restyles the name, timer and counter, while SetSelected restyles only the name.
 */
using UnityEngine;
using CCGKit;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Priririo_Main;

public class ArenaPanelUI : MonoBehaviour
{
    public Image Icon;
    public Image Background;
    public Button Button;
    public TextMeshProUGUI Name;
    public TimerUI Time;
    public TextMeshProUGUI Counter;

    [HideInInspector]
    public RuntimeArena Arena;

    /// <summary>
    /// The getter reads selection back from the Image's enabled flag. The `this` test is Unity's
    /// destroyed-object check, so a destroyed panel reports false instead of touching its
    /// GameObject.
    /// </summary>
    public bool IsSelected
    {
        get
        {
            if (this)
            {
                return gameObject.GetComponent<Image>().enabled;
            }
            return false;
        }
        set
        {
            gameObject.GetComponent<Image>().enabled = value;
            // Selected means full alpha and a tween to 1.2 scale; unselected means alpha 0.6 and a
            // tween back to scale 1.
            if(value)
            {
                Name.fontStyle = FontStyles.UpperCase;
                Name.alpha = 1;
                Name.DOScale(1.2f,0.4f);

                Time.TextField.fontStyle = FontStyles.UpperCase;
                Time.TextField.alpha = 1;
                Time.TextField.DOScale(1.2f, 0.4f);

                Counter.fontStyle = FontStyles.UpperCase;
                Counter.alpha = 1;
                Counter.DOScale(1.2f,0.4f);
            }
            else
            {
                Name.fontStyle = FontStyles.SmallCaps;
                Name.alpha = 0.6f;
                Name.DOScale(1.0f, 0.4f);

                Time.TextField.fontStyle = FontStyles.SmallCaps;
                Time.TextField.alpha = 0.6f;
                Time.TextField.DOScale(1.0f, 0.4f);

                Counter.fontStyle = FontStyles.SmallCaps;
                Counter.alpha = 0.6f;
                Counter.DOScale(1.0f, 0.4f);
            }
        }
    }

    public void PopulateWithInfo(RuntimeArena arena)
    {
        Arena = arena;
        Name.text = arena.ArenaName;

        Time.PopulateWithInfo(arena.RemainingTime, false);
        Counter.text = arena.ArenaMembersCount.ToString();

        // The icon lookup may return null, and then the previous sprite and material stay on the
        // Icon.
        var icon = GameController.Instance.graphics.GetItemIconUI(Arena.BattleForItem);
        if (icon != null)
        {
            Icon.sprite = icon.Item1;
            Icon.material = icon.Item2;
        }

    }

    /// <summary>
    /// This lighter variant scales only Name, to 1.1 when enabled, and keeps alpha 0.6 in both
    /// states; the timer and counter are left unchanged.
    /// </summary>
    public void SetSelected(bool enabled)
    {
        gameObject.GetComponent<Image>().enabled = enabled;
        if (enabled)
        {
            Name.fontStyle = FontStyles.UpperCase;
            Name.alpha = 0.6f;
            Name.DOScale(1.1f, 0.4f);

        }
        else
        {
            Name.fontStyle = FontStyles.SmallCaps;
            Name.alpha = 0.6f;
            Name.DOScale(1.0f, 0.4f);
        }

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
