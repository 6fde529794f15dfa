using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit.Priririo_Main.Scripts.GUI
{
    /// <summary>
    /// One achievement row: name, description, progress, rewards and the buttons that the list
    /// shows or hides. Get it can be pressed once the progress reaches the goal.
    /// </summary>
    public class AchievementUI : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI ProgressText;
        public Transform RewardsContent;
        public GameObject RewardPrefab;
        public Button SeeAllButton;
        public Button GetItButton;
        public TextMeshProUGUI CollectedText;

        public void PopulateWithInfo(RuntimeAchievement achievement)
        {
            Icon.sprite = Resources.Load<Sprite>(GameController.Instance.graphics.achievmentsGraphicCollection + achievement.GraphicPartName);
            Name.text = achievement.Name;
            Description.text = achievement.Description;
            ProgressText.text = achievement.Progress + " / " + achievement.Needed;

            foreach (ResourceStringData reward in achievement.Rewards)
            {
                Instantiate(RewardPrefab, RewardsContent, false).GetComponent<RewardIconUI>().PopulateWithInfo(new RuntimeResource(reward));
            }

            GetItButton.interactable = achievement.Progress >= achievement.Needed;
            // The list shows the collected mark itself for collected achievements.
            CollectedText.gameObject.SetActive(false);
        }
    }
}
