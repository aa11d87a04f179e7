/*
 * Holds a timed sequence of poses as parallel lists and interpolates a pose at any time within the
 * track. Add and TransformBy both keep each rotation in the same sign hemisphere as the one before
 * it, so PoseAt's slerp takes the short arc. PoseAt's binary search assumes the times were added
 * in non-decreasing order, and Add does not check this.
 */
namespace Analist.SlamImport;

/// <summary>SLAM track result: timestamped device poses.</summary>
public sealed class Trajectory
{
	/// <summary>
	/// The three lists share indices, so one index gives one sample.
	/// </summary>
	private readonly List<double> _t = new(); // seconds (monotone non-decreasing)
	private readonly List<(double W, double X, double Y, double Z)> _q = new(); // rotation quaternion (w,x,y,z)
	private readonly List<Vec3> _p = new();

	public int Count => _t.Count;
	public double StartTime => _t.Count > 0 ? _t[0] : double.NaN;
	public double EndTime => _t.Count > 0 ? _t[^1] : double.NaN;

	public void Add(double timeSec, Pose pose)
	{
		var q = pose.ToQuaternion();
		// q and -q are the same rotation. Flipping the new one keeps its dot product with the
		// previous one non-negative.
		if (_q.Count > 0 )
		{ var p = _q[^1]; if (p.W * q.W + p.X * q.X + p.Y * q.Y + p.Z * q.Z < 0) q = (-q.W, -q.X, -q.Y, -q.Z); } // sign continuity
		_t.Add(timeSec); _q.Add(q); _p.Add(pose.Translation);
	}

	/// <summary>Applies the rigid correction rc to every pose (rc * pose).</summary>
	public void TransformBy( Pose rc )
	{
		for (var i = 0; i < _t.Count; i++)
		{
			var q = _q[i]; var p = _p[i];
			var moved = rc * Pose.FromQuaternion(q.W, q.X, q.Y, q.Z, p.X, p.Y, p.Z);
			var nq = moved.ToQuaternion();
			// Continuity is checked against the already-moved neighbour.
			if (i > 0 ) { var pq = _q[i - 1]; if (pq.W * nq.W + pq.X * nq.X + pq.Y * nq.Y + pq.Z * nq.Z < 0) nq = (-nq.W, -nq.X, -nq.Y, -nq.Z); }
			_q[i] = nq; _p[i] = moved.Translation;
		}
	}

	/// <summary>Device pose at a time (clamped to the track): slerp between neighbouring samples.</summary>
	public Pose PoseAt(double t)
	{
		if (_t.Count == 0) return Pose.Identity;
		t = Math.Clamp(t, _t[0], _t[^1]);
		var i = _t.BinarySearch(t);
		// This gives i in 1..Count-1 as the upper neighbour. Example: with times [0,1,2] and t =
		// 1.5, i = 2 and f = 0.5.
		if (i < 0 ) i = ~i;
		if (i == 0 ) i = 1;
		if (i >= _t.Count ) i = _t.Count - 1;
		if (_t.Count == 1) return Pose.FromQuaternion(_q[0].W, _q[0].X, _q[0].Y, _q[0].Z, _p[0].X, _p[0].Y, _p[0].Z);
		var f = (t - _t[i - 1]) / Math.Max(1e-12, _t[i] - _t[i - 1]);
		var a = _q[i - 1]; var b = _q[i];
		var dot = Math.Clamp(a.W * b.W + a.X * b.X + a.Y * b.Y + a.Z * b.Z, -1, 1);
		double wa, wb;
		// For nearly equal rotations sin(th) nears zero, so plain linear weights are used instead.
		if (dot > 0.9995) { wa = 1 - f; wb = f; }
		else { var th = Math.Acos(dot); var s = Math.Sin(th); wa = Math.Sin((1 - f) * th) / s; wb = Math.Sin(f * th) / s; }
		var p = _p[i - 1] * (1 - f) + _p[i] * f;
		return Pose.FromQuaternion(wa * a.W + wb * b.W, wa * a.X + wb * b.X, wa * a.Y + wb * b.Y, wa * a.Z + wb * b.Z, p.X, p.Y, p.Z);
	}
}
