/*
 * Lets the user place and drag one line across an image in an image viewer, with its orientation
 * chosen by IsHorizontal, and reports the line's coordinate through PositionChanged. A left press
 * in the Empty state creates the drawing visual at the pressed image point and goes straight to
 * Updating. Mouse moves then move the line while the last hit test was on it, and the release
 * returns to Done. In Done, a left press over the line resumes dragging, and a release of a
 * gesture begun with the right button resets the tool.
 */
using System;
using System.Linq;
using System.Windows.Input;
using CalneDor.Core;
using System.Windows;
using System.Windows.Media;

namespace CalneDor.Controls.Wpf.Tools
{
    public class TrackTool : PointVisualTool
    {
        /// <summary>
        /// Passed to the visual only when it is created, while Update reads it on every call to
        /// pick the axis.
        /// </summary>
        bool isHorizontal = false;
        public bool IsHorizontal
        {
            get { return isHorizontal; }
            set { isHorizontal = value; }
        }

        public double Position
        {
            // Position lives in the visual, so it reads 0 until one exists.
            get { return (DrawingVisual as TrackToolDrawingVisual)?.Position ?? 0; }
            set
            {
                TrackToolDrawingVisual visual = DrawingVisual as TrackToolDrawingVisual;
                // Writes are ignored without a visual and raise no event when equal; unlike
                // Update, the setter does not clamp to the image extent.
                if ((visual != null) && (visual.Position != value))
                {
                    visual.Position = value;
                    PositionChanged?.Invoke(this, value);
                }
            }
        }

        public event Action<TrackTool, double> PositionChanged;

        protected override ToolDrawingVisual CreateDrawingVisualInternal(Size imageSize)
        {
            return new TrackToolDrawingVisual(imageSize, this.IsHorizontal);
        }

        protected override Cursor GetCursor(VisualToolHitTest hitTest)
        {
            switch (hitTest.Type)
            {
                case VisualToolHitTestType.Line:
                    // The cursor shows the drag axis: a horizontal line moves up and down, a
                    // vertical one left and right; null is returned for any other hit.
                    return this.IsHorizontal ? Cursors.SizeNS : Cursors.SizeWE;
            }
            return null;
        }

        protected override VisualToolHitTest HitTest(ImageViewer imageViewer, Point point)
        {
            TrackToolDrawingVisual visual = DrawingVisual as TrackToolDrawingVisual;
            if (visual != null)
            {
                Point startPoint, endPoint;
                visual.GetPoints(out startPoint, out endPoint);
                // Only the line is a hit target, so the index is always 0.
                if (IsNearLine(startPoint, endPoint, point))
                    return new VisualToolHitTest(VisualToolHitTestType.Line, 0);
            }
            return VisualToolHitTest.Empty;
        }

        public void Initialize(ImageViewer imageViewer, Point pointImage)
        {
            // Initialize may run only from the Empty state.
            Checks.CheckEqual<ObjectVisualToolState>(State, ObjectVisualToolState.Empty);

            TrackToolDrawingVisual visual = (TrackToolDrawingVisual)CreateDrawingVisual(imageViewer);

            // The radius and the first position are set inside one BeginUpdate/EndUpdate pair.
            visual.BeginUpdate();
            visual.PointRadiusBackground = HitTestDistance;
            Update(imageViewer, visual, pointImage);
            visual.EndUpdate();

            SetDrawingVisual(imageViewer, visual);
            State = ObjectVisualToolState.Done;
        }

        protected override bool MouseDownInternal(ImageViewer imageViewer, Point point, MouseButton button)
        {
            switch (State)
            {
                case ObjectVisualToolState.Empty:
                    if (button == MouseButton.Left)
                    {
                        // Mouse points arrive in canvas coordinates and are converted to image
                        // coordinates.
                        Point originPointImage = imageViewer.TransformMatrixCanvasImage.Transform(point);

                        Initialize(imageViewer, originPointImage);
                        // Initialize left the state at Done; moving it to Updating lets the same
                        // press drag the line at once.
                        UpdateHitTestCursor(imageViewer, new VisualToolHitTest(VisualToolHitTestType.Line, 0));
                        State = ObjectVisualToolState.Updating;
                        return true;
                    }
                    break;

                case ObjectVisualToolState.Done:
                    VisualToolHitTest hitTest = LastHitTest;
                    // In Done, a left press starts a drag only if the pointer was last over the line.
                    if ((button == MouseButton.Left) && !hitTest.IsEmpty)
                    {
                        State = ObjectVisualToolState.Updating;
                        return true;
                    }
                    break;
            }
            return false;

        }

        protected override void MouseMoveInternal(ImageViewer imageViewer, Point point)
        {
            ObjectVisualToolState state = State;
            switch (state)
            {
                case ObjectVisualToolState.Updating:
                    TrackToolDrawingVisual visual = (TrackToolDrawingVisual)DrawingVisual;

                    Point pointImage = imageViewer.TransformMatrixCanvasImage.Transform(point);
                    VisualToolHitTest hitTest = LastHitTest;
                    if (hitTest.Type == VisualToolHitTestType.Line)
                        Update(imageViewer, visual, pointImage);
                    break;
            }
        }

        protected override bool MouseUpInternal(ImageViewer imageViewer, Point point)
        {
            ObjectVisualToolState state = State;
            switch (state)
            {
                case ObjectVisualToolState.Updating:
                    State = ObjectVisualToolState.Done;
                    return true;

                case ObjectVisualToolState.Done:
                    // A release in Done clears the tool only when the gesture started with the
                    // right button.
                    if (ButtonStart == MouseButton.Right)
                    {
                        Reset(imageViewer);
                        return true;
                    }
                    break;
            }
            return false;
        }

        void Update(ImageViewer imageViewer, TrackToolDrawingVisual visual, Point pointImage)
        {
            bool isHorizontal = IsHorizontal;
            ImagePanel imagePanel = imageViewer.ImagePanel;
            Size extentSize = imagePanel.ExtentSize;
            // The coordinate is clamped to the image extent. For example, with an extent width of
            // 800, a vertical line at image X −15 gets 0 and one at X 950 gets 800.
            double value = isHorizontal ?
                Math.Min(Math.Max(pointImage.Y, 0), extentSize.Height) :
                Math.Min(Math.Max(pointImage.X, 0), extentSize.Width);
            // Returning early on an unchanged value means repeated moves to the same clamped value
            // raise no event.
            if (visual.Position == value)
                return;
            visual.Position = value;
            PositionChanged?.Invoke(this, value);
        }
    }
}
