using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalneDor.Core.Collections
{
    /// <summary>
    /// Values ordered by ascending priority: the head has the lowest priority, the tail the
    /// highest. With a capacity the queue keeps only the <c>capacity</c> lowest priorities (the
    /// best k): enqueuing into a full queue drops the tail, or the new value if it would be the
    /// tail. Values of equal priority keep their order of arrival. Enumerating the queue gives the
    /// values from head to tail.
    /// </summary>
    public sealed class PriorityQueue<TPriority, TValue> : IEnumerable<TValue>
    {
        private readonly SortedList<Key, TValue> items = new SortedList<Key, TValue>();
        private readonly IComparer<TPriority> comparer = Comparer<TPriority>.Default;
        private readonly int capacity;
        private long sequence;

        /// <summary>An unbounded queue.</summary>
        public PriorityQueue()
            : this(int.MaxValue)
        {
        }

        /// <summary>A queue that keeps at most <paramref name="capacity"/> values.</summary>
        public PriorityQueue(int capacity)
        {
            Checks.CheckTrue(capacity >= 0);
            this.capacity = capacity;
        }

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>The lowest priority.</summary>
        public TPriority HeadPriority
        {
            get
            {
                Checks.CheckTrue(items.Count > 0);
                return items.Keys[0].Priority;
            }
        }

        /// <summary>The highest priority.</summary>
        public TPriority TailPriority
        {
            get
            {
                Checks.CheckTrue(items.Count > 0);
                return items.Keys[items.Count - 1].Priority;
            }
        }

        public void Enqueue(TPriority priority, TValue value)
        {
            if (capacity == 0) return;
            if (items.Count == capacity)
            {
                if (comparer.Compare(priority, TailPriority) >= 0) return;
                items.RemoveAt(items.Count - 1);
            }

            items.Add(new Key(priority, sequence++, comparer), value);
        }

        /// <summary>Removes and returns the value of the lowest priority.</summary>
        public TValue Dequeue()
        {
            Checks.CheckTrue(items.Count > 0);
            TValue value = items.Values[0];
            items.RemoveAt(0);
            return value;
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>The priorities and values from head to tail.</summary>
        public KeyValuePair<TPriority, TValue>[] ToArray()
        {
            return items.Select(_ => new KeyValuePair<TPriority, TValue>(_.Key.Priority, _.Value)).ToArray();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private struct Key : IComparable<Key>
        {
            public readonly TPriority Priority;
            private readonly long sequence;
            private readonly IComparer<TPriority> comparer;

            public Key(TPriority priority, long sequence, IComparer<TPriority> comparer)
            {
                Priority = priority;
                this.sequence = sequence;
                this.comparer = comparer;
            }

            public int CompareTo(Key other)
            {
                int result = comparer.Compare(Priority, other.Priority);
                return result != 0 ? result : sequence.CompareTo(other.sequence);
            }
        }
    }

    /// <summary>
    /// Values that order themselves, kept in ascending order; with a capacity only the
    /// <c>capacity</c> smallest are kept (see <see cref="PriorityQueue{TPriority,TValue}"/>).
    /// </summary>
    public sealed class PriorityQueue<T> : IEnumerable<T> where T : IComparable<T>
    {
        private readonly PriorityQueue<T, T> queue;

        public PriorityQueue(int capacity)
        {
            queue = new PriorityQueue<T, T>(capacity);
        }

        public int Count
        {
            get { return queue.Count; }
        }

        public void Enqueue(T value)
        {
            queue.Enqueue(value, value);
        }

        public T Dequeue()
        {
            return queue.Dequeue();
        }

        /// <summary>The values from the smallest to the largest.</summary>
        public T[] ToArray()
        {
            return queue.ToArray<T>();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return queue.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
