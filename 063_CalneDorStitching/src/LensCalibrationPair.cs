using CalneDor.Core;

namespace CalneDor.Stitching
{
	/// <summary>
	/// LensCalibrationPair
	/// </summary>
	public sealed class LensCalibrationPair
	{
		/// <summary>
		/// Gets the index of the Arc this pair belongs to
		/// </summary>
		public int IndexArc { get { return _indexArc; } }

		/// <summary>
		/// Gets the point
		/// </summary>
		public Point Point { get { return _point; } }

		public LensCalibrationPair(int indexArc, Point point)
		{
			// Arc indices group pairs into lines, so a negative index is refused here rather than
			// producing a stray group later.
			Checks.CheckTrue(indexArc >= 0);
			// A zero point is refused, so every stored point has at least one nonzero coordinate.
			Checks.CheckFalse(point.IsZero);

			_indexArc = indexArc;
			_point = point;
		}

		readonly int _indexArc;
		readonly Point _point;
	}
}
