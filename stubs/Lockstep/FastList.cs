// Replacement for the Lockstep framework's FastList: a growable array, called members only.
using System;

namespace FastCollections
{
    public class FastList<T>
    {
        public T[] innerArray = new T[8];
        public int Count;

        public T this[int index]
        {
            get { return innerArray[index]; }
            set { innerArray[index] = value; }
        }

        public void Add(T item)
        {
            EnsureCapacity(Count + 1);
            innerArray[Count++] = item;
        }

        public void AddRange(T[] items)
        {
            EnsureCapacity(Count + items.Length);
            Array.Copy(items, 0, innerArray, Count, items.Length);
            Count += items.Length;
        }

        /// <summary>
        /// Forgets the items without clearing the array.
        /// </summary>
        public void FastClear()
        {
            Count = 0;
        }

        public T[] ToArray()
        {
            T[] ret = new T[Count];
            Array.Copy(innerArray, ret, Count);
            return ret;
        }

        void EnsureCapacity(int min)
        {
            if (innerArray.Length < min)
                Array.Resize(ref innerArray, Math.Max(min, innerArray.Length * 2));
        }
    }
}
