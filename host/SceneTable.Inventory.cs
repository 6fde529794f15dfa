// The start's scene table: the level-up popup's stat counters, as the editor sets them.
using UnityEngine;

namespace Host
{
    public static partial class SceneTable
    {
        /// <summary>
        /// PopupWithSkills: the Endurance and Fatigue counters show the stats' maxima on copies that
        /// cannot go below their start, and their + and - buttons move points to and from the
        /// UpgradePoints counter, which counts the points held.
        /// </summary>
        static partial void Inventory()
        {
            SceneSpec skills = Prefab("_Popups/PopupWithSkills");
            skills.Root = typeof(PopupWithSkills);
            skills.Setup = root =>
            {
                var popup = root.GetComponent<PopupWithSkills>();
                foreach (StatCounterWithDelegate stat in new[] { popup.Endurance, popup.Fatigue })
                {
                    stat.ShowValueFrom = StatCounterWithDelegate.StatProps.maxValue;
                    stat.CreateVirtual = stat.LockOnMinValue = stat.PlusMinusButtons = true;
                    stat.ConnectedStats = new[] { popup.UpgradePoints };
                }
                popup.UpgradePoints.ShowValueFrom = popup.UpgradePoints.ChangingValue = StatCounterWithDelegate.StatProps.baseValue;
                popup.UpgradePoints.CreateVirtual = true;
            };
        }
    }
}
