/*
 * Holds an integer value and a duration; a duration of zero, which is the default, marks the
 * modifier as permanent.
 */
using UnityEngine;

namespace CCGKit
{
	public class Modifier
	{
        private const int PERMANENT = 0;
		public int value;
        public int duration;

		public Modifier(int value, int duration = 0)
		{
			this.value = value;
			this.duration = duration;
		}
        /// <summary>
        /// Chek modifire if permanent
        /// </summary>
        public bool IsPermanent()
        {
            return duration == PERMANENT;
        }
	}
}
