using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;

namespace CalneDor.Stitching
{
	/// <summary>
	/// An edge of the mosaic graph: two overlapping pictures, the feature correspondences found
	/// between them, and the transform (with the lens model it was estimated with) that maps the
	/// source picture onto the target picture.
	/// </summary>
	public sealed class MosaicGraphEdge
	{
		public const string XmlName = "Edge";

		const string SourceAttribute = "source";
		const string TargetAttribute = "target";
		const string CorrespondencesElement = "Correspondences";

		public MosaicGraphEdge(int indexNodeSource, int indexNodeTarget, List<Correspondence> correspondences, Transform transform, LensModel lensModel)
		{
			Checks.CheckNotNull(correspondences);
			Checks.CheckNotNull(transform);
			Checks.CheckNotNull(lensModel);

			IndexNodeSource = indexNodeSource;
			IndexNodeTarget = indexNodeTarget;
			Correspondences = correspondences;
			Transform = transform;
			LensModel = lensModel;
		}

		public int IndexNodeSource { get; private set; }

		public int IndexNodeTarget { get; private set; }

		public List<Correspondence> Correspondences { get; private set; }

		public Transform Transform { get; private set; }

		public LensModel LensModel { get; private set; }

		public static MosaicGraphEdge FromXml(XElement element)
		{
			Checks.CheckNotNull(element);
			return new MosaicGraphEdge(
				XmlConversions.ToInt32(element.Attribute(SourceAttribute).Value),
				XmlConversions.ToInt32(element.Attribute(TargetAttribute).Value),
				element.Element(CorrespondencesElement).Elements(Correspondence.XmlName).Select(Correspondence.FromXml).ToList(),
				Transform.FromXml(element.Element(Transform.XmlName)),
				LensModel.FromXml(element.Element(LensModel.XmlName)));
		}

		public XElement ToXml()
		{
			return new XElement(XmlName,
				new XAttribute(SourceAttribute, XmlConversions.ToXmlString(IndexNodeSource)),
				new XAttribute(TargetAttribute, XmlConversions.ToXmlString(IndexNodeTarget)),
				new XElement(CorrespondencesElement, Correspondences.Select(c => c.ToXml())),
				Transform.ToXml(),
				LensModel.ToXml());
		}
	}

	/// <summary>
	/// An undirected pair of graph nodes weighted by the number of correspondences of the edge
	/// between them (the spanning tree prefers the heaviest pairs).
	/// </summary>
	public sealed class NodePairCost
	{
		public NodePairCost(MosaicGraphEdge edge)
			: this(edge.IndexNodeSource, edge.IndexNodeTarget, edge.Correspondences.Count)
		{
		}

		public NodePairCost(int index1, int index2, int weight)
		{
			Index1 = index1;
			Index2 = index2;
			Weight = weight;
		}

		public int Index1 { get; private set; }

		public int Index2 { get; private set; }

		public int Weight { get; private set; }
	}

	/// <summary>
	/// The terminal a graph-cut label is tied to: the source (the canvas side) or the sink (the
	/// image side).
	/// </summary>
	public enum HardConstraint : byte
	{
		None = 0,
		Source = 1,
		Sink = 2
	}
}
