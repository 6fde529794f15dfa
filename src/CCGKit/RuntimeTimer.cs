using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CCGKit
{
    /// <summary>
    /// A countdown registered with GameController, ticked by DoTick.
    /// </summary>
    public class RuntimeTimer
    {
        public Action<long, long> onValueChanged;
        private long _time = 0;
        public string ID;

        public long TimeRemain
        {
            get
            {
                return _time;
            }
            set
            {
                long oldTime = _time;
                // Values below zero clamp to 0, so the timer stops at zero.
                _time = value > 0 ? value : 0;
                if (onValueChanged != null && oldTime != _time)
                {
                    // Listeners get the stored (clamped) time.
                    onValueChanged.Invoke(oldTime, _time);
                }
            }
        }

        public void DoTick()
        {
            TimeRemain = _time - 1;
        }

        public RuntimeTimer(long time, string id)
        {
            ID = id;
            TimeRemain = time;
            // A later timer with a given ID takes the place of the one registered before it. The
            // list is locked, as the finalizer reads it from its own thread.
            lock (GameController.Instance.InGameTimers)
            {
                GameController.Instance.InGameTimers.RemoveAll(x => x.ID == this.ID);
                GameController.Instance.InGameTimers.Add(this);
            }
        }

        ~RuntimeTimer()
        {
            lock (GameController.Instance.InGameTimers)
            {
                if (GameController.Instance.InGameTimers.Contains(this))
                {
                    GameController.Instance.InGameTimers.Remove(this);
                }
            }
        }
    }
}
