using CalneDor.Base;
using CalneDor.Base.Math.Geometry;

/// <summary>
/// Holds an arc together with the points sampled along it.
/// </summary>
struct ArcPointSet
{
	/// <summary>
	/// Gets the arc.
	/// </summary>
	public Arc Arc { get { return _arc; } }

	/// <summary>
	/// Gets the points of the arc.
	/// </summary>
	public IntegerPoint[] Points { get { return _points; } }

	/// <summary>
	/// The points array is stored as given, not copied, so later changes to it show through Points.
	/// </summary>
	public ArcPointSet(Arc arc, IntegerPoint[] points)
	{
		_arc = arc;
		_points = points;
	}

	readonly Arc _arc;
	readonly IntegerPoint[] _points;
}
