/*
 * Fills one standings row: SetPlayer writes each string into the TextMeshPro text of the matching
 * child object. Arguments are matched by name, not by parameter order, so position, name, wins,
 * defeats and fights each land in their own field.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Text = TMPro.TextMeshProUGUI;

public class TourneyPlayersList : MonoBehaviour
{
    public GameObject position;
    public GameObject playerName;
    public GameObject wins;
    public GameObject defeats;
    public GameObject fights;
    public GameObject winIcon;
    public GameObject loseIcon;
    public void SetPlayer(String position, String fights, String name, String wins, String defeats)
    {
        this.position.GetComponent<TextMeshProUGUI>().text = position;
        this.playerName.GetComponent<TextMeshProUGUI>().text = name;
        this.wins.GetComponent<TextMeshProUGUI>().text = wins;
        this.defeats.GetComponent<TextMeshProUGUI>().text = defeats;
        this.fights.GetComponent<TextMeshProUGUI>().text = fights;
    }
}
