// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
// Shared list behaviour of the stand-in's collection classes (Point3dCollection, ObjectIdCollection, ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>List storage for the stand-in collections; not a type of the real API.</summary>
    public abstract class StandInCollection<T> : IList<T>, IList, IDisposable
    {
        protected readonly List<T> Items = new List<T>();

        protected StandInCollection() { }
        protected StandInCollection(IEnumerable<T> items) { if (items != null) Items.AddRange(items); }

        public virtual int Count => Items.Count;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public bool IsSynchronized => false;
        public object SyncRoot => Items;

        public virtual T this[int index] { get => Items[index]; set => Items[index] = value; }
        object IList.this[int index] { get => Items[index]; set => Items[index] = (T)value; }

        public virtual int Add(T item) { Items.Add(item); return Items.Count - 1; }
        void ICollection<T>.Add(T item) => Add(item);
        int IList.Add(object value) => Add((T)value);
        public void AddRange(IEnumerable<T> items) => Items.AddRange(items);
        public virtual void Clear() => Items.Clear();
        public bool Contains(T item) => Items.Contains(item);
        bool IList.Contains(object value) => value is T t && Items.Contains(t);
        public int IndexOf(T item) => Items.IndexOf(item);
        int IList.IndexOf(object value) => value is T t ? Items.IndexOf(t) : -1;
        public virtual void Insert(int index, T item) => Items.Insert(index, item);
        void IList.Insert(int index, object value) => Insert(index, (T)value);
        public virtual bool Remove(T item) => Items.Remove(item);
        void IList.Remove(object value) { if (value is T t) Remove(t); }
        public virtual void RemoveAt(int index) => Items.RemoveAt(index);
        public void CopyTo(T[] array, int index) => Items.CopyTo(array, index);
        void ICollection.CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);
        public T[] ToArray() => Items.ToArray();
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public virtual void Dispose() { }
    }
}
