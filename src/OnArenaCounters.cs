/*
 * Fills arena statistic labels either from a string dictionary or with "---" placeholders. It can
 * also show a spending item's sprite and stored amount.
 */
using CCGKit;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class OnArenaCounters : MonoBehaviour
{
    public Dictionary<string, TextMeshProUGUI> Counters;
    public TextMeshProUGUI Place;
    public TextMeshProUGUI Power;
    public TextMeshProUGUI Wins;
    public TextMeshProUGUI Looses;
    public Image SpendingItemIcon;
    public TextMeshProUGUI SpendingItemCount;
    public GameObject SpendingItemGO;

    public void PopulateWithInfo(Dictionary<string,string> values, bool PopulateEmpty, bool isSpendingItem = false, RuntimeResource spendingItem = null, bool populateEmpty = false)
    {

        // Without placeholders, the dictionary must hold the keys Place, Power, Wins and Looses,
        // or the lookup throws.
        if (!PopulateEmpty)
        {
            Place.text = values["Place"];
            Power.text = values["Power"];
            Wins.text = values["Wins"];
            Looses.text = values["Looses"];
        }
        else
        {
            Place.text = "---";
            Power.text = "---";
            Wins.text = "---";
            Looses.text = "---";
        }

        if (isSpendingItem)
        {
            if (spendingItem != null)
            {
                // The sprite is loaded by path from Resources, built as the itemsCollection prefix
                // plus the graphic name. The count shows the baseValue of the Amount stat, not its
                // effective value.
                SpendingItemIcon.sprite = Resources.Load<Sprite>(GameController.Instance.graphics.itemsCollection + spendingItem.graphicPartName);
                SpendingItemCount.text = spendingItem.namedStats["Amount"].baseValue.ToString();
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
