using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{
    /// <summary>
    /// Runs coroutines side by side in named groups, so a caller can wait until a whole group is
    /// done.
    /// </summary>
    public static class CoroutineExtension
    {
        // Number of coroutines still running in each group.
        private static Dictionary<string, int> runningInGroup = new Dictionary<string, int>();

        /// <summary>
        /// Starts the coroutine on owner and counts it in the group until it ends.
        /// </summary>
        public static void ParallelCoroutinesGroup(this IEnumerator coroutine, MonoBehaviour owner, string group)
        {
            if (!runningInGroup.ContainsKey(group))
            {
                runningInGroup.Add(group, 0);
            }

            runningInGroup[group]++;
            owner.StartCoroutine(RunInGroup(coroutine, group));
        }

        /// <summary>
        /// True while any coroutine of the group is running.
        /// </summary>
        public static bool GroupProcessing(string group)
        {
            return runningInGroup.ContainsKey(group) && runningInGroup[group] > 0;
        }

        private static IEnumerator RunInGroup(IEnumerator coroutine, string group)
        {
            yield return coroutine;
            runningInGroup[group]--;
        }
    }
}
