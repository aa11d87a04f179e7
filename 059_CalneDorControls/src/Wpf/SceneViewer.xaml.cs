using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using CalneDor.Base.Math;
using CalneDor.Licensing;
using static CalneDor.Core.MathExtensions;
using Point = System.Windows.Point;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    ///     3D scene GUI for viewing 3D and panoramas.
    /// </summary>
    public partial class SceneViewer
    {
        /// <summary>
        ///     Identifies the <see cref="LockPan" /> dependency property.
        /// </summary>
        public static DependencyProperty LockPanProperty;

        /// <summary>
        ///     Identifies the <see cref="LockTilt" /> dependency property.
        /// </summary>
        public static DependencyProperty LockTiltProperty;

        /// <summary>
        ///     Identifies the <see cref="MinimumTiltAngle" /> dependency property.
        /// </summary>
        public static DependencyProperty MinimumTiltAngleProperty;

        /// <summary>
        ///     Identifies the <see cref="MaximumTiltAngle" /> dependency property.
        /// </summary>
        public static DependencyProperty MaximumTiltAngleProperty;

        /// <summary>
        ///     Identifies the <see cref="PanAngle" /> dependency property.
        /// </summary>
        public static DependencyProperty PanAngleProperty;

        /// <summary>
        ///     Identifies the <see cref="TiltAngle" /> dependency property.
        /// </summary>
        public static DependencyProperty TiltAngleProperty;

        /// <summary>
        ///     Identifies the <see cref="Zoom" /> dependency property.
        /// </summary>
        public static DependencyProperty ZoomProperty;

        /// <summary>
        ///     Identifies the <see cref="ZoomStep" /> dependency property.
        /// </summary>
        public static DependencyProperty ZoomStepProperty;

        /// <summary>
        ///     Undefined mosaic image index.
        /// </summary>
        protected const int MosaicImageIndexUndefined = -1;

        /// <summary>
        ///     Default look direction of <see cref="Camera" />.
        /// </summary>
        private static readonly Vector3D DefaultLookDirection = new Vector3D(0.0, 0.0, -1.0);

        /// <summary>
        /// Absolute tilt limits. The registered Minimum/MaximumTiltAngle defaults sit one degree
        /// inside them, at -89 and 89.
        /// </summary>
        private const double MinimumTiltAngleAbsoluteValue = -90.0;
        private const double MaximumTiltAngleAbsoluteValue = 90.0;

        /// <summary>
        /// Range that OnCoerceZoomStep forces ZoomStep into.
        /// </summary>
        private const double ZoomMinimum = 0.01;
        private const double ZoomMaximum = 0.5;
        /// <summary>
        /// Registered default of Zoom, also restored by ResetCamera when resetZoom is true.
        /// </summary>
        private const double ZoomDefault = 0.48275862068965514;

        /// <summary>
        /// Cross-product length below this means the requested look direction is parallel to
        /// DefaultLookDirection.
        /// </summary>
        private const double MathematicalEpsilon = 1E-09;

        /// <summary>
        /// One reusable rotation. TransformVector overwrites its quaternion on every call, so each
        /// result must be taken before the next call.
        /// </summary>
        private readonly RotateTransform3D _rotate3D =
            new RotateTransform3D(new QuaternionRotation3D(System.Windows.Media.Media3D.Quaternion.Identity));

        /// <summary>
        /// While true, pan and tilt changes skip their per-property camera update, so that a batch
        /// of changes ends in a single UpdatePanTiltRotation.
        /// </summary>
        private bool _uiUpdate;

        /// <summary>
        /// Set by mouse down and cleared by mouse up. _trackingCurrent holds the last projected
        /// cursor position.
        /// </summary>
        private bool _tracking;
        private Vector3D _trackingCurrent;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SceneViewer" /> class.
        /// </summary>
        public SceneViewer()
        {
            // The licence check is skipped in the designer so the control can be rendered there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Checks.CheckLicense(60);
            }

            InitializeComponent();
        }

        /// <summary>
        ///     Resets the camera.
        /// </summary>
        /// <param name="resetOrientation">Whether to reset camera's pan and tilt angles.</param>
        /// <param name="resetPosition">Whether to reset camera's position.</param>
        /// <param name="resetZoom">Whether to reset camera's zoom.</param>
        public void ResetCamera(bool resetOrientation = true, bool resetPosition = false, bool resetZoom = false)
        {
            // Both angles are coerced as they are set, so 0 is still clamped into the current tilt
            // range.
            if (resetOrientation)
            {
                PanAngle = 0;
                TiltAngle = 0;
            }

            if (resetPosition)
            {
                Camera.Position = new Point3D();
            }

            if (resetZoom)
            {
                Zoom = ZoomDefault;
            }
        }

        /// <summary>
        ///     This method is invoked when the <see cref="M:System.Windows.Controls.Control.MouseWheel" /> occurs.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            // A zero Delta leaves Zoom unchanged. The result is coerced into [0, 1], so repeated
            // steps stop at the ends.
            if (e.Delta < 0)
            {
                Zoom -= ZoomStep;
            }
            else if (e.Delta > 0)
            {
                Zoom += ZoomStep;
            }
        }

        #region Light

        /// <summary>
        ///     Gets or sets light. The light should be attached to the camera so it works similarly to the lamp worn by caver
        ///     exploring the underground cage. If <see langword="null" /> light is disabled.
        /// </summary>
        public Model3D Light
        {
            get => _lightModelVisual.Content;
            set => _lightModelVisual.Content = value;
        }

        #endregion Light

        #region Lock camera movement

        /// <summary>
        ///     Gets or sets whether the camera can pan.
        /// </summary>
        public bool LockPan
        {
            get => (bool) GetValue(LockPanProperty);
            set => SetValue(LockPanProperty, value);
        }

        /// <summary>
        ///     Gets or sets whether the camera can tilt.
        /// </summary>
        public bool LockTilt
        {
            get => (bool) GetValue(LockTiltProperty);
            set => SetValue(LockTiltProperty, value);
        }

        #endregion Lock camera movement

        #region Look direction

        /// <summary>
        ///     Gets or sets look direction of the camera in world coordinates.
        /// </summary>
        public Vector3D LookDirection
        {
            // Read from Camera.LookDirection, which UpdatePanTiltRotation sets.
            get => Camera.LookDirection;

            set
            {
                // Suppresses the two property-change updates below; one update runs at the end
                // instead.
                _uiUpdate = true;

                // Zero for a value equal or opposite to DefaultLookDirection. Both cases reset pan
                // and tilt to 0.
                Vector3D axis = Vector3D.CrossProduct(DefaultLookDirection, value);

                if (axis.Length < MathematicalEpsilon)
                {
                    PanAngle = 0;
                    TiltAngle = 0;
                }
                else
                {
                    // AngleBetween returns degrees, which is the unit the Quaternion(axis, angle)
                    // constructor takes.
                    double angle = Vector3D.AngleBetween(DefaultLookDirection, value);

                    // Pan is taken from the X/Z ratio and tilt from -Y against the horizontal length
                    // of the rotated +Z vector, which points opposite the look direction. Both values
                    // then pass through their coercion.
                    Vector3D result = TransformVector(new Vector3D(0, 0, 1),
                        new System.Windows.Media.Media3D.Quaternion(axis, angle));
                    PanAngle = CalneDor.Base.Math.MathUtils.ConvertAngleToDegrees(Math.Atan2(result.X, result.Z));
                    TiltAngle = CalneDor.Base.Math.MathUtils.ConvertAngleToDegrees(Math.Atan2(-result.Y,
                        Math.Sqrt(result.X * result.X + result.Z * result.Z)));
                }

                _uiUpdate = false;
                // Runs after _uiUpdate is cleared so the camera reflects both final angles
                // together.
                UpdatePanTiltRotation();
            }
        }

        #endregion Look direction

        #region MaximumTiltAngle

        /// <summary>
        ///     Gets or sets the maximum tilt angle. Has no effect until <see cref="LockTilt" /> is set to <see langword="false" />
        ///     .
        /// </summary>
        public double MaximumTiltAngle
        {
            get => (double) GetValue(MaximumTiltAngleProperty);
            set => SetValue(MaximumTiltAngleProperty, value);
        }

        #endregion MaximumTiltAngle

        #region MinimumTiltAngle

        /// <summary>
        ///     Gets or sets the minimum tilt angle. Has no effect until <see cref="LockTilt" /> is set to <see langword="false" />
        ///     .
        /// </summary>
        public double MinimumTiltAngle
        {
            get => (double) GetValue(MinimumTiltAngleProperty);
            set => SetValue(MinimumTiltAngleProperty, value);
        }

        #endregion MinimumTiltAngle

        #region Model

        /// <summary>
        ///     Gets or sets 3D scene.
        /// </summary>
        public Model3D Model
        {
            get => _modelModelVisual.Content;
            set => _modelModelVisual.Content = value;
        }

        #endregion Model

        #region PanAngle

        /// <summary>
        ///     Gets or sets the pan angle in degrees, where -180 <= PanAngle <= 180.
        /// </summary>
        public double PanAngle
        {
            get => (double) GetValue(PanAngleProperty);
            set => SetValue(PanAngleProperty, value);
        }

        #endregion PanAngle

        #region TiltAngle

        /// <summary>
        ///     Gets or sets the tilt angle in degrees, where -90 <= TiltAngle <= 90.
        /// </summary>
        public double TiltAngle
        {
            get => (double) GetValue(TiltAngleProperty);
            set => SetValue(TiltAngleProperty, value);
        }

        #endregion TiltAngle

        #region Zoom

        /// <summary>
        ///     Gets or sets zoom value [0 - 1].
        /// </summary>
        public double Zoom
        {
            get => (double) GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        #endregion Zoom

        #region ZoomStep

        /// <summary>
        ///     Gets or sets step value for zooming using mouse wheel [0 - 0.5].
        /// </summary>
        public double ZoomStep
        {
            get => (double) GetValue(ZoomStepProperty);
            set => SetValue(ZoomStepProperty, value);
        }

        #endregion ZoomStep

        #region Dependency properties

        /// <summary>
        ///     Called when <see cref="PanAngleProperty" /> or <see cref="TiltAngleProperty" /> change.
        /// </summary>
        /// <param name="d"><see cref="SceneViewer" /> that changed its pan or tilt angle.</param>
        /// <param name="e">Event data.</param>
        private static void OnPanTiltAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sceneViewer = (SceneViewer) d;

            // During a batched update the caller runs UpdatePanTiltRotation itself.
            if (!sceneViewer._uiUpdate)
            {
                sceneViewer.UpdatePanTiltRotation();
            }
        }

        /// <summary>
        ///     Called when <see cref="MinimumTiltAngleProperty" /> changes.
        /// </summary>
        /// <param name="d"><see cref="SceneViewer" /> that changed its minimum tilt angle.</param>
        /// <param name="e">Event data.</param>
        private static void OnMinimumTiltAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sceneViewer = (SceneViewer) d;
            // The new minimum has already been coerced, so this only pulls the current tilt into
            // the new range.
            sceneViewer.TiltAngle = sceneViewer.TiltAngle.Clamp((double) e.NewValue, sceneViewer.MaximumTiltAngle);
        }

        /// <summary>
        ///     Called when <see cref="MaximumTiltAngleProperty" /> changes.
        /// </summary>
        /// <param name="d"><see cref="SceneViewer" /> that changed its maximum tilt angle.</param>
        /// <param name="e">Event data.</param>
        private static void OnMaximumTiltAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sceneViewer = (SceneViewer) d;
            // The new maximum has already been coerced, so this only pulls the current tilt into
            // the new range.
            sceneViewer.TiltAngle = sceneViewer.TiltAngle.Clamp(sceneViewer.MinimumTiltAngle, (double) e.NewValue);
        }

        /// <summary>
        ///     Coerces <see cref="MinimumTiltAngleProperty" />. Must not be a smaller value than -90 and not a larger value
        ///     than <see cref="MaximumTiltAngleProperty" />.
        /// </summary>
        /// <param name="d"><see cref="SceneViewer" /> that changes its minimum tilt angle.</param>
        /// <param name="baseValue">Value which should be coerced.</param>
        /// <returns>Minimum tilt angle that is valid.</returns>
        private static object OnCoerceMinimumTiltAngle(DependencyObject d, object baseValue)
        {
            var sceneViewer = (SceneViewer) d;
            // The minimum can never exceed the current maximum. For example, with a maximum of 89,
            // -120 becomes -90 and 100 becomes 89.
            return ((double) baseValue).Clamp(MinimumTiltAngleAbsoluteValue, sceneViewer.MaximumTiltAngle);
        }

        /// <summary>
        ///     Coerces <see cref="MaximumTiltAngleProperty" />. Must not be a larger value than 90 and not a smaller value
        ///     than <see cref="MinimumTiltAngleProperty" />.
        /// </summary>
        /// <param name="d"><see cref="SceneViewer" /> that changes its maximum tilt angle.</param>
        /// <param name="baseValue">Value which should be coerced.</param>
        /// <returns>Maximum tilt angle that is valid.</returns>
        private static object OnCoerceMaximumTiltAngle(DependencyObject d, object baseValue)
        {
            var sceneViewer = (SceneViewer) d;
            // The maximum can never drop below the current minimum. For example, with a minimum of
            // -89, 120 becomes 90.
            return ((double) baseValue).Clamp(sceneViewer.MinimumTiltAngle, MaximumTiltAngleAbsoluteValue);
        }

        /// <summary>
        ///     Coerces <see cref="PanAngleProperty" />. Must be a value between -180 and 180.
        /// </summary>
        /// <param name="d">Dependency object that has its value coerced.</param>
        /// <param name="baseValue">Value which should be coerced.</param>
        /// <returns>Pan angle that is valid.</returns>
        private static object OnCoercePanAngle(DependencyObject d, object baseValue)
        {
            double value = (double) baseValue;

            // Wraps by a single 360. For example, 190 becomes -170 and -200 becomes 160. Values
            // beyond ±540 remain out of range after the wrap and are clamped to ±180.
            if (value < -180.0)
            {
                value += 360;
            }
            else if (value > 180.0)
            {
                value -= 360;
            }

            return Math.Min(Math.Max(value, -180.0), 180.0);
        }

        /// <summary>
        ///     Coerces (for <see cref="TiltAngleProperty" />) <see cref="TiltAngleProperty" />. Must not be a smaller value than
        ///     <see cref="MinimumTiltAngleProperty" /> and not a larger value than <see cref="MaximumTiltAngleProperty" />.
        /// </summary>
        /// <param name="d">Dependency object that has its value coerced.</param>
        /// <param name="baseValue">Value which should be coerced.</param>
        /// <returns>Tilt angle that is valid.</returns>
        private static object OnCoerceTiltAngle(DependencyObject d, object baseValue)
        {
            var sceneViewer = (SceneViewer) d;
            return ((double) baseValue).Clamp(sceneViewer.MinimumTiltAngle, sceneViewer.MaximumTiltAngle);
        }

        /// <summary>
        ///     Coerces (for <see cref="ZoomProperty" />) <see cref="ZoomProperty" />. Must not be a smaller value than
        ///     0 and not a larger value than 1.
        /// </summary>
        /// <param name="d">Dependency object that has its value coerced.</param>
        /// <param name="baseValue">Value which should be coerced.</param>
        /// <returns>Zoom that is valid.</returns>
        private static object OnCoerceZoom(DependencyObject d, object baseValue)
        {
            // Clamped to [0, 1], so mouse wheel steps saturate at the ends.
            return Math.Min(Math.Max((double) baseValue, 0.0), 1.0);
        }

        /// <summary>
        ///     Coerces (for <see cref="ZoomStepProperty" />) <see cref="ZoomStepProperty" />. Must not be a smaller value than
        ///     <see cref="ZoomMinimum" /> and not a larger value than <see cref="ZoomMaximum" />.
        /// </summary>
        /// <param name="d">Dependency object that has its value coerced.</param>
        /// <param name="baseValue">Value which should be coerced.</param>
        /// <returns>Zoom step that is valid.</returns>
        private static object OnCoerceZoomStep(DependencyObject d, object baseValue)
        {
            return Math.Min(Math.Max((double) baseValue, ZoomMinimum), ZoomMaximum);
        }

        #endregion Dependency properties

        #region Camera track

        /// <summary>
        ///     Track viewport from current position.
        /// </summary>
        /// <param name="newPosition">New position of the mouse cursor.</param>
        protected virtual void TrackingTrack(Point newPosition)
        {
            // When both axes are locked nothing moves, and _trackingCurrent is left unchanged.
            if (LockPan && LockTilt)
            {
                return;
            }

            _uiUpdate = true;

            Vector3D result = TrackingProjectPosition(newPosition);

            if (!LockPan)
            {
                // The projected difference is added directly as degrees. Coercion wraps the result
                // into [-180, 180].
                PanAngle += result.X - _trackingCurrent.X;
            }

            if (!LockTilt)
            {
                // Coercion clamps the result into [MinimumTiltAngle, MaximumTiltAngle].
                TiltAngle += result.Y - _trackingCurrent.Y;
            }

            // The next move measures from here, so a movement that was clamped is not retried.
            _trackingCurrent = result;

            _uiUpdate = false;
            UpdatePanTiltRotation();
        }

        /// <summary>
        ///     Project 2D position from screen space to 3D space.
        /// </summary>
        /// <param name="position">Position on the screen.</param>
        /// <returns>Projected position in camera space.</returns>
        protected Vector3D TrackingProjectPosition(Point position)
        {
            // Half sizes, so coordinates are measured from the centre of the capture border.
            double width = BorderCapture.ActualWidth / 2;
            double height = BorderCapture.ActualHeight / 2;

            // Degrees per pixel. Moving from the centre to the left or right edge equals half the
            // field of view. Both axes use the horizontal scale. For example, a FieldOfView of 60
            // and a width of 400 give 30 / 200 = 0.15, so x = 400 projects to 30.
            double aspect = Camera.FieldOfView / 2 / width;
            double relativePositionX = (position.X - width) * aspect;
            double relativePositionY = (position.Y - height) * aspect;

            return new Vector3D(relativePositionX, relativePositionY, 0);
        }

        /// <summary>
        ///     This method is invoked when the <see cref="E:System.Windows.UIElement.MouseDown" /> event reaches an
        ///     element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Capture keeps move and up events arriving after the cursor leaves the control.
            BorderCapture.CaptureMouse();
            Cursor = Cursors.SizeAll;

            // The reference point for the first TrackingTrack delta.
            _trackingCurrent = TrackingProjectPosition(e.GetPosition(BorderCapture));
            _tracking = true;
        }

        /// <summary>
        ///     Invoked when an unhandled <see cref="E:System.Windows.Input.Mouse.MouseUp" /> attached event reaches an element
        ///     in its route that is derived from this class.
        /// </summary>
        /// <param name="e">The event data for the <see cref="E:System.Windows.Input.Mouse.MouseUp" /> event.</param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            BorderCapture.ReleaseMouseCapture();
            Cursor = Cursors.Arrow;

            _tracking = false;
        }

        /// <summary>
        ///     Invoked when an unhandled <see cref="E:System.Windows.Input.Mouse.MouseMove" /> attached event reaches an
        ///     element in its route that is derived from this class. In a XAML combined definition and implementation scenario,
        ///     you should use either the override or an <see cref="T:System.Windows.Input.InputBinding" />.
        /// </summary>
        /// <param name="e">The event data for the <see cref="E:System.Windows.Input.Mouse.MouseMove" /> event.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!_tracking)
            {
                return;
            }

            Point position = e.GetPosition(BorderCapture);
            // Only left-button drags turn the view. Other buttons start tracking, but their moves
            // are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                TrackingTrack(position);
            }
        }

        #endregion Camera track

        #region Utilities

        /// <summary>
        ///     Rotate a vector.
        /// </summary>
        /// <param name="vector">Vector.</param>
        /// <param name="quaternion">Quaternion.</param>
        /// <returns>Transformed vector.</returns>
        private Vector3D TransformVector(Vector3D vector, System.Windows.Media.Media3D.Quaternion quaternion)
        {
            ((QuaternionRotation3D) _rotate3D.Rotation).Quaternion = quaternion;
            return _rotate3D.Transform(vector);
        }

        /// <summary>
        ///     Updates the camera's look direction from <see cref="PanAngle" /> and <see cref="TiltAngle" />.
        /// </summary>
        private void UpdatePanTiltRotation()
        {
            // Pan and tilt are the single source of the camera direction. This is rebuilt from
            // them on each change.
            Camera.LookDirection = TransformVector(DefaultLookDirection, PanTiltRotation.ToQuaternion(PanAngle, TiltAngle));
        }

        #endregion Utilities

        /// <summary>
        ///     Initializes the <see cref="SceneViewer" /> class.
        /// </summary>
        static SceneViewer()
        {
            LockPanProperty = DependencyProperty.Register(SceneViewerProperties.LockPan, typeof(bool),
                typeof(SceneViewer), new FrameworkPropertyMetadata(false));

            LockTiltProperty = DependencyProperty.Register(SceneViewerProperties.LockTilt, typeof(bool),
                typeof(SceneViewer), new FrameworkPropertyMetadata(false));

            // The minimum and maximum coercions read each other, so each one is bounded by the
            // other's current value.
            MinimumTiltAngleProperty = DependencyProperty.Register(SceneViewerProperties.MinimumTiltAngle,
                typeof(double), typeof(SceneViewer),
                new FrameworkPropertyMetadata(MinimumTiltAngleAbsoluteValue + 1,
                    OnMinimumTiltAnglePropertyChanged,
                    OnCoerceMinimumTiltAngle));

            MaximumTiltAngleProperty = DependencyProperty.Register(SceneViewerProperties.MaximumTiltAngle,
                typeof(double), typeof(SceneViewer),
                new FrameworkPropertyMetadata(MaximumTiltAngleAbsoluteValue - 1,
                    OnMaximumTiltAnglePropertyChanged,
                    OnCoerceMaximumTiltAngle));

            PanAngleProperty = DependencyProperty.Register(SceneViewerProperties.PanAngle, typeof(double),
                typeof(SceneViewer), new FrameworkPropertyMetadata(0.0,
                    OnPanTiltAnglePropertyChanged,
                    OnCoercePanAngle));

            TiltAngleProperty = DependencyProperty.Register(SceneViewerProperties.TiltAngle, typeof(double),
                typeof(SceneViewer), new FrameworkPropertyMetadata(0.0,
                    OnPanTiltAnglePropertyChanged,
                    OnCoerceTiltAngle));

            // Zoom has no change callback. It is stored and coerced only.
            ZoomProperty = DependencyProperty.Register(SceneViewerProperties.Zoom, typeof(double), typeof(SceneViewer),
                new FrameworkPropertyMetadata(ZoomDefault, null, OnCoerceZoom));

            ZoomStepProperty = DependencyProperty.Register(SceneViewerProperties.ZoomStep, typeof(double),
                typeof(SceneViewer), new FrameworkPropertyMetadata(0.1, null, OnCoerceZoomStep));
        }
    }
}
