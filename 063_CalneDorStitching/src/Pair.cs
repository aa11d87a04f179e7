/*
 * Holds an immutable link between two distinct, non-negative indices plus a direction, and
 * converts it to a key-value pair or to and from an XML element with three attributes. Equality
 * and hashing cover all three values, so pairs can be compared or used as keys. ToXml and FromXml
 * share the same attribute names, so an element written by one is read back by the other.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
    public sealed class Pair : IEquatable<Pair>
    {
        public const string XmlName = "Pair";
        private const string XmlPairDirection = "pairDirection";
        private const string XmlIndexSource = "indexSource";
        private const string XmlIndexTarget = "indexTarget";

        private readonly PairDirection _direction;
        private readonly int _indexSource;
        private readonly int _indexTarget;

        public PairDirection Direction
        {
            get { return _direction; }
        }

        public int IndexSource
        {
            get { return _indexSource; }
        }

        public int IndexTarget
        {
            get { return _indexTarget; }
        }

        public Pair(int indexSource, int indexTarget,
            PairDirection direction = PairDirection.Unknown)
        {
            Checks.CheckTrue(indexSource >= 0);
            Checks.CheckTrue(indexTarget >= 0);
            // A pair may not link an index to itself, so (3, 3) is refused while (3, 4) passes.
            Checks.CheckNotEqual(indexSource, indexTarget);

            _direction = direction;
            _indexSource = indexSource;
            _indexTarget = indexTarget;
        }

        /// <summary>
        /// The direction is dropped here; only source and target carry over.
        /// </summary>
        public KeyValuePair<int, int> ToNodePair()
        {
            return new KeyValuePair<int, int>(IndexSource, IndexTarget);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Pair);
        }

        public override int GetHashCode()
        {
            // XOR ignores order, so (1, 2) and (2, 1) with the same direction share a hash yet are
            // not equal, since Equals compares source and target by position.
            return Direction.GetHashCode()
                ^ IndexSource.GetHashCode()
                ^ IndexTarget.GetHashCode();
        }

        public bool Equals(Pair other)
        {
            if (other != null
                && Direction == other.Direction
                && IndexSource == other.IndexSource
                && IndexTarget == other.IndexTarget)
            {
                return true;
            }

            return false;
        }

        public static Pair FromXml(XElement element)
        {
            Checks.CheckNotNull(element);

            int indexSource = element.Attribute(XmlIndexSource).Value.ToInt32();
            int indexTarget = element.Attribute(XmlIndexTarget).Value.ToInt32();
            var direction = element.Attribute(XmlPairDirection).Value.ToEnum<PairDirection>();

            // Parsed values go through the constructor, so XML input meets the same checks as
            // direct construction.
            return new Pair(indexSource, indexTarget, direction);
        }

        public XElement ToXml()
        {
            return new XElement(XmlName,
                new XAttribute(XmlIndexSource, IndexSource.ToXmlString()),
                new XAttribute(XmlIndexTarget, IndexTarget.ToXmlString()),
                new XAttribute(XmlPairDirection, Direction.ToString())
                );
        }
    }
}
