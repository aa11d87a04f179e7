using System;
using Checks = CalneDor.Core.Checks;
using System.Linq;
using System.Xml.Linq;
using Cudafy;
using Cudafy.Host;
using MathNet.Numerics.LinearAlgebra;
using CalneDor.Base;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Represents a correspondence between 2 <see cref="Feature">features</see>.
	/// </summary>
	/// <remarks>Instances of this type are immutable.</remarks>
	/// <seealso cref="XmlName">XML serialization</seealso>
	public sealed class Correspondence : IEquatable<Correspondence>
	{
		/// <summary>
		/// <see cref="System.IEquatable{T}"/> implementation.
		/// </summary>
		Boolean IEquatable<Correspondence>.Equals(Correspondence other)
		{
			// Equality depends only on the two feature indexes and is order-sensitive, so (1, 2)
			// and (2, 1) are different correspondences.
			return !Object.ReferenceEquals(other, null) &&
				indexFeatureSource == other.indexFeatureSource &&
				indexFeatureTarget == other.indexFeatureTarget;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Correspondence"/> class with the two feature indexes.
		/// </summary>
		public Correspondence(Int32 indexFeatureSource, Int32 indexFeatureTarget)
		{
			// Feature indexes must be non-negative; FromXml goes through this same check.
			Checks.CheckTrue(indexFeatureSource >= 0);
			Checks.CheckTrue(indexFeatureTarget >= 0);

			this.indexFeatureSource = indexFeatureSource;
			this.indexFeatureTarget = indexFeatureTarget;
		}

		// Equality
		/// <summary>
		/// <see cref="Object.Equals(Object)"/> implementation.
		/// </summary>
		public override Boolean Equals(Object obj)
		{
			// A null argument or an argument of another type is simply not equal.
			if (!(obj is Correspondence))
			{
				return false;
			}
			return ((IEquatable<Correspondence>)this).Equals((Correspondence)obj);
		}

		/// <summary>
		/// Tests if two correspondences are equal.
		/// </summary>
		public static Boolean operator==(Correspondence correspondenceA, Correspondence correspondenceB)
		{
			// A null operand on either side gives a plain result: two nulls are equal.
			return Object.Equals(correspondenceA, correspondenceB);
		}

		/// <summary>
		/// Tests if two correspondences are not equal.
		/// </summary>
		public static Boolean operator!=(Correspondence correspondenceA, Correspondence correspondenceB)
		{
			return !Object.Equals(correspondenceA, correspondenceB);
		}

		// Hash code
		/// <summary>
		/// <see cref="Object.GetHashCode"/> implementation.
		/// </summary>
		public override Int32 GetHashCode()
		{
			var hashCodeSource = indexFeatureSource;

			// XOR makes (a, b) and (b, a) hash alike, and (a, a) always hashes to 0. That is
			// allowed, because equal objects still get equal hashes.
			return hashCodeSource.GetHashCode() ^ indexFeatureTarget.GetHashCode();
		}

		// XML:
		/// <summary>
		/// Creates an instance of the <see cref="Correspondence"/> class from an XML <see cref="XElement"/> element.
		/// </summary>
		/// <seealso cref="XmlName">XML serialization</seealso>
		/// <seealso cref="ToXml"/>
		public static Correspondence FromXml(XElement element)
		{
			Checks.CheckNotNull(element);

			var indexFeatureSource = XmlConversions.ToInt32(element.Attribute(IndexFeatureSourceAttributeName).Value);
			var indexFeatureTarget = XmlConversions.ToInt32(element.Attribute(IndexFeatureTargetAttributeName).Value);

			return new Correspondence(indexFeatureSource, indexFeatureTarget);
		}

		/// <summary>
		/// Creates an XML <see cref="XElement"/> element from this instance of the <see cref="Correspondence"/> class.
		/// </summary>
		/// <seealso cref="XmlName">XML serialization</seealso>
		/// <seealso cref="FromXml"/>
		public XElement ToXml()
		{
			return new XElement(XmlName,
				new XAttribute(IndexFeatureSourceAttributeName, XmlConversions.ToXmlString(indexFeatureSource)),
				new XAttribute(IndexFeatureTargetAttributeName, XmlConversions.ToXmlString(indexFeatureTarget)));
		}

		/// <summary>
		/// Gets the XML element name.
		/// </summary>
		/// <seealso cref="ToXml">XML serialization</seealso>
		/// <seealso cref="FromXml"/>
		public const String XmlName = "Correspondence";
		private const String IndexFeatureSourceAttributeName = "indexFeatureSource";
		private const String IndexFeatureTargetAttributeName = "indexFeatureTarget";

		/// <summary>
		/// Gets the first feature index.
		/// </summary>
		public Int32 IndexFeatureSource
		{
			get { return indexFeatureSource; }
		}

		/// <summary>
		/// Gets the second feature index.
		/// </summary>
		public Int32 IndexFeatureTarget
		{
			get { return indexFeatureTarget; }
		}

		private readonly Int32 indexFeatureSource;
		private readonly Int32 indexFeatureTarget;
	}
}
