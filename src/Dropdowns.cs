/*
 * Rebuilds the division and group dropdowns from the tourney's last division and group, based on
 * the division number shown in the caption.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dropdowns : MonoBehaviour {

	public void DropdownFulfill (Dropdown Division, Dropdown Group)
 	{
 		int previousValue = System.Convert.ToInt32(Division.captionText.text);

		Division.options.Clear();
		Group.options.Clear();

 		for (int i = 1; i <= TourneyManager.Instance.LastDivision; i++)
		{
		Division.options.Add (new Dropdown.OptionData() {text = i.ToString()});
		}

		if (previousValue == TourneyManager.Instance.LastDivision)
		 {
			for (int i = 1; i <= TourneyManager.Instance.LastGroup; i++)
			{
			Group.options.Add (new Dropdown.OptionData() {text = i.ToString()});
			}

		 }
		 else
		 if (previousValue < TourneyManager.Instance.LastDivision)
		 {
			// Earlier divisions get 2^(division-1) groups, so division 3 lists groups 1 to 4; a
			// caption above LastDivision leaves the group list empty.
			for (int i = 1; i <= System.Math.Pow(2,previousValue-1); i++)
			{
			Group.options.Add (new Dropdown.OptionData() {text = i.ToString()});
			}
		 }
	}
}
