using System.Drawing;

namespace ZenriTra.Dialogs
{
    /// <summary>
    /// Kind of measurement the mouse edits on the thermal image; None pans the image.
    /// </summary>
    public enum MeasurmentTool
    {
        None,
        Spot,
        Area,
        Line
    }

    /// <summary>
    /// Part of a measurement under the mouse: a corner or edge handle of an area, the ends of a
    /// line, or the middle (move).
    /// </summary>
    public enum TrackerHit
    {
        hitNothing,
        hitTopLeft,
        hitTop,
        hitTopRight,
        hitRight,
        hitBottomRight,
        hitBottom,
        hitBottomLeft,
        hitLeft,
        hitMiddle,
        hitStart,
        hitEnd
    }

    /// <summary>
    /// State of a drag on a measurement: which measurement (tool and index), which handle, where
    /// the drag started and where the mouse was at the last step.
    /// </summary>
    public class MeasTracker
    {
        public bool isTracking;
        public MeasurmentTool tool = MeasurmentTool.None;
        public TrackerHit tracker = TrackerHit.hitNothing;
        public int index = -1;
        public Point hitPos;
        public Point prevPos;

        /// <summary>
        /// Ends the drag and forgets the measurement.
        /// </summary>
        public void Reset()
        {
            isTracking = false;
            tool = MeasurmentTool.None;
            tracker = TrackerHit.hitNothing;
            index = -1;
            hitPos = Point.Empty;
            prevPos = Point.Empty;
        }
    }
}
