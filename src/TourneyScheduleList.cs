/*
 * Drives one schedule row. SetSchedule writes the opponents and the date, SquadSelect and
 * SquadSelecterSetValue prepare the army dropdown, and getGroupID stores the row's round. SendArmy
 * posts the chosen army for that round through IOManager and only logs the answer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Text = TMPro.TextMeshProUGUI;
using CCGKit;

public class TourneyScheduleList : MonoBehaviour
{
    public GameObject enemySecondMember;
    public GameObject date;
    public GameObject enemyFirstMember;
    public Dropdown SquadSelecter;
    public int PrefabRound;
    public GameObject ErrorPrefab;
    public Transform ScheduleField;

    public void SetSchedule(string enemySecondMember, string enemyFirstMember, string date)
    {
        this.date.GetComponent<Text>().text = date;
        this.enemySecondMember.GetComponent<Text>().text = enemySecondMember;
        this.enemyFirstMember.GetComponent<Text>().text = enemyFirstMember;
    }

    public void SquadSelect()
    {
        // Clearing first makes repeated calls rebuild the list instead of appending; there is one
        // option per entry of the manager's army array, numbered from 1.
        SquadSelecter.options.Clear();
        SquadSelecter.gameObject.SetActive(true);
        for (int i = 1; i <= TourneyManager.Instance.MyArmies.Length; i++)
        {
            SquadSelecter.options.Add(new Dropdown.OptionData() { text = i.ToString() });
            
        }
       
    }

    public void HideDropdown()
    {
        SquadSelecter.gameObject.SetActive(false);
    }

    public void SquadSelecterSetValue(int Army)
    {
        // Army is a zero-based option index, so 0 selects the option labelled "1".
        SquadSelecter.value = Army;
    }

    public void getGroupID(int Round)
    {
        this.PrefabRound = Round;
    }

    public void SendArmy()
    {
        var request = new SendArmyRequest();
        // Converts the one-based caption back to a zero-based index, so caption "3" sends army 2;
        // a non-numeric caption makes Convert.ToInt32 throw.
        request.army = Convert.ToInt32(SquadSelecter.captionText.text) - 1;
        request.round = this.PrefabRound;

        StartCoroutine(IOManager.Instance.SendRequest<SendArmyResponse>("ChangeArmyTourney.do", request, (SendArmyResponse answer) =>
        {
            Debug.Log(answer);
            Debug.Log(answer.ErrorCode);
        }));
    }

    public class SendArmyRequest : SimpleData
    {
        public int round { get; set; }
        public int army { get; set; }
    }
    public class SendArmyResponse : BaseResponseOld
    {
        public string ErrorCode { get; set; }
    }
}
