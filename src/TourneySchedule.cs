/*
 * Shows upcoming tourney matches for a division and group and lets the player pick an army for
 * each of their own. Start seeds the division, group and a round one past TourneyManager's Round,
 * then loads and fills the dropdowns. Each load clears GridParent and calls the bool overload,
 * which posts a request through IOManager and builds prefab rows in the callback. The full view
 * pages through single rounds with read-only rows. The own view hides paging and dropdowns and
 * gives each row a squad dropdown, set from the server's army index and tagged with its round.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Text = TMPro.TextMeshProUGUI;
using CCGKit;
using Random = System.Random;

using static CCGKit.IOManager;

public class TourneySchedule : MonoBehaviour
{
    public class SendArmyRequest : SimpleData
    {
        public int Round { get; set; }
        public int Army { get; set; }
    }

    public class TourneyScheduleResponse : BaseResponseOld
    {
        public class Date
        {
            public int year { get; set; }
            public int monthValue { get; set; }
            public int dayOfMonth { get; set; }
        }
        public class Battle
        {
            public int Round { get; set; }
            public string EnemySecondMember { get; set; }
            public string EnemyFirstMember { get; set; }
            public Date Date { get; set; }
            public int Army { get; set; }
        }
        public List<Battle> Battles { get; set; }
    }
    public class TourneyScheduleRequest : SimpleData
    {
        public string Division { get; set; }
        public string Group { get; set; }
        public bool OnlyMy { get; set; }
        public bool OnlyDone { get; set; }
    }
    public GameObject TourneySchedulePrefab;
    public Transform GridParent;

    public Transform ScheduleField;

    public Text CurrentRoundText;
    int CurrentRound;

    public GameObject Pages;
    public Toggle CheckBox;

    public Dropdown Division;
    public Dropdown Group;
    string RequestedDivision;
    string RequestedGroup;
    public GameObject Dropdowns;
    /// <summary>
    /// Set to false in Start and never changed here, so every request sends OnlyDone false.
    /// </summary>
    bool RequestedOnlyDone;
    public GameObject ErrorPrefab;

    void Start()
    {
        RequestedDivision = TourneyManager.Instance.MyDivision.ToString();
        RequestedGroup = TourneyManager.Instance.MyGroup.ToString();
        RequestedOnlyDone = false;
        // Starts one past the manager's Round; for example, Round 3 gives round 4.
        CurrentRound = TourneyManager.Instance.Round + 1;
        Division.captionText.text = TourneyManager.Instance.MyDivision.ToString();
        Group.captionText.text = TourneyManager.Instance.MyGroup.ToString();
        GetLeagueSchedule();
        DropdownFulfill();
    }

    public void DropdownFulfill()
    {
        ScheduleField.GetComponent<Dropdowns>().DropdownFulfill(Division, Group);
    }

    public void PlusLeague()
    {
        // Advances only while below LastRound; at LastRound a popup states that the current round
        // is the last.
        if (CurrentRound < TourneyManager.Instance.LastRound)
        {
            CurrentRound++;
            foreach (Transform child in GridParent)
            {
                GameObject.Destroy(child.gameObject);
            }
            GetLeagueSchedule();
        }
        else
        {
            var error = Instantiate(ErrorPrefab);
            error.transform.SetParent(ScheduleField, false);
            error.transform.parent = transform;
            error.transform.position = Vector3.zero;

            error.GetComponent<PopupOneButton>().Message.text = "\n\n" + CurrentRound + " Тур - последний в чемпионате";
            error.GetComponent<PopupOneButton>().buttonText.text = "OK";
        }
    }

    public void MinusLeague()
    {
        // The lower bound is the manager's Round plus one. With Round 3, pressing at round 4 opens
        // a popup naming round 3 as already played and pointing to the results tab.
        if (CurrentRound > TourneyManager.Instance.Round + 1)
        {
            CurrentRound--;
            foreach (Transform child in GridParent)
            {
                GameObject.Destroy(child.gameObject);
            }
            GetLeagueSchedule();
        }
        else if (CurrentRound > 0)
        {
            var error = Instantiate(ErrorPrefab);
            error.transform.SetParent(ScheduleField, false);
            error.transform.parent = transform;
            error.transform.position = Vector3.zero;

            error.GetComponent<PopupOneButton>().Message.text = "\n\n" + (CurrentRound - 1) + " Тур уже сыгран, смотрите вкладку Результаты";
            error.GetComponent<PopupOneButton>().buttonText.text = "OK";
        }
    }

    /// <summary>
    /// Loads with the division and group text currently shown in the dropdown captions.
    /// </summary>
    public void Dropdown()
    {
        RequestedDivision = Division.captionText.text;
        RequestedGroup = Group.captionText.text;
        GetLeagueSchedule();

    }

    /// <summary>
    /// Division and group return to the player's own, and paging and dropdowns are hidden because
    /// own rows are not filtered by CurrentRound.
    /// </summary>
    public void GetMyLeagueSchedule()
    {
        RequestedDivision = TourneyManager.Instance.MyDivision.ToString();
        RequestedGroup = TourneyManager.Instance.MyGroup.ToString();
        foreach (Transform child in GridParent) GameObject.Destroy(child.gameObject);
        Pages.SetActive(false);
        Dropdowns.SetActive(false);
        GetLeagueSchedule(true);
    }

    public void GetLeagueSchedule()
    {
        foreach (Transform child in GridParent) GameObject.Destroy(child.gameObject);
        Pages.SetActive(true);
        Dropdowns.SetActive(true);
        GetLeagueSchedule(false);
    }

    /// <summary>
    /// Own-matches toggle: on loads the own view, off loads the paged full view.
    /// </summary>
    public void TourneyCheckbox()
    {
        if (CheckBox.isOn)
        {
            GetMyLeagueSchedule();
        }
        else
        {
            GetLeagueSchedule();
        }
    }

    public void SendArmy()
    {
        // Delegates to the TourneyScheduleList on this same GameObject, not to a row in the grid.
        this.GetComponent<TourneyScheduleList>().SendArmy();
    }

    public void GetLeagueSchedule(bool myOnly)
    {
        var request = new TourneyScheduleRequest();
        request.Division = RequestedDivision;
        request.Group = RequestedGroup;
        request.OnlyDone = RequestedOnlyDone;
        request.OnlyMy = myOnly;
        StartCoroutine(IOManager.Instance.SendRequest<TourneyScheduleResponse>("ShowScheduleTourney.do", request,
            (TourneyScheduleResponse answer) =>
            {
                Debug.Log(answer);
                Division.captionText.text = request.Division;
                Group.captionText.text = request.Group;
                if (!myOnly)
                {
                    CurrentRoundText.text = CurrentRound.ToString() + "/" + TourneyManager.Instance.LastRound;
                }

                for (int i = 0; i < answer.Battles.Count; i++)
                {
                    // A battle passes in the own view, or in the full view when its round equals
                    // CurrentRound; the two branches below then build differently set-up rows.
                    if ((myOnly || answer.Battles[i].Round == CurrentRound))
                    {
                        // Own rows are also filtered by position in the list: a row is built only
                        // when i + 1 exceeds the manager's Round. With Round 3, indices 0 to 2 are
                        // skipped and index 3 onward is shown.
                        if (myOnly && i + 1 > TourneyManager.Instance.Round)
                        {
                            GameObject scheduleRow = Instantiate(TourneySchedulePrefab);
                            scheduleRow.transform.SetParent(GridParent, false);
                            scheduleRow.name = "TourneySheduleMatch" + i;
                            var battle = answer.Battles[i];
                            // The date joins day, month and year with dots and no zero padding:
                            // day 5 and month 3 give "5.3." followed by the year.
                            string date = answer.Battles[i].Date.dayOfMonth + "." + answer.Battles[i].Date.monthValue + "." +
                                          answer.Battles[i].Date.year;
                            scheduleRow.GetComponent<TourneyScheduleList>()
                                .SetSchedule(battle.EnemyFirstMember.ToString(), battle.EnemySecondMember.ToString(),
                                    date);
                            // SquadSelect must run before the value is set. It rebuilds the
                            // options as "1" up to the army count, so the server's Army then
                            // selects option Army, whose caption is Army + 1.
                            scheduleRow.GetComponent<TourneyScheduleList>().SquadSelect();
                            scheduleRow.GetComponent<TourneyScheduleList>()
                                .SquadSelecterSetValue(answer.Battles[i].Army);
                            // The row keeps its battle's round, so its own SendArmy can tell the
                            // server which round the army is for.
                            scheduleRow.GetComponent<TourneyScheduleList>().getGroupID(answer.Battles[i].Round);
                        }

                        if (!myOnly)
                        {
                            GameObject scheduleRow = Instantiate(TourneySchedulePrefab);
                            scheduleRow.transform.SetParent(GridParent, false);
                            scheduleRow.name = "TourneySheduleMatch" + i;
                            var battle = answer.Battles[i];
                            string date = answer.Battles[i].Date.dayOfMonth + "." + answer.Battles[i].Date.monthValue + "." +
                                          answer.Battles[i].Date.year;
                            scheduleRow.GetComponent<TourneyScheduleList>()
                                .SetSchedule(battle.EnemyFirstMember.ToString(), battle.EnemySecondMember.ToString(),
                                    date);
                            // Full-view rows hide the squad dropdown, so armies can only be picked
                            // in the own view.
                            scheduleRow.GetComponent<TourneyScheduleList>().HideDropdown();
                        }
                    }
                }
                
               
            }));
    }
}
