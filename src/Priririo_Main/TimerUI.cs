using System;
using CCGKit;
using TMPro;
using UnityEngine;

namespace Priririo_Main
{
    /// <summary>
    /// Shows the time left on a RuntimeTimer and follows it as GameController ticks it down once a
    /// second.
    /// </summary>
    public class TimerUI : MonoBehaviour
    {
        public TextMeshProUGUI TextField;

        [HideInInspector]
        public RuntimeTimer Timer;

        private bool hideWhenOver;
        private Action<long, long> onTimeChangedDelegate;

        /// <summary>
        /// Follows the given timer instead of the one shown before. With hideWhenOver the timer is
        /// shown only while time is left, e.g. a bonus that is not running stays hidden until its
        /// timer is set again.
        /// </summary>
        public void PopulateWithInfo(RuntimeTimer timer, bool hideWhenOver)
        {
            if (Timer != null)
            {
                Timer.onValueChanged -= onTimeChangedDelegate;
            }
            Timer = timer;
            this.hideWhenOver = hideWhenOver;
            onTimeChangedDelegate = (oldValue, newValue) => ShowTime();
            Timer.onValueChanged += onTimeChangedDelegate;
            ShowTime();
        }

        /// <summary>
        /// Hours are floored from the total, as BackTimer shows them, so 26 hours show as 26h.
        /// </summary>
        void ShowTime()
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(Timer.TimeRemain);
            TextField.text = Math.Floor(timeSpan.TotalHours) + "h." + timeSpan.Minutes + "m." + timeSpan.Seconds + "s.";
            if (hideWhenOver)
            {
                gameObject.SetActive(Timer.TimeRemain > 0);
            }
        }

        private void OnDestroy()
        {
            // The timer outlives this view, so the view stops listening when it goes.
            if (Timer != null)
            {
                Timer.onValueChanged -= onTimeChangedDelegate;
            }
        }
    }
}
