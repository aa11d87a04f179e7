/*
 * Renders a mosaic by warping each picture along the mosaic path into the shared canvas. For each
 * path entry the picture is loaded at a scale picked by the picture provider, and a reprojection
 * is built that maps viewport pixels back into picture coordinates. The affected canvas and label
 * regions are copied into a local viewport, and pixels are sampled there through an interpolation.
 * From the second image on, when blending is enabled and the image overlaps labeled canvas, a mask
 * maker and a blender merge new pixels with existing ones. Viewport colors and labels are then
 * written back, so each image sees the labels left by earlier ones.
 */
namespace CalneDor.Stitching
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using Color = System.Drawing.Color;
	using ImageFormat = System.Drawing.Imaging.ImageFormat;
	using System.Linq;
	using CalneDor.Base;
	using CalneDor.Base.ColorManagement;
	using CalneDor.Base.Imaging.Interpolation;
	using CalneDor.Base.Pictures;
	using CalneDor.Core.Debug;
	using CalneDor.Core.Jobs;

	/// <summary>
	/// A renderer implementation that warps each image onto the canvas through its reprojection.
	/// </summary>
	public sealed class WarpRenderer : Renderer
	{
		#region Constructors and Destructors

		/// <summary>
		/// All state comes from the base renderer built around the given mosaic.
		/// </summary>
		public WarpRenderer(Mosaic mosaic) : base(mosaic)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Processes path entries in order, one image at a time. Each pass writes its viewport back
		/// before the next image is loaded, so later images depend on the canvas and labels left by
		/// earlier ones.
		/// </summary>
		protected override void RenderMosaic(RendererData jobData, MaskMaker maskMaker, Blender blender)
		{
			// The mask maker data is cloned once and reused as the start data for every image's
			// mask run.
			var maskMakerData = (MaskMakerData)jobData.MaskMakerData.Clone();
			int channels = this.CanvasData.PictureCanvas.Planes;
			var canvas = this.Mosaic.Canvas;
			var nodes = this.Mosaic.Nodes;
			var path = this.Mosaic.Path;
			// One interpolation instance, sized to the canvas plane count, serves every image.
			var interpolation = Interpolation.FromType(jobData.InterpolationType, channels);

			this.UpdateStatus(0, path.Count, "", "");

			for (int i = 0; i < path.Count; i++)
			{
				var pathNode = path[i];
				int imageIndex = pathNode.IndexCurrent;
				// This label is written into the label plane wherever the image ends up owning a
				// pixel.
				ushort imageLabel = GetImageLabel(imageIndex);

				// The first path entry is never blended; it is written straight into an empty
				// viewport.
				bool blend = i > 0 && (jobData.BlenderType != BlenderType.None);

				CanvasImageBounds imageBounds;
				// Images without canvas bounds are skipped, but the progress counter still
				// advances and a stop request is still honoured.
				if (!canvas.ImageBounds.TryGetValue(imageIndex, out imageBounds))
				{
					if (this.CheckStop())
					{
						return;
					}

					this.UpdateStatus(i + 1, path.Count, "", "");
					continue;
				}

				var node = nodes[imageIndex];

				// Prepare image warper.
				var reprojectionData = (Reprojection)imageBounds.Reprojection.Clone();

				// This is the lens model of the cloned reprojection, so the scale changes below
				// affect the warp used for this image.
				var warpingPictureProvider = reprojectionData.LensModel;
				double scale = reprojectionData.CameraMatrixTarget.Scale;
				// The loader may change scale through the ref argument; the lens camera matrix and
				// principal point are then multiplied by it so the warp matches the loaded
				// resolution.
				var image = (SpatialPicture)this.Mosaic.PictureProvider.LoadPicture(
					node.Index, node.PictureSize, this.CanvasData.BitDepth, ref scale, null);
				warpingPictureProvider.CameraMatrix.Scale = reprojectionData.LensModel.CameraMatrix.Scale * scale;
				warpingPictureProvider.CameraMatrix.PrincipalPointOffset = reprojectionData.LensModel.CameraMatrix.PrincipalPointOffset.Multiply(scale);

				// The picture origin is taken to the canvas, rounded to a whole canvas pixel and
				// taken back, so the neutral rotation is centred on a pixel-aligned point.
				Point origin = new Point(0, 0, 1);
				origin = reprojectionData.Transform.Multiply(origin);
				origin = reprojectionData.ToCanvas(origin);
				origin = origin.Round();
				origin = reprojectionData.FromCanvas(origin);
				// With a single bounds region no rotation is applied; otherwise the target
				// projection supplies a rotation around the rounded origin.
				Matrix rotationMatrix = imageBounds.ImageBounds.Count == 1 ? Matrix.Identity : reprojectionData.ProjectionTarget.GetNeutralRotationMatrix(origin, reprojectionData, true);

				// Each image bounds region keeps its size and only has its left-top corner moved
				// through the rotation.
				var canvasBounds = imageBounds.ImageBounds.Select(b => CalcToCanvasBounds(reprojectionData, rotationMatrix, b)).ToArray();
				var imageBoundsArray = imageBounds.ImageBounds.ToArray();
				// The viewport is the union of all moved regions, and every per-image buffer below
				// is allocated at its size.
				var viewportBounds = canvasBounds.Aggregate((a, b) => a.UnionWith(b));
				int viewportWidth = viewportBounds.Width;
				int viewportHeight = viewportBounds.Height;
				var rect = new BoundsPair[canvasBounds.Length];
				for (int j = 0; j < canvasBounds.Length; j++)
				{
					var imageRect = imageBoundsArray[j];
					var canvasRect = canvasBounds[j];
					// Example: a region at canvas (120, 40) inside a viewport whose left-top is
					// (100, 30) lands at (20, 10) in viewport coordinates, with its size
					// unchanged.
					var viewportRect = new IntegerBounds(new IntegerPoint(canvasRect.Left - viewportBounds.Left, canvasRect.Top - viewportBounds.Top), canvasRect.Size);
					rect[j] = new BoundsPair(imageRect, viewportRect);
				}

				// Debug output draws each region's source and viewport rectangles as translucent
				// boxes into two PNG files.
				if (DebugUtils.GetLevel(typeof(Renderer)) == DebugLevel.On)
				{
					var bitmap = new Bitmap(canvas.Width, canvas.Height);
					var graphics = Graphics.FromImage(bitmap);
					var viewportBitmap = new Bitmap(viewportWidth, viewportHeight);
					var viewportGraphics = Graphics.FromImage(viewportBitmap);
					graphics.Clear(Color.Black);
					viewportGraphics.Clear(Color.Black);
					var brush = new SolidBrush(Color.FromArgb(64, Color.Gray));
					var pen = new Pen(Color.FromArgb(64, Color.White));
					foreach (var j in rect)
					{
						var imageB = j.Source.ToGdipRectangle();
						var viewportB = j.Target.ToGdipRectangle();
						graphics.FillRectangle(brush, imageB);
						graphics.DrawRectangle(pen, imageB);
						viewportGraphics.FillRectangle(brush, viewportB);
						viewportGraphics.DrawRectangle(pen, viewportB);
					}
					bitmap.Save($"{DebugUtils.Path}\\{i}_image_bounds.png", ImageFormat.Png);
					viewportBitmap.Save($"{DebugUtils.Path}\\{i}_viewport_bounds.png", ImageFormat.Png);
					graphics.Dispose();
					viewportGraphics.Dispose();
					bitmap.Dispose();
					viewportBitmap.Dispose();
				}

				// Moving the target principal point by the viewport left-top makes the mapper work
				// in viewport-local pixels, so canvas (130, 50) becomes (30, 20) in the example
				// above.
				var modifiedProjection = (CameraMatrix)reprojectionData.CameraMatrixTarget.Clone();
				modifiedProjection.PrincipalPointOffset =
					reprojectionData.CameraMatrixTarget.PrincipalPointOffset.Subtract((FloatingPoint)viewportBounds.LeftTop);

				// The forward transform applies the rotation after the image transform; the
				// inverse undoes the rotation first through its transpose, then the image
				// transform.
				var screeningTransform = rotationMatrix.Multiply(reprojectionData.Transform);
				var unsceeningTransform = reprojectionData.TransformInverse.Multiply(rotationMatrix.Transpose());

				var imageMapper = new Reprojection(warpingPictureProvider, screeningTransform,
												unsceeningTransform, true, reprojectionData.ProjectionTarget, modifiedProjection);

				// Load canvas viewport and its labels.
				var imageCanvasColorSpace = new SpatialPicture(this.CanvasData.ColorSpace, this.CanvasData.BitDepth, viewportWidth, viewportHeight);
				var imageLabelPicture = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, viewportWidth, viewportHeight);
				var bounds = new IntegerBounds(image.Size);
				var imageLabelPictureData = (ushort[,,])imageLabelPicture.Data;
				// Each canvas region and its labels are copied into the same viewport position, so
				// overlapping regions end up sharing one buffer.
				foreach (var j in rect)
				{
					this.CanvasData.PictureCanvas.GetViewport(imageCanvasColorSpace, j.Source, j.Target.LeftTop, null);
					this.CanvasData.PictureLabel.GetViewport(imageLabelPicture, j.Source, j.Target.LeftTop, null);
				}
				// Pass image's coordinates through image mapping.
				var imageCoordinates = new CoordsPicture(viewportWidth, viewportHeight);

				// Calculate sampling mask.
				var imageCanvasMask = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp16, viewportWidth, viewportHeight);
				var imageCanvasMapData = (float[,,])((SpatialPicture)imageCoordinates).Data;
				var imageCanvasMaskData = (ushort[,,])imageCanvasMask.Data;
				bool hasEnclosingBounds = false;
				var enclosingBounds = IntegerBounds.Zero;

				// The blend path also records label state in the mask and tracks the bounds of
				// labeled pixels that the image covers.
				if (blend)
				{
					for (int y = 0; y < viewportHeight; y++)
					{
						for (int x = 0; x < viewportWidth; x++)
						{
							// A nonzero label means an earlier image already owns this canvas
							// pixel.
							bool labeled = imageLabelPictureData[0, y, x] != 0;
							var offset = imageMapper.ReprojectPointInverse(new Point(x, y, 1));
							// A zero result from the inverse mapping means the pixel has no source
							// position; it is treated like a pixel outside the picture.
							if (offset.IsZero)
							{
								imageCanvasMapData[2, y, x] = 0;
								imageCanvasMaskData[0, y, x] = labeled ? (ushort)13107 : (ushort)0;
							}
							else if (bounds.Contains(offset))
							{
								// Planes 0 and 1 hold the source x and y for the interpolation,
								// and plane 2 flags the pixel as sampled.
								imageCanvasMapData[0, y, x] = (float)offset.X;
								imageCanvasMapData[1, y, x] = (float)offset.Y;
								imageCanvasMapData[2, y, x] = 1;

								// Only pixels already labeled and covered by this image grow the
								// enclosing bounds, which becomes the region for mask making and
								// blending.
								if (labeled)
								{
									imageCanvasMaskData[0, y, x] = 39321;

									if (hasEnclosingBounds)
									{
										enclosingBounds = enclosingBounds.UnionWith(x, y);
									}
									else
									{
										enclosingBounds = new IntegerBounds(x, y, x, y);
										hasEnclosingBounds = true;
									}
								}
								else
								{
									// Covered pixels with no earlier label get a separate mask
									// value from covered labeled ones.
									imageCanvasMaskData[0, y, x] = 65535;
								}
							}
							else
							{
								imageCanvasMapData[2, y, x] = 0;
								imageCanvasMaskData[0, y, x] = labeled ? (ushort)13107 : (ushort)0;
							}
						}
					}
				}
				else
				{
					// Without blending the mask only separates sampled pixels from everything
					// else, and no bounds are tracked.
					for (int y = 0; y < viewportHeight; y++)
					{
						for (int x = 0; x < viewportWidth; x++)
						{
							var offset = imageMapper.ReprojectPointInverse(new Point(x, y, 1));
							if (offset.IsZero)
							{
								imageCanvasMapData[0, y, x] = 0;
								imageCanvasMaskData[0, y, x] = 0;
							}
							else if (bounds.Contains(offset))
							{
								imageCanvasMapData[0, y, x] = (float)offset.X;
								imageCanvasMapData[1, y, x] = (float)offset.Y;
								imageCanvasMapData[2, y, x] = 1;
								imageCanvasMaskData[0, y, x] = 65535;
							}
							else
							{
								imageCanvasMaskData[0, y, x] = 0;
							}
						}
					}
				}

				// Blending goes ahead only when the image overlaps at least one labeled pixel;
				// otherwise the image simply overwrites.
				blend &= hasEnclosingBounds;

				// Interpolate mapped image rectangle.

				SpatialPicture image3, image4;
				// When blending, interpolation writes into a separate picture so the mask maker
				// and blender can compare it with the untouched viewport; otherwise it writes
				// straight into the viewport.
				if (blend)
				{
					image3 = new SpatialPicture(this.CanvasData.ColorSpace, this.CanvasData.BitDepth, viewportWidth, viewportHeight);
					image4 = image3;
				}
				else
				{
					image3 = null;
					image4 = imageCanvasColorSpace;
				}
				interpolation.InterpolateImage(image, image4, imageCoordinates, this.ProcessingOptions);

				if (DebugUtils.GetLevel(typeof(Renderer)) == DebugLevel.On)
				{
					if (image3 != null)
					{
						image3.SaveFile($"{DebugUtils.Path}\\{i}_image_dst.tif", StringTable.GetString(21608), BitDepth.Bpp8, null, null);
					}
					imageCanvasColorSpace.SaveFile($"{DebugUtils.Path}\\{i}_image_src.tif", StringTable.GetString(21608), BitDepth.Bpp8, null, null);
				}

				// Apply mask making algorithm.

				SpatialPicture image6;
				// The mask maker gets the warped image, the existing viewport, the sampling mask
				// and the overlap bounds, and its blend mask feeds the blender and the label
				// update.
				if (blend)
				{
					maskMaker.SetInput(imageIndex, image3, imageCanvasColorSpace, imageCanvasMask, enclosingBounds);
					JobStatusInfo result = maskMaker.Start(maskMakerData);

					// A mask run that does not complete ends rendering, after this image's
					// pictures are disposed and the status is reported.
					if (result.Status != JobStatus.Completed)
					{
						this.UpdateStatus(result.Status, "");
						image.Dispose();
						image3.Dispose();
						imageCanvasColorSpace.Dispose();
						imageLabelPicture.Dispose();
						imageCoordinates.Dispose();
						imageCanvasMask.Dispose();
						return;
					}

					image6 = maskMaker.PictureBlendMask;
				}
				else
				{
					image6 = null;
				}

				// Blend current image.

				if (blend)
				{
					blender.SetInput(imageIndex, image3, imageCanvasColorSpace, imageCanvasMask, image6, enclosingBounds);
					JobStatusInfo result = blender.Start(jobData.BlenderData);

					if (result.Status != JobStatus.Completed)
					{
						this.UpdateStatus(result.Status, "");
						image.Dispose();
						image3.Dispose();
						imageCanvasColorSpace.Dispose();
						imageLabelPicture.Dispose();
						imageCoordinates.Dispose();
						imageCanvasMask.Dispose();
						image6.Dispose();
						return;
					}
				}

				// After blending, each region is scanned again to copy pixels and update labels
				// within that region's viewport rectangle.
				foreach (var j in rect)
				{
					var container = j.Target;

					if (blend)
					{
						switch (this.CanvasData.BitDepth)
						{
							case BitDepth.Bpp8:
							{
								var picture1 = (byte[,,])imageCanvasColorSpace.Data;
								var picture2 = (byte[,,])image3.Data;
								var picture4 = (byte[,,])image6.Data;

								for (int y = container.Top; y <= container.Bottom; y++)
								{
									for (int x = container.Left; x <= container.Right; x++)
									{
										// Check whether target pixel is touched.
										var id = imageCanvasMaskData[0, y, x];
										// Codes 0, 13107 and 26214 move to the next pixel with no
										// copy and no label change; 65535 and 52428 copy the
										// warped color; any other code keeps the viewport color
										// but still reaches the label test.
										switch (id)
										{
											case 0:
												continue;
											case 13107:
												continue;
											case 26214:
												continue;
											case 65535:
											case 52428:
												for (int j2 = 0; j2 < channels; j2++)
												{
													picture1[j2, y, x] = picture2[j2, y, x];
												}
												break;
											default:
											{
												break;
											}
										}

										// A pixel takes this image's label when the blend mask
										// meets the threshold for the bit depth (0x7F, 0x7FFF or
										// 0.5f).
										if (picture4[0, y, x] >= 0x7F)
										{
											imageLabelPictureData[0, y, x] = imageLabel;
										}
									}
								}
							}
								break;

							case BitDepth.Bpp16:
							{
								var picture1 = (ushort[,,])imageCanvasColorSpace.Data;
								var picture2 = (ushort[,,])image3.Data;
								var picture4 = (ushort[,,])image6.Data;

								for (int y = container.Top; y <= container.Bottom; y++)
								{
									for (int x = container.Left; x <= container.Right; x++)
									{
										// Check whether target pixel is touched.
										var id = imageCanvasMaskData[0, y, x];
										switch (id)
										{
											case 0:
												continue;
											case 13107:
												continue;
											case 26214:
												continue;
											case 65535:
											case 52428:
												for (int j2 = 0; j2 < channels; j2++)
												{
													picture1[j2, y, x] = picture2[j2, y, x];
												}
												break;
											default:
											{
												break;
											}
										}

										if (picture4[0, y, x] >= 0x7FFF)
										{
											imageLabelPictureData[0, y, x] = imageLabel;
										}
									}
								}
							}
								break;

							case BitDepth.Bpp32:
							{
								var picture1 = (float[,,])imageCanvasColorSpace.Data;
								var picture2 = (float[,,])image3.Data;
								var picture4 = (float[,,])image6.Data;

								for (int y = container.Top; y <= container.Bottom; y++)
								{
									for (int x = container.Left; x <= container.Right; x++)
									{
										// Check whether target pixel is touched.
										var id = imageCanvasMaskData[0, y, x];
										switch (id)
										{
											case 0:
												continue;
											case 13107:
												continue;
											case 26214:
												continue;
											case 65535:
											case 52428:
												for (int j2 = 0; j2 < channels; j2++)
												{
													picture1[j2, y, x] = picture2[j2, y, x];
												}
												break;
											default:
											{
												break;
											}
										}

										if (picture4[0, y, x] >= 0.5f)
										{
											imageLabelPictureData[0, y, x] = imageLabel;
										}
									}
								}
							}
								break;
						}
					}
					else
					{
						// Without blending the color is already in the viewport, so only pixels
						// marked with code 65535 or 52428 get this image's label.
						for (int y = container.Top; y <= container.Bottom; y++)
						{
							for (int x = container.Left; x <= container.Right; x++)
							{
								var id = imageCanvasMaskData[0, y, x];
								if (id == 65535 || id == 52428)
								{
									imageLabelPictureData[0, y, x] = imageLabel;
								}
							}
						}
					}
				}

				// Colors and labels go back to the canvas through the same region pairs used to
				// read them.
				foreach (var j in rect)
				{
					this.CanvasData.PictureCanvas.SetViewport(imageCanvasColorSpace, j.Source, j.Target.LeftTop, null);
					this.CanvasData.PictureLabel.SetViewport(imageLabelPicture, j.Source, j.Target.LeftTop, null);
				}

				// This debug level check is looser than the others, so canvas snapshots are
				// written at one level below the per-image dumps.
				if ((int)DebugUtils.GetLevel(typeof(Renderer)) >= (int)DebugLevel.On - 1)
				{
					var representativePicture = this.CanvasData.PictureCanvas.ToRepresentativePicture(null);
					var representativeLabelPicture = this.CanvasData.PictureLabel.ToRepresentativePicture(null);
					if (this.CanvasData.UseGpu)
					{
						representativePicture.Relocate(PictureLocation.Memory, this.ProcessingOptions, false);
						representativeLabelPicture.Relocate(PictureLocation.Memory, this.ProcessingOptions, false);
					}
					representativePicture.SaveFile($"{DebugUtils.Path}\\{i}_canvas_out.tif", StringTable.GetString(21608), BitDepth.Bpp8, null, null);
					Renderer.DebugDrawLabels(representativeLabelPicture, path, i, "_canvas_out");
					representativePicture.Dispose();
					representativeLabelPicture.Dispose();
				}

				// Dispose resources allocated for current image.

				image.Dispose();
				imageCanvasColorSpace.Dispose();
				imageLabelPicture.Dispose();
				imageCoordinates.Dispose();
				imageCanvasMask.Dispose();
				// The warped picture and blend mask exist only on the blend path; without blending
				// the warped picture is the viewport itself, which is already disposed above.
				if (blend)
				{
					if (hasEnclosingBounds)
					{
						image3.Dispose();
						image6.Dispose();
					}
				}

				// Fired only after the canvas and labels hold this image.
				this.OnImageRendered(imageIndex);

				if (this.CheckStop())
				{
					return;
				}

				this.UpdateStatus(i + 1, path.Count, "", "");
			}

			// Reached only after every path entry has been processed.
			if (maskMaker != null)
			{
				maskMaker.Dispose();
			}

			if (blender != null)
			{
				blender.Dispose();
			}
		}

		/// <summary>
		/// Moves the bounds' left-top corner from the canvas through the rotation and back to the
		/// canvas, rounds it, and keeps the original size.
		/// </summary>
		private static IntegerBounds CalcToCanvasBounds(Reprojection reprojection, Matrix rotationMatrix, IntegerBounds bounds)
		{
			var canvasOffset = reprojection.FromCanvas(new Point((FloatingPoint)bounds.LeftTop));
			var reprojectedOrigin = rotationMatrix.Multiply(canvasOffset);
			var canvasOrigin = reprojection.ToCanvas(reprojectedOrigin);
			var origin = canvasOrigin.Round();
			return new IntegerBounds(new IntegerPoint((int)origin.X, (int)origin.Y), bounds.Size);
		}

		#endregion
	}
}

/// <summary>
/// Pairs an image-side rectangle with its place in the viewport for canvas reads and writes.
/// </summary>
internal struct BoundsPair
{
	#region Fields

	private readonly CalneDor.Base.IntegerBounds source;
	private readonly CalneDor.Base.IntegerBounds target;

	#endregion

	#region Constructors and Destructors

	public BoundsPair(CalneDor.Base.IntegerBounds source, CalneDor.Base.IntegerBounds target)
	{
		// Both rectangles must pass the IsPositive check.
		CalneDor.Core.Checks.CheckTrue(source.IsPositive);
		CalneDor.Core.Checks.CheckTrue(target.IsPositive);
		this.source = source;
		this.target = target;
	}

	#endregion

	#region Public Properties

	public CalneDor.Base.IntegerBounds Source => this.source;

	public CalneDor.Base.IntegerBounds Target => this.target;

	#endregion

	#region Public Methods and Operators

	/// <summary>
	/// Combines both rectangle hashes with XOR, so swapping source and target gives the same hash.
	/// </summary>
	public override int GetHashCode()
	{
		var imageRectangle = this.source;
		return imageRectangle.GetHashCode() ^ this.target.GetHashCode();
	}

	#endregion
}
