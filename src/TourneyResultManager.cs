/*
 * Fills one match-result row built by the results screen. SetResults writes each string into the
 * TextMeshPro text of the field with the same name. SetColor tints the two result texts
 * separately, so one row can show one side green and the other red.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TourneyResultManager : MonoBehaviour
{
    public GameObject enemySecondMember;
    public GameObject result1;
    public GameObject result2;
    public GameObject enemyFirstMember;

    public void SetResults(
        string enemySecondMember,
        string enemyFirstMember,
        string result1,
        string result2)
    {
        this.result1.GetComponent<TextMeshProUGUI>().text = result1;
        this.result2.GetComponent<TextMeshProUGUI>().text = result2;
        this.enemySecondMember.GetComponent<TextMeshProUGUI>().text = enemySecondMember;
        this.enemyFirstMember.GetComponent<TextMeshProUGUI>().text = enemyFirstMember;
    }

    public void SetColor(Color color, Color color2)
    {
        result1.GetComponent<TextMeshProUGUI>().color = color;
        result2.GetComponent<TextMeshProUGUI>().color = color2;
    }
}
