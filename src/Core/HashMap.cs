/*
 * Keeps a set of distinct values by storing each one as a key of a Dictionary whose int values are
 * always zero and never read. Add skips values already present, AddRange sends each element
 * through Add, and Items and both enumerators yield the keys in the dictionary's own order.
 */
using System.Collections.Generic;

namespace SelviVel.Core
{
    public class HashMap<T> : System.Collections.Generic.IEnumerable<T>
    {
        /// <summary>
        /// Only the keys matter. A null key makes the Dictionary throw ArgumentNullException in
        /// Add, Remove and Contains.
        /// </summary>
        Dictionary<T, int> items = new Dictionary<T, int>();

        public System.Collections.Generic.IEnumerable<T> Items
        {
            get
            {
                foreach (var item in this.items.Keys)
                {
                    yield return item;
                }
            }
        }

        public void AddRange(System.Collections.Generic.IEnumerable<T> list)
        {
            foreach (var t in list)
            {
                this.Add(t);
            }
        }

        public void Add(T t)
        {
            if (this.items.ContainsKey(t))
                return;

            this.items.Add(t, 0);
        }

        public void Remove(T t)
        {
            // Dictionary keys are unique, so this loop removes the value at most once, and a value
            // that is absent is ignored.
            while (this.items.ContainsKey(t))
            {
                this.items.Remove(t);
            }
        }

        public bool Contains(T t)
        {
            return this.items.ContainsKey(t);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.items.Keys.GetEnumerator();
        }
    }
}
