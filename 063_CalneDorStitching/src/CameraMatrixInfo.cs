using System;
using System.Xml.Linq;
using CalneDor.Base;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;

namespace CalneDor.Stitching
{
	/// <summary>
	/// What is known of a camera matrix before the picture size and focal length are: the offset
	/// of the principal point from the picture centre, in pixels.
	/// </summary>
	public sealed class CameraMatrixInfo : ICloneable
	{
		public const string XmlName = "CameraMatrixInfo";

		const string PrincipalPointOffsetAttribute = "principalPointOffset";

		public CameraMatrixInfo(FloatingPoint principalPointOffset)
		{
			PrincipalPointOffset = principalPointOffset;
		}

		public FloatingPoint PrincipalPointOffset { get; set; }

		/// <summary>
		/// The camera matrix of a picture of the given size: the principal point is the picture
		/// centre plus the offset, the scale 1.
		/// </summary>
		public CameraMatrix CreateCameraMatrix(IntegerSize imageSize, FocalLength focalLength)
		{
			var center = new FloatingPoint(imageSize.Width / 2.0, imageSize.Height / 2.0);
			return new CameraMatrix(focalLength, center.Add(PrincipalPointOffset), 1);
		}

		public object Clone()
		{
			return new CameraMatrixInfo(PrincipalPointOffset);
		}

		public static CameraMatrixInfo FromXml(XElement element)
		{
			Checks.CheckNotNull(element);
			return new CameraMatrixInfo(FloatingPoint.FromXmlString(element.Attribute(PrincipalPointOffsetAttribute).Value));
		}

		public XElement ToXml()
		{
			return new XElement(XmlName, new XAttribute(PrincipalPointOffsetAttribute, PrincipalPointOffset.ToXmlString()));
		}
	}
}
