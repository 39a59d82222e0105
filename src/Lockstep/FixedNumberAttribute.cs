/*
 * Unity property attribute carrying fixed-number settings: a timescaled flag and an optional
 * Min–Max range.
 */
using UnityEngine;

namespace Lockstep
{
    public class FixedNumberAttribute : PropertyAttribute
    {
        public bool Timescaled;
        public bool Ranged;
        public long Min;
        public long Max;

        /// <summary>
        /// Without arguments, Timescaled and Ranged are false and the bounds are 0 and 65536.
        /// </summary>
        public FixedNumberAttribute(
            bool timescaled = false,
            bool ranged = false, long min = 0, long max = 65536L) {
            Timescaled = timescaled;
            Ranged = ranged;
            Max = max;
            Min = min;
        }
    }
}
