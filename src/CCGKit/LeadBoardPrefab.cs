/*
 * Fills one leaderboard row from a LeadBordMember. It sets the place number, the avatar sprite and
 * material looked up by graphic part name, the nickname, and the score. The score is shown on the
 * indicator bar through a RuntimeResource built from the member's score resource. SetSelected
 * switches the highlight image on or off.
 */
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit
{
    public class LeadBoardPrefab : MonoBehaviour
    {
        public TextMeshProUGUI Place;
        public RoundIconUI Icon;
        public TextMeshProUGUI NickName;
        public IndicatingBar indicator;
        public Image Shine;


        public void PopulateWithInfo(LeadBordMember member)
        {
            Place.text = member.Position.ToString();
            var graphics = GameController.Instance.graphics.GetCardIcon(member.MemberAvatar.graphicPartName);
            // When no graphics are found for the avatar, the icon keeps whatever sprite and
            // material it already had.
            if (graphics != null)
            {
                Icon.icon.sprite = graphics.Item1;
                Icon.icon.material = graphics.Item2;
            }

            NickName.text = member.MemberName;
            indicator.PopulateWithCustomResourceInfo(new RuntimeResource(member.ScoreResource));
        }
        public void SetSelected(bool enabled) {
            Shine.enabled = enabled;
        }
    }
}
