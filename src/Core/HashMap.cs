using System.Collections.Generic;

namespace SelviVel.Core
{
    /// <summary>
    /// Set of unique items stored as dictionary keys; the int value is never read. Enumeration
    /// order is whatever the dictionary gives.
    /// </summary>
    public class HashMap<T> : System.Collections.Generic.IEnumerable<T>
    {
        Dictionary<T, int> itemCounts = new Dictionary<T, int>();

        /// <summary>
        /// Yields keys lazily, so changing the set while this is being enumerated throws on the
        /// next step.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> Items
        {
            get
            {
                foreach (var item in this.itemCounts.Keys)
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

        /// <summary>
        /// Adding an item already present is ignored, so duplicates never throw.
        /// </summary>
        public void Add(T t)
        {
            if (this.itemCounts.ContainsKey(t))
                return;

            this.itemCounts.Add(t, 0);
        }

        /// <summary>
        /// Keys are unique, so the loop body runs at most once.
        /// </summary>
        public void Remove(T t)
        {
            while (this.itemCounts.ContainsKey(t))
            {
                this.itemCounts.Remove(t);
            }
        }

        public bool Contains(T t)
        {
            return this.itemCounts.ContainsKey(t);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.itemCounts.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.itemCounts.Keys.GetEnumerator();
        }
    }
}
