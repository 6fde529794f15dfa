/*
 * Shows one dialogue line: a speaker avatar loaded from the speakers sprite collection, the
 * speaker name, the message text and an optional row of reward icons, with a single button that
 * closes the popup. The popup fades itself in whenever it is enabled. Two overloads fill it: one
 * from a plain Message, and one from a DialogMessage whose name and text are chosen by the
 * player's localisation setting.
 */
using CCGKit;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupDialog : Popup
{
    public Image Avatar;
    public TextMeshProUGUI AvaName;
    public TextMeshProUGUI Message;

    public GameObject RewardPrefab;
    public GameObject RewardZone;
    public Transform RewardContent;

    public Transform ButtonsPanel;
    public Button SinglButton;

    private void OnEnable()
    {
        // The fade runs only when a CanvasGroup sits on the same object. Alpha is forced to 0
        // first, so DOFade always animates from transparent to opaque over half a second.
        CanvasGroup group = this.GetComponent<CanvasGroup>();
        if(group == null)
            return;
        group.alpha = 0;
        group.DOFade(1 , 0.5f);
    }
    
    public void PopulateWithInfo(Message messege)
    {
        Sprite img = Resources.Load<Sprite>(GameController.Instance.graphics.speakersCollection+messege.Image);
        // "noimage" is the marker for speakers with no avatar; any other speaker's loaded sprite
        // is shown as the avatar.
        Avatar.sprite = img;
        Avatar.gameObject.SetActive(messege.Image != "noimage");
        AvaName.text = messege.Name;
        Message.text = messege.Text;
        // With no rewards the reward zone is hidden. Otherwise one icon per reward is created
        // under RewardContent in list order.
        if (messege.Reward.Count <= 0)
        {
            RewardZone.SetActive(false);
            
        }
        else
        {
            foreach(ResourceStringData rew in messege.Reward)
            {
                Instantiate(RewardPrefab, RewardContent, false).GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(rew));
            }
        }
        
        SinglButton.onClick.AddListener(Close);
    }
    
    public void PopulateWithInfo(DialogMessage messege)
    {
        string localisation = CCGKit.Player.Instance.config.Localisation;
        Sprite img = Resources.Load<Sprite>(GameController.Instance.graphics.speakersCollection+messege.Image);
        Avatar.sprite = img;
        Avatar.gameObject.SetActive(messege.Image != "noimage");
        // Name and Text are looked up by the localisation key from the player config. The avatar
        // handling matches the Message overload.
        AvaName.text = messege.Name[localisation];
        Message.text = messege.Text[localisation];
        // This overload also treats a null reward list as empty and hides the reward zone.
        if (messege.Rewards == null || messege.Rewards.Count <= 0)
        {
            RewardZone.SetActive(false);
            
        }
        else
        {
            foreach(ResourceData rew in messege.Rewards)
            {
                Instantiate(RewardPrefab, RewardContent, false).GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(rew));
            }
        }
        
        SinglButton.onClick.AddListener(Close);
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
