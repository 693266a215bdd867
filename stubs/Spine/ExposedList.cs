// Stand-in for Spine's ExposedList<T>: a growable list whose backing array (Items) is public,
// holding Count entries. Only what src/ and the other Spine stand-ins use.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items;
        public int Count;

        public ExposedList() : this(4)
        {
        }

        public ExposedList(int capacity)
        {
            Items = new T[Math.Max(capacity, 1)];
        }

        public void Add(T item)
        {
            if (Count == Items.Length)
                Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }

        // The first of the Count entries that matches, or default(T) when none does.
        public T Find(Predicate<T> match)
        {
            for (int i = 0; i < Count; i++)
                if (match(Items[i])) return Items[i];
            return default(T);
        }
    }
}
