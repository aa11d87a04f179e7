using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Math.Solvers;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;
using CalneDor.Hdri;
using MathNet.Numerics;

namespace CalneDor.Hdri
{
	/// <summary><para>A data structure that holds the (static) settings for the <b>Fattal</b> tone mapping operator.</para></summary>
	public sealed class FattalToneMappingOperatorData : ToneMappingOperatorData
	{
		#region Default values

		/// <summary><para>The default value of the luminance compression factor.</para></summary>
		public const double DefaultAlpha = 0.1;

		/// <summary><para>The default value of the detail enhancement factor.</para></summary>
		public const double DefaultBeta = 0.8;

		/// <summary><para>The default value of the saturation factor.</para></summary>
		public const double DefaultSaturation = 0.4;

		#endregion

		#region Range boundaries

		/// <summary><para>The maximum value of the luminance compression factor.</para></summary>
		public const double MaximumAlpha = 0.9;

		/// <summary><para>The maximum value of the detail enhancement factor.</para></summary>
		public const double MaximumBeta = 0.9;

		/// <summary><para>The maximum value of the saturation factor.</para></summary>
		public const double MaximumSaturation = 0.6;

		/// <summary><para>The minimum value of the luminance compression factor.</para></summary>
		public const double MinimumAlpha = 0.1;

		/// <summary><para>The minimum value of the detail enhancement factor.</para></summary>
		public const double MinimumBeta = 0.6;

		/// <summary><para>The minimum value of the saturation factor.</para></summary>
		public const double MinimumSaturation = 0.2;

		#endregion

		#region Preset IDs

		/// <summary><para>The identifier of the <see cref="Alpha"/> property.</para></summary>
		private const string AlphaPresetId = "Alpha";

		/// <summary><para>The identifier of the <see cref="Beta"/> property.</para></summary>
		private const string BetaPresetId = "Beta";

		/// <summary><para>The identifier of the <see cref="Saturation"/> property.</para></summary>
		private const string SaturationPresetId = "Saturation";

		#endregion

		#region Fields

		/// <summary><para>The value of the <see cref="Alpha"/> property.</para></summary>
		private double alpha;

		/// <summary><para>The value of the <see cref="Beta"/> property.</para></summary>
		private double beta;

		/// <summary><para>The value of the <see cref="Saturation"/> property.</para></summary>
		private double saturation;

		#endregion

		#region ToneMappingOperatorData

		/// <summary>
		/// <para>Gets the <b>Fattal</b> tone mapping operator type.</para>
		/// </summary>
		public override ToneMappingOperatorType ToneMappingOperatorType
		{
			get
			{
				return ToneMappingOperatorType.Fattal;
			}
		}

		#endregion

		#region Properties

		/// <summary><para>Gets or sets the luminance compression factor.</para></summary>
		public double Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				// The check uses the closed range [MinimumAlpha, MaximumAlpha], which is [0.1,
				// 0.9]. Alpha scales the per-level gradient threshold, so a larger value raises
				// the threshold and fewer gradients are attenuated.
				Checks.CheckDouble(value, MinimumAlpha, MaximumAlpha, false);
				alpha = value;
			}
		}

		/// <summary><para>Gets or sets the detail enhancement factor.</para></summary>
		public double Beta
		{
			get
			{
				return beta;
			}
			set
			{
				// Beta is kept below 1, so the exponent Beta - 1 in the attenuation map is always
				// negative. Gradients above the threshold are therefore weakened and never
				// amplified beyond the clamp of 1.
				Checks.CheckDouble(value, MinimumBeta, MaximumBeta, false);
				beta = value;
			}
		}

		/// <summary><para>Gets or sets the saturation factor.</para></summary>
		public double Saturation
		{
			get
			{
				return saturation;
			}
			set
			{
				// Saturation is the exponent applied to each colour/luminance ratio in the final
				// colour restore. 0 would discard colour and 1 would keep the original ratios, and
				// the allowed range [0.2, 0.6] lies strictly between them.
				Checks.CheckDouble(value, MinimumSaturation, MaximumSaturation, false);
				saturation = value;
			}
		}

		#endregion

		#region Protected methods

		/// <summary><para>Gets the default values of the properties in the specified collection as <b>Preset</b> properties.</para></summary>
		/// <param name="properties">The collection of <b>Preset</b> properties to add the default values to.</param>
		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			// The base class adds PreGamma first, so the collection holds the shared settings
			// followed by the operator-specific ones.
			base.GetDefaultPresetProperties(ref properties);

			properties.Add(AlphaPresetId, DefaultAlpha.ToXmlString());
			properties.Add(BetaPresetId, DefaultBeta.ToXmlString());
			properties.Add(SaturationPresetId, DefaultSaturation.ToXmlString());
		}

		/// <summary><para>Gets the current values of the properties in the specified collection as <b>Preset</b> properties.</para></summary>
		/// <param name="properties">The collection of <b>Preset</b> properties to add the current property values to.</param>
		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			base.GetCurrentPresetProperties(ref properties);

			properties.Add(AlphaPresetId, Alpha.ToXmlString());
			properties.Add(BetaPresetId, Beta.ToXmlString());
			properties.Add(SaturationPresetId, Saturation.ToXmlString());
		}

		/// <summary><para>Sets the properties in the specified collection by the values of corresponding <b>Preset</b> properties.</para></summary>
		/// <param name="properties">The collection of <b>Preset</b> properties containing new property values.</param>
		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			base.SetPresetProperties(properties);

			// Values go through the property setters, so a preset holding an out-of-range value
			// meets the same range check as direct assignment.
			Alpha = properties.GetValue(AlphaPresetId).ToDouble();
			Beta = properties.GetValue(BetaPresetId).ToDouble();
			Saturation = properties.GetValue(SaturationPresetId).ToDouble();
		}

		#endregion
	}
}

