/*
 * Holds one step of a path: the index it reaches and the index it came from. A starting node
 * stores the same index twice, which is what IsFirstNode tests. Its XML omits the previous-index
 * attribute, and FromXml picks the one-index constructor when that attribute is absent, so both
 * kinds of node round-trip.
 */
using System;
using System.Xml.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	public sealed class PathNode
	{
		public const string XmlName = "PathNode";
		private const string xmlnIndexPrevious = "indexPrevious";
		private const string xmlnIndexCurrent = "indexCurrent";


		private readonly int mIndexPrevious;


		private readonly int mIndexCurrent;


		public int IndexPrevious
		{
			get
			{
				return mIndexPrevious;
			}
		}

		public int IndexCurrent
		{
			get
			{
				return mIndexCurrent;
			}
		}

		public bool IsFirstNode
		{
			get
			{
				return mIndexPrevious == mIndexCurrent;
			}
		}


		public PathNode(int indexCurrent)
		{
			Checks.CheckTrue(indexCurrent >= 0);

			mIndexPrevious = indexCurrent;
			mIndexCurrent = indexCurrent;
		}

		public PathNode(int indexPrevious, int indexCurrent)
		{
			Checks.CheckTrue(indexPrevious >= 0);
			Checks.CheckTrue(indexCurrent >= 0);
			// Equal indices are rejected here, so a first node must be built with the one-index
			// constructor.
			Checks.CheckNotEqual(indexPrevious, indexCurrent);

			mIndexPrevious = indexPrevious;
			mIndexCurrent = indexCurrent;
		}


		#region XML conversion
		public static PathNode FromXml(XElement element)
		{
			Checks.CheckNotNull(element);

			var indexCurrentValue = XmlConversions.ToInt32(element.Attribute(xmlnIndexCurrent).Value);
			var indexCurrentAttr = element.Attribute(xmlnIndexPrevious);
			var indexPreviousValue = 0;
			var indexCurrentDefined = true;
			// The attribute read here is indexPrevious. For example, indexPrevious=2 and
			// indexCurrent=5 give a non-first node, while indexCurrent=5 alone gives a first node
			// holding 5 twice.
			if (indexCurrentAttr != null)
			{
				indexPreviousValue = XmlConversions.ToInt32(indexCurrentAttr.Value);
				indexCurrentDefined = false;
			}

			if (indexCurrentDefined)
				return new PathNode(indexCurrentValue);
			else
				return new PathNode(indexPreviousValue, indexCurrentValue);
		}

		public XElement ToXml()
		{
			var element = new XElement(XmlName);
			// Skipped for first nodes, which is how FromXml tells them apart.
			if (!IsFirstNode)
				element.Add(new XAttribute(xmlnIndexPrevious, XmlConversions.ToXmlString(IndexPrevious)));
			element.Add(new XAttribute(xmlnIndexCurrent, XmlConversions.ToXmlString(IndexCurrent)));
			return element;
		}
		#endregion
	}
}
