using System;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Stitching;

/// <summary>
/// Members the stitching code calls on the CalneDor.Base geometry types, written over their
/// own members.
/// </summary>
internal static class BaseTypeExtensions
{
	extension(IntegerBounds bounds)
	{
		/// <summary>Whether both the width and the height are above zero.</summary>
		public bool IsPositive => bounds.Width > 0 && bounds.Height > 0;

		/// <summary>The same size placed with its left-top corner at (x, y).</summary>
		public IntegerBounds Position(int x, int y) => new IntegerBounds(x, y, x + bounds.Width, y + bounds.Height);

		/// <summary>Left, top, right and bottom, the layout the GPU kernels read.</summary>
		public int[] ToArray() => new[] { bounds.Left, bounds.Top, bounds.Right, bounds.Bottom };

		/// <summary>The smallest bounds holding these bounds and the pixel (x, y).</summary>
		public IntegerBounds UnionWith(int x, int y) => bounds.Union(new IntegerBounds(x, y, x + 1, y + 1));

		public IntegerBounds UnionWith(IntegerBounds other) => bounds.Union(other);

		/// <summary>Whether the point lies inside the bounds (left and top inclusive).</summary>
		public bool Contains(double x, double y) => x >= bounds.Left && x < bounds.Right && y >= bounds.Top && y < bounds.Bottom;

		public bool Contains(FloatingPoint point) => point.X >= bounds.Left && point.X < bounds.Right && point.Y >= bounds.Top && point.Y < bounds.Bottom;
	}

	extension(FloatingSize size)
	{
		public bool IsPositive => size.Width > 0 && size.Height > 0;

		public bool IsNonNegative => size.Width >= 0 && size.Height >= 0;
	}

	extension(IntegerInterval interval)
	{
		/// <summary>The number of values in the interval.</summary>
		public int Range => interval.Count;
	}

	/// <summary>Replaces every element by its image under <paramref name="map"/> (e.g. a colour matrix's Multiply).</summary>
	public static void ForEach<T>(this T[] array, Func<T, T> map)
	{
		for (int i = 0; i < array.Length; i++)
			array[i] = map(array[i]);
	}

	/// <summary>string.Format called on the format string.</summary>
	public static string Format(this string format, params object[] args) => string.Format(format, args);

	/// <summary>The product rule, as <see cref="MathUtils.ProductD"/>, called on the first value.</summary>
	public static double ProductD(this double a, double b, double da, double db) => MathUtils.ProductD(a, b, da, db);

	/// <summary>The quotient rule, as <see cref="MathUtils.QuotientD"/>, called on the numerator.</summary>
	public static double QuotientD(this double a, double b, double da, double db) => MathUtils.QuotientD(a, b, da, db);
}