/// <summary><para>Implements the <b>Fattal</b> tone mapping operator.</para></summary>
internal sealed class FattalToneMapper : ToneMappingOperator
{
	#region Constants

	/// <summary><para>The value that replaces a zero gradient threshold when the attenuation map is calculated.</para></summary>
	private const double DefaultDoublePrecisionEpsilon = 0.0001;
	/// <summary><para>The default value of the multigrid poisson solver's <b>iterationsCount</b> parameter.</para></summary>
	private const int DefaultIterationsCountParameter = 3;
	/// <summary><para>The size of the lowest level of the Gaussian pyramid.</para></summary>
	private const int MinimumLevelSize = 32;

	#endregion

	#region ToneMappingOperator

	/// <summary>
	/// <para>Gets the type of the object containing the settings for the tone mapping operator.</para>
	/// </summary>
	protected override Type OperatorDataType
	{
		get
		{
			return typeof(FattalToneMappingOperatorData);
		}
	}

	#endregion

	#region Protected methods

	/// <summary>
	/// <para>Applies the tone mapping operator to the specified picture.</para>
	/// </summary>
	/// <param name="data">The <see cref="ToneMappingOperatorData"/>-derived object containing the (static) settings for the tone mapping operator.</param>
	/// <param name="pictureInput">The input spatial picture.</param>
	/// <param name="pictureOutput">The output spatial picture.</param>
	protected override void Tonemap(ToneMappingOperatorData data, Picture pictureInput, ref SpatialPicture pictureOutput)
	{
		// Runs the whole pipeline. Each step runs only if the previous one succeeded, and an abort
		// or failure leaves pictureOutput as it was on entry. Intermediates are disposed as soon
		// as they are no longer needed to keep peak memory down.
		var d = (FattalToneMappingOperatorData)data;

		var pictureOriginal = (SpatialPicture)pictureInput;
		// Convert the picture to the luminance color space without the alpha channel data
		var pictureLuminance = ConvertAndRemoveAlpha(pictureOriginal);
		// pictureLog serves twice: first as the source whose gradients are attenuated, then as the
		// buffer that receives the solved and rescaled luminance.
		var pictureLog = CalculateLog(pictureLuminance);

		SpatialPicture[] pictureGaussianPyramid = null;
		SpatialPicture[] gradientPyramid = null;
		SpatialPicture pictureAttenuation = null;
		double[,] coefficientsMatrix = null;

		// Create a Gaussian pyramid from the picture
		if (CreateGaussianPyramid(pictureLog, out pictureGaussianPyramid))
		{
			// Create the gradient pyramid, and calculate the average gradient magnitude
			double[] averageGradient = null;
			if (CreateGradientPyramid(pictureGaussianPyramid, out gradientPyramid, out averageGradient))
			{
				// Dispose of the gaussian pyramid to free the memory used by it
				DisposePictures(pictureGaussianPyramid);

				// Calculate the attenuation map for the picture
				if (CalculateAttenuationMap(gradientPyramid, averageGradient, d.Alpha, d.Beta, out pictureAttenuation))
				{
					// Dispose of the gradient pyramid to free the memory used by it
					DisposePictures(gradientPyramid);

					// Calculate the coefficients matrix for the Poisson's equation
					int matrixSize;
					// The attenuation map is sized like pictureLog (level 0), so both can be read
					// with the same pixel coordinates.
					CalculateCoefficientsMatrix(pictureLog, pictureAttenuation, out coefficientsMatrix, out matrixSize);
					if (pictureAttenuation != null)
					{
						pictureAttenuation.Dispose();
						// The field is set to null so the cleanup at the end of the method does
						// not dispose the map a second time.
						pictureAttenuation = null;
					}

					// Solve the Poisson's equation
					if (SolveEquation(coefficientsMatrix, matrixSize, ref pictureLog))
					{
						// The reference is dropped so the large matrix can be collected before the
						// remaining passes run.
						coefficientsMatrix = null;

						// Scale the result linearly
						if (LinearlyScale(pictureLog))
						{
							// Compress the picture's dynamic range
							CompressDynamicRange(pictureOriginal, pictureLuminance, pictureLog, d.Saturation, ref pictureOutput);
						}
					}
				}
			}
		}

		// Dispose of the intermediate pictures
		if (pictureLog != null)
		{
			pictureLog.Dispose();
		}
		if (pictureLuminance != null)
		{
			pictureLuminance.Dispose();
		}

		// Release the memory used by the intermediate pictures
		DisposePictures(pictureGaussianPyramid);
		DisposePictures(gradientPyramid);
		if (pictureAttenuation != null)
		{
			pictureAttenuation.Dispose();
		}
	}

