using System.Collections.Generic;

namespace Framework.Utils
{
    /// <summary>
    /// Gives each integer of [0, length) once, in random order; when all are used it starts a new
    /// random order. Unless repeats across orders are allowed, a new order never starts with the value
    /// just given.
    /// </summary>
    public class UniqueRandomSequence
    {
        private int length;
        private bool allowRepeatAcrossRefills;
        private List<int> remaining = new List<int>();
        private int last = -1;

        public UniqueRandomSequence(int length) : this(length, true) { }

        public UniqueRandomSequence(int length, bool allowRepeatAcrossRefills)
        {
            this.length = length;
            this.allowRepeatAcrossRefills = allowRepeatAcrossRefills;
        }

        public int NextValue
        {
            get
            {
                if (remaining.Count == 0)
                    for (int i = 0; i < length; i++)
                        remaining.Add(i);
                int index = UnityEngine.Random.Range(0, remaining.Count);
                if (!allowRepeatAcrossRefills && remaining.Count == length && length > 1 && remaining[index] == last)
                    index = (index + 1) % remaining.Count;
                last = remaining[index];
                remaining.RemoveAt(index);
                return last;
            }
        }
    }
}
