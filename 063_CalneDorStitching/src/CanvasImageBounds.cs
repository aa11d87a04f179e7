/*
 * Holds the integer bounds of images placed on a mosaic canvas, together with a non-negative index
 * and a reprojection, and finds which image's bounds contain a given point. The constructor
 * validates its arguments and wraps the bounds list read-only. FromXml and ToXml use one layout:
 * an index attribute, one ImageBounds child per bounds in list order, and a nested reprojection
 * element.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using CalneDor.Core;
using CalneDor.Base;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Represents set of the mosaic image bounds.
	/// </summary>
	public sealed class CanvasImageBounds
	{
		/// <summary>
		/// GetImageBoundsIndex returns this when no bounds contain the point; -1 cannot be a valid
		/// list position.
		/// </summary>
		public const int IndexUndefined = -1;

		public const string XmlName = "CanvasImageBounds";

		private const string indexXmlAttributeName = "index";

		private const string imageBoundsNodeName = "ImageBounds";

		private readonly ReadOnlyCollection<IntegerBounds> imageBounds;

		private readonly int index;

		private readonly Reprojection reprojection;

		#region Public instance properties

		public IList<IntegerBounds> ImageBounds
		{
			get
			{
				return imageBounds;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
		}

		public Reprojection Reprojection
		{
			get
			{
				return reprojection;
			}
		}
		#endregion

		#region Constructors and destructor

		public CanvasImageBounds(int index, IList<IntegerBounds> imageBounds, Reprojection reprojection)
		{
			Checks.CheckTrue(index >= 0);
			Checks.CheckCollection(imageBounds);
			Checks.CheckTrue(imageBounds.All(a => a.IsNonNegative));
			Checks.CheckNotNull(reprojection);

			this.index = index;
			// ReadOnlyCollection wraps the caller's list without copying it, so later changes to
			// that list show through ImageBounds.
			this.imageBounds = new ReadOnlyCollection<IntegerBounds>(imageBounds);
			this.reprojection = reprojection;
		}
		#endregion

		#region Other methods

		/// <summary>
		/// Normalizes the homogeneous point and converts it to floating point, then scans the
		/// bounds in list order; with overlapping bounds the lowest position wins.
		/// </summary>
		public int GetImageBoundsIndex(Point point)
		{
			var aPoint = point.NormalizeHomogeneous().ToFloatingPoint(false);

			for (var aImageIndex = 0; aImageIndex < imageBounds.Count; aImageIndex++)
			{
				var aImageBounds = imageBounds[aImageIndex];

				if (aImageBounds.Contains(aPoint))
				{
					return aImageIndex;
				}
			}

			return IndexUndefined;
		}
		#endregion

		#region XML serialization

		public static CanvasImageBounds FromXml(XElement element)
		{
			Checks.CheckNotNull(element);

			// A missing attribute makes Attribute return null, so reading Value throws.
			var aIndex = XmlConversions.ToInt32(element.Attribute(indexXmlAttributeName).Value);
			// Children are read in document order, so positions returned by GetImageBoundsIndex
			// are the same after a round trip through ToXml.
			var aImageBounds = element.Elements(imageBoundsNodeName).Select(a => IntegerBounds.FromXmlString(a.Value)).ToArray();
			var aReprojection = Reprojection.FromXml(element.Element(CalneDor.Stitching.Reprojection.XmlName));

			return new CanvasImageBounds(aIndex, aImageBounds, aReprojection);
		}

		public XElement ToXml()
		{
			var result = new XElement(XmlName);

			result.Add(new XAttribute(indexXmlAttributeName, XmlConversions.ToXmlString(Index)));
			result.Add(ImageBounds.Select(a => new XElement(imageBoundsNodeName, a.ToXmlString())));
			result.Add(Reprojection.ToXml());

			return result;
		}
		#endregion
	}
}
