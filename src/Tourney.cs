/*
 * Popup listing tourney standings for a chosen division and group. Dropdown clears the grid, reads
 * both dropdown captions and calls GetTourneyStanding. GetTourneyStanding parses those captions as
 * integers, sends the request and builds one row per returned member, with a win or loss icon for
 * each series entry. OnEnable only briefly shows a loading popup on the scene.
 */
using System.Collections.Generic;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tourney : Popup
{
    /// <summary>
    /// Request body: SimpleData plus the numeric division and group.
    /// </summary>
    public class TourneyInfoDataRequest : SimpleData
    {
        public int Division { get; set; }
        public int Group { get; set; }
    }

    public class TourneyInfoDataResponse : BaseResponseOld
    {
        public class Member
        {
            public string Name { get; set; }
            public int Wins { get; set; }
            public int Defeats { get; set; }
            public int Position;
            public int[] Series { get; set; }
        }
        public List<Member> Members { get; set; }
    }
    public GameObject TourneyPlayerPrefab;
    public Transform GridParent;
    public GameObject winIcon;
    public GameObject loseIcon;
    public Dropdown Division;
    public Dropdown Group;
    public string RequestedDivision = null;
    public string RequestedGroup = null;
    public GameObject Dropdown228;

    #region Main function
    public BaseScene Scene;
    

    private void OnEnable()
    {
        Debug.Log("hi");

        // If no scene is assigned, the first BaseScene found is used.
        if (Scene == null)
            Scene = FindObjectOfType<BaseScene>();
        Scene.OpenPopup<PopupLoading>("PopupLoading", popup =>
        {
            popup.text.text = "Preparing maps of journeys...";
            // The popup is closed inside its own setup callback, so it closes as soon as it opens.
            popup.Close();
        }, true);
    }
    #endregion 

    #region Unsorted useless ggg
    public void Dropdown()
    {
        foreach (Transform child in GridParent)
        {
            Destroy(child.gameObject);
        }   
        // The captions are read as the current selections; GetTourneyStanding needs them to be
        // integer text.
        RequestedDivision = Division.captionText.text;
        RequestedGroup = Group.captionText.text;
        GetTourneyStanding();
    }

    public void DropdownFulfill()
    {
        Dropdown228.GetComponent<Dropdowns>().DropdownFulfill(Division, Group);
    }

    public void GetTourneyStanding()
    {
        TourneyInfoDataRequest request = new TourneyInfoDataRequest();
        Debug.Log("AZAZA" + RequestedDivision);
        Debug.Log("AZAZB" + RequestedGroup);
        // int.Parse throws on text that is not a number and on null, so the request is sent only
        // after both captions parse.
        request.Division = int.Parse(RequestedDivision);
        request.Group = int.Parse(RequestedGroup);
        StartCoroutine(IOManager.Instance.SendRequest<TourneyInfoDataResponse>("ShowMembersTourney.do", request, answer =>
        {
            Debug.Log(request);
            Debug.Log(answer);
            for (int i = 0; i < answer.Members.Count; i++)
            {
                var playerRow = Instantiate(TourneyPlayerPrefab);
                string seriesPath = $"Grid/TourneyPlayer{i}/PlayerSerie";

                playerRow.transform.SetParent(GridParent, false);
                playerRow.name = $"TourneyPlayer{i}";
                var member = answer.Members[i];

                // Position follows the response order, so the first member is ranked 1. Score is
                // games played: 5 wins and 3 defeats give 8.
                int Position = i + 1;
                int Score = answer.Members[i].Wins + answer.Members[i].Defeats;
                playerRow.GetComponent<TourneyPlayersList>().SetPlayer(Position.ToString(), Score.ToString(), member.Name, member.Wins.ToString(), member.Defeats.ToString());
                for (int k = 0; k < member.Series.Length; k++)
                {
                    // A series value of 1 adds a win icon, 0 adds a loss icon, and any other value
                    // adds nothing.
                    if (member.Series[k] == 1)
                    {
                        // The parent is found by path. This relies on the row having been named
                        // TourneyPlayer{i} above and sitting under an object named Grid.
                        Instantiate(winIcon, transform).transform.parent = GameObject.Find(seriesPath).transform;
                    }
                    else if (member.Series[k] == 0)
                    {
                        Instantiate(loseIcon, transform).transform.parent = GameObject.Find(seriesPath).transform;
                    }
                }
            }



        }));
    }
    #endregion
}
