/*
 * Stitches a planar mosaic by drawing each picture on the mosaic path, in order, onto a shared
 * canvas and a 16-bit label canvas that records which picture owns each canvas pixel. For each
 * picture, RenderMosaic copies the canvas region that the picture covers into working buffers. It
 * then maps every pixel of that region back into the source picture by inverse reprojection and
 * interpolates the picture into the region. Where the picture overlaps pixels already labelled,
 * and blending is enabled, it runs the mask maker and then the blender on that overlap. The label
 * and pixel updates are then merged, and the buffers are written back to the canvas. The static
 * Cudafy kernels repeat the per-pixel label and overlap steps for device buffers.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Imaging.Utils;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Renderer for planar scenes.
	/// </summary>
	public sealed class PlanarRenderer : Renderer
	{
		const int op = 1;

		/// <inheritdoc cref="Job.AllowedProcessingModes"/>
		protected override ProcessingModes AllowedProcessingModes
		{
			// Allows direct processing and both streaming modes (in place and to file).
			get { return ProcessingModes.Direct | ProcessingModes.StreamInPlace | ProcessingModes.StreamToFile; }
		}

		/// <summary>
		/// Constructs a PlanarRenderer object.
		/// </summary>
		public PlanarRenderer(Mosaic mosaic) : base(mosaic) { }

		/// <inheritdoc cref="Renderer.RenderMosaic"/>
		protected override void RenderMosaic(RendererData jobData, MaskMaker maskMaker, Blender blender)
		{
			// The mask settings are cloned, so raising MaskPadding below leaves the caller's
			// jobData unchanged.
			MaskMakerData maskMakerData = (MaskMakerData)jobData.MaskMakerData.Clone();
			IDictionary<int, MosaicGraphNode> nodes = Mosaic.Nodes;
			IList<PathNode> path;

			#region Alias

			path = Mosaic.Path;
			Canvas canvas = Mosaic.Canvas;
			// The interpolator is built for the canvas plane count, so it writes as many planes as
			// the canvas holds.
			Interpolation interpolation = Interpolation.FromType(jobData.InterpolationType, CanvasData.PictureCanvas.Planes);
			ProcessingOptions processingOptionsWork = ProcessingOptions.WithoutLock();
			GpuProcessingInfo gpuInfo = GpuProvider.GetProcessingInfo(ProcessingOptions, false);
			GpuDevice gpu = gpuInfo.Device;
			bool useGpu = CanvasData.UseGpu;
			// On the GPU path, the mask maker and blender must run on the same device id as this
			// renderer, because their buffers are passed between them without relocation;
			// Checks.CheckEqual enforces this.
			if (useGpu)
			{
				if (maskMaker != null)
					Checks.CheckEqual(maskMaker.ProcessingOptions.DeviceId, gpu.Id);
				if (blender != null)
					Checks.CheckEqual(blender.ProcessingOptions.DeviceId, gpu.Id);
			}

			#endregion

			int planes = CanvasData.PictureCanvas.Planes;
			// The mask padding is raised to at least 1 (0 becomes 1, 3 stays 3).
			maskMakerData.MaskPadding = Math.Max(maskMakerData.MaskPadding, 1);

			//Not so glorious, but so...
			UpdateStatus(0, path.Count, "", "");

			// The pictures are rendered in path order, and that order matters: each picture is
			// blended only against the labels left by the ones before it, and the first one is
			// never blended.
			for (int n = 0; n < path.Count; n++)
			{
				int nodeIndex;                                              //index (in the Images collection) of the working reference
				PathNode current;                                           //path element currently being rendered
				ushort label;                                               //work variable; stores individual picture label
				CalneDor.Base.IntegerBounds overlapReductionArea;        //reduction area on current canvas to contain the current image
				Point imageCanvasPosition;                                  //canvas coords
				Point imageBitmapPosition;                                  //bitmap coords

				// GetImageLabel gives the value written into the label canvas for every pixel this
				// picture claims.
				current = path[n];
				nodeIndex = current.IndexCurrent;
				label = GetImageLabel(nodeIndex);
				imageCanvasPosition = Point.Zero;
				imageBitmapPosition = Point.Zero;

				CanvasImageBounds bounds;
				// A path node with no image bounds on the canvas is skipped, but it still counts
				// toward progress and the stop check.
				if (canvas.ImageBounds.TryGetValue(nodeIndex, out bounds))
				{
					// Only the first bounds entry is used as this picture's area on the canvas.
					overlapReductionArea = bounds.ImageBounds.First();

					MosaicGraphNode node = nodes[nodeIndex];
					// The reprojection is cloned because its lens camera matrix is rescaled below
					// for the loaded picture size, and the shared canvas bounds must stay
					// unscaled.
					Reprojection reprojection = (Reprojection)bounds.Reprojection.Clone();
					double factor = reprojection.CameraMatrixTarget.Scale;
					// LoadPicture may change factor through ref, so it can return the picture at
					// another scale; the same factor is then passed to the mask load.
					SpatialPicture imageSrc = (SpatialPicture)Mosaic.PictureProvider.LoadPicture(node.Index, node.PictureSize, CanvasData.BitDepth, ref factor);
					// This 8-bit mask marks which source pixels are valid. It may be null, in
					// which case every pixel that maps inside the picture counts as valid.
					SpatialPicture imageLabel = (SpatialPicture)Mosaic.PictureProvider.LoadPicture(node.Index, node.PictureSize, BitDepth.Bpp8, ref factor, CalneDorResources._PictureMask);
					// Scale and principal point are both multiplied by the load factor, so inverse
					// reprojection lands in the loaded picture's pixel grid. Example: with factor
					// 0.5, a principal point offset of (400, 300) becomes (200, 150).
					reprojection.LensModel.CameraMatrix.Scale *= factor;
					reprojection.LensModel.CameraMatrix.PrincipalPointOffset = reprojection.LensModel.CameraMatrix.PrincipalPointOffset.Multiply(factor);
					SpatialPicture imageSrcWork;
					SpatialPicture imageLabelWork;
					// With useGpu set, device copies are made, and the host pictures stay alive
					// until they are disposed at the end.
					if (useGpu)
					{
						imageSrcWork = imageSrc.RelocateNew(PictureLocation.Gpu, ProcessingOptions);
						imageLabelWork = imageLabel != null ? imageLabel.RelocateNew(PictureLocation.Gpu, ProcessingOptions) : null;
					}
					else
					{
						imageSrcWork = imageSrc;
						imageLabelWork = imageLabel;
					}

					int imageWidth = imageSrcWork.Width;
					int imageHeight = imageSrcWork.Height;
					// xMax and yMax are the largest valid source indices, used for the bounds test
					// on reprojected points.
					int xMax = imageWidth - 1;
					int yMax = imageHeight - 1;

					//reduction area for render/blend operation
					IntegerBounds renderingArea = overlapReductionArea.Expand(1);
					// The rendering area is the picture's canvas area grown by one pixel on each
					// side, which keeps a one-pixel border around it for the padding used by the
					// mask and the label kernel.
					int renderingWidth = renderingArea.Width;
					int renderingHeight = renderingArea.Height;

					// These buffers hold a copy of the canvas and label canvas over the rendering
					// area. They are changed in place and written back with SetViewport near the
					// end.
					SpatialPicture imageDst;
					SpatialPicture imageLabelDst;
					if (useGpu)
					{
						imageDst = new SpatialPicture(ColorSpace.Rgb, CanvasData.BitDepth, renderingArea.Width, renderingArea.Height, gpu, ProcessingOptions);
						imageLabelDst = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, renderingArea.Width, renderingArea.Height, gpu, ProcessingOptions);

						imageDst.Clear(processingOptionsWork);
						imageLabelDst.Clear(processingOptionsWork);
					}
					else
					{
						imageDst = new SpatialPicture(ColorSpace.Rgb, CanvasData.BitDepth, renderingArea.Width, renderingArea.Height);
						imageLabelDst = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, renderingArea.Width, renderingArea.Height);
					}
					CanvasData.PictureCanvas.GetViewport(imageDst, renderingArea);
					CanvasData.PictureLabel.GetViewport(imageLabelDst, renderingArea);

					//interpolate from current image to destination image
					IntegerBounds newBounds;
					CoordsPicture mappedRaster;
					newBounds = IntegerBounds.Zero;
					// The coordinate raster is built on the host only; with useGpu set, this step
					// throws NotSupportedException.
					if (useGpu)
					{
						mappedRaster = null;
						throw new NotSupportedException();
					}

					// The raster has three planes per pixel: plane 0 is the source X, plane 1 is
					// the source Y, and plane 2 is a validity flag (1 mapped, 0 not). The
					// interpolator reads it to know where to sample.
					mappedRaster = new CoordsPicture(renderingWidth, renderingHeight);
					float[,,] dataCoords = (float[,,])mappedRaster.Data;
					// This branch runs when a picture mask exists. A pixel is mapped only if it
					// lands inside the picture and the mask value at its rounded position is above
					// 127. Example: a point at (3.6, 2.4) tests mask[0, 2, 4].
					if (imageLabelWork != null)
					{
						byte[,,] dataLabel = (byte[,,])imageLabelWork.Data;

						for (int y = 0; y < renderingHeight; y++)
						{
							for (int x = 0; x < renderingWidth; x++)
							{
								// The canvas point is the rendering area's top-left corner,
								// shifted by -1, plus the pixel offset. W = 1 makes it a
								// homogeneous point for the inverse reprojection.
								imageCanvasPosition.X = renderingArea.Left - 1 + x;
								imageCanvasPosition.Y = renderingArea.Top - 1 + y;
								imageCanvasPosition.W = 1;
								imageBitmapPosition = reprojection.ReprojectPointInverse(imageCanvasPosition);
								// The bounds test uses the unrounded coordinates, and X <= xMax
								// keeps the rounded index at or below xMax, so the mask lookup
								// stays in range.
								if (imageBitmapPosition.X >= 0 && imageBitmapPosition.Y >= 0 && imageBitmapPosition.X <= xMax && imageBitmapPosition.Y <= yMax && dataLabel[0, (int)Math.Round(imageBitmapPosition.Y), (int)Math.Round(imageBitmapPosition.X)] > 127)
								{
									dataCoords[0, y, x] = (float)imageBitmapPosition.X;
									dataCoords[1, y, x] = (float)imageBitmapPosition.Y;
									dataCoords[2, y, x] = 1;
								}
								else
								{
									// An unmapped pixel gets X = -1 and flag 0; plane 1 is not
									// written.
									dataCoords[0, y, x] = -1;
									dataCoords[2, y, x] = 0;
								}
							}
						}
					}
					else
					{
						// With no mask, every point that falls inside the picture bounds counts as
						// mapped.
						for (int y = 0; y < renderingHeight; y++)
						{
							for (int x = 0; x < renderingWidth; x++)
							{
								imageCanvasPosition.X = renderingArea.Left - 1 + x;
								imageCanvasPosition.Y = renderingArea.Top - 1 + y;
								imageCanvasPosition.W = 1;
								imageBitmapPosition = reprojection.ReprojectPointInverse(imageCanvasPosition);
								if (imageBitmapPosition.X >= 0 && imageBitmapPosition.Y >= 0 && imageBitmapPosition.X <= xMax && imageBitmapPosition.Y <= yMax)
								{
									dataCoords[0, y, x] = (float)imageBitmapPosition.X;
									dataCoords[1, y, x] = (float)imageBitmapPosition.Y;
									dataCoords[2, y, x] = 1;
								}
								else
								{
									dataCoords[0, y, x] = -1;
									dataCoords[2, y, x] = 0;
								}
							}
						}
					}

					// Blending is skipped for the first path element, since the canvas has nothing
					// to blend with yet, and whenever the blender type is None.
					bool blend = n != 0 && jobData.BlenderType != BlenderType.None;
					SpatialPicture imageBlendCanvas;
					// When blending, the picture is interpolated into a separate blank buffer, so
					// the existing canvas pixels in imageDst stay intact for the mask maker and
					// blender to compare against.
					if (blend)
					{
						if (useGpu)
						{
							imageBlendCanvas = null;
							GpuProvider.Launch(ProcessingOptions, gpuInfo, () =>
							{
								imageBlendCanvas = new SpatialPicture(ColorSpace.Rgb, CanvasData.BitDepth, renderingWidth, renderingHeight, gpu, processingOptionsWork);
								imageBlendCanvas.Clear(processingOptionsWork);
							});
						}
						else
						{
							imageBlendCanvas = new SpatialPicture(ColorSpace.Rgb, CanvasData.BitDepth, renderingWidth, renderingHeight);
						}
						interpolation.InterpolateImage(imageSrcWork, imageBlendCanvas, mappedRaster, ProcessingOptions);
					}
					else
					{
						imageBlendCanvas = null;
						// Without blending, the picture is interpolated straight over the canvas
						// copy wherever the raster is valid.
						interpolation.InterpolateImage(imageSrcWork, imageDst, mappedRaster, ProcessingOptions);
					}

					// This block builds a four-state mask over the rendering area: 0x9999 where
					// the new picture and an existing label both cover the pixel, 0xffff for the
					// new picture only, 0x3333 for an existing label only, and 0 for neither.
					SpatialPicture imageLabelMaskWork = null;
					if (blend)
					{
						if (useGpu)
						{
							imageLabelMaskWork = null;
							GpuProvider.Launch(ProcessingOptions, gpuInfo, () =>
							{
								imageLabelMaskWork = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, renderingArea.Width, renderingArea.Height, gpu, processingOptionsWork);
								GpuLaunchInfo launchInfo = gpuInfo.GetLaunchInfo(renderingArea.Width, renderingArea.Height);
								// The device kernel gets a padding of 1 and leaves that one-pixel
								// border unwritten; the host loop below covers every pixel.
								int[] padding = gpu.Gpu.CopyToDevice(new int[] { 1 });
								gpu.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelPlanarRendererUpdateLabelMaskWork,
									/*input*/(ushort[,,])imageLabelDst.Data, (float[,,])mappedRaster.Data, /*output*/(ushort[,,])imageLabelMaskWork.Data, padding);
								gpu.Gpu.Free(padding);
							});
						}
						else
						{
							imageLabelMaskWork = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, renderingArea.Width, renderingArea.Height);

							ushort[,,] dataLabelDst = (ushort[,,])imageLabelDst.Data;
							float[,,] dataCoordsWork = (float[,,])mappedRaster.Data;
							ushort[,,] dataLabelMaskWork = (ushort[,,])imageLabelMaskWork.Data;

							int xMax16 = renderingArea.Width;
							int yMax16 = renderingArea.Height;
							for (int y16 = 0; y16 < yMax16; y16++)
							{
								for (int x16 = 0; x16 < xMax16; x16++)
								{
									bool maskNonZero = dataCoordsWork[2, y16, x16] != 0;
									bool labelNonZero = dataLabelDst[0, y16, x16] != 0;
									if (maskNonZero)
										dataLabelMaskWork[0, y16, x16] = labelNonZero ? (ushort)0x9999 : (ushort)0xffff;
									else
										dataLabelMaskWork[0, y16, x16] = labelNonZero ? (ushort)0x3333 : (ushort)0;
								}
							}
						}

						// newBounds is the largest box found on the 0x9999 overlap pixels; it
						// limits the mask maker and the blender, and sizes the device overlap
						// launch.
						newBounds = BoundingBox.FindLargest(imageLabelMaskWork, Color.GetValue64((ushort)0x9999), ProcessingOptions);
						// Blending only proceeds when there is a real overlap box. Without one the
						// picture is interpolated straight onto the canvas viewport, and the label
						// step below claims its pixels as without blending.
						blend &= newBounds.IsPositive;
						if (!blend)
							interpolation.InterpolateImage(imageSrcWork, imageDst, mappedRaster, ProcessingOptions);
						// At full debug level, the separately interpolated picture is saved;
						// device buffers are first copied to memory and the copy is disposed after
						// saving.
						if (DebugUtils.GetLevel(typeof(Renderer)) == DebugLevel.Full)
						{
							SpatialPicture result;
							result = useGpu ? imageBlendCanvas.RelocateNew(PictureLocation.Memory, ProcessingOptions) : imageBlendCanvas;
							result.SaveFile(String.Format(CalneDorResources._PicturePlanesPattern, DebugUtils.Path, n), CalneDorResources._PicturePlaneSuffix, BitDepth.Bpp8);
							if (useGpu)
								result.Dispose();
						}
					}
					// This path marks every mapped pixel of the rendering area with this picture's
					// label, overwriting any earlier label there.
					if (!blend)
					{
						if (useGpu)
						{
							GpuProvider.Launch(ProcessingOptions, gpuInfo, () =>
							{
								GpuLaunchInfo launchInfo = gpuInfo.GetLaunchInfo(renderingArea.Width, renderingArea.Height);
								ushort[] labelDevice = gpu.Gpu.CopyToDevice(new ushort[] { label });
								gpu.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelPlanarRendererUpdateLabelWork,
									/*input*/(float[,,])mappedRaster.Data, /*output*/(ushort[,,])imageLabelDst.Data, labelDevice);
								gpu.Gpu.Free(labelDevice);
							});
						}
						else
						{
							float[,,] dataCoordsWork = (float[,,])mappedRaster.Data;
							ushort[,,] dataLabelDst = (ushort[,,])imageLabelDst.Data;

							for (int y16 = 0; y16 < renderingArea.Height; y16++)
							{
								for (int x16 = 0; x16 < renderingArea.Width; x16++)
								{
									// Only raster pixels with a nonzero validity flag take the
									// label; all others keep their previous owner.
									if (dataCoordsWork[2, y16, x16] != 0)
										dataLabelDst[0, y16, x16] = label;
								}
							}
						}
						// No seam mask is used on this path. The cleanup at the end disposes the
						// blend buffers only when blend is still true.
						imageLabelMaskWork = null;
					}
					// At full debug level, the canvas viewport with this picture applied is saved
					// under the per-step picture pattern.
					if (DebugUtils.GetLevel(typeof(Renderer)) == DebugLevel.Full)
					{
						SpatialPicture result;
						result = useGpu ? imageDst.RelocateNew(PictureLocation.Memory, ProcessingOptions) : imageDst;
						result.SaveFile(String.Format(CalneDorResources._PicturePattern, DebugUtils.Path, n), CalneDorResources._PicturePlaneSuffix, BitDepth.Bpp8);
						if (useGpu)
							result.Dispose();
					}
					if (blend)
					{
						// The mask maker gets the new picture, the canvas copy, the four-state
						// mask, and the overlap box, and it produces the blend mask read below.
						maskMaker.SetInput(nodeIndex, imageBlendCanvas, imageDst, imageLabelMaskWork, newBounds);
						JobStatusInfo maskMakerStatus = maskMaker.Start(maskMakerData);
						// If the mask maker does not succeed, its status is reported, this
						// picture's buffers are released, and rendering stops. The canvas keeps
						// only the pictures written before this one.
						if (maskMakerStatus.Status != JobStatus.Success)
						{
							UpdateStatus(maskMakerStatus.Status, "");

							if (useGpu)
							{
								GpuProvider.Launch(ProcessingOptions, gpuInfo, () =>
								{
									imageSrc.Dispose();
									imageSrcWork.Dispose(processingOptionsWork);
									if (imageLabel != null)
									{
										imageLabel.Dispose();
										imageLabelWork.Dispose(processingOptionsWork);
									}
									imageDst.Dispose(processingOptionsWork);
									imageLabelDst.Dispose(processingOptionsWork);
									imageBlendCanvas.Dispose(processingOptionsWork);
									mappedRaster.Dispose(processingOptionsWork);
									imageLabelMaskWork.Dispose(processingOptionsWork);
								});
								return;
							}
							imageSrcWork.Dispose();
							if (imageLabelWork != null)
								imageLabelWork.Dispose();
							imageDst.Dispose();
							imageLabelDst.Dispose();
							imageBlendCanvas.Dispose();
							mappedRaster.Dispose();
							imageLabelMaskWork.Dispose();
							return;
						}
						// The blend mask is owned here once it is taken; it is disposed after the
						// merge step below.
						SpatialPicture imageBlendMask = maskMaker.PictureBlendMask;

						// The blender gets the same inputs plus the blend mask; a failure ends
						// rendering with the same cleanup as a mask maker failure.
						blender.SetInput(nodeIndex, imageBlendCanvas, imageDst, imageLabelMaskWork, imageBlendMask, newBounds);
						JobStatusInfo blenderStatus = blender.Start(jobData.BlenderData);
						if (blenderStatus.Status != JobStatus.Success)
						{
							UpdateStatus(blenderStatus.Status, "");

							if (useGpu)
							{
								GpuProvider.Launch(ProcessingOptions, gpuInfo, () =>
								{
									imageSrc.Dispose();
									imageSrcWork.Dispose(processingOptionsWork);
									if (imageLabel != null)
									{
										imageLabel.Dispose();
										imageLabelWork.Dispose(processingOptionsWork);
									}
									imageDst.Dispose(processingOptionsWork);
									imageLabelDst.Dispose(processingOptionsWork);
									imageBlendCanvas.Dispose(processingOptionsWork);
									mappedRaster.Dispose(processingOptionsWork);
									imageLabelMaskWork.Dispose(processingOptionsWork);
								});
								return;
							}
							imageSrcWork.Dispose();
							if (imageLabelWork != null)
								imageLabelWork.Dispose();
							imageDst.Dispose();
							imageLabelDst.Dispose();
							imageBlendCanvas.Dispose();
							mappedRaster.Dispose();
							imageLabelMaskWork.Dispose();
							return;
						}

						// This step merges the results by the four-state mask. On overlap pixels,
						// the label changes only where the blend mask is at least half of full
						// scale. Pixels covered only by the new picture copy its values and take
						// its label. 0x3333 and 0 pixels stay untouched.
						if (useGpu)
						{
							GpuProvider.Launch(ProcessingOptions, gpuInfo, () =>
							{
								// The device launch grid is sized to newBounds, while each kernel
								// limits threads by the buffer size.
								GpuLaunchInfo launchInfo = gpuInfo.GetLaunchInfo(newBounds.Width, newBounds.Height);
								ushort[] labelDevice = gpu.Gpu.CopyToDevice(new ushort[] { label });
								switch (CanvasData.BitDepth)
								{
									case BitDepth.Bpp8:
										gpu.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelPlanarRendererUpdateOverlap8,
											(byte[,,])imageDst.Data, (byte[,,])imageBlendCanvas.Data, (ushort[,,])imageLabelMaskWork.Data, (ushort[,,])imageLabelDst.Data, (byte[,,])imageBlendMask.Data, labelDevice);
										break;
									case BitDepth.Bpp16:
										gpu.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelPlanarRendererUpdateOverlap16,
											(ushort[,,])imageDst.Data, (ushort[,,])imageBlendCanvas.Data, (ushort[,,])imageLabelMaskWork.Data, (ushort[,,])imageLabelDst.Data, (ushort[,,])imageBlendMask.Data, labelDevice);
										break;
									case BitDepth.Bpp32:
										gpu.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelPlanarRendererUpdateOverlap32,
											(float[,,])imageDst.Data, (float[,,])imageBlendCanvas.Data, (ushort[,,])imageLabelMaskWork.Data, (ushort[,,])imageLabelDst.Data, (float[,,])imageBlendMask.Data, labelDevice);
										break;
								}
								gpu.Gpu.Free(labelDevice);
							});
						}
						else
						{
							// The host merge walks the whole rendering area, one branch per canvas
							// bit depth; the three branches differ only in element type and in the
							// half-scale threshold.
							ushort[,,] dataLabelDst = (ushort[,,])imageLabelDst.Data;
							ushort[,,] dataLabelMaskWork = (ushort[,,])imageLabelMaskWork.Data;

							switch (CanvasData.BitDepth)
							{
								case BitDepth.Bpp8:
									{
										byte[,,] dataDst = (byte[,,])imageDst.Data;
										byte[,,] dataSrcWork = (byte[,,])imageBlendCanvas.Data;
										byte[,,] dataBlendMask = (byte[,,])imageBlendMask.Data;

										int xMax8 = renderingWidth;
										int yMax8 = renderingHeight;
										for (int y8 = 0; y8 < yMax8; y8++)
										{
											for (int x8 = 0; x8 < xMax8; x8++)
											{
												// Overlap pixels keep whatever imageDst holds after
												// the blender ran; only their label changes here.
												ushort s = dataLabelMaskWork[0, y8, x8];
												if (s == 0x9999)
												{ //both are non-zero (overlap)
													// 127 is about half of the 8-bit range, so the pixel
													// goes to this picture only where the blend mask
													// favours it.
													if (dataBlendMask[0, y8, x8] >= 127)
														dataLabelDst[0, y8, x8] = label;
												}
												else if (s == 0xffff || s == 0xcccc)
												{ //first is zero
													// Pixels of the new picture alone are copied plane
													// by plane from the interpolated buffer, since
													// imageDst still holds the old canvas values there.
													for (int p = 0; p < planes; p++)
														dataDst[p, y8, x8] = dataSrcWork[p, y8, x8];
													dataLabelDst[0, y8, x8] = label;
												}
											}
										}
									}
									break;
								case BitDepth.Bpp16:
									{
										ushort[,,] dataDst = (ushort[,,])imageDst.Data;
										ushort[,,] dataSrcWork = (ushort[,,])imageBlendCanvas.Data;
										ushort[,,] dataBlendMask = (ushort[,,])imageBlendMask.Data;

										int xMax16 = renderingWidth;
										int yMax16 = renderingHeight;
										for (int y16 = 0; y16 < yMax16; y16++)
										{
											for (int x16 = 0; x16 < xMax16; x16++)
											{
												ushort s = dataLabelMaskWork[0, y16, x16];
												if (s == 0x9999)
												{ //both are non-zero (overlap)
													// 0x7fff is the 16-bit half-scale threshold,
													// matching 127 for 8-bit masks.
													if (dataBlendMask[0, y16, x16] >= 0x7fff)
														dataLabelDst[0, y16, x16] = label;
												}
												else if (s == 0xffff || s == 0xcccc)
												{ //first is zero
													for (int p = 0; p < planes; p++)
														dataDst[p, y16, x16] = dataSrcWork[p, y16, x16];
													dataLabelDst[0, y16, x16] = label;
												}
											}
										}
									}
									break;
								case BitDepth.Bpp32:
									{
										float[,,] dataDst = (float[,,])imageDst.Data;
										float[,,] dataSrcWork = (float[,,])imageBlendCanvas.Data;
										float[,,] dataBlendMask = (float[,,])imageBlendMask.Data;

										int xMax32 = renderingWidth;
										int yMax32 = renderingHeight;
										for (int y32 = 0; y32 < yMax32; y32++)
										{
											for (int x32 = 0; x32 < xMax32; x32++)
											{
												ushort s = dataLabelMaskWork[0, y32, x32];
												if (s == 0x9999)
												{ //both are non-zero (overlap)
													// 32-bit masks are floats, so half scale is 0.5.
													if (dataBlendMask[0, y32, x32] >= 0.5f)
														dataLabelDst[0, y32, x32] = label;
												}
												else if (s == 0xffff || s == 0xcccc)
												{ //first is zero
													for (int p = 0; p < planes; p++)
														dataDst[p, y32, x32] = dataSrcWork[p, y32, x32];
													dataLabelDst[0, y32, x32] = label;
												}
											}
										}
									}
									break;
							}
						}
						imageBlendMask.Dispose();
					}
					// The updated pixels and labels are written back over the same rendering area
					// they were copied from.
					CanvasData.PictureCanvas.SetViewport(imageDst, renderingArea);
					CanvasData.PictureLabel.SetViewport(imageLabelDst, renderingArea);
					// At debug level or above, the whole canvas is saved after each step, and the
					// label canvas is drawn with the path so far.
					if (DebugUtils.GetLevel(typeof(Renderer)) >= DebugLevel.Debug)
					{
						SpatialPicture framework = CanvasData.PictureCanvas.ToRepresentativePicture();
						SpatialPicture labelView = CanvasData.PictureLabel.ToRepresentativePicture();
						if (useGpu)
						{
							framework.Relocate(PictureLocation.Memory, ProcessingOptions);
							labelView.Relocate(PictureLocation.Memory, ProcessingOptions);
						}
						framework.SaveFile(String.Format(CalneDorResources._PicturePatternUnit, DebugUtils.Path, n), CalneDorResources._PicturePlaneSuffix, BitDepth.Bpp8);
						DebugDrawLabels(labelView, path.ToList(), n, CalneDorResources._PictureSummaryPattern);
						framework.Dispose();
						labelView.Dispose();
					}
					// The cleanup mirrors what was allocated: the blend buffer and four-state mask
					// are disposed only when blend is still true. Device buffers are disposed
					// inside a GpuProvider launch with the unlocked options.
					if (useGpu)
					{
						GpuProvider.Launch(ProcessingOptions, gpuInfo, () =>
						{
							imageSrc.Dispose();
							imageSrcWork.Dispose(processingOptionsWork);
							if (imageLabel != null)
							{
								imageLabel.Dispose();
								imageLabelWork.Dispose(processingOptionsWork);
							}
							imageDst.Dispose(processingOptionsWork);
							imageLabelDst.Dispose(processingOptionsWork);
							mappedRaster.Dispose(processingOptionsWork);
							if (blend)
							{
								imageBlendCanvas.Dispose(processingOptionsWork);
								imageLabelMaskWork.Dispose(processingOptionsWork);
							}
						});
					}
					else
					{
						imageSrcWork.Dispose();
						if (imageLabelWork != null)
							imageLabelWork.Dispose();
						imageDst.Dispose();
						imageLabelDst.Dispose();
						mappedRaster.Dispose();
						if (blend)
						{
							imageBlendCanvas.Dispose();
							imageLabelMaskWork.Dispose();
						}
					}
					// OnImageRendered is raised only for pictures that had canvas bounds and
					// finished without error.
					OnImageRendered(nodeIndex);
				}

				// The stop check runs after every path element. Progress is then reported as
				// elements done out of path.Count.
				if (CheckStop()) return;
				UpdateStatus(n + 1, path.Count, "", "");
			}

			// The mask maker and blender are disposed here only after the loop runs through the
			// whole path.
			if (maskMaker != null)
				maskMaker.Dispose();
			if (blender != null)
				blender.Dispose();
		}

		/// <summary>
		/// This device kernel turns homogeneous coordinates into pixel coordinates: it divides X
		/// and Y by plane 2 and multiplies by scaleImage[0]. Points that land outside 0..boundImage
		/// are marked invalid. Example: (200, 100, w = 2) with scale 0.5 gives factor 0.25, so (50,
		/// 25), which is kept if the bounds are at least that large.
		/// </summary>
		[Cudafy]
		public static void KernelPlanarRendererNormalizeCoords(GThread thread, float[,,] dataCoords, float[] scaleImage, int[] boundImage)
		{
			int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int xCount = dataCoords.GetLength(2);
			int yCount = dataCoords.GetLength(1);
			if (x >= xCount || y >= yCount)
				return;

			// A zero plane-2 value marks the pixel as already unmapped, so it is left as is, which
			// also avoids a division by zero.
			float p = dataCoords[2, y, x];
			if (p == 0)
				return;
			float factor = scaleImage[0] / p;
			float xx = dataCoords[0, y, x] * factor;
			float yy = dataCoords[1, y, x] * factor;
			// boundImage holds the largest valid X and Y; a point that passes the test gets its
			// flag reset to 1.
			if (xx >= 0 && yy >= 0 && xx <= boundImage[0] && yy <= boundImage[1])
			{
				dataCoords[0, y, x] = xx;
				dataCoords[1, y, x] = yy;
				dataCoords[2, y, x] = 1;
			}
			else
			{
				dataCoords[0, y, x] = -1;
				dataCoords[2, y, x] = 0;
			}
		}

		/// <summary>
		/// This is the device form of the 8-bit host merge loop, with one thread per pixel; threads
		/// beyond the buffer width or height exit at once.
		/// </summary>
		[Cudafy]
		public static void KernelPlanarRendererUpdateOverlap8(GThread thread, byte[,,] dataCanvasWork, byte[,,] dataImageWork, ushort[,,] dataLabelMaskWork, ushort[,,] dataLabelWork, byte[,,] dataBlendMaskWork, ushort[] labelImage)
		{
			int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int xCount = dataCanvasWork.GetLength(2);
			int yCount = dataCanvasWork.GetLength(1);
			int planes = dataCanvasWork.GetLength(0);
			if (x >= xCount || y >= yCount)
				return;

			ushort s = dataLabelMaskWork[0, y, x];
			if (s == 0x9999)
			{ //both are non-zero (overlap)
				if (dataBlendMaskWork[0, y, x] >= 127)
					dataLabelWork[0, y, x] = labelImage[0];
			}
			else if (s == 0xffff || s == 0xcccc)
			{ //first is zero
				for (int p = 0; p < planes; p++)
					dataCanvasWork[p, y, x] = dataImageWork[p, y, x];
				dataLabelWork[0, y, x] = labelImage[0];
			}
		}

		/// <summary>
		/// This is the device form of the 16-bit merge, with 0x7fff as the blend-mask threshold for
		/// overlap pixels.
		/// </summary>
		[Cudafy]
		public static void KernelPlanarRendererUpdateOverlap16(GThread thread, ushort[,,] dataCanvasWork, ushort[,,] dataImageWork, ushort[,,] dataLabelMaskWork, ushort[,,] dataLabelWork, ushort[,,] dataBlendMaskWork, ushort[] labelImage)
		{
			int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int xCount = dataCanvasWork.GetLength(2);
			int yCount = dataCanvasWork.GetLength(1);
			int planes = dataCanvasWork.GetLength(0);
			if (x >= xCount || y >= yCount)
				return;

			ushort s = dataLabelMaskWork[0, y, x];
			if (s == 0x9999)
			{ //both are non-zero (overlap)
				if (dataBlendMaskWork[0, y, x] >= 0x7fff)
					dataLabelWork[0, y, x] = labelImage[0];
			}
			else if (s == 0xffff || s == 0xcccc)
			{ //first is zero
				for (int p = 0; p < planes; p++)
					dataCanvasWork[p, y, x] = dataImageWork[p, y, x];
				dataLabelWork[0, y, x] = labelImage[0];
			}
		}

		/// <summary>
		/// This is the device form of the 32-bit float merge, with 0.5 as the blend-mask threshold
		/// for overlap pixels.
		/// </summary>
		[Cudafy]
		public static void KernelPlanarRendererUpdateOverlap32(GThread thread, float[,,] dataCanvasWork, float[,,] dataImageWork, ushort[,,] dataLabelMaskWork, ushort[,,] dataLabelWork, float[,,] dataBlendMaskWork, ushort[] labelImage)
		{
			int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int xCount = dataCanvasWork.GetLength(2);
			int yCount = dataCanvasWork.GetLength(1);
			int planes = dataCanvasWork.GetLength(0);
			if (x >= xCount || y >= yCount)
				return;

			ushort s = dataLabelMaskWork[0, y, x];
			if (s == 0x9999)
			{ //both are non-zero (overlap)
				if (dataBlendMaskWork[0, y, x] >= 0.5f)
					dataLabelWork[0, y, x] = labelImage[0];
			}
			else if (s == 0xffff || s == 0xcccc)
			{ //first is zero
				for (int p = 0; p < planes; p++)
					dataCanvasWork[p, y, x] = dataImageWork[p, y, x];
				dataLabelWork[0, y, x] = labelImage[0];
			}
		}

		/// <summary>
		/// This is the device form of the four-state mask loop: it combines the raster validity
		/// flag and the existing label into 0x9999, 0xffff, 0x3333 or 0.
		/// </summary>
		[Cudafy]
		public static void KernelPlanarRendererUpdateLabelMaskWork(GThread thread, ushort[,,] dataLabelWork, float[,,] dataCoords, ushort[,,] dataLabelMaskWork, int[] padding)
		{
			int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int p = padding[0];
			// Threads within padding[0] of any edge return without writing. Example: with padding
			// 1 on a 10×8 raster, only x 1..8 and y 1..6 are set.
			if (x < p || y < p || x >= dataCoords.GetLength(2) - p || y >= dataCoords.GetLength(1) - p)
				return;

			bool maskNonZero = dataCoords[2, y, x] != 0;
			bool labelNonZero = dataLabelWork[0, y, x] != 0;
			if (maskNonZero)
				dataLabelMaskWork[0, y, x] = labelNonZero ? (ushort)0x9999 : (ushort)0xffff;
			else
				dataLabelMaskWork[0, y, x] = labelNonZero ? (ushort)0x3333 : (ushort)0;
		}

		/// <summary>
		/// This is the device form of the non-blend label step, with one thread per raster pixel.
		/// </summary>
		[Cudafy]
		public static void KernelPlanarRendererUpdateLabelWork(GThread thread, float[,,] dataCoords, ushort[,,] dataLabelWork, ushort[] labelImage)
		{
			int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			if (x >= dataCoords.GetLength(2) || y >= dataCoords.GetLength(1))
				return;

			// Only pixels with a nonzero raster flag take labelImage[0]; all others keep the label
			// already in the buffer.
			if (dataCoords[2, y, x] != 0)
				dataLabelWork[0, y, x] = labelImage[0];
		}
	}
}
