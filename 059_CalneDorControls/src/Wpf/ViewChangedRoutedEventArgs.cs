namespace CalneDor.Controls.Wpf
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    ///     <see cref="RoutedEventArgs"/> based class which contains additional <see cref="Matrix"/> instances.
    ///     Those matrices describes image dimensions and ViewSearalizer dimensions.
    /// </summary>
    public class ViewChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The matrices are stored by value, so the event args cannot be changed after
        /// construction.
        /// </summary>
        private readonly Matrix m_transformMatrixImageCanvas;
        private readonly Matrix m_transformMatrixCanvasImage;

        /// <summary>
        ///     Returns Matrix for translation image coordinates into ViewSerializer coordinates.
        /// </summary>
        public Matrix TransformMatrixImageCanvas
        {
            get { return m_transformMatrixImageCanvas; }
        }

        /// <summary>
        ///     Returns Matrix for translation ViewSerializer coordinates into image coordinates.
        /// </summary>
        public Matrix TransformMatrixCanvasImage
        {
            get { return m_transformMatrixCanvasImage; }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ViewChangedRoutedEventArgs"/> class.
        /// </summary>
        /// <param name="routedEvent">The routed event identifier that will be the value of the <see cref="RoutedEventArgs.RoutedEvent"/> property on the instance.</param>
        /// <param name="transformMatrixImageCanvas">Matrix for translation image coordinates into ViewSerializer coordinates.</param>
        /// <param name="transformMatrixCanvasImage">Matrix for translation ViewSerializer coordinates into image coordinates.</param>
        public ViewChangedRoutedEventArgs(RoutedEvent routedEvent, Matrix transformMatrixImageCanvas, Matrix transformMatrixCanvasImage)
            : base(routedEvent)
        {
            // The two matrices are not checked against each other. Callers are expected to pass a
            // matrix and its inverse.
            m_transformMatrixImageCanvas = transformMatrixImageCanvas;
            m_transformMatrixCanvasImage = transformMatrixCanvasImage;
        }        
    }
}
