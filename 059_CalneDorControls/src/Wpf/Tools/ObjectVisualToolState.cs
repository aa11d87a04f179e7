namespace CalneDor.Controls.Wpf.Tools
{
    /// <summary>
    /// The state of an <see cref="ObjectVisualTool"/>; the concrete tool gives each value its meaning.
    /// </summary>
    public enum ObjectVisualToolState
    {
        /// <summary>
        /// The tool waits for the user to start drawing.
        /// </summary>
        Ready,

        /// <summary>
        /// The user is drawing or changing the object.
        /// </summary>
        Updating,

        /// <summary>
        /// The object is drawn.
        /// </summary>
        Done,

        /// <summary>
        /// The tool holds no object: the same state as <see cref="Ready"/>, under the name some tools use.
        /// </summary>
        Empty = Ready
    }
}
