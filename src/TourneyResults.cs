/*
 * Shows finished tourney matches for a division and group, one prefab row per match under
 * GridParent. Start seeds the requested division, group and round from TourneyManager.Instance,
 * then loads and fills the dropdowns. Every load clears the grid and calls the bool overload,
 * which posts a request through IOManager and builds rows in the callback. The parameterless path
 * shows CurrentRound with paging and dropdowns visible, while GetMyLeagueResult shows only the
 * player's matches with both hidden.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Text = TMPro.TextMeshProUGUI;
using CCGKit;

public class TourneyResults : MonoBehaviour
{
    public class TourneyResultRequest : SimpleData
    {
        public string Division { get; set; }
        public string Group { get; set; }
        public bool OnlyMy { get; set; }
        public bool OnlyDone { get; set; }
    }
    public class TourneyResultResponse : BaseResponseOld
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
            public string State { get; set; }
        }
        public List<Battle> Battles { get; set; }
    }
    public GameObject TourneyResultPrefab;
    public Transform GridParent;

    public Transform ResultField;

    public Text CurrentRoundText;
    /// <summary>
    /// Paging raises this only while it is below TourneyManager's Round, and lowers it only while
    /// it is not 1.
    /// </summary>
    int CurrentRound;
    public GameObject Pages;

    public Toggle ShowMineCheckBox;
    public Toggle ShowResultsCheckBox;

    public Dropdown Division;
    public Dropdown Group;
    string RequestedDivision;
    string RequestedGroup;
    public GameObject Dropdowns;

    string result1;
    string result2;

    public GameObject ErrorPrefab;

    void Start()
    {
        RequestedDivision = TourneyManager.Instance.MyDivision.ToString();
        RequestedGroup = TourneyManager.Instance.MyGroup.ToString();
        // Starting at the manager's Round means the first load shows the latest round the manager
        // reports.
        CurrentRound = TourneyManager.Instance.Round;
        Division.captionText.text = TourneyManager.Instance.MyDivision.ToString();
        Group.captionText.text = TourneyManager.Instance.MyGroup.ToString();
        GetLeagueResult();
        DropdownFulfill();
    }

    public void DropdownFulfill()
    {
        ResultField.GetComponent<Dropdowns>().DropdownFulfill(Division, Group);
    }

    public void PlusLeague()
    {
        // Moves forward only while below the manager's Round; for example, with Round 3 and
        // CurrentRound 2 it shows round 3 and reloads.
        if (CurrentRound < TourneyManager.Instance.Round)
        {
            CurrentRound++;
            // Unity defers Destroy to the end of the frame, so removing children while iterating
            // GridParent does not skip any.
            foreach (Transform child in GridParent)
            {
                GameObject.Destroy(child.gameObject);
            }
            GetLeagueResult();
            return;
        }
        else if (CurrentRound < TourneyManager.Instance.LastRound)
        {
            // Reached when a next round exists but is not yet played: with Round 3 and LastRound
            // 7, pressing at round 3 opens a popup naming round 4. At LastRound nothing happens.
            var error = Instantiate(ErrorPrefab);
            error.transform.SetParent(ResultField, false);
            error.transform.parent = transform;
            error.transform.position = Vector3.zero;

            error.GetComponent<PopupOneButton>().Message.text = "\n\n" + (CurrentRound + 1) + " Тур еще не сыгран";
            error.GetComponent<PopupOneButton>().buttonText.text = "OK";
        }
    }

    public void MinusLeague()
    {
        // At round 1 the value stays and nothing reloads; any other value steps back one round and
        // reloads.
        if (CurrentRound == 1)
        {
            CurrentRound = 1;
        }
        else
        {
            CurrentRound--;
            foreach (Transform child in GridParent)
            {
                GameObject.Destroy(child.gameObject);
            }
            GetLeagueResult();
        }
    }

    /// <summary>
    /// Loads with whatever division and group text the dropdown captions currently show.
    /// </summary>
    public void Dropdown()
    {
        RequestedDivision = Division.captionText.text;
        RequestedGroup = Group.captionText.text;
        GetLeagueResult();
    }

    public void ShowMineCheckbox()
    {
        if (ShowMineCheckBox.isOn)
        {
            GetMyLeagueResult();
        }
        else
        {
            GetLeagueResult();
        }
    }

    /// <summary>
    /// Resets division and group to the player's own and hides paging and dropdowns, since the own
    /// view does not filter by CurrentRound.
    /// </summary>
    public void GetMyLeagueResult()
    {
        RequestedDivision = TourneyManager.Instance.MyDivision.ToString();
        RequestedGroup = TourneyManager.Instance.MyGroup.ToString();
        foreach (Transform child in GridParent) GameObject.Destroy(child.gameObject);
        Pages.SetActive(false);
        Dropdowns.SetActive(false);
        GetLeagueResult(true);
    }

    public void GetLeagueResult()
    {
        foreach (Transform child in GridParent) GameObject.Destroy(child.gameObject);
        Pages.SetActive(true);
        Dropdowns.SetActive(true);
        GetLeagueResult(false);
    }

    /// <summary>
    /// Only sets the label fields, and only for WIN_FIRST; no row is built or changed here.
    /// </summary>
    public void ShowResults(string State)
    {
        if (State == "WIN_FIRST")
        {
            result1 = "Победа";
            result2 = "Поражение";
        }
    }

    public void ShowResultCheckBox()
    {
        // Finds every object tagged MatchResult and sets its text alpha from the toggle, so the
        // setting also reaches rows built earlier.
        var results = GameObject.FindGameObjectsWithTag("MatchResult");
        if (ShowResultsCheckBox.isOn)
        {
            foreach (var match in results)
            {
                match.GetComponent<TextMeshProUGUI>().alpha = 255;
            }
        }
        else
        {
            foreach (var match in results)
            {
                match.GetComponent<TextMeshProUGUI>().alpha = 0;
            }
        }
    }

    public void GetLeagueResult(bool myOnly)
    {
        var request = new TourneyResultRequest();
        request.Division = RequestedDivision;
        request.Group = RequestedGroup;
        // OnlyDone is fixed to true on this screen, whereas the schedule screen sends its own
        // flag.
        request.OnlyDone = true;
        request.OnlyMy = myOnly;
        StartCoroutine(IOManager.Instance.SendRequest<TourneyResultResponse>("ShowScheduleTourney.do", request,
            (TourneyResultResponse answer) =>
            {
                Debug.Log(answer);
                // Captions are reset to the values this request was sent with, so they match the
                // rows being built.
                Division.captionText.text = request.Division;
                Group.captionText.text = request.Group;
                if (!myOnly)
                {
                    // The page label reads current over last, so round 3 of 7 gives "3/7"; the own
                    // view leaves it untouched.
                    CurrentRoundText.text = CurrentRound.ToString() + "/" + TourneyManager.Instance.LastRound;
                }

                for (int i = 0; i < answer.Battles.Count; i++)
                {
                    // The full view keeps only battles of CurrentRound. The own view shows every
                    // battle.
                    if (!myOnly && answer.Battles[i].Round != CurrentRound)
                    {
                        continue;
                    }
                    GameObject resultRow = Instantiate(TourneyResultPrefab);
                    resultRow.transform.SetParent(GridParent, false);
                    var battle = answer.Battles[i];

                    // WIN_FIRST colours the first result green and the second red, and WIN_SECOND
                    // swaps both labels and colours. Any other state leaves the labels as they
                    // were before this battle and sets no colour.
                    if (answer.Battles[i].State == "WIN_FIRST")
                    {
                        result1 = "Победа";
                        result2 = "Поражение";
                        resultRow.GetComponent<TourneyResultManager>().SetColor(Color.green, Color.red);
                    }
                    else if (answer.Battles[i].State == "WIN_SECOND")
                    {
                        result1 = "Поражение";
                        result2 = "Победа";
                        resultRow.GetComponent<TourneyResultManager>().SetColor(Color.red, Color.green);
                    }
                    resultRow.GetComponent<TourneyResultManager>()
                        .SetResults(battle.EnemyFirstMember.ToString(), battle.EnemySecondMember.ToString(), result1, result2);
                    // Runs once per row, so each new row's texts follow the results toggle.
                    ShowResultCheckBox();
                }
               
            }));
    }
}
