namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// Which point of the <see cref="ImageViewer"/> stays in place when the zoom changes.
    /// </summary>
    public enum MouseZoomFollowMode
    {
        /// <summary>
        /// The image point under the mouse cursor stays under the cursor.
        /// </summary>
        Cursor,

        /// <summary>
        /// The image point at the top left corner of the viewport stays there.
        /// </summary>
        Viewport,

        /// <summary>
        /// The image point under the mouse cursor moves to the centre of the viewport.
        /// </summary>
        CursorToCenter
    }
}
