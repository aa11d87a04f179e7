/*
 * Wraps a preview size as a double that is checked against the bounds 0 and 1.0. It offers
 * explicit conversions to and from double and equality based on that number.
 */
using System;

namespace CalneDor.Base.Imaging.Commands
{
	public struct PreviewSize : IEquatable<PreviewSize>
	{
		private const double MinimumPreviewSize = 0d;

		/// <summary>
		/// Zero is the minimum, so both Empty and default(PreviewSize) report IsEmpty as true; a
		/// default struct never runs the constructor's check.
		/// </summary>
		public static readonly PreviewSize Empty = new PreviewSize(MinimumPreviewSize);

		private double _size;

		public double Size
		{
			get { return _size; }
			set {
				// Runs the same check as the constructor, so later assignments stay within the
				// constructor's bounds.
				Core.Checks.CheckDouble(value, MinimumPreviewSize, 1.0, false);
				_size = value;
			}
		}

		public bool IsEmpty
		{
			get { return _size == MinimumPreviewSize; }
		}

		public PreviewSize(double size)
		{
			Core.Checks.CheckDouble(size, MinimumPreviewSize, 1.0, false);
			_size = size;
		}

		public static explicit operator PreviewSize(double size)
		{
			return new PreviewSize(size);
		}

		public static explicit operator double(PreviewSize previewSize)
		{
			return previewSize.Size;
		}

		public static bool operator ==(PreviewSize previewSizeA, PreviewSize previewSizeB)
		{
			return (previewSizeA.Size == previewSizeB.Size);
		}

		public static bool operator !=(PreviewSize previewSizeA, PreviewSize previewSizeB)
		{
			return !(previewSizeA.Size == previewSizeB.Size);
		}

		public bool Equals(PreviewSize previewSize)
		{
			return (this == previewSize);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (!(obj is PreviewSize))
				return false;

			return Equals((PreviewSize) obj);
		}

		public override int GetHashCode()
		{
			// Hashes the same double that == compares, so equal sizes give equal hashes.
			return Size.GetHashCode();
		}
	}
}
