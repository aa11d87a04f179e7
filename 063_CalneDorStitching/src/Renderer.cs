/*
 * Renders a stitched mosaic onto a canvas as a job and, on request, draws debug overlays on top.
 * Create picks a planar or warp subclass, and Run drives each render. Run first sets up GPU or CPU
 * processing, then allocates the canvas and label pictures in mCanvasData. It then calls the
 * subclass's RenderMosaic, fills uncovered pixels with a background colour, and can draw seams,
 * borders, correspondences and features on the first tile. Labels tie the passes together: node
 * index n is stored as label n + 1, and 0 marks pixels that no image covers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;
using Checks = CalneDor.Core.Checks;
using Color = System.Drawing.Color;

namespace CalneDor.Stitching
{
    public abstract class Renderer : SimpleJob
    {
        // Members
        private ImageRenderedDelegate mImageRenderedDelegate;
        private readonly Mosaic mMosaic;
        /// <summary>
        /// Output of the last Run; it stays null until Run allocates it, and Dispose(true) clears
        /// it again.
        /// </summary>
        private CanvasData mCanvasData;
        protected const byte BinaryThreshold8 = 0x7F;

        /// <summary>
        /// Called from Run after mCanvasData has been allocated; maskMaker and blender are both
        /// null when the job's BlenderType is None.
        /// </summary>
        protected abstract void RenderMosaic(RendererData jobData, MaskMaker maskMaker, Blender blender);

        // Functions, maybe to be moved elsewhere
        protected static void DebugDrawLabels(SpatialPicture pictureLabels,
            List<PathNode> path, int indexPath, string name)
        {
            // Draw segmentation
            var indicesNodes = new Dictionary<int, int>();
            // Maps each node index to its position in the path; Dictionary.Add throws if two path
            // entries share the same IndexCurrent.
            for (int i = 0; i < path.Count; i++)
                indicesNodes.Add(path[i].IndexCurrent, i);

            // One palette colour per path position, so a node's colour depends on where it sits in
            // the path, not on its index.
            Color8[] palette = PaletteGenerator.GeneratePalette8(path.Count);
            Color[] colors = palette.Select((a) => a.ToGdipColor()).ToArray();

            // Prepare
            var width = pictureLabels.Width;
            var height = pictureLabels.Height;
            var tempPicture = new SpatialPicture(ColorSpace.Rgb, BitDepth.Bpp8,
                width, height);
            var labels = (ushort[, ,])pictureLabels.Data;
            var visualization = (byte[, ,])tempPicture.Data;

            // Generate
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                {
                    // A stored label is node index + 1 (see GetImageLabel); 0 is skipped, so only
                    // pixels covered by an image are written, and label - 1 recovers the node
                    // index.
                    var label = labels[0, i, j];
                    if (label != 0)
                    {
                        var color = colors[indicesNodes[label - 1]];
                        // Channels are written in reverse order, with red in channel 2 and blue in
                        // channel 0.
                        visualization[2, i, j] = color.R;
                        visualization[1, i, j] = color.G;
                        visualization[0, i, j] = color.B;
                    }
                }

            // Save
            tempPicture.SaveFile(string.Format(@"{0}\Picture_{1}_{2}.tif",
                DebugUtils.Path, name, indexPath), "TIFF");
            // The file is saved under DebugUtils.Path as Picture_{name}_{indexPath}.tif before the
            // picture is released.
            tempPicture.Dispose();
        }

        // Reflected properties
        public CanvasData CanvasData
        {
            // Null before Run and after Dispose(true); Dispose(false) leaves it alive for the
            // caller to keep.
            get { return mCanvasData; }
        }

        protected Mosaic Mosaic
        {
            get { return mMosaic; }
        }

        public event ImageRenderedDelegate ImageRendered
        {
            add
            {
                // Lock-free add: if another thread replaced the delegate between the read and the
                // exchange, CompareExchange returns the newer value and the loop combines again
                // from it.
                ImageRenderedDelegate current = mImageRenderedDelegate;
                ImageRenderedDelegate previous;
                do
                {
                    previous = current;
                    var combined = (ImageRenderedDelegate)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref mImageRenderedDelegate, combined, previous);
                } while (current != previous);
            }
            remove
            {
                // Same compare-and-swap retry as add, using Delegate.Remove.
                ImageRenderedDelegate current = mImageRenderedDelegate;
                ImageRenderedDelegate previous;
                do
                {
                    previous = current;
                    var removed = (ImageRenderedDelegate)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref mImageRenderedDelegate, removed, previous);
                } while (current != previous);
            }
        }

        // Construction
        static Renderer()
        {
            // Runs once, before the first use of any Renderer type.
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        protected Renderer(Mosaic mosaic)
        {
            // Create performs the same checks, but subclasses built directly still go through
            // these.
            Checks.CheckNotNull(mosaic);
            Checks.CheckNotNull(mosaic.Canvas);

            mMosaic = mosaic;
        }

        // Methods
        public static Renderer Create(Mosaic mosaic)
        {
            Checks.CheckNotNull(mosaic);
            Checks.CheckNotNull(mosaic.Canvas);

            var transformInfo = mosaic.Options.GetTransformInfo();
            // Warp is chosen only when the transform is rotational and the target projection is
            // not planar; every other case renders planar.
            var mode = transformInfo.IsRotational
                ? mosaic.Options.GetProjectionInfoTarget().Type == ProjectionType.Planar
                    ? RendererType.Planar
                    : RendererType.Warp
                : RendererType.Planar;

            Renderer renderer;
            switch (mode)
            {
                case RendererType.Planar:
                    renderer = new PlanarRenderer(mosaic);
                    break;
                case RendererType.Warp:
                    renderer = new WarpRenderer(mosaic);
                    break;
                default:
                    // Reached only if mode holds a value the switch does not handle.
                    throw new ApplicationException(string.Format(StitchingResources.ExceptionUnsupportedConstructorRenderer, mode));
            }

            return renderer;
        }

        public void Dispose(bool disposeOutput)
        {
            // With disposeOutput false, the canvas data stays alive and CanvasData keeps returning
            // it after the job is disposed.
            if (disposeOutput && mCanvasData != null)
            {
                mCanvasData.Dispose();
                mCanvasData = null;
            }

            base.Dispose();
        }

        public override void Dispose()
        {
            Dispose(true);
        }

        protected static ushort GetImageLabel(int nodeIndex)
        {
            Checks.CheckTrue(nodeIndex >= 0);
            // Shifts by one so that 0 stays free as the background label; for example, node 3 gets
            // label 4.
            return (ushort)(nodeIndex + 1);
        }

        protected virtual void OnImageRendered(int nodeIndex)
        {
            // Handlers receive this renderer, its mosaic and the node index.
            if (mImageRenderedDelegate != null)
                mImageRenderedDelegate(this, Mosaic, nodeIndex);
        }

        protected override void Run(object data)
        {
            // Check
            Checks.CheckType(data, typeof(RendererData));

            var jobData = (RendererData)data;

            MaskMaker maskMaker;
            Blender blender;
            bool useGpu;
            GpuDevice device;

            // Decides whether the canvas lives on a GPU device; device is null when the work stays
            // on the CPU.
            PrepareProcessing(jobData, out maskMaker, out blender, out useGpu, out device);

            // Create job data
            var bitDepth = Mosaic.Options.BitDepth;
            int canvasWidth = mMosaic.Canvas.Width;
            int canvasHeight = mMosaic.Canvas.Height;

            // Tiled rendering backs the canvas with tiles of the given size, cached in a directory
            // with a cap on loaded tiles; otherwise a single picture is used.
            if (jobData.TiledRendering)
                mCanvasData = new CanvasData(bitDepth, canvasWidth, canvasHeight,
                    jobData.TiledRenderingPictureProperties.TileWidth,
                    jobData.TiledRenderingPictureProperties.TileHeight,
                    jobData.TiledRenderingPictureProperties.CacheDirectory,
                    jobData.TiledRenderingPictureProperties.MaximumLoadedTiles, device);
            else
                mCanvasData = new CanvasData(bitDepth, canvasWidth, canvasHeight, device);

            // Render mosaic in output
            if ((jobData.RenderingOptions & RenderingOptions.Mosaic) == RenderingOptions.Mosaic)
            {
                // Invoke render method
                RenderMosaic(jobData, maskMaker, blender);
            }

            // Eventually pad with background color
            var backgroundColor = jobData.BackgroundColor;

            // A zero background colour skips the fill, so uncovered pixels keep whatever the
            // canvas holds after rendering.
            if (!backgroundColor.IsZero)
            {
                var pictureOutput = mCanvasData.PictureCanvas;
                var pictureMask = mCanvasData.PictureLabel;
                // Value of label 0 in the 64-bit colour form that Clear takes, so that it matches
                // the mask pixels that no image covers.
                double clearLabelValue = CalneDor.Base.ColorManagement.Color.GetValue64((ushort)0);

                // Walks every tile, pairing each canvas tile with the label tile at the same
                // position.
                for (int j = 0; j < pictureOutput.TileCountVertical; j++)
                    for (int i = 0; i < pictureOutput.TileCountHorizontal; i++)
                    {
                        var pictureOutputTile = pictureOutput.GetTile(i, j);
                        var pictureMaskTile = pictureMask.GetTile(i, j);

                        pictureOutputTile.Clear(backgroundColor, pictureMaskTile, clearLabelValue, ProcessingOptions);
                    }
            }

            if (jobData.ExtendedRendering)
            {
                // The debug drawing below only reads tile (0,0), so it covers the whole canvas
                // only when rendering is not tiled.
                if (jobData.TiledRendering)
                    throw new StitchingException(StitchingResources.ExceptionNotYetImplemented);

                // Draw debug info
                var bounds = mMosaic.Canvas.ImageBounds;
                var nodes = mMosaic.Nodes;
                var features = mMosaic.Features;
                var edges = mMosaic.Edges;
                var path = mMosaic.Path;
                var indicesUnique = new HashSet<int>(path.Select((a) => a.IndexCurrent).Distinct());
                var transforms = mMosaic.Transforms;

                // Prepare the image for output
                var pictureOutput = mCanvasData.PictureCanvas.GetTile(0, 0);
                // On the GPU the tile is copied to host memory for GDI+ drawing, filled through
                // FromBitmap and copied back at the end; the host copy is disposed only in that case,
                // because otherwise it is the canvas tile itself.
                var pictureTemp = useGpu ? pictureOutput.RelocateNew(PictureLocation.Memory, ProcessingOptions) : pictureOutput;
                // GDI+ draws on a bitmap copy of the tile; the drawing reaches the picture only
                // through FromBitmap at the end.
                var bitmap = pictureTemp.ToBitmap();
                var graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                if ((jobData.RenderingOptions & RenderingOptions.Seams) == RenderingOptions.Seams)
                {
                    var pictureMask = mCanvasData.PictureLabel.GetTile(0, 0);
                    var pictureMaskTemp = useGpu ? pictureMask.RelocateNew(PictureLocation.Memory, ProcessingOptions) : pictureMask;
                    // Indexed as [channel, row, column], so j is the row and i the column here.
                    var labels = (ushort[, ,])pictureMaskTemp.Data;

                    // Groups seam points by the pair of labels that meet there.
                    var crosses = new Dictionary<uint, List<IntegerPoint>>();

                    // Find crosses
                    for (int j = 1; j < canvasHeight - 1; j++)
                        for (int i = 1; i < canvasWidth - 1; i++)
                        {
                            // This pixel here
                            var pixelLabel1 = labels[0, j, i];

                            // Rule out background pixels
                            if (pixelLabel1 != 0)
                            {
                                // 4 pixels around
                                var pixelLabel2 = labels[0, j, i + 1];
                                // Only the right neighbour and the three below are compared;
                                // together with the loop bounds from 1 to size - 2, this keeps
                                // every index in range and still catches each boundary.
                                var pixelLabel3 = labels[0, j + 1, i - 1];
                                var pixelLabel4 = labels[0, j + 1, i];
                                var pixelLabel5 = labels[0, j + 1, i + 1];

                                ushort pixelLabelDifferent;

                                if (pixelLabel2 != 0 && pixelLabel1 != pixelLabel2)
                                    pixelLabelDifferent = pixelLabel2;
                                else if (pixelLabel3 != 0 && pixelLabel1 != pixelLabel3)
                                    pixelLabelDifferent = pixelLabel3;
                                else if (pixelLabel4 != 0 && pixelLabel1 != pixelLabel4)
                                    pixelLabelDifferent = pixelLabel4;
                                else if (pixelLabel5 != 0 && pixelLabel1 != pixelLabel5)
                                    pixelLabelDifferent = pixelLabel5;
                                else
                                    pixelLabelDifferent = 0;

                                // The first non-zero neighbour with a different label wins;
                                // neighbours with label 0 never make a seam.
                                if (pixelLabelDifferent != 0)
                                {
                                    // Add cross point
                                    var hashValue = ((uint)Math.Max(pixelLabel1, pixelLabelDifferent) << 16) + (uint)Math.Min(pixelLabel1, pixelLabelDifferent);
                                    List<IntegerPoint> list;

                                    if (!crosses.TryGetValue(hashValue, out list))
                                    {
                                        list = new List<IntegerPoint>();
                                        crosses.Add(hashValue, list);
                                    }

                                    list.Add(new IntegerPoint(i, j));
                                }
                            }
                        }

                    // Draw crosses
                    foreach (var points in crosses.Values)
                        foreach (var point in points)
                            graphics.FillEllipse(Brushes.Red, point.X - 1.5F, point.Y - 1.5F, 3, 3);

                    // The host copy of the mask exists only on the GPU path; otherwise it is the
                    // canvas label tile itself.
                    if (useGpu)
                        pictureMaskTemp.Dispose();
                }

                // Draw borders
                if ((jobData.RenderingOptions & RenderingOptions.Borders) == RenderingOptions.Borders)
                    for (int i = 0; i < path.Count; i++)
                    {
                        var node = path[i];
                        int indexNode = node.IndexCurrent;
                        var size = nodes[indexNode].PictureSize;
                        var imageBounds = bounds[indexNode];
                        // Each border uses the node's source picture size and its canvas bounds.
                        DrawBorder(graphics, size, imageBounds);
                    }

                // Draw correspondences
                if ((jobData.RenderingOptions & RenderingOptions.Correspondences) == RenderingOptions.Correspondences)
                    foreach (var edgeEntry1 in edges)
                    {
                        // edges maps source index to a map from target index to edge; pairs drawn
                        // on the canvas must have transforms and appear in the path.
                        int indexSource = edgeEntry1.Key;
                        var edgesEntry1 = edgeEntry1.Value;

                        // Make sure source is in mosaic
                        if (!transforms.ContainsKey(indexSource))
                            continue;

                        foreach (var edgeEntry2 in edgesEntry1)
                        {
                            int indexTarget = edgeEntry2.Key;

                            // Make sure target is in mosaic
                            if (!transforms.ContainsKey(indexTarget))
                                continue;

                            // Make sure both nodes are in path

                            if (!indicesUnique.Contains(indexSource) || !indicesUnique.Contains(indexTarget))
                                continue;

                            // Draw them
                            var edge = edgeEntry2.Value;

                            // Drawn once per direction that edges holds, so a pair stored both
                            // ways is drawn twice.
                            DrawCorrespondences(graphics, bounds[indexSource], bounds[indexTarget],
                                features[indexSource], features[indexTarget], edge.Correspondences);
                        }
                    }

                // Draw features
                if ((jobData.RenderingOptions & RenderingOptions.Features) == RenderingOptions.Features)
                    foreach (var edgeEntry1 in edges)
                    {
                        int indexSource = edgeEntry1.Key;
                        var edgesEntry1 = edgeEntry1.Value;

                        // Make sure source is in mosaic
                        if (!transforms.ContainsKey(indexSource))
                            continue;

                        foreach (var edgeEntry2 in edgesEntry1)
                        {
                            int indexTarget = edgeEntry2.Key;
                            var edge = edgeEntry2.Value;

                            // Make sure target is in mosaic
                            if (!transforms.ContainsKey(indexTarget))
                                continue;

                            // Each side is drawn on its own, so a node in the path gets its
                            // matched features drawn even when its partner is not in the path.
                            if (indicesUnique.Contains(indexSource))
                            {
                                // Draw them
                                var featuresSourceCorresponded =
                                    edge.Correspondences.Select(a => features[indexSource][a.IndexFeatureSource])
                                        .ToList();

                                DrawFeatures(graphics, bounds[indexSource].Reprojection,
                                    featuresSourceCorresponded.AsReadOnly(),
                                    ColorFromHue(indexSource, path.Count));
                            }

                            // Draw them
                            if (indicesUnique.Contains(indexTarget))
                            {
                                var featuresTargetCorresponded =
                                    edge.Correspondences.Select(a => features[indexTarget][a.IndexFeatureTarget])
                                        .ToList();

                                DrawFeatures(graphics, bounds[indexTarget].Reprojection,
                                    featuresTargetCorresponded.AsReadOnly(),
                                    ColorFromHue(indexTarget, path.Count));
                            }
                        }
                    }

                // Cleanup debug mechanism
                pictureTemp.FromBitmap(bitmap);
                // FromBitmap copies the drawings into pictureTemp before the bitmap and its
                // graphics are released.
                graphics.Dispose();
                bitmap.Dispose();

                if (useGpu)
                {
                    // On the GPU path the host copy is written back into the device tile, and only
                    // then disposed.
                    pictureTemp.CopyTo(pictureOutput, ProcessingOptions);
                    pictureTemp.Dispose();
                }
            }

            // Update progress
            UpdateStatus(1, 1);
        }

        /// <summary>
        /// Sets processing options for the blender and mask maker and reports whether all work can
        /// stay on one GPU device.
        /// </summary>
        private void PrepareProcessing(RendererData jobData, out MaskMaker maskMaker, out Blender blender,
            out bool useGpu, out GpuDevice device)
        {
            // Detect GPU
            var gpuInfo = GpuProvider.GetProcessingInfo(ProcessingOptions, false);

            ProcessingOptions options;

            if (gpuInfo.UseGpu)
            {
                // Keeps the job's processing modes but points them at the detected device without
                // locking it.
                var optionsGpu = new ProcessingOptions(ProcessingModes.Gpu)
                {
                    ProcessingModes = ProcessingOptions.ProcessingModes,
                    ShouldLockDevice = false,
                    DeviceId = gpuInfo.Device.Id
                };

                options = optionsGpu;
            }
            else
                options = ProcessingOptions;

            if (jobData.BlenderType != BlenderType.None)
            {
                // If a blender is used...
                blender = Blender.FromType(jobData.BlenderType);
                blender.TrySetProcessingOptions(options);

                bool gpuBlend = false;
                if (gpuInfo.UseGpu)
                {
                    // TrySetProcessingOptions may not take the GPU options; comparing device ids
                    // shows whether it did, and if not the job's own options are restored.
                    gpuBlend = blender.ProcessingOptions.DeviceId == gpuInfo.Device.Id;

                    // Fall back to CPU
                    if (!gpuBlend)
                        blender.TrySetProcessingOptions(ProcessingOptions);
                }

                // Mask maker
                maskMaker = MaskMaker.FromType(jobData.MaskMakerType);
                maskMaker.TrySetProcessingOptions(options);

                bool gpuMasks = false;
                if (gpuInfo.UseGpu)
                {
                    gpuMasks = maskMaker.ProcessingOptions.DeviceId == gpuInfo.Device.Id;

                    // Fall back to CPU
                    if (!gpuMasks)
                        maskMaker.TrySetProcessingOptions(ProcessingOptions);
                }

                // GPU canvas data is used only when both the blender and the mask maker took the
                // device.
                useGpu = gpuBlend && gpuMasks;
            }
            else
            {
                blender = null;
                maskMaker = null;
                // With no blender, GPU use follows detection alone.
                useGpu = gpuInfo.UseGpu;
            }

            device = useGpu ? gpuInfo.Device : null;
        }

        public void DrawBorder(Graphics graphics, IntegerSize imageSize, CanvasImageBounds imageBounds)
        {
            Checks.CheckNotNull(graphics);
            CalneDor.Base.Checks.CheckSize(imageSize, 0, int.MaxValue);
            Checks.CheckNotNull(imageBounds);

            // Two rings drawn in source-image pixels: black from the edge to 12 pixels in, then
            // white from 4 to 12 pixels in, which leaves a 4-pixel black rim outside an 8-pixel
            // white band.
            DrawPath(graphics, imageSize, imageBounds, Color.Black, 0, 12);
            DrawPath(graphics, imageSize, imageBounds, Color.White, 4, 8);
        }

        public void DrawCorrespondences(Graphics graphics,
            CanvasImageBounds imageBoundsSource, CanvasImageBounds imageBoundsTarget,
            List<Feature> featuresSource, List<Feature> featuresTarget, IEnumerable<Correspondence> correspondences)
        {
            Checks.CheckNotNull(graphics);
            Checks.CheckNotNull(imageBoundsSource);
            Checks.CheckNotNull(imageBoundsTarget);
            Checks.CheckCollection(correspondences);
            Checks.CheckCollection(featuresSource);
            Checks.CheckCollection(featuresTarget);

            var penYellow = new Pen(Color.Yellow, 1.5F);
            var penBlack = new Pen(Color.Black, 3);

            foreach (var correspondence in correspondences)
            {
                var pointSourceCanvas = imageBoundsSource.Reprojection.ReprojectPointForward(featuresSource[correspondence.IndexFeatureSource].Location);
                var pointTargetCanvas = imageBoundsTarget.Reprojection.ReprojectPointForward(featuresTarget[correspondence.IndexFeatureTarget].Location);

                // GetImageBoundsIndex tells which bounds part a canvas point falls in; lines are
                // drawn only when both ends get the same index, so no line crosses from one part
                // to another.
                int indexSource = imageBoundsSource.GetImageBoundsIndex(pointSourceCanvas);
                int indexTarget = imageBoundsTarget.GetImageBoundsIndex(pointTargetCanvas);

                if (indexSource == indexTarget)
                {
                    // Not so colorful
                    var pointSource = pointSourceCanvas.ToFloatingPoint(false).ToGdipPoint();
                    var pointTarget = pointTargetCanvas.ToFloatingPoint(false).ToGdipPoint();

                    // The 3-pixel black line goes under the 1.5-pixel yellow one to give it an
                    // outline.
                    graphics.DrawLine(penBlack, pointSource, pointTarget);
                    graphics.DrawLine(penYellow, pointSource, pointTarget);
                }
            }

            penYellow.Dispose();
            penBlack.Dispose();
        }

        public void DrawFeatures(Graphics graphics, Reprojection reprojection,
            IEnumerable<Feature> features, Color color)
        {
            Checks.CheckNotNull(graphics);
            Checks.CheckNotNull(reprojection);
            Checks.CheckCollection(features);
            Checks.CheckNotEqual(color, Color.Empty);

            var pen = new Pen(color, 2);
            // Scales with the target camera but never drops below 2: a scale of 0.25 gives 2, and
            // a scale of 2 gives 8.
            var diameter = Math.Max((float)(4 * reprojection.CameraMatrixTarget.Scale), 2);

            foreach (Feature feature in features)
            {
                var point = reprojection.ReprojectPointForward(feature.Location).ToFloatingPoint(false).ToGdipPoint();
                // The circle is 2 * diameter wide, centred on the reprojected feature location.
                graphics.DrawEllipse(pen, point.X - diameter, point.Y - diameter, 2 * diameter, 2 * diameter);
            }

            pen.Dispose();
        }

        private static Color ColorFromHue(int i, int n)
        {
            var colorHxc = new Color64(default(ColorSpace));
            var colorXyz = new Color64(default(ColorSpace));
            var colorRgb = new Color64(default(ColorSpace));

            colorHxc.Channel1 = 0.5;
            colorHxc.Channel2 = 1;
            // Lightness 0.5 and chroma 1 with the hue as i / n; for example, i = 2 and n = 8 give
            // a hue of 0.25, and the colour then goes from LCh through XYZ to RGB.
            colorHxc.Channel3 = (double)i / n;

            ColorSpaceTransform.ConvertLchToXyz64(colorHxc, colorXyz);
            ColorSpaceTransform.ConvertRgbFromXyz64(colorXyz, colorRgb);

            return colorRgb.ToGdipColor();
        }

        static private void DrawPath(Graphics graphics, IntegerSize imageSize, CanvasImageBounds imageBounds, Color color,
            int margin, int thickness)
        {
            var brush = new SolidBrush(color);

            var path = new GraphicsPath(FillMode.Alternate);

            // Outer and inner outlines are inset by margin and by margin + thickness, so the ring
            // between them is thickness pixels wide in the source image.
            var pointLists = GreateLines(imageSize, imageBounds, margin);
            var pointListsInner = GreateLines(imageSize, imageBounds, margin + thickness);

            for (int i = 0; i < imageBounds.ImageBounds.Count; i++)
            {
                PointF[] pointsOuter = pointLists[i];
                PointF[] pointsInner = pointListsInner[i];

                // Both outlines need at least three points to form polygons; parts with fewer are
                // left out.
                if (pointsOuter.Length >= 3 && pointsInner.Length >= 3)
                {
                    path.StartFigure();
                    path.AddPolygon(pointsOuter);
                    // Both polygons go into one figure under alternate filling, so only the band
                    // between them is painted.
                    path.AddPolygon(pointsInner);
                    path.CloseFigure();
                }
            }

            graphics.FillPath(brush, path);
            path.Dispose();
            brush.Dispose();
        }

        static private PointF[][] GreateLines(IntegerSize imageSize, CanvasImageBounds imageBounds, int margin)
        {
            // One point list per bounds part of the reprojected image.
            var pointLists = new List<PointF>[imageBounds.ImageBounds.Count];
            int indexBounds = 0;

            // Initialize
            for (; indexBounds < imageBounds.ImageBounds.Count; indexBounds++)
                pointLists[indexBounds] = new List<PointF>();

            // Add all points and decompose them between lines
            Action<Point> addPoint = location =>
            {
                var ptReprojected = imageBounds.Reprojection.ReprojectPointForward(location);
                // Points that fall in no part (index -1) are dropped; indexBounds is reused here
                // after the initialize loop.
                indexBounds = imageBounds.GetImageBoundsIndex(ptReprojected);

                if (indexBounds == -1)
                    return;
                pointLists[indexBounds].Add(new PointF((float)ptReprojected.X, (float)ptReprojected.Y));
            };

            // Add all four borders
            for (int x = margin; x < imageSize.Width - margin; x++)
                addPoint(new Point(x, margin, 1));

            for (int y = margin; y < imageSize.Height - margin; y++)
                addPoint(new Point(imageSize.Width - margin, y, 1));

            for (int x = margin; x < imageSize.Width - margin; x++)
                addPoint(new Point(imageSize.Width - x, (imageSize.Height - margin), 1));

            for (int y = margin; y < imageSize.Height - margin; y++)
                addPoint(new Point(margin, imageSize.Height - y, 1));

            // Finalize
            return pointLists.Select(list => list.ToArray()).ToArray();
        }
    }
}
