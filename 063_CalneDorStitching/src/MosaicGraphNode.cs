using System;
using System.Xml.Linq;
using CalneDor.Base;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;

namespace CalneDor.Stitching
{
	/// <summary>
	/// A node of the mosaic graph: one source picture, by its index in the picture provider and
	/// its original size.
	/// </summary>
	public sealed class MosaicGraphNode
	{
		public const string XmlName = "MosaicGraphNode";

		const string IndexAttribute = "index";
		const string SizeAttribute = "size";

		public MosaicGraphNode(int index, IntegerSize pictureSize)
		{
			Index = index;
			PictureSize = pictureSize;
		}

		public int Index { get; private set; }

		public IntegerSize PictureSize { get; private set; }

		public int PictureWidth
		{
			get { return PictureSize.Width; }
		}

		public int PictureHeight
		{
			get { return PictureSize.Height; }
		}

		public static MosaicGraphNode FromXml(XElement element)
		{
			Checks.CheckNotNull(element);
			return new MosaicGraphNode(
				XmlConversions.ToInt32(element.Attribute(IndexAttribute).Value),
				IntegerSize.FromXmlString(element.Attribute(SizeAttribute).Value));
		}

		public XElement ToXml()
		{
			return new XElement(XmlName,
				new XAttribute(IndexAttribute, XmlConversions.ToXmlString(Index)),
				new XAttribute(SizeAttribute, PictureSize.ToXmlString()));
		}

		public override string ToString()
		{
			return string.Format("#{0} ({1}x{2})", Index, PictureWidth, PictureHeight);
		}
	}
}
