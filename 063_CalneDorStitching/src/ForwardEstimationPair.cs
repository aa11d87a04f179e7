/*
 * Immutable pair of matched source and target points forming one observation for
 * ForwardEstimationModel; the constructor rejects either point when its IsZero check holds.
 */
using CalneDor.Core;

namespace CalneDor.Stitching
{
	public sealed class ForwardEstimationPair
	{
		private readonly Point pointSource;

		private readonly Point pointTarget;

		public Point PointSource
		{
			get
			{
				return this.pointSource;
			}
		}

		public Point PointTarget
		{
			get
			{
				return this.pointTarget;
			}
		}

		public ForwardEstimationPair(Point pSource, Point pTarget)
		{
			Checks.CheckFalse(pSource.IsZero);
			Checks.CheckFalse(pTarget.IsZero);
			this.pointSource = pSource;
			this.pointTarget = pTarget;
		}
	}
}
