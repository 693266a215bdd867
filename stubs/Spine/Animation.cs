// Stand-in for Spine's Animation (a name and a duration, and the key search the timelines use)
// and Event (only named as the type of the fired-events list; nothing here fires events).
using System;

namespace Spine
{
    public class Event
    {
    }

    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }

        public Animation(string name, float duration)
        {
            if (name == null) throw new ArgumentNullException("name");
            Name = name;
            Duration = duration;
        }

        // values holds keys of `step` floats each, the first being the key's time, in ascending time.
        // Returns the index (into values) of the first key whose time is greater than target,
        // or values.Length when there is none.
        public static int binarySearch(float[] values, float target, int step)
        {
            int low = 0, high = values.Length / step;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (values[mid * step] > target) high = mid;
                else low = mid + 1;
            }
            return low * step;
        }
    }
}