	#endregion

	#region Private static methods

	/// <summary>
	/// <para>Prepares the original picture for processing.</para>
	/// </summary>
	/// <param name="originalPicture">The original spatial picture.</param>
	/// <returns>
	/// <para>A copy of the original picture in the <see cref="ColorSpace.Gray"/> color space without the alpha channel data.</para>
	/// </returns>
	private static SpatialPicture ConvertAndRemoveAlpha(SpatialPicture originalPicture)
	{
		return originalPicture.ToColorSpace(ColorSpace.Gray, false, null);
	}

	/// <summary>
	/// <para>Calculates the logarithms of the luminance values for all pixels in the luminance picture.</para>
	/// </summary>
	/// <param name="originalPicture">The spatial picture containing the luminance values.</param>
	/// <returns>
	/// <para>A spatial picture in the <see cref="ColorSpace.Gray"/> color space with
	/// <see cref="BitDepth.Bpp32"/> bit depth per channel that contains the logarithm values calculated for each pixel of the
	/// original picture.</para>
	/// </returns>
	private static SpatialPicture CalculateLog(SpatialPicture originalPicture)
	{
		// Maps the luminance linearly onto [0, e - 1] and takes log(1 + v), so the result lies in
		// [0, 1]. For example, with min 0.2 and max 1.2, ratio ≈ 1.718, and a pixel of 0.7 becomes
		// log(1 + 0.859) ≈ 0.62.
		var log = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, originalPicture.Width, originalPicture.Height);

		// Because of these starting values, minimum is never above 1 and maximum is never below 0,
		// so the range always spans at least [min(data), 1] ∪ [0, max(data)].
		float maximum = 0f, minimum = 1f;
		var originalData = (float[,,])originalPicture.Data;
		var logData = (float[,,])log.Data;
		for (var y = 0; y < log.Height; ++y)
		{
			for (var x = 0; x < log.Width; ++x)
			{
				var l = originalData[0, y, x];
				if (l < minimum)
				{
					minimum = l;
				}
				if (l > maximum)
				{
					maximum = l;
				}
			}
		}
		double ratio;
		double offset;
		// In a flat picture, subtracting the minimum would leave nothing and dividing by a zero
		// range would fail. Using offset 0 and ratio e - 1 keeps the logarithm finite.
		if (Precision.AlmostEqual(maximum, minimum))
		{
			offset = 0;
			ratio = Math.E - 1;
		}
		else
		{
			offset = minimum.GetValue64();
			ratio = (Math.E - 1) / (maximum.GetValue64() - offset);
		}

		for (var y = 0; y < log.Height; ++y)
		{
			for (var x = 0; x < log.Width; ++x)
			{
				logData[0, y, x] = (float)Math.Log(1 + (originalData[0, y, x] - offset) * ratio);
			}
		}

