/*
 * Holds a hit-test kind together with a non-negative index, and two values are equal when both
 * fields match; Empty, built from None and 0, stands for no hit.
 */
using System;
using CalneDor.Core;

namespace CalneDor.Controls.Wpf.Tools
{
    public struct VisualToolHitTest : IEquatable<VisualToolHitTest>
    {
        public static readonly VisualToolHitTest Empty = new VisualToolHitTest(VisualToolHitTestType.None, 0);

        private readonly VisualToolHitTestType _type;
        private readonly int _index;

        public VisualToolHitTestType Type { get { return _type; } }
        public int Index { get { return _index; } }
        /// <summary>
        /// Both fields are compared, so (None, 3) does not count as empty.
        /// </summary>
        public bool IsEmpty { get { return Equals(Empty); } }

        public VisualToolHitTest(VisualToolHitTestType type, int index)
        {
            // The index must be zero or more.
            Checks.CheckTrue(index >= 0);
            _type = type;
            _index = index;
        }

        public override bool Equals(object obj)
        {
            // Null or any other type returns false before the unboxing cast.
            if (!(obj is VisualToolHitTest))
                return false;
            return Equals((VisualToolHitTest) obj);
        }

        public override int GetHashCode()
        {
            return _type.GetHashCode() ^ _index.GetHashCode();
        }

        public static bool operator ==(VisualToolHitTest visualToolHitTestA, VisualToolHitTest visualToolHitTestB)
        {
            // The static object.Equals boxes both operands and reaches the override above, which
            // ends in the typed field comparison.
            return Equals(visualToolHitTestA, visualToolHitTestB);
        }

        public static bool operator !=(VisualToolHitTest visualToolHitTestA, VisualToolHitTest visualToolHitTestB)
        {
            return !Equals(visualToolHitTestA, visualToolHitTestB);
        }

        public bool Equals(VisualToolHitTest other)
        {
            return _type == other._type && _index == other._index;
        }
    }
}
