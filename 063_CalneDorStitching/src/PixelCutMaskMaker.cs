/*
 * Decides, pixel by pixel, whether the image or the canvas supplies each pixel of their overlap by
 * running a minimum cut over a grid graph, then writes that choice into the blend mask.
 * UpdateBlendMask copies the overlap pixels of image and canvas into pictures the size of the
 * overlap and can blur them. It builds one graph node per labelled pixel that has a neighbour to
 * link to. Each link costs the colour mismatch between image and canvas at its two pixels.
 * Boykov-Kolmogorov max flow then splits the nodes into a source side and a sink side, and
 * source-side pixels are taken from the image. The saveNodes helper writes the node labels to a
 * picture when debug writing is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Math.Graphs;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

using MathNet.Numerics;

namespace CalneDor.Stitching
{
	/// <summary>
	/// This class is used to find the cuts in the overlapping regions between two images. The cut is needed to find the edge of an image to make it blend seamlessly when it's put onto a canvas with other images that overlap it.
	/// </summary>
	internal sealed class PixelCutMaskMaker : MaskMaker
	{
		/// <summary>
		/// Values of the 16-bit label mask, spaced evenly at 65535 / 5 = 13107 apart. LabelOverlap
		/// marks the pixels whose owner the cut decides. The image and canvas labels mark pixels
		/// whose owner is already fixed.
		/// </summary>
		private const ushort LabelEmpty = 0;
		private const ushort LabelCanvasEdge = 13107;
		private const ushort LabelCanvas = 26214;
		private const ushort LabelOverlap = 39321;
		private const ushort LabelImage = 52428;
		private const ushort LabelImageEdge = 65535;

		/// <summary>
		/// Node labels passed to GraphNode and read back after the max flow. A source label turns
		/// the pixel into an image pixel in the blend mask; any other label turns it into a canvas
		/// pixel.
		/// </summary>
		private const byte NodeLabelFree = 0;
		private const byte NodeLabelSource = 1;
		private const byte NodeLabelSink = 2;

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public PixelCutMaskMaker()
		{
		}

		/// <summary>
		/// Updates the blend mask in an overlap region between the image and the canvas.
		/// </summary>
		/// <param name="data">The data to use to update the blend mask.</param>
		/// <param name="nodeIndex">The index of the node to use to generate the blend mask.</param>
		/// <param name="componentIndex">The index of the component to use to generate the blend mask.</param>
		/// <param name="pictureImage">The image to use to update the blend mask.</param>
		/// <param name="pictureCanvas">The canvas to use to update the blend mask.</param>
		/// <param name="pictureLabelMask">The label mask to use to update the blend mask.</param>
		/// <param name="pictureBlendMask">The blend mask to update.</param>
		/// <param name="overlapBounds">The overlap bounds to use to update the blend mask.</param>
		/// <param name="processingOptions">The processing options to use to update the blend mask.</param>
		/// <param name="processingInfo">The processing info to use to update the blend mask.</param>
		protected override void UpdateBlendMask(object data, int nodeIndex, int componentIndex, SpatialPicture pictureImage, SpatialPicture pictureCanvas, SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask, IntegerBounds overlapBounds, ProcessingOptions processingOptions, GpuProcessingInfo processingInfo)
		{
			// The data argument must be a PixelCutMaskMakerData, because its PreSmoothingSigma
			// controls the optional blur below.
			CalneDor.Core.Checks.CheckType(data, typeof(PixelCutMaskMakerData), false);

			PixelCutMaskMakerData blendData = (PixelCutMaskMakerData)data;

				Array labelMaskData = (Array)pictureLabelMask.Data;

				UInt16[,,] labelMask;

				// The label mask is read as 16-bit whatever the image's bit depth is, so the cast
				// fails for a label mask of any other depth. It is indexed in image coordinates,
				// the same as the image, the canvas and the blend mask.
				labelMask = (UInt16[,,])labelMaskData;

				int planes = pictureImage.Planes;
				ColorSpace colorSpace = pictureImage.ColorSpace;
				BitDepth bitDepth = pictureImage.BitDepth;

				// Only 8-bit, 16-bit and float data with one to three planes get past here, and
				// each later switch branches on these cases.
				CalneDor.Base.Checks.CheckPlanes(planes, 1, 3);
				CalneDor.Base.Checks.CheckBitDepth(bitDepth, BitDepth.Bpp8, BitDepth.Bpp16, BitDepth.Bpp32);

				int overlapWidth = overlapBounds.Width;
				int overlapHeight = overlapBounds.Height;

				// These pictures are indexed from the top-left corner of overlapBounds, so image
				// position (Left + i, Top + j) maps to overlap position (i, j). Only pixels
				// labelled LabelOverlap are copied into them; all other pixels keep whatever the
				// new picture starts with.
				SpatialPicture pictureImageOverlap = new SpatialPicture(colorSpace, bitDepth, overlapWidth, overlapHeight);
				SpatialPicture pictureCanvasOverlap = new SpatialPicture(colorSpace, bitDepth, overlapWidth, overlapHeight);
			// This picture takes the image's bit depth so that the isTransparent and isInside
			// closures later can cast its data with the same per-depth switch. It also serves as
			// the mask input for the blur.
			SpatialPicture pictureLabelMaskOverlap = new SpatialPicture(ColorSpace.Gray, bitDepth, overlapWidth, overlapHeight);

				switch (bitDepth)
				{
					case BitDepth.Bpp8:
						{
							byte[, ,] pictureImageData;
							byte[, ,] pictureCanvasData;
							byte[, ,] pictureImageOverlapData;
							byte[, ,] pictureCanvasOverlapData;

							pictureImageData = (byte[, ,])pictureImage.Data;
							pictureCanvasData = (byte[, ,])pictureCanvas.Data;
							pictureImageOverlapData = (byte[, ,])pictureImageOverlap.Data;
							pictureCanvasOverlapData = (byte[, ,])pictureCanvasOverlap.Data;

							for (int p = 0; p < planes; p++)
							{
							// Two counters advance together: imJ/imI index the full-size pictures
							// and olJ/olI index the overlap pictures. The loops stop on the
							// overlap counters.
							int olJ = 0;
							for (int imJ = overlapBounds.Top; olJ < overlapHeight; imJ++, olJ++)
							{
								int olI = 0;
								for (int imI = overlapBounds.Left; olI < overlapWidth; imI++, olI++)
									{
									if (labelMask[0, imJ, imI] == LabelOverlap)
										{
										pictureImageOverlapData[p, olJ, olI] = pictureImageData[p, imJ, imI];
										pictureCanvasOverlapData[p, olJ, olI] = pictureCanvasData[p, imJ, imI];
										}
									}
								}
							}

						byte[, ,] pictureLabelMaskOverlapData = (byte[, ,])pictureLabelMaskOverlap.Data;

						int olJj = 0;
						for (int imJj = overlapBounds.Top; olJj < overlapHeight; imJj++, olJj++)
						{
							int olIj = 0;
							for (int imIj = overlapBounds.Left; olIj < overlapWidth; imIj++, olIj++)
							{
								// Binary overlap mask: the type's maximum where the label is
								// LabelOverlap and its minimum everywhere else, so for 8-bit an
								// overlap pixel becomes 255 and any other pixel becomes 0.
								pictureLabelMaskOverlapData[0, olJj, olIj] = (labelMask[0, imJj, imIj] == LabelOverlap) ? Byte.MaxValue : Byte.MinValue;
							}
						}
					break;
					}

				case BitDepth.Bpp16:
					{
						UInt16[, ,] pictureImageData;
						UInt16[, ,] pictureCanvasData;
						UInt16[, ,] pictureImageOverlapData;
						UInt16[, ,] pictureCanvasOverlapData;

						pictureImageData = (UInt16[, ,])pictureImage.Data;
						pictureCanvasData = (UInt16[, ,])pictureCanvas.Data;
						pictureImageOverlapData = (UInt16[, ,])pictureImageOverlap.Data;
						pictureCanvasOverlapData = (UInt16[, ,])pictureCanvasOverlap.Data;

						for (int p = 0; p < planes; p++)
						{
						int olJ = 0;
						for (int imJ = overlapBounds.Top; olJ < overlapHeight; imJ++, olJ++)
						{
							int olI = 0;
							for (int imI = overlapBounds.Left; olI < overlapWidth; imI++, olI++)
								{
								if (labelMask[0, imJ, imI] == LabelOverlap)
									{
									pictureImageOverlapData[p, olJ, olI] = pictureImageData[p, imJ, imI];
									pictureCanvasOverlapData[p, olJ, olI] = pictureCanvasData[p, imJ, imI];
									}
								}
							}
						}

					UInt16[, ,] pictureLabelMaskOverlapData = (UInt16[, ,])pictureLabelMaskOverlap.Data;

					int olJj = 0;
					for (int imJj = overlapBounds.Top; olJj < overlapHeight; imJj++, olJj++)
					{
						int olIj = 0;
						for (int imIj = overlapBounds.Left; olIj < overlapWidth; imIj++, olIj++)
						{
							pictureLabelMaskOverlapData[0, olJj, olIj] = (labelMask[0, imJj, imIj] == LabelOverlap) ? UInt16.MaxValue : UInt16.MinValue;
						}
					}
					break;
				}

				case BitDepth.Bpp32:
					{
						float[, ,] pictureImageData;
						float[, ,] pictureCanvasData;
						float[, ,] pictureImageOverlapData;
						float[, ,] pictureCanvasOverlapData;

						pictureImageData = (float[, ,])pictureImage.Data;
						pictureCanvasData = (float[, ,])pictureCanvas.Data;
						pictureImageOverlapData = (float[, ,])pictureImageOverlap.Data;
						pictureCanvasOverlapData = (float[, ,])pictureCanvasOverlap.Data;

						for (int p = 0; p < planes; p++)
						{
						int olJ = 0;
						for (int imJ = overlapBounds.Top; olJ < overlapHeight; imJ++, olJ++)
						{
							int olI = 0;
							for (int imI = overlapBounds.Left; olI < overlapWidth; imI++, olI++)
								{
								if (labelMask[0, imJ, imI] == LabelOverlap)
									{
									pictureImageOverlapData[p, olJ, olI] = pictureImageData[p, imJ, imI];
									pictureCanvasOverlapData[p, olJ, olI] = pictureCanvasData[p, imJ, imI];
									}
								}
							}
						}

					float[, ,] pictureLabelMaskOverlapData = (float[, ,])pictureLabelMaskOverlap.Data;

					int olJj = 0;
					for (int imJj = overlapBounds.Top; olJj < overlapHeight; imJj++, olJj++)
					{
						int olIj = 0;
						for (int imIj = overlapBounds.Left; olIj < overlapWidth; imIj++, olIj++)
						{
							pictureLabelMaskOverlapData[0, olJj, olIj] = (labelMask[0, imJj, imIj] == LabelOverlap) ? 1F : 0F;
						}
					}
						break;
					}
				}

			// The blur only runs when the sigma is above numerical zero. It smooths noise out of
			// the image and canvas copies so that the differences computed later, which become the
			// link weights, are less sensitive to single pixels.
			if (blendData.PreSmoothingSigma > Precision.DoublePrecision)
			{
				double radius = ConvolutionKernel.GetRadius(blendData.PreSmoothingSigma);

				ConvolutionKernel kernel = ConvolutionKernel.Create(ConvolutionKernelType.Gaussian2D, radius);
				ConvolutionJobData convolutionData = new ConvolutionJobData(kernel, true);

				ConvolutionJob job = ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial2D);

				// The overlap label mask is given as the second input together with the picture to
				// blur, and the output overwrites that picture in place. The same job object and
				// kernel data are reused for the canvas pass.
				job.SetInputPictures(pictureImageOverlap, pictureLabelMaskOverlap);
				job.SetOutputPictures(pictureImageOverlap);

				JobStatusInfo resultConvolution = job.Start(convolutionData);

				// A stopped job ends the whole method early and passes the stop on through the
				// base status. Any other status that is not Completed throws.
				if (resultConvolution.Status == JobStatus.Stopped)
				{
					base.UpdateStatus(JobStatus.Stopped, "");

					return;
				}
				else if (resultConvolution.Status != JobStatus.Completed)
				{
					throw new ApplicationException("Canvas blur failed.");
				}

				job.SetInputPictures(pictureCanvasOverlap, pictureLabelMaskOverlap);
				job.SetOutputPictures(pictureCanvasOverlap);

				resultConvolution = job.Start(convolutionData);

				if (resultConvolution.Status == JobStatus.Stopped)
				{
					base.UpdateStatus(JobStatus.Stopped, "");

					return;
				}
				else if (resultConvolution.Status != JobStatus.Completed)
				{
					throw new ApplicationException("Image blur failed.");
				}

				// When debug writing is on, the blurred copies and the overlap mask are saved as
				// 8-bit PNGs named by node index.
				if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.DirectWrite)
				{
					pictureImageOverlap.SaveFile(string.Format(@"{0}\Node{1}_Overlap_Blurred_Image.png", DebugUtils.Path, nodeIndex), CommonImageFormats.Png, BitDepth.Bpp8);
					pictureCanvasOverlap.SaveFile(string.Format(@"{0}\Node{1}_Overlap_Blurred_Canvas.png", DebugUtils.Path, nodeIndex), CommonImageFormats.Png, BitDepth.Bpp8);
					pictureLabelMaskOverlap.SaveFile(string.Format(@"{0}\Node{1}_Overlap_Label.png", DebugUtils.Path, nodeIndex), CommonImageFormats.Png, BitDepth.Bpp8);
				}
			}

			// One entry per overlap pixel. LabelEdge.None marks a pixel with no graph node. Any
			// other entry holds the node index, assigned in row-major order, plus flags for which
			// of the four neighbours the node links to.
			LabelEdge[,] graphEdgeInputs = new LabelEdge[overlapHeight, overlapWidth];

			// These counts size the node and arc arrays exactly, so the second pass below must
			// visit the same pixels in the same order.
			int inputNodesCount = 0;
			int arcsCount = 0;

			// ij and i count rows and columns inside the overlap and are used for the border
			// checks. im and olI are full-size label mask coordinates, despite the name olI.
			int ij = 0;
			int im = overlapBounds.Top;
			while (ij < overlapHeight)
			{
				int i = 0;
					int olI = overlapBounds.Left;
				while (i < overlapWidth)
					{
				UInt16 value = labelMask[0, im, olI];

				// Empty pixels belong to neither picture and never get a node.
				if (value == LabelEmpty)
					{
						graphEdgeInputs[ij, i] = LabelEdge.None;
					}
					else
					{
						bool isOverlap;
						bool isAlwaysOnImage;
						bool isEmptyArc;

						// Pixels labelled image or image edge, and pixels labelled canvas or
						// canvas edge, are fixed pixels. They only link to LabelOverlap neighbours
						// (isEmptyArc). The two groups differ in the isOverlap and isAlwaysOnImage
						// flags that are passed to LabelEdge.
						switch (value)
						{
							case LabelImage:
							case LabelImageEdge:
								isOverlap = true;
								isAlwaysOnImage = false;
								isEmptyArc = true;
								break;

							case LabelCanvasEdge:
							case LabelCanvas:
								isOverlap = false;
								isAlwaysOnImage = true;
								isEmptyArc = true;
								break;

							// LabelOverlap, the only label not listed above, lands here. Such a
							// pixel links to every non-empty neighbour, which includes fixed
							// pixels.
							default:
								isOverlap = false;
								isAlwaysOnImage = false;
								isEmptyArc = false;
								break;
						}

						int nodeArcs = 0;
						// A link is built only when the neighbour lies inside the overlap
						// rectangle. These rules make links symmetric: an overlap pixel next to an
						// image pixel links to it, and the image pixel links back because its
						// neighbour is LabelOverlap. Two fixed pixels next to each other never
						// link. For example, an image pixel whose only overlap neighbour is above
						// it gets just arcUp.
						bool arcRight = i < overlapWidth - 1 && ((isEmptyArc) ? labelMask[0, im, olI + 1] == LabelOverlap : labelMask[0, im, olI + 1] != LabelEmpty);
						bool arcDown = ij < overlapHeight - 1 && ((isEmptyArc) ? labelMask[0, im + 1, olI] == LabelOverlap : labelMask[0, im + 1, olI] != LabelEmpty);
						bool arcLeft = i > 0 && ((isEmptyArc) ? labelMask[0, im, olI - 1] == LabelOverlap : labelMask[0, im, olI - 1] != LabelEmpty);
						bool arcUp = ij > 0 && ((isEmptyArc) ? labelMask[0, im - 1, olI] == LabelOverlap : labelMask[0, im - 1, olI] != LabelEmpty);

						if (arcRight)
						{
							nodeArcs++;
						}
						if (arcDown)
						{
							nodeArcs++;
						}
						if (arcLeft)
						{
							nodeArcs++;
						}
						if (arcUp)
						{
							nodeArcs++;
						}

						// A pixel with no links gets no node and adds nothing to the counts. An
						// example is an image pixel surrounded only by image pixels.
						if (nodeArcs == 0)
						{
							graphEdgeInputs[ij, i] = LabelEdge.None;
						}
						else
						{
							graphEdgeInputs[ij, i] = new LabelEdge(inputNodesCount, isOverlap, isAlwaysOnImage, arcRight, arcDown, arcLeft, arcUp);
							inputNodesCount++;
							arcsCount += nodeArcs;
						}
					}

					i++;
					olI++;
				}

				ij++;
				im++;
			}

			// These closures read the binary overlap mask in overlap coordinates (x = column, y =
			// row). isInside is true only for LabelOverlap pixels, and isTransparent is true for
			// every other pixel.
			Func<int, int, bool> isTransparent;
			Func<int, int, bool> isInside;

			switch (bitDepth)
			{
				case BitDepth.Bpp8:
					{
						byte[, ,] labelOverlapData = (byte[, ,])pictureLabelMaskOverlap.Data;

						isTransparent = (x, y) => labelOverlapData[0, y, x] == Byte.MinValue;
						isInside = (x, y) => labelOverlapData[0, y, x] == Byte.MaxValue;

						break;
					}

				case BitDepth.Bpp16:
					{
						UInt16[, ,] labelOverlapData = (UInt16[, ,])pictureLabelMaskOverlap.Data;

						isTransparent = (x, y) => labelOverlapData[0, y, x] == UInt16.MinValue;
						isInside = (x, y) => labelOverlapData[0, y, x] == UInt16.MaxValue;

						break;
					}

				case BitDepth.Bpp32:
					{
						float[, ,] labelOverlapData = (float[, ,])pictureLabelMaskOverlap.Data;

						isTransparent = (x, y) => labelOverlapData[0, y, x] == 0F;
						isInside = (x, y) => labelOverlapData[0, y, x] == 1F;

						break;
					}

				default:
					{
						throw new ApplicationException(string.Format("Cut mask makers can't use pictures with bit depth {0}.", bitDepth));
					}
			}

			// getWeight(x1, y1, x2, y2) adds up the image-versus-canvas difference at both pixels
			// and scales the sum by weightRange, the largest sum possible. The result is the link
			// capacity, so the cut prefers to run where the two pictures agree.
			double weightRange = 0.0;
			Func<int, int, int, int, UInt16> getWeight = null;

			switch (planes)
			{
				case 1:
					{
						switch (bitDepth)
						{
							case BitDepth.Bpp8:
								{
									byte[, ,] pictureImageOverlapData = (byte[, ,])pictureImageOverlap.Data;
									byte[, ,] pictureCanvasOverlapData = (byte[, ,])pictureCanvasOverlap.Data;

									// For 8-bit gray the result lies in 0..255. For example,
									// differences of 10 and 30 give round(40 * 255 / 510) = 20.
									weightRange = 255.0 * 2.0;

									getWeight = (x1, y1, x2, y2) =>
									{
										double difference1 = System.Math.Abs(pictureImageOverlapData[0, y1, x1] - pictureCanvasOverlapData[0, y1, x1]);
										double difference2 = System.Math.Abs(pictureImageOverlapData[0, y2, x2] - pictureCanvasOverlapData[0, y2, x2]);

										return (UInt16)System.Math.Round((difference1 + difference2) * 255.0 / weightRange);
									};

									break;
								}

							case BitDepth.Bpp16:
								{
									UInt16[, ,] pictureImageOverlapData = (UInt16[, ,])pictureImageOverlap.Data;
									UInt16[, ,] pictureCanvasOverlapData = (UInt16[, ,])pictureCanvasOverlap.Data;

									weightRange = 65535.0 * 2.0;

									getWeight = (x1, y1, x2, y2) =>
									{
										double difference1 = System.Math.Abs(pictureImageOverlapData[0, y1, x1] - pictureCanvasOverlapData[0, y1, x1]);
										double difference2 = System.Math.Abs(pictureImageOverlapData[0, y2, x2] - pictureCanvasOverlapData[0, y2, x2]);

										return (UInt16)System.Math.Round((difference1 + difference2) * 65535.0 / weightRange);
									};

									break;
								}

							case BitDepth.Bpp32:
								{
									float[, ,] pictureImageOverlapData = (float[, ,])pictureImageOverlap.Data;
									float[, ,] pictureCanvasOverlapData = (float[, ,])pictureCanvasOverlap.Data;

									// For float data the range assumes samples in 0..1. A
									// difference sum of 2 then maps to 65535, the same scale as
									// 16-bit.
									weightRange = 2.0;

									getWeight = (x1, y1, x2, y2) =>
									{
										double difference1 = System.Math.Abs(pictureImageOverlapData[0, y1, x1] - pictureCanvasOverlapData[0, y1, x1]);
										double difference2 = System.Math.Abs(pictureImageOverlapData[0, y2, x2] - pictureCanvasOverlapData[0, y2, x2]);

										return (UInt16)System.Math.Round((difference1 + difference2) * 65535.0 / weightRange);
									};

									break;
								}
						}

						break;
					}

				case 3:
					{
						switch (bitDepth)
						{
							case BitDepth.Bpp8:
								{
									byte[, ,] pictureImageOverlapData = (byte[, ,])pictureImageOverlap.Data;
									byte[, ,] pictureCanvasOverlapData = (byte[, ,])pictureCanvasOverlap.Data;

									// For colour the difference is the Euclidean distance over the
									// three planes, and the result is scaled to 0..65535. For
									// example, at 8-bit with a difference of (10, 0, 0) at both
									// pixels: 20 * 65535 / (2 * sqrt(3 * 255 * 255)) ≈ 20 * 65535
									// / 883.35 ≈ 1484.
									weightRange = 2.0 * System.Math.Sqrt(255.0 * 255.0 + 255.0 * 255.0 + 255.0 * 255.0);

									getWeight = (x1, y1, x2, y2) =>
									{
										double firstPlane2 = pictureImageOverlapData[2, y1, x1] - pictureCanvasOverlapData[2, y1, x1];
										double firstPlane1 = pictureImageOverlapData[1, y1, x1] - pictureCanvasOverlapData[1, y1, x1];
										double firstPlane0 = pictureImageOverlapData[0, y1, x1] - pictureCanvasOverlapData[0, y1, x1];
										double secondPlane2 = pictureImageOverlapData[2, y2, x2] - pictureCanvasOverlapData[2, y2, x2];
										double secondPlane1 = pictureImageOverlapData[1, y2, x2] - pictureCanvasOverlapData[1, y2, x2];
										double secondPlane0 = pictureImageOverlapData[0, y2, x2] - pictureCanvasOverlapData[0, y2, x2];

										double difference1 = System.Math.Sqrt(firstPlane2 * firstPlane2 + firstPlane1 * firstPlane1 + firstPlane0 * firstPlane0);
										double difference2 = System.Math.Sqrt(secondPlane2 * secondPlane2 + secondPlane1 * secondPlane1 + secondPlane0 * secondPlane0);

										return (UInt16)System.Math.Round((difference1 + difference2) * 65535.0 / weightRange);
									};

									break;
								}

							case BitDepth.Bpp16:
								{
									UInt16[, ,] pictureImageOverlapData = (UInt16[, ,])pictureImageOverlap.Data;
									UInt16[, ,] pictureCanvasOverlapData = (UInt16[, ,])pictureCanvasOverlap.Data;

									weightRange = 2.0 * System.Math.Sqrt(65535.0 * 65535.0 + 65535.0 * 65535.0 + 65535.0 * 65535.0);

									getWeight = (x1, y1, x2, y2) =>
									{
										double firstPlane2 = pictureImageOverlapData[2, y1, x1] - pictureCanvasOverlapData[2, y1, x1];
										double firstPlane1 = pictureImageOverlapData[1, y1, x1] - pictureCanvasOverlapData[1, y1, x1];
										double firstPlane0 = pictureImageOverlapData[0, y1, x1] - pictureCanvasOverlapData[0, y1, x1];
										double secondPlane2 = pictureImageOverlapData[2, y2, x2] - pictureCanvasOverlapData[2, y2, x2];
										double secondPlane1 = pictureImageOverlapData[1, y2, x2] - pictureCanvasOverlapData[1, y2, x2];
										double secondPlane0 = pictureImageOverlapData[0, y2, x2] - pictureCanvasOverlapData[0, y2, x2];

										double difference1 = System.Math.Sqrt(firstPlane2 * firstPlane2 + firstPlane1 * firstPlane1 + firstPlane0 * firstPlane0);
										double difference2 = System.Math.Sqrt(secondPlane2 * secondPlane2 + secondPlane1 * secondPlane1 + secondPlane0 * secondPlane0);

										return (UInt16)System.Math.Round((difference1 + difference2) * 65535.0 / weightRange);
									};

									break;
								}

							case BitDepth.Bpp32:
								{
									float[, ,] pictureImageOverlapData = (float[, ,])pictureImageOverlap.Data;
									float[, ,] pictureCanvasOverlapData = (float[, ,])pictureCanvasOverlap.Data;

									weightRange = 2.0 * System.Math.Sqrt(3.0);

									getWeight = (x1, y1, x2, y2) =>
									{
										double firstPlane2 = pictureImageOverlapData[2, y1, x1] - pictureCanvasOverlapData[2, y1, x1];
										double firstPlane1 = pictureImageOverlapData[1, y1, x1] - pictureCanvasOverlapData[1, y1, x1];
										double firstPlane0 = pictureImageOverlapData[0, y1, x1] - pictureCanvasOverlapData[0, y1, x1];
										double secondPlane2 = pictureImageOverlapData[2, y2, x2] - pictureCanvasOverlapData[2, y2, x2];
										double secondPlane1 = pictureImageOverlapData[1, y2, x2] - pictureCanvasOverlapData[1, y2, x2];
										double secondPlane0 = pictureImageOverlapData[0, y2, x2] - pictureCanvasOverlapData[0, y2, x2];

										double difference1 = System.Math.Sqrt(firstPlane2 * firstPlane2 + firstPlane1 * firstPlane1 + firstPlane0 * firstPlane0);
										double difference2 = System.Math.Sqrt(secondPlane2 * secondPlane2 + secondPlane1 * secondPlane1 + secondPlane0 * secondPlane0);

										return (UInt16)System.Math.Round((difference1 + difference2) * 65535.0 / weightRange);
									};

									break;
								}
						}

						break;
					}

				// A two-plane picture passes the earlier 1..3 plane check but is rejected here.
				default:
					{
						throw new ApplicationException(string.Format("Cut mask makers can only use pictures witn one or three planes, {0} found.", planes));
					}
			}

			// Weights for horizontal pairs. The entry (i, j) holds the cost of the link between
			// overlap pixels (i, j) and (i + 1, j), so the picture is one column narrower than the
			// overlap. Only pairs where both pixels are LabelOverlap are written.
			SpatialPicture pictureWeights = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, overlapWidth - 1, overlapHeight);

			UInt16[, ,] pictureWeightsData = (UInt16[, ,])pictureWeights.Data;

			for (int j = 0; j < overlapHeight; j++)
			{
				for (int i = 0; i < overlapWidth - 1; i++)
				{
					if (isInside(i, j) && isInside(i + 1, j))
					{
						pictureWeightsData[0, j, i] = getWeight(i, j, i + 1, j);
					}
				}
			}

			// Weights for vertical pairs. The entry (i, j) links (i, j) and (i, j + 1), so the
			// picture is one row shorter than the overlap.
			SpatialPicture pictureWeightsDown = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, overlapWidth, overlapHeight - 1);

			UInt16[, ,] pictureWeightsDownData = (UInt16[, ,])pictureWeightsDown.Data;

			for (int j = 0; j < overlapHeight - 1; j++)
			{
				for (int i = 0; i < overlapWidth; i++)
				{
					if (isInside(i, j) && isInside(i, j + 1))
					{
						pictureWeightsDownData[0, j, i] = getWeight(i, j, i, j + 1);
					}
				}
			}

			GraphNode[] nodes = new GraphNode[inputNodesCount];
			GraphEdge[] arcs = new GraphEdge[arcsCount];

			// Every node gets at least one arc, because pixels with none were given
			// LabelEdge.None. The arcs of each node sit next to each other in arcs, starting at
			// the running offset countArcs.
			List<int> sourceConstraints = new List<int>(inputNodesCount);
			List<int> sinkConstraints = new List<int>(inputNodesCount);

			int countArcs = 0;

			// Scratch buffer holding the at most four arcs of the current node before they are
			// copied into arcs.
			GraphEdge[] arcsInput = new GraphEdge[4];

			// Walks the pixels in the same row-major order used when node indices and counts were
			// assigned, so the offsets stay inside the arrays sized above.
			for (int j = 0; j < overlapHeight; j++)
			{
				for (int i = 0; i < overlapWidth; i++)
				{
					LabelEdge input = graphEdgeInputs[j, i];

					if (input.IsUnassigned)
					{
						continue;
					}

					// IsEndpoint decides whether a node is a fixed terminal. A link gets the full
					// capacity UInt16.MaxValue if either of its ends is a terminal, so that link
					// is never the cheapest to cut. Only links between two free nodes use the
					// computed weights.
					bool isOverlap = input.IsEndpoint;

					int countNext = 0;

					if (input.IsClosed)
					{
						// The right neighbour uses the horizontal weight at (i, j). The left
						// branch below reads (i - 1, j), so both directions of one pixel pair get
						// the same capacity.
						arcsInput[countNext] = new GraphEdge(!isOverlap && !graphEdgeInputs[j, i + 1].IsEndpoint ? pictureWeightsData[0, j, i] : UInt16.MaxValue, graphEdgeInputs[j, i + 1].Index, -1, -1);
						countNext++;
					}
					if (input.IsHorizontal)
					{
						// The down neighbour uses the vertical weight at (i, j), and the up branch
						// reads (i, j - 1), which keeps the pair symmetric in the same way.
						arcsInput[countNext] = new GraphEdge(!isOverlap && !graphEdgeInputs[j + 1, i].IsEndpoint ? pictureWeightsDownData[0, j, i] : UInt16.MaxValue, graphEdgeInputs[j + 1, i].Index, -1, -1);
						countNext++;
					}
					if (input.IsInner)
					{
						arcsInput[countNext] = new GraphEdge(!isOverlap && !graphEdgeInputs[j, i - 1].IsEndpoint ? pictureWeightsData[0, j, i - 1] : UInt16.MaxValue, graphEdgeInputs[j, i - 1].Index, -1, -1);
						countNext++;
					}
					if (input.IsBorder)
					{
						arcsInput[countNext] = new GraphEdge(!isOverlap && !graphEdgeInputs[j - 1, i].IsEndpoint ? pictureWeightsDownData[0, j - 1, i] : UInt16.MaxValue, graphEdgeInputs[j - 1, i].Index, -1, -1);
						countNext++;
					}

					// Chains the node's arcs through EdgeNext to the next slot. The last arc is
					// stored as built with -1, which ends the chain for the loops that walk it
					// later.
					for (int k = 0; k < countNext - 1; k++)
					{
						GraphEdge arc = arcsInput[k];

						arc.EdgeNext = countArcs + k + 1;

						arcs[countArcs + k] = arc;
					}

					arcs[countArcs + countNext - 1] = arcsInput[countNext - 1];

					GraphNode node;

					// A terminal node goes on the source side if IsStart is set and on the sink
					// side otherwise. Non-terminal nodes start free, and the max flow assigns
					// their side.
					if (isOverlap)
					{
						if (input.IsStart)
						{
							node = new GraphNode(NodeLabelSource, 0, countArcs, -1);
							sourceConstraints.Add(input.Index);
						}
						else
						{
							node = new GraphNode(NodeLabelSink, 0, countArcs, -1);
							sinkConstraints.Add(input.Index);
						}
					}
					else
					{
						node = new GraphNode(NodeLabelFree, 0, countArcs, -1);
					}

					// The node goes into the slot given by its own index, and EdgeFirst points to
					// the first of its arcs just written.
					nodes[input.Index] = node;

					countArcs += countNext;
				}
			}

			// When debug writing is on, copies of both weight pictures are normalised and saved as
			// 8-bit PNGs, then disposed.
			if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.DirectWrite)
				{
				SpatialPicture pictureWeightsClone = (SpatialPicture)pictureWeights.Clone();

				pictureWeightsClone.Normalize(true);

				pictureWeightsClone.SaveFile(string.Format(@"{0}\Node{1}_Part{2}_GraphCutsNodeMask_Weights_Right.png", DebugUtils.Path, nodeIndex, componentIndex), CommonImageFormats.Png, BitDepth.Bpp8);

				pictureWeightsClone.Dispose();

				pictureWeightsClone = (SpatialPicture)pictureWeightsDown.Clone();

				pictureWeightsClone.Normalize(true);

				pictureWeightsClone.SaveFile(string.Format(@"{0}\Node{1}_Part{2}_GraphCutsNodeMask_Weights_Down.png", DebugUtils.Path, nodeIndex, componentIndex), CommonImageFormats.Png, BitDepth.Bpp8);

				pictureWeightsClone.Dispose();
			}

			// Links each arc to its opposite arc by scanning the arc chain of the target node for
			// an arc pointing back to node i. The link rules above make every link symmetric, so a
			// match exists. Each pair is assigned twice, once from each end, with the same result.
			for (int i = 0; i < nodes.Length; i++)
			{
				int arcIndex = nodes[i].EdgeFirst;

				while (arcIndex != -1)
				{
					GraphEdge arc = arcs[arcIndex];

					int targetFirst = nodes[arc.NodeTarget].EdgeFirst;

					while (targetFirst != -1)
					{
						GraphEdge targetArc = arcs[targetFirst];

						if (targetArc.NodeTarget == i)
						{
							arcs[arcIndex].EdgeReverse = targetFirst;
							arcs[targetFirst].EdgeReverse = arcIndex;

							break;
						}

						targetFirst = targetArc.EdgeNext;
					}

					arcIndex = arc.EdgeNext;
				}
			}

			// Saves the node labels before the max flow and again after it, using the suffixes
			// _Before and _After, so the two results can be compared.
			if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.DirectWrite)
			{
				saveNodes(graphEdgeInputs, nodes, overlapWidth, overlapHeight, nodeIndex, componentIndex, "_Before");
			}

			Graph graph = new Graph(nodes, arcs);

			// The blend mask below is read from the labels in the same nodes array after
			// ComputeMaxFlow and Fill have run on the graph built from it.
			MaxFlowAlgorithm maxflow = MaxFlowAlgorithm.FromType(MaxFlowAlgorithmType.BoykovKolmogorov);
			maxflow.ComputeMaxFlow(graph);

			graph.Fill();

			if (DebugUtils.GetLevel(typeof(MaskMaker)) == DebugLevel.DirectWrite)
			{
				saveNodes(graphEdgeInputs, nodes, overlapWidth, overlapHeight, nodeIndex, componentIndex, "_After");
			}

			// The blend mask is written in full-size coordinates within overlapBounds, and its own
			// bit depth picks the branch. Image pixels become fully image and canvas pixels become
			// fully canvas. A LabelOverlap pixel with a node takes the image if its node ended up
			// with the source label and the canvas otherwise. Edge-labelled and empty pixels, and
			// overlap pixels without a node, keep their previous mask value.
			switch (pictureBlendMask.BitDepth)
			{
				case BitDepth.Bpp8:
					{
						byte[, ,] pictureBlendMaskData = (byte[, ,])pictureBlendMask.Data;

						int olJ = 0;
						int imJ = overlapBounds.Top;
						while (olJ < overlapHeight)
						{
							int olI = 0;
								int imIj = overlapBounds.Left;
							while (olI < overlapWidth)
							{
							ushort value = labelMask[0, imJ, imIj];

							if (value == LabelImage)
							{
									pictureBlendMaskData[0, imJ, imIj] = 255;
							}
							else if (value == LabelCanvas)
							{
									pictureBlendMaskData[0, imJ, imIj] = 0;
								}
								else if (!isTransparent(olI, olJ))
								{
									LabelEdge graphNodeInput = graphEdgeInputs[olJ, olI];

									if (!graphNodeInput.IsUnassigned)
									{
									GraphNode node = nodes[graphNodeInput.Index];

									pictureBlendMaskData[0, imJ, imIj] = (node.Label == NodeLabelSource) ? Byte.MaxValue : Byte.MinValue;
									}
								}

							olI++;
								imIj++;
							}

							olJ++;
							imJ++;
						}
					break;
				}

				case BitDepth.Bpp16:
					{
						UInt16[, ,] pictureBlendMaskData = (UInt16[, ,])pictureBlendMask.Data;

						int olJ = 0;
						int imJ = overlapBounds.Top;
						while (olJ < overlapHeight)
						{
							int olI = 0;
							int imIj = overlapBounds.Left;
							while (olI < overlapWidth)
							{
								UInt16 value = labelMask[0, imJ, imIj];

							if (value == LabelImage)
							{
								pictureBlendMaskData[0, imJ, imIj] = UInt16.MaxValue;
							}
							else if (value == LabelCanvas)
							{
								pictureBlendMaskData[0, imJ, imIj] = 0;
							}
								else if (!isTransparent(olI, olJ))
								{
									LabelEdge graphNodeInput = graphEdgeInputs[olJ, olI];

									if (!graphNodeInput.IsUnassigned)
									{
									GraphNode node = nodes[graphNodeInput.Index];

									pictureBlendMaskData[0, imJ, imIj] = (node.Label == NodeLabelSource) ? UInt16.MaxValue : UInt16.MinValue;
									}
								}

							olI++;
								imIj++;
						}

						olJ++;
						imJ++;
						}
					break;
				}

				case BitDepth.Bpp32:
					{
						float[, ,] pictureBlendMaskData = (float[, ,])pictureBlendMask.Data;

						int olJ = 0;
						int imJ = overlapBounds.Top;
						while (olJ < overlapHeight)
						{
							int olI = 0;
							int imIj = overlapBounds.Left;
							while (olI < overlapWidth)
							{
								UInt16 value = labelMask[0, imJ, imIj];

							if (value == LabelImage)
							{
								pictureBlendMaskData[0, imJ, imIj] = 1F;
							}
							else if (value == LabelCanvas)
							{
								pictureBlendMaskData[0, imJ, imIj] = 0F;
							}
								else if (!isTransparent(olI, olJ))
								{
									LabelEdge graphNodeInput = graphEdgeInputs[olJ, olI];

									if (!graphNodeInput.IsUnassigned)
									{
									GraphNode node = nodes[graphNodeInput.Index];

									pictureBlendMaskData[0, imJ, imIj] = (node.Label == NodeLabelSource) ? 1F : 0F;
									}
								}

							olI++;
								imIj++;
						}

						olJ++;
						imJ++;
						}
					break;
				}
			}

			// The temporary overlap and weight pictures are released only on this path. The
			// stopped-blur path returns before reaching here.
			pictureImageOverlap.Dispose();
			pictureCanvasOverlap.Dispose();
			pictureLabelMaskOverlap.Dispose();

			pictureWeights.Dispose();
			pictureWeightsDown.Dispose();
		}

		/// <summary>
		/// Debug output showing each node's label over the overlap in RGB. Plane 2 is set for
		/// source nodes, plane 0 for sink nodes, and mid gray (127) for free nodes. Pixels with no
		/// node are left as the new picture starts.
		/// </summary>
		private static void saveNodes(LabelEdge[,] graphEdgeInputs, GraphNode[] nodes, int width, int height, int nodeIndex, int componentIndex, string index)
		{
				SpatialPicture pictureGraph = new SpatialPicture(ColorSpace.Rgb, BitDepth.Bpp8, width, height);

				byte[, ,] pictureGraphData = (byte[, ,])pictureGraph.Data;

			for (int j = 0; j < height; j++)
			{
				for (int i = 0; i < width; i++)
				{
				LabelEdge graphNodeInput = graphEdgeInputs[j, i];

				// A pixel without a node has no entry in nodes, so it is skipped before indexing.
				if (graphNodeInput.IsUnassigned)
				{
					continue;
				}

				GraphNode node = nodes[graphNodeInput.Index];

					if (node.Label == NodeLabelSource)
						{
					pictureGraphData[0, j, i] = 0;
					pictureGraphData[1, j, i] = 0;
					pictureGraphData[2, j, i] = 255;
				}
				else if (node.Label == NodeLabelSink)
					{
					pictureGraphData[0, j, i] = 255;
					pictureGraphData[1, j, i] = 0;
					pictureGraphData[2, j, i] = 0;
				}
				else if (node.Label == NodeLabelFree)
				{
					pictureGraphData[0, j, i] = 127;
					pictureGraphData[1, j, i] = 127;
					pictureGraphData[2, j, i] = 127;
				}
				}
			}

			// The file name carries the node index, the component index and the given suffix, so
			// the snapshots from before and after the max flow do not overwrite each other.
			pictureGraph.SaveFile(string.Format(@"{0}\Node{1}_Part{2}_GraphCutsNodeMask_GraphNodes{3}.png", DebugUtils.Path, nodeIndex, componentIndex, index), CommonImageFormats.Png, BitDepth.Bpp8);
			pictureGraph.Dispose();
		}
	}
}