		return log;
	}

	/// <summary>
	/// <para>Calculates the divergence of the attenuated gradient field of the specified picture, which is the right-hand side of the
	/// Poisson's equation.</para>
	/// </summary>
	/// <param name="largerSizePicture">The picture containing the logarithms of the luminance values.</param>
	/// <param name="reducedSizePicture">The attenuation map of the picture.</param>
	/// <param name="matrix">A two-dimensional array of <b>double</b> values to receive the coefficients matrix that should be passed to the
	/// <see cref="MultigridPoissonSolver"/> equation solver's <b>mglin</b> method.</param>
	/// <param name="size">A <b>System.Int32</b> variable to receive the size of the square matrix.</param>
	private static void CalculateCoefficientsMatrix(SpatialPicture largerSizePicture, SpatialPicture reducedSizePicture, out double[,] matrix, out int size)
	{
		// Builds the right-hand side of the Poisson equation as the backward-difference divergence
		// of the attenuated forward-difference gradient. The matrix is one-based: pixel (x, y)
		// goes to [x + 1, y + 1], and row and column 0 stay zero.
		size = MultigridPoissonSolver.GetSize(largerSizePicture.Width, largerSizePicture.Height);
		var width = largerSizePicture.Width;
		var height = largerSizePicture.Height;

		matrix = new double[size, size];
		var d = (float[,,])largerSizePicture.Data;
		var g = (float[,,])reducedSizePicture.Data;
		for (int y = 0, n = 1; y < height; ++y, ++n)
		{
			for (int x = 0, m = 1; x < width; ++x, ++m)
			{
				matrix[m, n] = GetDx(d, g, x, y, width) + GetDy(d, g, x, y, height);
				if (x > 0)
				{
					// At x == 0 and y == 0 the missing neighbour term is omitted, which treats the
					// gradient outside the picture as zero.
					matrix[m, n] -= GetDx(d, g, x - 1, y, width);
				}
				if (y > 0)
				{
					matrix[m, n] -= GetDy(d, g, x, y - 1, height);
				}
			}
		}
	}

	/// <summary>
	/// <para>Calculates the attenuated x derivative of the specified picture.</para>
	/// </summary>
	/// <param name="pictureData">A multidimensional array of <b>System.Single</b> values.</param>
	/// <param name="attenuationMapData">A multidimensional array of <b>System.Single</b> values.</param>
	/// <param name="x">A <b>System.Int32</b> value containing the x coordinate.</param>
	/// <param name="y">A <b>System.Int32</b> value containing the y coordinate.</param>
	/// <param name="width">A <b>System.Int32</b> value containing the width of the picture.</param>
	/// <returns>
	/// <para>A <b>System.Single</b> value representing the product of the difference between the <b>pictureData</b>[x + 1][y] and the
	/// <b>pictureData</b>[x][y] records and the <b>attenuationMapData</b>[x][y] record.</para>
	/// </returns>
	private static float GetDx(float[,,] pictureData, float[,,] attenuationMapData, int x, int y, int width)
	{
		// Clamping x + 1 at the last column makes the difference zero there, so the right edge
		// contributes no horizontal gradient.
		return (pictureData[0, y, Math.Min(x + 1, width - 1)] - pictureData[0, y, x]) * attenuationMapData[0, y, x];
	}

	/// <summary>
	/// <para>Calculates the attenuated y derivative of the specified picture.</para>
	/// </summary>
	/// <param name="pictureData">A multidimensional array of <b>System.Single</b> values.</param>
	/// <param name="attenuationMapData">A multidimensional array of <b>System.Single</b> values.</param>
	/// <param name="x">A <b>System.Int32</b> value containing the x coordinate.</param>
	/// <param name="y">A <b>System.Int32</b> value containing the y coordinate.</param>
	/// <param name="height">A <b>System.Int32</b> value containing the height of the picture.</param>
	/// <returns>
	/// <para>A <b>System.Single</b> value representing the product of the difference between the <b>pictureData</b>[x][y + 1] and the
	/// <b>pictureData</b>[x][y] records and the <b>attenuationMapData</b>[x][y] record.</para>
	/// </returns>
	private static float GetDy(float[,,] pictureData, float[,,] attenuationMapData, int x, int y, int height)
	{
		// Clamping y + 1 at the last row makes the difference zero there, so the bottom edge
		// contributes no vertical gradient.
		return (pictureData[0, Math.Min(y + 1, height - 1), x] - pictureData[0, y, x]) * attenuationMapData[0, y, x];
	}

	/// <summary>
	/// <para>Disposes of the array of spatial pictures.</para>
	/// </summary>
	/// <param name="pictures">A one-dimensional array of spatial pictures.</param>
	private static void DisposePictures(SpatialPicture[] pictures)
	{
		// A null array is accepted, which lets cleanup run whether or not the pyramid was ever
		// built.
		if (pictures == null)
		{
			return;
		}

		for (var i = 0; i < pictures.Length; ++i)
		{
			var picture = pictures[i];
			if (picture != null)
			{
				picture.Dispose();
				// The entry is cleared so that a second call on the same array skips it instead of
				// disposing it twice.
				pictures[i] = null;
			}
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// <para>Creates a Gaussian pyramid from the specified picture.</para>
	/// </summary>
	/// <param name="picture">The picture to create the pyramid from.</param>
	/// <param name="pyramid">A variable to receive the levels of the pyramid, starting with a copy of the picture.</param>
	/// <returns>
	/// <para><b>True</b> if the pyramid was successfully created and <b>False</b> if the operation has failed or has been aborted.</para>
	/// </returns>
	private bool CreateGaussianPyramid(SpatialPicture picture, out SpatialPicture[] pyramid)
	{
		// Level 0 is a clone, so disposing the pyramid never disposes the caller's picture.
		var levels = new List<SpatialPicture>(new[] { (SpatialPicture)picture.Clone() });
		var blurData = new FastBlurJobData();
		blurData.Sigma = 2;
		var blur = new FastBlurJob();

		var width = picture.Width;
		var height = picture.Height;
		// Halving continues while the shorter side exceeds 32. For example, 1000×600 gives
		// 500×300, 250×150, 125×75, 62×37 and 31×18, so there are six levels including level 0.
		while (Math.Min(width, height) > MinimumLevelSize)
		{
			width >>= 1;
			height >>= 1;

			// Blur the last level of the pyramid
			blur.SetInputPictures(new Picture[] { levels[levels.Count - 1] });
			// Each level is blurred with sigma 2 before it is subsampled. The subsampling uses
			// nearest-neighbour, and the blur supplies the smoothing between levels.
			var statusInfo = blur.Start(blurData);
			if (statusInfo.Status != JobStatus.Completed)
			{
				// Only levels from index 1 are disposed here; level 0 is not.
				UpdateStatus(statusInfo, false);
				for (var i = 1; i < levels.Count; ++i)
				{
					levels[i].Dispose();
				}
				blur.Dispose();
				pyramid = new SpatialPicture[0];
				return false;
			}

			// Reduce the size of the blurred picture
			levels.Add(((SpatialPicture)blur.OutputPictures.First()).Resize(new IntegerSize(width, height), ResizingFilterType.Box, null));
			blur.ClearInputItems(false, null);
			// The output pictures are cleared with disposal after the resized copy has been taken,
			// and the input references are released without disposing them, because the pyramid
			// still owns those levels.
			blur.ClearOutputItems(true, null);
		}
		blur.Dispose();

		pyramid = levels.ToArray();
		return true;
	}

	/// <summary>
	/// <para>Creates the gradient pyramid from the specified Gaussian pyramid.</para>
	/// </summary>
	/// <param name="gaussianPyramid">The levels of the Gaussian pyramid.</param>
	/// <param name="gradientPyramid">A variable to receive the gradient magnitudes of each level.</param>
	/// <param name="averageGradient">A variable to receive the average gradient magnitude of each level.</param>
	/// <returns>
	/// <para><b>True</b> if the pyramid was successfully created and <b>False</b> if the operation has been aborted by the user.</para>
	/// </returns>
	private bool CreateGradientPyramid(SpatialPicture[] gaussianPyramid, out SpatialPicture[] gradientPyramid, out double[] averageGradient)
	{
		var count = gaussianPyramid.Length;
		var totalOperations = 0L;
		for (var i = 0; i < count; ++i)
		{
			// Progress is checked about ten times over the whole pyramid instead of per level.
			// updatePeriod is at least 1, so the modulo below never divides by zero.
			totalOperations += gaussianPyramid[i].Width * gaussianPyramid[i].Height;
		}
		var updatePeriod = Math.Max(totalOperations / 10, 1L);

		gradientPyramid = new SpatialPicture[count];
		averageGradient = new double[count];
		for (var i = 0; i < count; ++i)
		{
			SpatialPicture gradient;
			double average;
			if (!CalculateGradient(gaussianPyramid[i], i, updatePeriod, out gradient, out average))
			{
				// On abort, gradientPyramid still holds the levels already computed, and the
				// caller disposes them.
				return false;
			}
			gradientPyramid[i] = gradient;
			averageGradient[i] = average;
		}

		return true;
	}

	/// <summary>
	/// <para>Calculates the gradient magnitudes of the specified level of the Gaussian pyramid.</para>
	/// </summary>
	/// <param name="picture">The level of the Gaussian pyramid.</param>
	/// <param name="level">The index of the level.</param>
	/// <param name="updatePeriod">The number of pixels between two checks for the abort request.</param>
	/// <param name="gradient">A variable to receive the picture containing the gradient magnitudes.</param>
	/// <param name="average">A variable to receive the average gradient magnitude.</param>
	/// <returns>
	/// <para><b>True</b> if the gradient was successfully calculated and <b>False</b> if the operation has been aborted by the user.</para>
	/// </returns>
	private bool CalculateGradient(SpatialPicture picture, int level, long updatePeriod, out SpatialPicture gradient, out double average)
	{
		var width = picture.Width;
		var height = picture.Height;
		gradient = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, width, height);
		// Central differences span two pixels, and each coarser level halves the resolution. The
		// scale is therefore 0.5 at level 0, 0.25 at level 1, and so on.
		var scale = 1.0 / Math.Pow(2, level + 1);

		var pictureData = (float[,,])picture.Data;
		var gradientData = (float[,,])gradient.Data;
		average = 0;
		var counter = 0L;
		for (var y = 0; y < height; ++y)
		{
			// At the borders the neighbour index is clamped to the pixel itself, which turns the
			// difference into a one-sided one that is still multiplied by the same scale.
			var above = y == 0 ? 0 : y - 1;
			var beneath = y == height - 1 ? y : y + 1;
			for (var x = 0; x < width; ++x)
			{
				var left = x == 0 ? 0 : x - 1;
				var right = x == width - 1 ? x : x + 1;
				var gx = (pictureData[0, y, right] - pictureData[0, y, left]) * scale;
				var gy = (pictureData[0, beneath, x] - pictureData[0, above, x]) * scale;
				var magnitude = Math.Sqrt(gx * gx + gy * gy);
				gradientData[0, y, x] = (float)magnitude;
				average += magnitude;

				if (counter % updatePeriod == 0 && CheckStop())
				{
					return false;
				}
				++counter;
			}
		}
		// This is the mean gradient magnitude of the level. It is multiplied by Alpha to set that
		// level's attenuation threshold.
		average /= width * height;

		return true;
	}

	/// <summary>
	/// <para>Calculates the attenuation map from the specified gradient pyramid.</para>
	/// </summary>
	/// <param name="gradientPyramid">The levels of the gradient pyramid.</param>
	/// <param name="averageGradient">The average gradient magnitude of each level.</param>
	/// <param name="alpha">The luminance compression factor.</param>
	/// <param name="beta">The detail enhancement factor.</param>
	/// <param name="attenuationMap">A variable to receive the attenuation map.</param>
	/// <returns>
	/// <para><b>True</b> if the attenuation map was successfully calculated and <b>False</b> if the operation has been aborted by the user.</para>
	/// </returns>
	private bool CalculateAttenuationMap(SpatialPicture[] gradientPyramid, double[] averageGradient, double alpha, double beta, out SpatialPicture attenuationMap)
	{
		var count = gradientPyramid.Length;
		var counter = 0L;
		var totalOperations = 0L;
		for (var i = 0; i < count; ++i)
		{
			// There are three pixel passes per level (compute, multiply, copy), and progress is
			// checked about twenty times in total.
			totalOperations += 3 * gradientPyramid[i].Width * gradientPyramid[i].Height;
		}
		var updatePeriod = Math.Max(totalOperations / 20, 1L);

		var width = gradientPyramid[0].Width;
		var height = gradientPyramid[0].Height;
		// The map has level-0 size, and each coarser level is written into its top-left
		// width×height corner. Only the last pass, level 0, covers it completely.
		attenuationMap = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, width, height);
		// This buffer holds the attenuation of the coarser level. It is half of level 0, which is
		// exactly the size of level 1, so every coarser level fits.
		var previousLevel = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, Math.Max(width >> 1, 1), Math.Max(height >> 1, 1));
		var interpolation = Interpolation.FromType(InterpolationType.Bilinear, 1);
		var pixel = new float[1];
		var attenuationData = (float[,,])attenuationMap.Data;
		var previousData = (float[,,])previousLevel.Data;

		for (var level = count - 1; level >= 0; --level)
		{
			// The threshold scales with the level as alpha × average × 2^level. For example, alpha
			// 0.1, average 0.05 and level 0 give 0.005.
			var threshold = alpha * averageGradient[level] * (1 << level);
			// A zero threshold occurs on a flat level, and dividing by it would make every ratio
			// infinite or NaN.
			if (threshold == 0)
			{
				threshold = DefaultDoublePrecisionEpsilon;
			}

			width = gradientPyramid[level].Width;
			height = gradientPyramid[level].Height;
			var gradientData = (float[,,])gradientPyramid[level].Data;

			// Calculate the attenuation of the current level
			for (var y = 0; y < height; ++y)
			{
				for (var x = 0; x < width; ++x)
				{
					// The result is (g / threshold)^(beta - 1), capped at 1. With threshold 0.005,
					// beta 0.8 and g = 0.05, the ratio is 10 and the factor is 10^-0.2 ≈ 0.63. A
					// zero gradient gives +∞, which the cap turns into 1.
					attenuationData[0, y, x] = (float)Math.Min(Math.Pow(gradientData[0, y, x] / threshold, beta - 1), 1);

					if (counter % updatePeriod == 0 && CheckStop())
					{
						previousLevel.Dispose();
						return false;
					}
					++counter;
				}
			}

			// Multiply by the interpolated attenuation of the coarser level
			if (level < count - 1)
			{
				var maximumX = gradientPyramid[level + 1].Width - 1;
				var maximumY = gradientPyramid[level + 1].Height - 1;
				for (var y = 0; y < height; ++y)
				{
					for (var x = 0; x < width; ++x)
					{
						// Finer pixel (x, y) corresponds to coarser position (x / 2, y / 2).
						// Bilinear sampling, clamped to the coarser level's bounds, smooths the
						// product across levels.
						interpolation.GetPixel32(previousData, 1, maximumX, maximumY, x * 0.5, y * 0.5, pixel);
						attenuationData[0, y, x] *= pixel[0];

						if (counter % updatePeriod == 0 && CheckStop())
						{
							previousLevel.Dispose();
							return false;
						}
						++counter;
					}
				}
			}

			// Keep the attenuation of the current level for the next, finer level
			if (level > 0)
			{
				for (var y = 0; y < height; ++y)
				{
					for (var x = 0; x < width; ++x)
					{
						// The copy must come after the multiplication, so that the buffer carries
						// the accumulated product of all coarser levels into the next finer level.
						previousData[0, y, x] = attenuationData[0, y, x];

						if (counter % updatePeriod == 0 && CheckStop())
						{
							previousLevel.Dispose();
							return false;
						}
						++counter;
					}
				}
			}
		}

		previousLevel.Dispose();
		return true;
	}

	/// <summary>
	/// <para>Solves the Poisson's equation and stores the normalized solution in the specified picture.</para>
	/// </summary>
	/// <param name="matrix">The coefficients matrix of the Poisson's equation.</param>
	/// <param name="size">The size of the square matrix.</param>
	/// <param name="picture">The picture to receive the solution.</param>
	/// <returns>
	/// <para><b>True</b> if the equation was successfully solved and <b>False</b> if the operation has failed or has been aborted.</para>
	/// </returns>
	private bool SolveEquation(double[,] matrix, int size, ref SpatialPicture picture)
	{
		var solver = new MultigridPoissonSolver();
		solver.Iteration += OnSolverIteration;
		// mglin solves in place, so afterwards matrix holds the solution using the same one-based
		// indexing as the right-hand side.
		var solved = solver.mglin(matrix, size, DefaultIterationsCountParameter);
		solver.Iteration -= OnSolverIteration;
		if (!solved)
		{
			return false;
		}

		// Find the solution's minimum and maximum
		var minimum = double.MaxValue;
		var maximum = double.MinValue;
		var pictureData = (float[,,])picture.Data;
		// Only the picture's own cells [1..Width, 1..Height] are scanned, so padding cells up to
		// size are ignored.
		for (var y = 1; y <= picture.Height; ++y)
		{
			for (var x = 1; x <= picture.Width; ++x)
			{
				var value = matrix[x, y];
				if (value < minimum)
				{
					minimum = value;
				}
				if (value > maximum)
				{
					maximum = value;
				}
			}
		}

		// Scale the solution to the range of [0...1]
		var ratio = Precision.AlmostEqual(maximum, minimum) ? 1 : 1 / (maximum - minimum);
		for (var y = 0; y < picture.Height; ++y)
		{
			for (var x = 0; x < picture.Width; ++x)
			{
				pictureData[0, y, x] = (float)Math.Min(Math.Max((matrix[x + 1, y + 1] - minimum) * ratio, 0), 1);
			}
		}

		return true;
	}

	/// <summary>
	/// <para>Modifies the picture's luminance channel in a way that its dynamic range is linearly scaled to the range of
	/// [ [0...1] ].</para>
	/// </summary>
	/// <param name="picture">The input/output spatial picture.</param>
	/// <returns>
	/// <para><b>True</b> if the picture's dynamic range was successfully linearly scaled and <b>False</b> if the operation has been
	/// aborted by the user.</para>
	/// </returns>
	private bool LinearlyScale(SpatialPicture picture)
	{
		var counter = 0L;

		// There are three passes over the single luminance channel, so the progress period is a
		// third of one pass.
		var totalOperations = picture.Width * picture.Height * 3;	// Three channels per pixel
		var updatePeriod = Math.Max(totalOperations / 10L, 1L);

		// Exponentiate all values in the picture
		var ratio = 1 / (Math.E - 1);
		var pictureData = (float[,,])picture.Data;
		for (int i = 0; i < picture.Height; ++i)
		{
			for (var j = 0; j < picture.Width; ++j)
			{
				// (e^v - 1)/(e - 1) reverses the log mapping from CalculateLog for v in [0, 1].
				// For example, v = 0.62 gives (1.859 - 1)/1.718 ≈ 0.5.
				pictureData[0, i, j] = (float)Math.Min(Math.Max((Math.Exp(pictureData[0, i, j]) - 1) * ratio, 0), 1);

				if (counter % updatePeriod == 0)
				{
					if (CheckStop())
					{
						return false;
					}
				}
				++counter;
			}
		}

		// Find the picture's relative minimum and maximum
		float maximum = float.MinValue, minimum = float.MaxValue;
		for (int y = 0; y < picture.Height; ++y)
		{
			for (int x = 0; x < picture.Width; ++x)
			{
				var l = pictureData[0, y, x];
				if (l < minimum)
				{
					minimum = l;
				}
				if (l > maximum)
				{
					maximum = l;
				}

				if (counter % updatePeriod == 0)
				{
					if (CheckStop())
					{
						return false;
					}
				}
				++counter;
			}
		}

		// Scale linearly the pictures' channels
		var range = Precision.AlmostEqual(maximum, minimum) ? 1f : maximum - minimum;
		var offset = Precision.AlmostEqual(maximum, minimum) ? 0f : -minimum;
		for (int i = 0; i < picture.Height; ++i)
		{
			for (var j = 0; j < picture.Width; ++j)
			{
				pictureData[0, i, j] = Math.Min(Math.Max((pictureData[0, i, j] + offset) / range, 0f), 1f);

				if (counter % updatePeriod == 0)
				{
					if (CheckStop())
					{
						return false;
					}
				}
				++counter;
			}
		}

		return true;
	}

	/// <summary>
	/// <para>Compresses the dynamic range of an original picture.</para>
	/// </summary>
	/// <param name="originalPicture">The original picture.</param>
	/// <param name="originalPictureLuminance">The luminance of the original picture.</param>
	/// <param name="resultPictureLuminance">The resulting picture containing the compressed luminance.</param>
	/// <param name="saturation">A <b>System.Double</b> values containing the saturation factor.</param>
	/// <param name="resultPicture">A <see cref="SpatialPicture"/> variable to receive resulting spatial picture.</param>
	private void CompressDynamicRange(SpatialPicture originalPicture, SpatialPicture originalPictureLuminance, SpatialPicture resultPictureLuminance, double saturation, ref SpatialPicture resultPicture)
	{
		// Progress is checked about ten times per picture. An abort returns at once, so
		// resultPicture may be only partly written.
		var updatePeriod = (long)Math.Max(originalPicture.Width * originalPicture.Height / 10, 1);
		var counter = 0L;

		var originalPictureData = (float[,,])originalPicture.Data;
		var luminanceData = (float[,,])originalPictureLuminance.Data;
		var luminanceAfterData = (float[,,])resultPictureLuminance.Data;
		// resultPicture must already be allocated with at least three float channels and the same
		// size as the original.
		var resultPictureData = (float[,,])resultPicture.Data;

		for (int y = 0; y < resultPicture.Height; ++y)
		{
			for (int x = 0; x < resultPicture.Width; ++x)
			{
				double durOrig = luminanceData[0, y, x] != 0 ? luminanceData[0, y, x] : 1;
				double durNew = luminanceAfterData[0, y, x];
				// Each channel becomes (C / L)^saturation × L', clamped to [0, 1]. For example, C
				// = 2, L = 1, saturation 0.4 and L' = 0.5 give 2^0.4 × 0.5 ≈ 0.66. A lower
				// saturation pulls the ratios toward 1, which reduces colour.
				resultPictureData[0, y, x] = (float)Math.Min(Math.Max(Math.Pow(originalPictureData[0, y, x] / durOrig, saturation) * durNew, 0), 1);
				resultPictureData[1, y, x] = (float)Math.Min(Math.Max(Math.Pow(originalPictureData[1, y, x] / durOrig, saturation) * durNew, 0), 1);
				resultPictureData[2, y, x] = (float)Math.Min(Math.Max(Math.Pow(originalPictureData[2, y, x] / durOrig, saturation) * durNew, 0), 1);

				if (counter % updatePeriod == 0)
				{
					if (CheckStop())
					{
						return;
					}
				}
				++counter;
			}
		}
	}

	/// <summary>
	/// <para>Handles the iteration events of the <see cref="MultigridPoissonSolver"/> class.</para>
	/// </summary>
	/// <param name="sender">The <see cref="MultigridPoissonSolver"/> object raising the event.</param>
	/// <param name="e">A <see cref="MultigridPoissonSolverIterationEventArgs"/> object containing event data.</param>
	private void OnSolverIteration(object sender, MultigridPoissonSolverIterationEventArgs e)
	{
		// Setting Cancel is how an abort request reaches the solver while it is running.
		// SolveEquation then sees an unsolved result and returns false.
		if (CheckStop())
		{
			e.Cancel = true;
			return;
		}

		UpdateStatus(e.ProgressCovered, e.ProgressTotal);
	}

	#endregion
}
