/*
 * Builds a mosaic's output canvas in two steps: Measure projects every node on the mosaic path
 * into the target projection under an unscaled target camera matrix and collects per-image bounds
 * plus an overall canvas rectangle. Create then takes that measurement and a requested size,
 * derives a scale and translation that move the rectangle to the origin, builds a second camera
 * matrix from them, and maps every stored bound through the matrix that converts from the first
 * camera's space to the second. Both steps build each node's reprojection the same way through
 * calculateProjectionMatrices, so Create must get a measurement made from the same mosaic and
 * options. Nodes without bounds are left out, and both steps return null when no node has any. The
 * finished canvas can be written to and read from XML, and at the extended debug level Create also
 * writes two diagnostic bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cudafy;
using Cudafy.Host;
using MathNet.Numerics.LinearAlgebra;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;
using Checks = CalneDor.Core.Checks;
using Point = CalneDor.Stitching.Point;
using Projection = CalneDor.Stitching.Projection;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Mosaic canvas.
	/// </summary>
	/// <remarks>Instances of this type are immutable.</remarks>
	/// <seealso cref="XmlName">XML serialization</seealso>
	public sealed class Canvas
	{
		/// <summary>
		/// Runs the license check once, before the type is first used.
		/// </summary>
		static Canvas()
		{
			CalneDor.Licensing.Checks.CheckLicense(LicenseLevel.Free);
		}

		/// <summary>
		/// Only Create and FromXml call this; the arguments are stored as given.
		/// </summary>
		private Canvas(IntegerSize size, Dictionary<Int32, CanvasImageBounds> imageBounds, CameraMatrix cameraMatrix)
		{
			CameraMatrix = cameraMatrix;
			ImageBounds = imageBounds;
			Size = size;
		}

		/// <summary>
		/// Measures bounds of the specified mosaic's canvas.
		/// </summary>
		/// <returns>The measurement of the mosaic's canvas; or <see langword="null"/> if the canvas is empty.</returns>
		/// <seealso cref="Create"/>
		public static CanvasMeasurement Measure(Mosaic mosaic)
		{
			Checks.CheckNotNull(mosaic);

			var focalLength = (mosaic.LensModel).CameraMatrix.FocalLength;
			var options = mosaic.Options;
			var matrixRotation = options.GetRotation().ToMatrix();
			var projection = options.GetProjectionInfoTarget().CreateProjection();
			var cameraMatrix = options.GetCameraMatrixTarget(focalLength);
			// Keyed by node index; a node is added only when its projection gives at least one
			// bounds rectangle.
			var imageBounds = new Dictionary<Int32, FloatingBounds[]>();

			foreach (var node in mosaic.Path)
			{
				var nodeIndex = node.IndexCurrent;
				var nodeMosaic = mosaic.Nodes[nodeIndex];
				var transform = mosaic.Transforms[nodeIndex];

				Matrix matrixTarget, matrixInverseTarget;
				// Same matrix pair that Create builds later, so the bounds measured here line up
				// with the reprojection Create stores.
				calculateProjectionMatrices(transform, matrixRotation, out matrixTarget, out matrixInverseTarget);

				var reprojection = new Reprojection(mosaic.LensModel, matrixTarget, matrixInverseTarget,
				                                    transform.IsRotational, projection, cameraMatrix);
				var bounds = projection.GetImageBounds(nodeMosaic.PictureSize, reprojection);

				if (bounds.Any())
				{
					imageBounds.Add(nodeIndex, bounds.ToArray());
				}
			}

			// No node produced any bounds, so there is nothing to measure and callers get null
			// instead of an empty measurement.
			if (!imageBounds.Any())
			{
				return null;
			}

			var featureMosaicOptions = options as FeatureMosaicOptions;
			FloatingBounds canvasBounds;

			// A rotational transform with a non-empty target field of view takes the canvas from
			// that field of view, mapped into pixels by the unscaled camera matrix, and not from
			// the union of the images.
			if (options.GetTransformInfo().IsRotational && featureMosaicOptions != null &&
			    !featureMosaicOptions.TargetFovSize.IsEmpty)
			{
				canvasBounds = cameraMatrix.GetMatrixForward().MultiplyBounds(
					projection.GetCanvasBounds(featureMosaicOptions.TargetFovSize));
			}
			else
			{
				// Aggregate has no seed, but this is reached only when at least one node was added
				// and every stored array is non-empty.
				canvasBounds = imageBounds.SelectMany(kv => kv.Value).Aggregate((a, b) => a.UnionWith(b));
			}

			return new CanvasMeasurement(cameraMatrix, canvasBounds, imageBounds);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Canvas"/> class.
		/// </summary>
		/// <returns>A new instance of the <see cref="Canvas"/> class; or <see langword="null"/> if the canvas is empty.</returns>
		/// <seealso cref="Measure"/>
		public static Canvas Create(Mosaic mosaic, CanvasMeasurement canvasMeasurement, CanvasSize canvasSize)
		{
			// The measurement must come from Measure on this same mosaic, since its bounds are
			// expressed in Measure's camera space.
			Checks.CheckNotNull(canvasMeasurement);
			Checks.CheckNotNull(mosaic);

			var options = mosaic.Options;
			var focalLength = (mosaic.LensModel).CameraMatrix.FocalLength;
			var matrixRotation = options.GetRotation().ToMatrix();
			var projection = options.GetProjectionInfoTarget().CreateProjection();

			var canvasBounds = canvasMeasurement.CanvasBounds;
			var canvasSizeE = canvasBounds.Size;
			var canvasSizeF = canvasSize.GetSize(canvasSizeE);

			// The smaller ratio keeps the aspect ratio and fits both dimensions; for measured
			// bounds of 2000 by 1000 and a requested size of 1000 by 600, the ratios are 0.5 and
			// 0.6, so scale is 0.5.
			var scale = Math.Min(canvasSizeF.Width / canvasSizeE.Width, canvasSizeF.Height / canvasSizeE.Height);
			// Moves the scaled top-left corner to the origin; a Left of -400 and a Top of -200 at
			// scale 0.5 give a translation of (200, 100).
			var translation = new FloatingPoint(
				-canvasMeasurement.CanvasBounds.Left * scale, -canvasMeasurement.CanvasBounds.Top * scale);

			var cameraMatrixA = canvasMeasurement.CameraMatrix;
			var cameraMatrixB = options.GetCameraMatrixTarget(focalLength, translation, scale);
			// Maps points from the measuring camera's space into the scaled and translated canvas
			// space: first undo cameraMatrixA, then apply cameraMatrixB.
			var matrixReprojection = cameraMatrixB.GetMatrixForward().Multiply(
				cameraMatrixA.GetMatrixInverse());

			var canvasBoundsMaximum = matrixReprojection.MultiplyBounds(canvasBounds);

			var roundingMode = canvasSize.RoundingMode;
			Int32 boundsWidth;
			Int32 boundsHeight;
			// The requested mode decides how a fractional canvas size becomes whole pixels; a
			// width of 1234.4 gives 1235 with Ceiling and 1234 with Floor or Round.
			switch (roundingMode)
			{
				case SizeRoundingMode.Ceiling: {
					boundsWidth = (Int32)Math.Ceiling(canvasBoundsMaximum.Width);
					boundsHeight = (Int32)Math.Ceiling(canvasBoundsMaximum.Height);
					break;
				}
				case SizeRoundingMode.Floor: {
					boundsWidth = (Int32)Math.Floor(canvasBoundsMaximum.Width);
					boundsHeight = (Int32)Math.Floor(canvasBoundsMaximum.Height);
					break;
				}
				case SizeRoundingMode.Round: {
					boundsWidth = (Int32)Math.Round(canvasBoundsMaximum.Width);
					boundsHeight = (Int32)Math.Round(canvasBoundsMaximum.Height);
					break;
				}
				default:
					// Any other rounding mode value is rejected with an exception.
					throw new ApplicationException(String.Format(Messages.InternalError, roundingMode));
			}

			// The canvas always starts at (0, 0), because the translation already moved the
			// measured bounds there.
			var canvasBoundsMaximumAligned = new IntegerBounds(0, 0, boundsWidth, boundsHeight);
			var imageBounds = new Dictionary<Int32, CanvasImageBounds>();

			foreach (var node in mosaic.Path)
			{
				var nodeIndex = node.IndexCurrent;
				FloatingBounds[] imageBoundsArray;

				// Nodes that Measure left out are skipped here too, so the canvas never holds more
				// images than the measurement.
				if (canvasMeasurement.ImageBounds.TryGetValue(nodeIndex, out imageBoundsArray))
				{
					var transform = mosaic.Transforms[nodeIndex];
					Matrix matrixTarget, matrixInverseTarget;
					calculateProjectionMatrices(transform, matrixRotation, out matrixTarget, out matrixInverseTarget);

					var reprojection = new Reprojection(mosaic.LensModel, matrixTarget, matrixInverseTarget,
					                                    transform.IsRotational, projection, cameraMatrixB);
					// Each measured rectangle goes into canvas space, is rounded outward and cast
					// to integers, and is then clipped to the canvas so no image bound reaches
					// past its edges.
					var imageBoundsArrayTransformed =
						imageBoundsArray.Select(
							ib => canvasBoundsMaximumAligned.Intersect((IntegerBounds)matrixReprojection.MultiplyBounds(ib).Ceiling()))
						                .ToArray();

					imageBounds.Add(nodeIndex, new CanvasImageBounds(nodeIndex, imageBoundsArrayTransformed, reprojection));
				}
			}

			// Reached when the measurement holds no node that is also on the mosaic path.
			if (!imageBounds.Any())
			{
				return null;
			}

			var canvasImpl = new Canvas(canvasBoundsMaximumAligned.Size, imageBounds, cameraMatrixB);

			// The diagnostic bitmaps are written only when debugging for this type is at the
			// extended level or higher.
			if (DebugUtils.GetLevel(typeof(Canvas)) >= DebugLevel.Extended)
			{
				dumpCanvas(canvasImpl, mosaic);
			}

			return canvasImpl;
		}

		/// <summary>
		/// Gives a forward and an inverse matrix for one node; rotational transforms also get the
		/// mosaic's global rotation, with its transpose used as the inverse, so the two results
		/// stay inverses only while matrixRotation is a pure rotation.
		/// </summary>
		private static void calculateProjectionMatrices(
			Transform transform, Matrix matrixRotation, out Matrix matrixTarget, out Matrix matrixInverseTarget)
		{
			if (transform.IsRotational)
			{
				matrixTarget = matrixRotation.Multiply(transform.ToMatrix());
				matrixInverseTarget = transform.GetInverse().ToMatrix().Multiply(matrixRotation.Transpose());
				
			}
			else
			{
				matrixTarget = transform.ToMatrix();
				matrixInverseTarget = transform.GetInverse().ToMatrix();
			}
		}

		/// <summary>
		/// Writes two bitmaps to the debug path: Canvas.bmp with every image's bounds shaded and
		/// Outlines.bmp with a grid of each source image drawn on the canvas.
		/// </summary>
		private static void dumpCanvas(Canvas canvas, Mosaic mosaic)
		{
			var tempPath = DebugUtils.Path;
			string path;

			// MAIN CANVAS:
			var outputPicture = new SpatialPicture(ColorSpace.Rgb, BitDepth.Bpp8, canvas.Width, canvas.Height);
			var outputData = (Byte[,,])outputPicture.Data;

			// Draw origin:
			var projection = mosaic.Options.GetProjectionInfoTarget().CreateProjection();
			drawOrigin(outputPicture, canvas.CameraMatrix, projection);

			// Draw image bounds:
			var drawColor = CalneDor.Base.ColorManagement.Color.FromGdipColor(System.Drawing.Color.DarkGray).ToColor8();
			foreach (var node in mosaic.Path)
			{
				var nodeIndex = node.IndexCurrent;
				CanvasImageBounds canvasImageBounds;

				if (canvas.ImageBounds.TryGetValue(nodeIndex, out canvasImageBounds))
				{
					// Draw outlines:
					foreach (var imageBounds in canvasImageBounds.ImageBounds)
					{
						for (var y = imageBounds.Top; y <= imageBounds.Bottom; y++)
						{
							for (var x = imageBounds.Left; x <= imageBounds.Right; x++)
							{
								// Blends the draw color at weight 0.25 with the current pixel at
								// weight 0.75, so places where images overlap end up with a
								// different shade than places covered once.
								outputData[0, y, x] = (Byte)Math.Round(drawColor.Channel1 * RenderingHackPercentage + outputData[0, y, x] * RenderingPercentage);
								outputData[1, y, x] = (Byte)Math.Round(drawColor.Channel2 * RenderingHackPercentage + outputData[1, y, x] * RenderingPercentage);
								outputData[2, y, x] = (Byte)Math.Round(drawColor.Channel3 * RenderingHackPercentage + outputData[2, y, x] * RenderingPercentage);
							}
						}
					}
				}
			}

			// The same picture is reused for the second bitmap, so it is saved before being
			// cleared.
			path = tempPath + "Canvas.bmp";
			outputPicture.SaveFile(path, "bmp", null, null, null);

			// BORDERS:
			outputPicture.Clear(0, null);

			// Draw origin:
			drawOrigin(outputPicture, canvas.CameraMatrix, projection);

			// Draw overlap regions:
			foreach (var node in mosaic.Path)
			{
				var nodeIndex = node.IndexCurrent;
				CanvasImageBounds canvasImageBounds;

				if (canvas.ImageBounds.TryGetValue(nodeIndex, out canvasImageBounds))
				{
					var nodeMosaic = mosaic.Nodes[nodeIndex];
					var reprojection = canvasImageBounds.Reprojection;
					var sourceWidth = nodeMosaic.PictureWidth;
					var sourceHeight = nodeMosaic.PictureHeight;
					// Splits the source image into roughly one grid cell per 16 canvas pixels; a
					// 4000-pixel-wide source at scale 0.25 gives round(62.5) = 63, plus 1, so 64
					// steps, each 62.5 source pixels wide.
					var projectionStepX = Math.Max((Int32)Math.Round(sourceWidth * canvas.CameraMatrix.Scale / 16.0), 1) + 1;
					var projectionStepY = Math.Max((Int32)Math.Round(sourceHeight * canvas.CameraMatrix.Scale / 16.0), 1) + 1;
					var subSampleStepX = (Double)sourceWidth / projectionStepX;
					var subSampleStepY = (Double)sourceHeight / projectionStepY;
					// A pixel counts as a grid line when it lies within this distance of a grid
					// line; with 62.5-pixel steps in both directions this is 6.25 source pixels.
					var borderThreshold = Math.Min(subSampleStepX, subSampleStepY) * BorderThicknessPercentage;

					var sourceWidthM1 = sourceWidth - 1;
					var sourceHeightM1 = sourceHeight - 1;

					// Draw outlines:
					foreach (var imageBounds in canvasImageBounds.ImageBounds)
					{
						for (var y = imageBounds.Top; y <= imageBounds.Bottom; y++)
						{
							for (var x = imageBounds.Left; x <= imageBounds.Right; x++)
							{
								var xyCanvas = new Point(x, y, 1.0);
								// Each canvas pixel is mapped back into its source image; pixels
								// with no defined source point or that land outside the source are
								// left as they are.
								var xySource = reprojection.ReprojectPointInverse(xyCanvas);

								if (xySource.IsUndefined || xySource.X < 0 || xySource.Y < 0 ||
								    xySource.X > sourceWidthM1 || xySource.Y >= sourceHeightM1)
								{
									continue;
								}

								// Distance from the source point to the nearest grid line in each
								// axis, found by rounding to the nearest multiple of the step.
								var distanceX = Math.Abs(Math.Round(xySource.X / subSampleStepX) * subSampleStepX - xySource.X);
								var distanceY = Math.Abs(Math.Round(xySource.Y / subSampleStepY) * subSampleStepY - xySource.Y);

								if (Math.Min(distanceX, distanceY) <= borderThreshold)
								{
									// Grid-line pixels add 63.75 to 0.75 of the current value, so
									// a black pixel becomes 64; other covered pixels add only 16,
									// making the grid stand out against the image's area.
									outputData[0, y, x] = (Byte)Math.Round(255 / 4.0 + outputData[0, y, x] * RenderingPercentage);
									outputData[1, y, x] = (Byte)Math.Round(255 / 4.0 + outputData[1, y, x] * RenderingPercentage);
									outputData[2, y, x] = (Byte)Math.Round(255 / 4.0 + outputData[2, y, x] * RenderingPercentage);
								}
								else
								{
									outputData[0, y, x] = (Byte)Math.Round(16.0 + outputData[0, y, x] * RenderingPercentage);
									outputData[1, y, x] = (Byte)Math.Round(16.0 + outputData[1, y, x] * RenderingPercentage);
									outputData[2, y, x] = (Byte)Math.Round(16.0 + outputData[2, y, x] * RenderingPercentage);
								}
							}
						}
					}
				}
			}

			path = tempPath + "Outlines.bmp";
			outputPicture.SaveFile(path, "bmp", null, null, null);

			outputPicture.Dispose();
		}

		/// <summary>
		/// Draws one full-width and one full-height gray line through the canvas position of the
		/// projection's origin, found by projecting the point (0, 0, 1) and then applying the
		/// camera matrix.
		/// </summary>
		private static void drawOrigin(SpatialPicture outputPicture, CameraMatrix cameraMatrix, Projection projection)
		{
			var width = outputPicture.Width;
			var height = outputPicture.Height;
			var data = (Byte[,,])outputPicture.Data;

			// Draw origin:
			var pointOrigin = cameraMatrix
				.MultiplyPointForward(projection.ProjectPointForward(new Point(0, 0, 1.0)))
				.NormalizeHomogeneous();
			var originX = (Int32)Math.Round(pointOrigin.X);
			var originY = (Int32)Math.Round(pointOrigin.Y);

			for (var x = 0; x < width; x++)
			{
				data[0, originY, x] = 128;
				data[1, originY, x] = 128;
				data[2, originY, x] = 128;
			}

			for (var y = 0; y < height; y++)
			{
				data[0, y, originX] = 128;
				data[1, y, originX] = 128;
				data[2, y, originX] = 128;
			}
		}

		/// <summary>
		/// Creates an instance of the <see cref="Canvas"/> class from an XML <see cref="XElement"/> element.
		/// </summary>
		/// <seealso cref="XmlName">XML serialization</seealso>
		/// <seealso cref="ToXml"/>
		public static Canvas FromXml(XElement element)
		{
			Checks.CheckNotNull(element);

			var canvasSize = IntegerSize.FromXmlString(element.Attribute(SizeAttributeName).Value);

			// Each ImageBounds child carries the node index as an attribute and the bounds as a
			// nested element; two children with the same index make ToDictionary throw.
			var imageBounds = element.Elements(ImageBoundsElementName).Select(a =>
				new KeyValuePair<Int32, CanvasImageBounds>(XmlConversions.ToInt32(a.Attribute(IndexAttributeName).Value),
				                                           CanvasImageBounds.FromXml(a.Element(CanvasImageBounds.XmlName))))
											.ToDictionary(a => a.Key, a => a.Value);

			var cameraMatrix = CameraMatrix.FromXml(element.Element(CameraMatrix.XmlName));

			return new Canvas(canvasSize, imageBounds, cameraMatrix);
		}

		/// <summary>
		/// Creates an XML <see cref="XElement"/> element from this instance of the <see cref="Canvas"/> class.
		/// </summary>
		/// <seealso cref="XmlName">XML serialization</seealso>
		/// <seealso cref="FromXml"/>
		public XElement ToXml()
		{
			// Writes the size attribute, one ImageBounds child per image and the camera matrix,
			// the layout that FromXml reads back.
			var element = new XElement(XmlName);

			element.Add(new XAttribute(SizeAttributeName, Size.ToXmlString()));
			element.Add(ImageBounds.Select(kv =>
				new XElement(ImageBoundsElementName, new XAttribute(IndexAttributeName, XmlConversions.ToXmlString(kv.Key)), kv.Value.ToXml())));
			element.Add(CameraMatrix.ToXml());

			return element;
		}

		/// <summary>
		/// Gets the XML element name.
		/// </summary>
		/// <seealso cref="ToXml">XML serialization</seealso>
		/// <seealso cref="FromXml"/>
		public const String XmlName = "Canvas";
		private const String IndexAttributeName = "index";
		private const String SizeAttributeName = "size";
		private const String ImageBoundsElementName = "ImageBounds";

		/// <summary>
		/// Gets camera matrix.
		/// </summary>
		public CameraMatrix CameraMatrix { get; private set; }

		/// <summary>
		/// Gets height of the canvas.
		/// </summary>
		public Int32 Height
		{
			get { return Size.Height; }
		}

		/// <summary>
		/// Gets image bounds on the canvas.
		/// </summary>
		/// <remarks>Dictionary keys represent image indexes. Dictionary values represent image bounds.</remarks>
		public Dictionary<Int32, CanvasImageBounds> ImageBounds { get; private set; }

		/// <summary>
		/// Gets size of the canvas.
		/// </summary>
		public IntegerSize Size { get; private set; }

		/// <summary>
		/// Gets width of the canvas.
		/// </summary>
		public Int32 Width
		{
			get { return Size.Width; }
		}

		/// <summary>
		/// Fraction of a grid step, in source pixels, counted as a grid line in Outlines.bmp.
		/// </summary>
		private const Double BorderThicknessPercentage = 0.100;
		/// <summary>
		/// Weight the existing pixel keeps in both debug bitmaps.
		/// </summary>
		private const Double RenderingPercentage = 0.750;
		private const Double RenderingHackScale = 16.0;
		/// <summary>
		/// Weight of the draw color when image bounds are shaded in Canvas.bmp.
		/// </summary>
		private const Double RenderingHackPercentage = 0.25;
	}
}
