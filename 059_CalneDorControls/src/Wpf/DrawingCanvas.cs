namespace CalneDor.Controls.Wpf
{
    using System.ComponentModel;
    using System.Windows.Media;

    using CalneDor.Licensing;

    /// <summary>
    ///     Simple <see cref="System.Windows.Controls.Canvas"/> implementation which uses <see cref="VisualCollection"/>
    ///     in custom level of logic.
    /// </summary>
    public class DrawingCanvas : System.Windows.Controls.Canvas
    {
        /// <summary>
        ///     Returns instance of <see cref="VisualCollection"/> which contains all Visuals.
        /// </summary>
        public readonly VisualCollection VisualCollection;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DrawingCanvas"/> class.
        /// </summary>
        public DrawingCanvas()
        {
            // The licence is checked only outside design mode.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Checks.CheckLicense(ProductVersions.All);
            }

            // The collection is parented to this canvas, so its visuals are connected to this
            // element as visual children.
            VisualCollection = new VisualCollection(this);
        }

        /// <summary>
        ///     Gets the number of visual child elements within this element.
        /// </summary>
        /// <returns>The number of visual child elements for this element.</returns>
        protected override int VisualChildrenCount
        {
            // Panel children are counted first and extra visuals after them. GetVisualChild relies
            // on this same order.
            get { return InternalChildren.Count + VisualCollection.Count; }
        }

        /// <summary>
        ///     Returns a child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child element in the collection.</param>
        /// <returns>The requested child element. This should not return null; if the provided index is out of range, an exception is thrown.</returns>
        protected override Visual GetVisualChild(int index)
        {
            // When there are no children, the upper bound is clamped to 0, so index 0 passes this
            // check even though no child exists.
            CalneDor.Core.Checks.CheckBounds(index, 0, System.Math.Max(VisualChildrenCount - 1, 0));

            var count = InternalChildren.Count;

            if (index < count)
            {
                return InternalChildren[index];
            }

            // Example: with 3 panel children, index 4 maps to VisualCollection[1].
            return VisualCollection[index - count];
        }
    }
}
