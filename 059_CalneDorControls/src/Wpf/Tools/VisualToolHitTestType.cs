namespace CalneDor.Controls.Wpf.Tools
{
    /// <summary>
    /// What part of a visual tool's drawing a <see cref="VisualToolHitTest"/> hit.
    /// </summary>
    public enum VisualToolHitTestType
    {
        /// <summary>
        /// Nothing was hit.
        /// </summary>
        None,

        /// <summary>
        /// A point was hit.
        /// </summary>
        Point,

        /// <summary>
        /// A line was hit.
        /// </summary>
        Line,

        /// <summary>
        /// An area was hit.
        /// </summary>
        Area
    }
}
