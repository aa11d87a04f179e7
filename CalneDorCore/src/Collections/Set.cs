using System.Collections;
using System.Collections.Generic;

namespace CalneDor.Core.Collections
{
    /// <summary>A set of distinct items.</summary>
    public class Set<T> : HashSet<T>
    {
        public Set()
        {
        }

        public Set(IEnumerable<T> items)
            : base(items)
        {
        }
    }

    /// <summary>A set that cannot be changed after it is made.</summary>
    public sealed class ReadOnlySet<T> : IReadOnlyCollection<T>
    {
        private readonly HashSet<T> items;

        public ReadOnlySet(IEnumerable<T> items)
        {
            Checks.CheckNotNull(items);
            this.items = new HashSet<T>(items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
