/*
 * Bundles a camera matrix, floating canvas bounds and, per non-negative integer key, an array of
 * floating image bounds, checking all of them when constructed.
 */
using System.Linq;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using CalneDor.Base;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	public sealed class CanvasMeasurement
	{
		private readonly CameraMatrix cameraMatrix;

		private readonly FloatingBounds canvasBounds;

		private readonly Dictionary<int, FloatingBounds[]> imageBounds;

		#region Public instance properties

		public CameraMatrix CameraMatrix
		{
			get
			{
				return cameraMatrix;
			}
		}

		public FloatingBounds CanvasBounds
		{
			get
			{
				return canvasBounds;
			}
		}

		public IDictionary<int, FloatingBounds[]> ImageBounds
		{
			get
			{
				return imageBounds;
			}
		}
		#endregion
		#region Constructor and destructor

		public CanvasMeasurement(CameraMatrix cameraMatrix, FloatingBounds canvasBounds, IDictionary<int, FloatingBounds[]> imageBounds)
		{
			Checks.CheckTrue(cameraMatrix.IsValid);
			Checks.CheckTrue(canvasBounds.Size.IsNonNegative);
			Checks.CheckCollection(imageBounds);
			// Every key must be non-negative, and every bounds in every array must have a
			// non-negative size.
			Checks.CheckTrue(imageBounds.All(a => (a.Key >= 0) && a.Value.All(b => b.Size.IsNonNegative)));

			this.cameraMatrix = cameraMatrix;
			this.canvasBounds = canvasBounds;
			// Copies the dictionary, so keys added to or removed from the caller's dictionary
			// later do not affect it; the arrays themselves are shared.
			this.imageBounds = new Dictionary<int, FloatingBounds[]>(imageBounds);
		}
		#endregion
	}
}
