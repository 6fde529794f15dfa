/*
 * Holds an activity's type, blocked flag, and unlock level and text.
 */
using UnityEngine;

namespace CCGKit
{
    public class Activity
    {
        public ActivityType type;
        public bool blocked;
        public string unlockDescription;
        public int levelForUnlock;
    }
}
