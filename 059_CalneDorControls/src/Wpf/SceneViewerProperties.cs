namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// The names of the <see cref="SceneViewer"/> dependency properties (the names of their CLR properties).
    /// </summary>
    internal static class SceneViewerProperties
    {
        internal const string LockPan = "LockPan";
        internal const string LockTilt = "LockTilt";
        internal const string MinimumTiltAngle = "MinimumTiltAngle";
        internal const string MaximumTiltAngle = "MaximumTiltAngle";
        internal const string PanAngle = "PanAngle";
        internal const string TiltAngle = "TiltAngle";
        internal const string Zoom = "Zoom";
        internal const string ZoomStep = "ZoomStep";
    }
}
