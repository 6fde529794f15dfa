/*
 * One entry in the summon list, showing the summon's name, banner, card count and a row of stars.
 * SetActive highlights this slot and fades out any other highlighted sibling. SummoneScene reads
 * isActive to find the selected slot.
 */
using CCGKit;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SummonSlotUI : MonoBehaviour
{
    public RuntimeSummon Summon { get; private set; }
    [SerializeField] protected Image activeBackground;
    [SerializeField] protected Image ShineIn;
    public Transform StarsContent;
    public GameObject Star;
    [SerializeField] protected Image banner;
    [SerializeField] protected TextMeshProUGUI nameText;
    [HideInInspector]
    public SummoneScene scene;
    public TextMeshProUGUI CountText;
    public bool isActive = false;
    public void OnButtonPressed()
    {
        Debug.Log("Click");
    }
    public void SetActive(bool active)
    {
        // The search covers every SummonSlotUI under the parent, including this one. This one is
        // skipped so that its own fade below is not overridden.
        foreach(var child in transform.parent.GetComponentsInChildren<SummonSlotUI>())
        {
            if (child.isActive && child != this)
            {
                child.ShineIn.DOFade(0, 0.1f);
                child.activeBackground.DOFade(0, 0.1f);
                child.isActive = false;
            }
        }
        if (active)
        {
            // Turning on fades in over 0.3 s, to a partial shine and a fully opaque background.
            // Turning off fades both out in 0.1 s.
            ShineIn.DOFade(0.2f, 0.3f);
            activeBackground.DOFade(1, 0.3f);
        }
        else
        {
            ShineIn.DOFade(0, 0.1f);
            activeBackground.DOFade(0, 0.1f);
        }
        isActive = active;
    }

    public void PopulateWithInfo(RuntimeSummon summon)
    {
        Summon = summon;
        nameText.text = Summon.Name;
        var checkImage = GameController.Instance.graphics.GetSummonImageUI(summon.SaveDir);
        // When the graphics lookup returns no banner, the prefab's own sprite and material stay.
        if (checkImage != null)
        {
            this.banner.sprite = checkImage.Item1;
            this.banner.material = checkImage.Item2;
        }
        CountText.text = "x" + summon.CardCount.ToString();
        // Stars are appended without clearing StarsContent: MinStars bright ones, then MaxStars
        // minus MinStars dim, partly transparent ones. For example, 3 and 5 give three bright
        // stars and two dim ones.
        for (int i = 0; i < Summon.MinStars; i++)
        {
            var starObj = Instantiate(Star, StarsContent, false);
            var starImg = starObj.GetComponent<Image>();
            starImg.color = new Color(255f / 255f, 194f / 255f, 74f / 255f);
        }
        for (int i = 0; i < Summon.MaxStars - Summon.MinStars; i++)
        {
            var starObj = Instantiate(Star, StarsContent, false);
            var starImg = starObj.GetComponent<Image>();
            starImg.color = new Color(0.31f, 0.15f, 0.03f, 0.81f);
        }
    }
    public void UpdateDeckInfo()
    {

    }
}
