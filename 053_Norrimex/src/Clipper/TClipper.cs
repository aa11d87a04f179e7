using System.Collections.Generic;
using Clipper2Lib;

namespace Clipper
{
	/// <summary>
	/// Clipper of TDoublePoint polygons: the polygons are added as subject or clip and Execute
	/// returns the rings of the chosen boolean operation (the work is done by the Clipper2 package).
	/// </summary>
	public class TClipper
	{
		private readonly PathsD m_cSubjects = new PathsD();
		private readonly PathsD m_cClips = new PathsD();

		public void AddPolygon(List<TDoublePoint> cPolygon, TPolyType eType)
		{
			PathD cPath = new PathD(cPolygon.Count);
			foreach (TDoublePoint p in cPolygon)
				cPath.Add(new PointD(p.X, p.Y));
			if (eType == TPolyType.ptSubject)
				m_cSubjects.Add(cPath);
			else
				m_cClips.Add(cPath);
		}

		public bool Execute(TClipType eClipType, List<List<TDoublePoint>> cSolution, TPolyFillType eSubjFillType, TPolyFillType eClipFillType)
		{
			ClipperD cClipper = new ClipperD(6);
			cClipper.AddSubject(m_cSubjects);
			cClipper.AddClip(m_cClips);
			ClipType eType = eClipType == TClipType.ctIntersection ? ClipType.Intersection
				: eClipType == TClipType.ctUnion ? ClipType.Union
				: eClipType == TClipType.ctDifference ? ClipType.Difference : ClipType.Xor;
			// Clipper2 takes one fill rule for both sets: the subject's.
			FillRule eFill = eSubjFillType == TPolyFillType.pftEvenOdd ? FillRule.EvenOdd : FillRule.NonZero;
			PathsD cResult = new PathsD();
			if (!cClipper.Execute(eType, eFill, cResult))
				return false;
			cSolution.Clear();
			foreach (PathD cPath in cResult)
			{
				List<TDoublePoint> cRing = new List<TDoublePoint>(cPath.Count);
				foreach (PointD p in cPath)
					cRing.Add(new TDoublePoint(p.x, p.y));
				cSolution.Add(cRing);
			}
			return true;
		}
	}
}
