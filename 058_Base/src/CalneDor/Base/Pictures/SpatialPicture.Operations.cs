using System;
using System.Collections.Generic;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
	/// <summary>
	/// Represents image in spatial domain.
	/// </summary>
	public partial class SpatialPicture : Picture, ICacheablePicture
	{
		#region Methods
		
		#region Operations

		/// <summary>
		/// Equalizes the current picture in-place.
		/// </summary>
		/// <param name="normalize"><see langword="true"/> to normalize cumulative 
		/// frequencies to the 0-1 range; otherwise <see langword="false"/>.</param>
		/// <param name="processingOptions">The processing options to use.</param>
		public void Equalize(bool normalize = true, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(this.IsCached);
			
			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);
			
			if (normalize)
			{
				// Runs in place before the histogram is built, so the frequencies are counted on
				// the stretched values. It passes null rather than the caller's processing
				// options.
				this.Normalize(true, null);
			}

			int width = this.Width;
			int height = this.Height;
			// Divisor for every level mapping below. All planes share it, because each plane is
			// counted over the full width * height.
			int pixelCount = width * height;

			switch (this.BitDepth)
			{
				case BitDepth.Bpp8:
				{
					var data = (byte[,,])this.Data;
					int[] freqs = new int[256];
					byte[] values = new byte[256];
						
					// Each plane is equalized on its own histogram. The frequency table is cleared
					// at the start of every plane, so counts never carry over between planes.
					for (int i = 0; i < this.Planes; i++)
					{
						// counting frequencies
						for (int j = 0; j <= 255; j++)
						{
							freqs[j] = 0;
						}

						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								freqs[data[i, y, x]]++;
							}
						}

						// calculating intensities (accumulation)
						for (int j = 1; j <= 255; j++)
						{
							freqs[j] += freqs[j - 1];
						}

						for (int j = 0; j <= 255; j++)
						{
							// Maps each level to its cumulative share of the plane, scaled to
							// 0-255. For example, with 4 pixels and a cumulative count of 1 at
							// level 0, level 0 becomes 1 * 255 / 4 = 63. The level holding the
							// highest value always maps to 255. The long cast keeps the product
							// from overflowing int on large planes.
							values[j] = (byte)((long)freqs[j] * 255 / pixelCount);
						}

						// equalizing
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								data[i, y, x] = values[data[i, y, x]];
							}
						}
					}

					break;
				}
					
				case BitDepth.Bpp16:
				{
					var data = (ushort[,,])this.Data;
					// One slot per possible 16-bit value, allocated once and reused for every
					// plane.
					int[] freqs = new int[65536];
					ushort[] values = new ushort[65536];

					for (int i = 0; i < this.Planes; i++)
					{
						// counting frequencies
						for (int j = 0; j <= 65535; j++)
						{
							freqs[j] = 0;
						}

						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								freqs[data[i, y, x]]++;
							}
						}

						// calculating intensities (accumulation)
						for (int j = 1; j <= 65535; j++)
						{
							freqs[j] += freqs[j - 1];
						}

						for (int j = 0; j <= 65535; j++)
						{
							// Same mapping scaled to 0-65535. The long cast matters here, because
							// a 256x256 plane already gives 65536 * 65535, which exceeds
							// int.MaxValue.
							values[j] = (ushort)((long)freqs[j] * 65535 / pixelCount);
						}

						// equalizing
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								data[i, y, x] = values[data[i, y, x]];
							}
						}
					}

					break;
				}
					
				case BitDepth.Bpp32:
				{
					var data = (float[,,])this.Data;
					// Floating-point data has no fixed set of levels, so only the values actually
					// present are counted. The sorted order is what makes the accumulation below
					// cumulative.
					var freqs = new SortedDictionary<float, int>();

					for (int i = 0; i < this.Planes; i++)
					{
						freqs.Clear();

						// counting frequencies
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								float value = data[i, y, x];
								if (freqs.ContainsKey(value))
								{
									freqs[value]++;
								}
								else
								{
									freqs.Add(value, 1);
								}
							}
						}

						float[] keys = new float[freqs.Count];
						freqs.Keys.CopyTo(keys, 0);

						// calculating intensities (accumulation)
						for (int j = 1; j < keys.Length; j++)
						{
							// Keys are in ascending order, so after this loop each entry holds the
							// count of pixels less than or equal to its key. Indexing by the
							// copied key array avoids changing the dictionary while enumerating
							// it.
							freqs[keys[j]] += freqs[keys[j - 1]];
						}

						// equalizing
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								// Every pixel value is a key from the counting pass, so the lookup
								// always succeeds. The output is the cumulative fraction in (0;
								// 1], and the largest value in the plane becomes exactly 1. Each
								// distinct float is its own bin, so values that differ only
								// slightly still map to different levels.
								data[i, y, x] = (float)freqs[data[i, y, x]] / pixelCount;
							}
						}
					}

					break;
				}

				case BitDepth.Bpp64:
				{
					var data = (double[,,])this.Data;
					var freqs = new SortedDictionary<double, int>();

					for (int i = 0; i < this.Planes; i++)
					{
						freqs.Clear();

						// counting frequencies
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								double value = data[i, y, x];
								if (freqs.ContainsKey(value))
								{
									freqs[value]++;
								}
								else
								{
									freqs.Add(value, 1);
								}
							}
						}

						double[] keys = new double[freqs.Count];
						freqs.Keys.CopyTo(keys, 0);

						// calculating intensities (accumulation)
						for (int j = 1; j < keys.Length; j++)
						{
							freqs[keys[j]] += freqs[keys[j - 1]];
						}

						// equalizing
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								// Same cumulative-fraction mapping as the float branch. Only
								// bit-identical values share a bin.
								data[i, y, x] = (double)freqs[data[i, y, x]] / pixelCount;
							}
						}
					}

					break;
				}
			}
		}
		
		/// <summary>
		/// Normalizes the pixel values of the current picture to the full range of 
		/// the picture's <see cref="CalneDor.Base.ColorSpaces.ColorSpace"/>.
		/// </summary>
		/// <param name="processingOptions">The processing options to use.</param>
		/// <returns>The normalized picture.</returns>
		public SpatialPicture Normalize(ProcessingOptions processingOptions = null)
		{
			return this.Normalize(false, processingOptions);
		}
		
		/// <summary>
		/// Normalizes the pixel values of the current picture to the full range of 
		/// the picture's <see cref="CalneDor.Base.ColorSpaces.ColorSpace"/>.
		/// </summary>
		/// <param name="inPlace"><see langword="true"/> to normalize picture data 
		/// in-place; otherwise <see langword="false"/>.</param>
		/// <param name="processingOptions">The processing options to use.</param>
		/// <returns>The normalized picture.</returns>
		public SpatialPicture Normalize(bool inPlace, ProcessingOptions processingOptions = null)
		{
			// A non-in-place call builds a new picture from this picture's properties. The data is
			// written by the normalization that follows.
			SpatialPicture outputPicture = inPlace ? this : new SpatialPicture((SpatialPictureProperties)GetProperties(), processingOptions);
			this.PictureData.Normalize(outputPicture.pictureData, processingOptions);
			return outputPicture;
		}
		
		/// <summary>
		/// Normalizes the pixel values of the current picture to the specified range.
		/// </summary>
		/// <param name="minValue">The minimum pixel value.</param>
		/// <param name="maxValue">The maximum pixel value.</param>
		/// <param name="inPlace"><see langword="true"/> to normalize picture data 
		/// in-place; otherwise <see langword="false"/>.</param>
		/// <param name="processingOptions">The processing options to use.</param>
		/// <returns>The normalized picture.</returns>
		public SpatialPicture Normalize(byte minValue, byte maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
		{
			// The new picture is created from this one, and then its data is overwritten by the
			// normalization into the given range.
			SpatialPicture outputPicture = inPlace ? this : new SpatialPicture(this);
			this.PictureData.Normalize(outputPicture.pictureData, minValue, maxValue, processingOptions);
			return outputPicture;
		}

		/// <summary>
		/// Normalizes the pixel values of the current picture to the specified range.
		/// </summary>
		/// <param name="minValue">The minimum pixel value.</param>
		/// <param name="maxValue">The maximum pixel value.</param>
		/// <param name="inPlace"><see langword="true"/> to normalize picture data 
		/// in-place; otherwise <see langword="false"/>.</param>
		/// <param name="processingOptions">The processing options to use.</param>
		/// <returns>The normalized picture.</returns>
		public SpatialPicture Normalize(ushort minValue, ushort maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
		{
			SpatialPicture outputPicture = inPlace ? this : new SpatialPicture(this);
			this.PictureData.Normalize(outputPicture.pictureData, minValue, maxValue, processingOptions);
			return outputPicture;
		}

		/// <summary>
		/// Normalizes the pixel values of the current picture to the specified range.
		/// </summary>
		/// <param name="minValue">The minimum pixel value.</param>
		/// <param name="maxValue">The maximum pixel value.</param>
		/// <param name="inPlace"><see langword="true"/> to normalize picture data 
		/// in-place; otherwise <see langword="false"/>.</param>
		/// <param name="processingOptions">The processing options to use.</param>
		/// <returns>The normalized picture.</returns>
		public SpatialPicture Normalize(float minValue, float maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
		{
			SpatialPicture outputPicture = inPlace ? this : new SpatialPicture(this);
			this.PictureData.Normalize(outputPicture.pictureData, minValue, maxValue, processingOptions);
			return outputPicture;
		}

		/// <summary>
		/// Normalizes the pixel values of the current picture to the specified range.
		/// </summary>
		/// <param name="minValue">The minimum pixel value.</param>
		/// <param name="maxValue">The maximum pixel value.</param>
		/// <param name="inPlace"><see langword="true"/> to normalize picture data 
		/// in-place; otherwise <see langword="false"/>.</param>
		/// <param name="processingOptions">The processing options to use.</param>
		/// <returns>The normalized picture.</returns>
		public SpatialPicture Normalize(double minValue, double maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
		{
			SpatialPicture outputPicture = inPlace ? this : new SpatialPicture(this);
			this.PictureData.Normalize(outputPicture.pictureData, minValue, maxValue, processingOptions);
			return outputPicture;
		}

		/// <summary>
		/// Resizes the current picture to the specified scale.
		/// </summary>
		/// <param name="scale">The resizing scale.</param>
		/// <param name="resizingFilterType">The resampling filter type to use.</param>
		/// <returns>The resized picture.</returns>
		public SpatialPicture Resize(double scale, ResizingFilterType resizingFilterType = ResizingFilterType.Linear)
		{
			const double MinScale = 0.0;
			const double MaxScale = double.MaxValue;
			const bool AllowEqual = false;
			Checks.CheckDouble(scale, MinScale, MaxScale, AllowEqual);
			// Sizes are rounded from the scaled dimensions. For example, width 3 at scale 0.5
			// gives 1.5, which Math.Round turns into 2 by rounding to even. A very small scale can
			// round a side to 0, which the size check in the overload below then rejects.
			IntegerSize targetSize = new IntegerSize((int)System.Math.Round(this.Width * scale), (int)System.Math.Round(this.Height * scale));
			return this.Resize(targetSize, resizingFilterType);
		}

		/// <summary>
		/// Resizes the current picture to the specified size.
		/// </summary>
		/// <param name="targetSize">The resizing picture size.</param>
		/// <param name="resizingFilterType">The resampling filter type to use.</param>
		/// <param name="processingOptions">The processing options to use.</param>
		/// <returns>The resized picture.</returns>
		public SpatialPicture Resize(IntegerSize targetSize, ResizingFilterType resizingFilterType = ResizingFilterType.Linear, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(this.IsCached);
			// Both target dimensions must be positive. A zero-area size never reaches the job.
			Checks.CheckTrue(targetSize.Width > 0 && targetSize.Height > 0);

			SpatialPicture outputPicture;
			
			// if target size is equal to current one, then we have nothing to do 
			// but to clone the current picture
			if (targetSize.Width == this.Width && targetSize.Height == this.Height)
			{
				// For an unchanged size the result is a clone with the caller's processing
				// options, and no resizer job runs.
				outputPicture = (SpatialPicture)this.Clone(processingOptions);
				return outputPicture;
			}

			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);

			// The output keeps every property of the source except width and height.
			SpatialPictureProperties outputPictureProperties = (SpatialPictureProperties)this.GetProperties();
			outputPictureProperties.Width = targetSize.Width;
			outputPictureProperties.Height = targetSize.Height;
			outputPicture = new SpatialPicture(outputPictureProperties, processingOptions);

			ResizerJob resizerJob = new CustomResizerJob();
			resizerJob.SetInputPictures(this);
			resizerJob.SetOutputPictures(outputPicture);
			// Options the job does not accept are reported as an invalid picture rather than
			// ignored.
			if (!resizerJob.TrySetProcessingOptions(processingOptions))
			{
				throw new PictureException(Res.EXP_PictureInvalid);
			}

			CustomResizerJobData resizerJobData = new CustomResizerJobData();
			resizerJobData.ResizingFilterType = resizingFilterType;
			resizerJobData.TargetHeight = targetSize.Height;
			resizerJobData.TargetWidth = targetSize.Width;

			JobStatusInfo jsi = ((Job)resizerJob).Start(resizerJobData);
			// Any status other than Completed is turned into an exception. The inner exception
			// details are included when the job provides them.
			if (jsi.Status != JobStatus.Completed)
			{
				if (jsi.Exception != null)
				{
					throw new PictureException(string.Format(Res.EXP_PictureResizingFailed, jsi.Message, jsi.Exception));
				}
				
				throw new PictureException(string.Format(Res.EXP_PictureResizingFailedNoInfo, jsi.Message));
			}
			
			return outputPicture;
		}
		
		/// <summary>
		/// Changes the specified picture in accordance with the 
		/// structure of the specified <see cref="LinearTransform"/>.
		/// </summary>
		/// <param name="transform">The linear transform to use.</param>
		/// <param name="inPlace"><see langword="true"/> to modify the data of the current 
		/// picture; <see langword="false"/> to save the result to a newly created picture.</param>
		/// <param name="clamp"><see langword="true"/> to limit the result color values by range [0; 1], 
		/// <see langword="false"/> to leave it unchanged.</param>
		/// <param name="processingOptions">The processing options to use in the current operation.</param>
		/// <returns>The result image.</returns>
		public SpatialPicture ScaleOffset(LinearTransform transform, bool inPlace = false, bool clamp = true, ProcessingOptions processingOptions = null)
		{
			// With inPlace set to false, the source data stays unchanged and the result goes to a
			// copy.
			SpatialPicture targetPicture = inPlace ? this : new SpatialPicture(this);
			this.PictureData.ScaleOffset(targetPicture.PictureData, transform, clamp, processingOptions);
			return targetPicture;
		}
		
		/// <summary>
		/// Changes the specified picture in accordance with the specified linear transform parameters.
		/// </summary>
		/// <param name="scale">The transform scale.</param>
		/// <param name="offset">The transform offset.</param>
		/// <param name="inPlace"><see langword="true"/> to modify the data of the current 
		/// picture; <see langword="false"/> to save the result to a newly created picture.</param>
		/// <param name="clamp"><see langword="true"/> to limit the result color values by range [0; 1], 
		/// <see langword="false"/> to leave it unchanged.</param>
		/// <param name="processingOptions">The processing options to use in the current operation.</param>
		/// <returns>The result image.</returns>
		public SpatialPicture ScaleOffset(double scale, double offset, bool inPlace = false, bool clamp = true, ProcessingOptions processingOptions = null)
		{
			SpatialPicture targetPicture = inPlace ? this : new SpatialPicture(this);
			this.PictureData.ScaleOffset(targetPicture.PictureData, scale, offset, clamp, processingOptions);
			return targetPicture;
		}

		/// <summary>
		/// Shifts the current picture by the specified amount of pixels.
		/// </summary>
		/// <param name="shiftX">The horizontal shift value.</param>
		/// <param name="shiftY">The vertical shift value.</param>
		/// <param name="processingOptions">The processing options to use in the current operation.</param>
		/// <returns>The shifted picture.</returns>
		/// <remarks>The shifting is toroidal: the pixels that are going beyond the current picture borders are put onto opposite sides.</remarks>
		public SpatialPicture Shift(int shiftX, int shiftY, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(this.IsCached);
			
			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);

			SpatialPicture outputPicture = null;

			if (gpi.UseGpu)
			{
				outputPicture = new SpatialPicture((SpatialPictureProperties)this.GetProperties(), processingOptions);
				GpuProvider.Launch(
					processingOptions,
					gpi, 
					delegate
						{
							gpi.PictureProcessor.XtShift(processingOptions, gpi, outputPicture, this, shiftX, shiftY);
						});
			}
			else
			{
				// The output starts as a copy of this picture with the same size and format.
				// CopyShifted then fills it with the wrapped data.
				outputPicture = new SpatialPicture(this);
				
				this.CopyShifted(outputPicture, shiftX, shiftY);
			}

			return outputPicture;
		}

		/// <summary>
		/// Shifts the current picture by the specified amount of pixels.
		/// </summary>
		/// <param name="pictureTarget">The target picture.</param>
		/// <param name="shiftX">The horizontal shift value.</param>
		/// <param name="shiftY">The vertical shift value.</param>
		/// <param name="processingOptions">The processing options to use in the current operation.</param>
		/// <remarks>The shifting is toroidal: the pixels that are going beyond the current picture borders are put onto opposite sides.</remarks>
		public void Shift(SpatialPicture pictureTarget, int shiftX, int shiftY, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(this.IsCached);
			// The target must match this picture in every compared property, including size,
			// because the toroidal shift maps pixels one-to-one.
			Checks.CheckTrue(this.IsCompatibleWith(pictureTarget, PictureComparisons.All));
			
			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);

			if (gpi.UseGpu)
			{
				GpuProvider.Launch(
					processingOptions,
					gpi,
					delegate
						{
							gpi.PictureProcessor.XtShift(processingOptions, gpi, pictureTarget, this, shiftX, shiftY);
						});
			}
			else
			{
				this.CopyShifted(pictureTarget, shiftX, shiftY);
			}
		}

		/// <summary>
		/// Calculates the sum of color componentwise values of the current spatial picture.
		/// </summary>
		/// <param name="processingOptions">The processing options.</param>
		/// <returns>The color sum.</returns>
		public double[] Sum(ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(this.IsCached);

			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);

			// The loops cover the whole picture, from column Left to right and from row 0 to
			// lower, inclusive.
			const int Left = 0;
			int planes = this.Planes;
			int right = this.Width - 1;
			int lower = this.Height - 1;
			double[] result = new double[planes];

			if (gpi.GpuInput)
			{
				GpuProvider.Launch(
					processingOptions, 
					gpi, 
					delegate
						{
							gpi.PictureProcessor.XtSum(processingOptions, gpi, this, ref result);
						});
			}
			else
			{
				switch (this.BitDepth)
				{
					case BitDepth.Bpp8:
						byte[,,] bitmap8 = (byte[,,])this.Data;
						for (int i = 0; i < planes; i++)
						{
							// Integer data is summed in a long, so an 8-bit or 16-bit plane cannot
							// overflow for any picture size an int-indexed array can hold.
							long sum = 0;
							for (int y = 0; y <= lower; y++)
							{
								for (int x = Left; x <= right; x++)
								{
									sum += bitmap8[i, y, x];
								}
							}

							result[i] = sum;
						}

						break;
						
					case BitDepth.Bpp16:
						ushort[,,] bitmap16 = (ushort[,,])this.Data;
						for (int i = 0; i < planes; i++)
						{
							long sum = 0;
							for (int y = 0; y <= lower; y++)
							{
								for (int x = Left; x <= right; x++)
								{
									sum += bitmap16[i, y, x];
								}
							}

							result[i] = sum;
						}

						break;
						
					case BitDepth.Bpp32:
						float[,,] bitmap32 = (float[,,])this.Data;
						for (int i = 0; i < planes; i++)
						{
							// Float planes are accumulated in single precision and only widened to
							// double when stored in the result.
							float sum = 0.0F;
							for (int y = 0; y <= lower; y++)
							{
								for (int x = Left; x <= right; x++)
								{
									sum += bitmap32[i, y, x];
								}
							}

							result[i] = sum;
						}

						break;
						
					case BitDepth.Bpp64:
						double[,,] bitmap64 = (double[,,])this.Data;
						for (int i = 0; i < planes; i++)
						{
							double sum = 0.0;
							for (int y = 0; y <= lower; y++)
							{
								for (int x = Left; x <= right; x++)
								{
									sum += bitmap64[i, y, x];
								}
							}

							result[i] = sum;
						}

						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Transposes the current spatial picture, i.e. causes inverting of <see cref="Picture.Width"/> and <see cref="Picture.Height"/>.
		/// </summary>
		/// <param name="processingOptions">The processing options.</param>
		/// <returns>A transposed spatial picture.</returns>
		public SpatialPicture Transpose(ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(this.IsCached);
			
			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);

			SpatialPictureProperties outputPictureProperties = (SpatialPictureProperties)this.GetProperties();
			// Width and height are swapped. All other properties come from the source.
			outputPictureProperties.Width = this.Height;
			outputPictureProperties.Height = this.Width;
			
			SpatialPicture outputPicture = null;
			
			if (gpi.UseGpu)
			{
				outputPicture = new SpatialPicture(outputPictureProperties, processingOptions);
				GpuProvider.Launch(
					processingOptions,
					gpi,
					delegate
						{
							gpi.PictureProcessor.XtTranspose(processingOptions, gpi, outputPicture, this);
						});
			}
			else
			{
				outputPicture = new SpatialPicture(outputPictureProperties);
				
				this.PrepareSource(outputPicture);
			}

			return outputPicture;
		}

		/// <summary>
		/// Transposes the current spatial picture, i.e. causes inverting of <see cref="Picture.Width"/> and <see cref="Picture.Height"/>.
		/// </summary>
		/// <param name="pictureTarget">The picture target.</param>
		/// <param name="processingOptions">The processing options.</param>
		public void Transpose(SpatialPicture pictureTarget, ProcessingOptions processingOptions)
		{
			Checks.CheckFalse(this.IsCached);
			Checks.CheckTrue(
				this.IsCompatibleWith(
					pictureTarget, 
					PictureComparisons.BitDepth | 
					PictureComparisons.ColorSpace | 
					PictureComparisons.Domain | 
					PictureComparisons.Location | 
					PictureComparisons.Planes));
			// The target may be larger than the transposed size, but never smaller in either
			// dimension.
			Checks.CheckTrue(pictureTarget.Width >= this.Height && pictureTarget.Height >= this.Width);
			
			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);
			
			if (gpi.UseGpu)
			{
				GpuProvider.Launch(
					processingOptions,
					gpi,
					delegate
						{
							gpi.PictureProcessor.XtTranspose(processingOptions, gpi, pictureTarget, this);
						});
			}
			else
			{
				this.PrepareSource(pictureTarget);
			}
		}

		/// <summary>
		/// Upsamples the current picture into the specified size using the specified interpolation method.
		/// </summary>
		/// <param name="targetSize">The target image size.</param>
		/// <param name="interpolation">The interpolation method to apply.</param>
		/// <param name="processingOptions">The processing options.</param>
		/// <returns>The resampled picture.</returns>
		public SpatialPicture Upsample(IntegerSize targetSize, Interpolation interpolation, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(this.IsCached);
			// Only enlarging is allowed. A target smaller than the source in either dimension
			// fails this check.
			Checks.CheckTrue(targetSize.Width >= this.Width && targetSize.Height >= this.Height);
			Checks.CheckNotNull(interpolation);

			if (this.Size == targetSize)
			{
				// For an equal size the result is a plain clone, made without the caller's
				// processing options.
				return (SpatialPicture)this.Clone();
			}

			GpuProcessingInfo gpi;
			this.GetProcessingInfo(ref processingOptions, out gpi);

			SpatialPictureProperties pp = (SpatialPictureProperties)this.GetProperties();
			pp.Width = targetSize.Width;
			pp.Height = targetSize.Height;
			
			SpatialPicture result = null;

			if (gpi.UseGpu)
			{
				result = new SpatialPicture(pp, processingOptions);
				GpuProvider.Launch(
					processingOptions,
					gpi,
					delegate
						{
							gpi.PictureProcessor.XtUpsample(processingOptions, gpi, result, this);
						});
			}
			else
			{
				int planes = this.Planes;
				int sourceWidth = this.Width;
				int sourceHeight = this.Height;
				int destWidth = targetSize.Width;
				int destHeight = targetSize.Height;
				int right = sourceWidth - 1;
				int lower = sourceHeight - 1;

				result = new SpatialPicture(pp);

				// Destination-to-source step. For example, a width of 4 upsampled to 8 gives 0.5,
				// so destination column 7 samples source x = 3.5. Because the ratio is at most 1,
				// the sampled coordinate never passes right or lower. Those bounds are given to
				// the interpolation for neighbours that lie beyond the last pixel.
				double xScale = (double)sourceWidth / destWidth;
				double yScale = (double)sourceHeight / destHeight;

				switch (this.BitDepth)
				{
					case BitDepth.Bpp8:
						// 8bpp bitmap
						byte[,,] sourceBitmap8 = (byte[,,])this.Data;
						byte[,,] destBitmap8 = (byte[,,])result.Data;

						// iterating through the subpixels of the destination image bitmap 
						for (int y1 = 0; y1 < destHeight; y1++)
						{
							double currentY = y1 * yScale;
							for (int x1 = 0; x1 < destWidth; x1++)
							{
								double currentX = x1 * xScale;
								// Writes every plane of the destination pixel (x1, y1) from the
								// source sampled at the fractional position.
								interpolation.CopyPixel8(destBitmap8, x1, y1, sourceBitmap8, currentX, currentY, planes, right, lower);
							}
						}
						
						break;

					case BitDepth.Bpp16:
						// 16bpp bitmap
						ushort[,,] sourceBitmap16 = (ushort[,,])this.Data;
						ushort[,,] destBitmap16 = (ushort[,,])result.Data;

						// iterating through the subpixels of the destination image bitmap 
						for (int y1 = 0; y1 < destHeight; y1++)
						{
							double currentY = y1 * yScale;
							for (int x1 = 0; x1 < destWidth; x1++)
							{
								double currentX = x1 * xScale;
								interpolation.CopyPixel16(destBitmap16, x1, y1, sourceBitmap16, currentX, currentY, planes, right, lower);
							}
						}

						break;

					case BitDepth.Bpp32:
						// 32bpp bitmap
						float[,,] sourceBitmap32 = (float[,,])this.Data;
						float[,,] destBitmap32 = (float[,,])result.Data;

						// iterating through the subpixels of the destination image bitmap 
						for (int y1 = 0; y1 < destHeight; y1++)
						{
							double currentY = y1 * yScale;
							for (int x1 = 0; x1 < destWidth; x1++)
							{
								double currentX = x1 * xScale;
								interpolation.CopyPixel32(destBitmap32, x1, y1, sourceBitmap32, currentX, currentY, planes, right, lower);
							}
						}
						
						break;
						
					case BitDepth.Bpp64:
						// 64bpp bitmap
						double[,,] sourceBitmap64 = (double[,,])this.Data;
						double[,,] destBitmap64 = (double[,,])result.Data;

						// iterating through the subpixels of the destination image bitmap 
						for (int y1 = 0; y1 < destHeight; y1++)
						{
							double currentY = y1 * yScale;
							for (int x1 = 0; x1 < destWidth; x1++)
							{
								double currentX = x1 * xScale;
								interpolation.CopyPixel64(destBitmap64, x1, y1, sourceBitmap64, currentX, currentY, planes, right, lower);
							}
						}

						break;
				}
			}
			
			return result;
		}
		
		#endregion

		#endregion
	}
}
