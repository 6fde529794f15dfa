/*
 * Fetches the player's tourney standing once on Start and keeps it in public fields for the other
 * tourney screens. Awake stores the component in a static slot that Instance returns. Start sends
 * a request through IOManager as a coroutine. Its callback copies the division, group, rounds and
 * army list into the fields, then sets up the Tourney component on the same object. Until that
 * response arrives, the fields keep their defaults: zeros and a null army array.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Text = TMPro.TextMeshProUGUI;
using CCGKit;

public class TourneyManager : MonoBehaviour
{
    public class TourneyManagerRequest : SimpleData
    {
        public TourneyManagerRequest()
        { }
    }
    public class TourneyManagerResponse : BaseResponseOld
    {
        public int LastDivision { get; set; }
        public int LastGroup { get; set; }
        public int LastRound { get; set; }
        public int MyDivision { get; set; }
        public int MyGroup { get; set; }
        public int Round { get; set; }
        public int[] MyArmies { get; set; }
    }
    private static TourneyManager instance;
    public int LastDivision;
    public int LastGroup;
    public int LastRound;
    public int MyDivision;
    public int MyGroup;
    public int Round;
    public int[] MyArmies;

    /// <summary>
    /// Unity runs Awake before any Start at scene load, so other tourney screens can read Instance
    /// in their own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    public static TourneyManager Instance
    {
        get { return instance; }
    }
    void Start()
    {
        GetStatic();
        Debug.Log("hi2");
    }
    public void GetStatic()
    {
        var request = new TourneyManagerRequest();
        StartCoroutine(IOManager.Instance.SendRequest<TourneyManagerResponse>("ShowInfoTourney.do", request, (answer) =>
        {

            this.LastDivision = answer.LastDivision;
            this.LastRound = answer.LastRound;
            this.LastGroup = answer.LastGroup;
            this.MyDivision = answer.MyDivision;
            this.MyGroup = answer.MyGroup;
            this.Round = answer.Round;
            this.MyArmies = answer.MyArmies;

            var tourney = this.GetComponent<Tourney>();

            tourney.RequestedDivision = MyDivision.ToString();
            tourney.RequestedGroup = MyGroup.ToString();
            tourney.Division.captionText.text = MyDivision.ToString();
            tourney.Group.captionText.text = MyGroup.ToString();
            tourney.GetTourneyStanding();
            tourney.DropdownFulfill();
        }));
    }
}
