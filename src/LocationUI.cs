/*
 * Shows a Location: its name, its step cost with a leading minus, a progress bar of player steps
 * against total steps, and one round card icon per location card. Only cards marked Obtained get
 * their card-type graphic; the rest keep the prefab's default icon.
 */
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocationUI : MonoBehaviour
{
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Cost;
    public IndicatingBar progressBar;
    public HorizontalLayoutGroup cardsBar;
    public GameObject CardPrefab;

    [HideInInspector]
    public Location Location;

    public void PopulateWithInfo(Location location)
    {
        Location = location;
        Name.text = location.Name;
        Cost.text = "-" + location.StepCost;
        // The bar needs a stat before it can draw, so CreateStat must come before
        // PopulateWithInfo. For example, 3 of 10 steps gives a bar three tenths of the way from
        // empty.
        progressBar.CreateStat("Progress",Location.PlayerSteps, 0,Location.TotalSteps);
        progressBar.PopulateWithInfo();

        foreach(var card in Location.Cards)
        {
            GameObject cardGO = Instantiate(CardPrefab);
            cardGO.transform.SetParent(cardsBar.transform, false);
            cardGO.transform.localScale = new Vector3(1.4f, 1.4f);

            var icon = cardGO.GetComponent<RoundIconUI>().icon;

            if (icon != null && card.Obtained)
            {
                // Card types are matched by TypeID; a missing type or graphic leaves the default
                // icon.
                var cardType = CCGKit.Player.Instance.config.cardTypes.Find(x => x.CardTypeId == card.TypeID);
                
                if (cardType != null)
                {
                    var iconGraphics = GameController.Instance.graphics.GetCardIcon(cardType.GraphicPartName);
                    if (iconGraphics != null)
                    {
                        icon.sprite = iconGraphics.Item1;
                        icon.material = iconGraphics.Item2;
                    }
                }
                    
            }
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
