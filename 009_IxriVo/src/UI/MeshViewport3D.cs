/*
 * Hosts an OpenGL view of a TriangleMesh inside a WPF control and lets the user orbit, measure,
 * calibrate, cut the mesh with a vertical section line and a slice band, and export an
 * orthographic TIFF. A WinForms panel sits inside the WindowsFormsHost, and once its handle exists
 * a WGL context is created on it and GlRenderer draws with an OrbitCamera. Mouse events go through
 * one _mode state machine: navigation, two-click picking for measure, calibrate, section and
 * slice, and grip dragging that edits the section line or the band. The section and slice fields
 * are shared state: ApplySectionClip turns them into clip planes, and UpdateSectionOverlay or
 * UpdateSliceOverlay turns them into overlay geometry. Most edits call one of each and then
 * request a repaint. Every GL call first makes the context current through EnsureGlContext.
 */
using IxriVo.Core;
using IxriVo.Helpers;
using IxriVo.Render;
using IxriVo.Section;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using MouseButtons = System.Windows.Forms.MouseButtons;
using System.Windows.Media.Imaging;

namespace IxriVo.UI
{
    /// <summary>
    /// MeshViewport3D — WPF UserControl wrapping an embedded OpenGL viewport.
    /// OpenGL panel hosted via WindowsFormsHost.
    /// </summary>
    public partial class MeshViewport3D : UserControl, IDisposable
    {
        /// <summary>
        /// Owns the GPU-side mesh, clip planes and overlays; it is initialised only after
        /// OnPanelHandleCreated has a current context.
        /// </summary>
        private readonly GlRenderer _renderer = new GlRenderer();
        /// <summary>
        /// Shared by rendering, picking, grip hit testing and export, so its aspect ratio is reset
        /// before each unproject or projection.
        /// </summary>
        private readonly OrbitCamera _camera = new OrbitCamera();
        /// <summary>
        /// Native handles returned by WglInterop.CreateContext; _hdc is the panel's device context
        /// and _hglrc the rendering context made current on it.
        /// </summary>
        private GlPanel? _glPanel;
        private nint _hdc;
        private nint _hglrc;
        /// <summary>
        /// Set only after context creation and renderer initialisation both succeed; paint,
        /// picking, mesh upload and export all stay inert while it is false.
        /// </summary>
        private bool _glReady;
        /// <summary>
        /// Stored even before GL is ready, so OnPanelHandleCreated can upload it later by calling
        /// SetMesh again.
        /// </summary>
        private TriangleMesh? _mesh;
        private string? _lastTiffPath;
        /// <summary>
        /// Count returned by GlRenderer.UploadMesh, shown against the number of textured materials
        /// in the triangle-count label.
        /// </summary>
        private int _loadedTexCount;

        /// <summary>
        /// Ortho width in mesh units from the last ExportOrthoTiff; it stays 0 until the first
        /// export.
        /// </summary>
        private float _lastOrthoWidth;
        /// <summary>
        /// Only OnInsertInAutoCAD assigns the backing path; exports made through the save dialog
        /// leave it unchanged.
        /// </summary>
        public string? LastTiffPath => _lastTiffPath;
        public int LoadedTextureCount => _loadedTexCount;
        /// <summary>Fattore di scala calibrazione — moltiplica le dimensioni mesh per ottenere metri reali.</summary>
        public double ScaleFactor => _calibrationScale;
        /// <summary>TIFF width in pixels (export).</summary>
        public int LastTiffPixelWidth => TiffWidth;
        /// <summary>TIFF height in pixels (export).</summary>
        public int LastTiffPixelHeight => TiffHeight;
        /// <summary>Ortho width (mesh units) from last export = actual width of the raster view.</summary>
        public float LastOrthoWidth => _lastOrthoWidth;
        /// <summary>Last export width in mesh units (= ortho width in mesh units).</summary>
        public double LastInsertWidth => _lastOrthoWidth > 0.001f ? _lastOrthoWidth : GetViewportModelWidth() * _calibrationScale;

        // Interaction state
        private System.Drawing.Point _lastMouse;
        /// <summary>
        /// The button held since the last mouse-down, reset to None on mouse-up; move handlers rely
        /// on it to tell a drag from a hover.
        /// </summary>
        private MouseButtons _mouseDown;
        /// <summary>
        /// Drives the dispatch in all three mouse handlers; toolbar buttons set the pick modes, and
        /// ExitPickMode or mouse-up return it to Navigate.
        /// </summary>
        private InteractionMode _mode = InteractionMode.Navigate;
        /// <summary>
        /// Null means the next pick is the first point; the second pick consumes it and
        /// ExitPickMode clears it.
        /// </summary>
        private Vector3? _pickPoint1;
        /// <summary>
        /// Real units per mesh unit, set by ApplyCalibration; it stays 1.0 until calibration, so
        /// insert widths default to mesh units.
        /// </summary>
        private double _calibrationScale = 1.0;
        private double _lastMeasuredDistance;

        // Section line
        private bool _hasSectionLine;
        /// <summary>
        /// When false, the line still exists and can be dragged, but ApplySectionClip adds no plane
        /// for it.
        /// </summary>
        private bool _sectionEnabled = true;
        /// <summary>
        /// Endpoints of the section line; grip P1 and P2 drag these two directly.
        /// </summary>
        private Vector3 _sectionP1;
        private Vector3 _sectionP2;
        /// <summary>
        /// Unit horizontal vector perpendicular to P1→P2, from lineDir × UnitZ, negated while
        /// _sectionFlipped is set.
        /// </summary>
        private Vector3 _sectionNormal;
        /// <summary>
        /// Midpoint of P1 and P2; it is recomputed after every grip move and serves as the Mid grip
        /// and as the reference for slice depths.
        /// </summary>
        private Vector3 _sectionOrigin;
        /// <summary>
        /// Remembers a flip so ApplyGripMove negates the freshly recomputed normal again and keeps
        /// the same side clipped.
        /// </summary>
        private bool _sectionFlipped;

        // Horizontal section plane
        private bool _hasSlice;
        /// <summary>
        /// When false, the band exists but ApplySectionClip adds no planes for it.
        /// </summary>
        private bool _sliceEnabled = true;
        /// <summary>
        /// Selects how _sliceNear and _sliceFar are read: signed depths from _sectionOrigin along
        /// _sectionNormal when true, absolute Z heights when false.
        /// </summary>
        private bool _sliceIsVertical = true;
        /// <summary>
        /// Lower and upper band limits. Grip drags keep them at least 0.1 apart, and CreateSlice
        /// starts them DefaultSliceGap apart.
        /// </summary>
        private float _sliceNear;
        private float _sliceFar;
        // Section and slice flags as they were when the toggle hid them.
        private bool _sectionWasEnabled, _sliceWasEnabled;

        // Active overlay in SectionBar context
        private OverlayView _activeOverlay = OverlayView.Vertical;
        /// <summary>
        /// Chosen by the view buttons (Iso → None, Top → Vertical, Front and Side → Slice); it
        /// decides which overlay is drawn and which grips can be hit.
        /// </summary>
        private enum OverlayView { None, Vertical, Slice }

        // Grip dragging
        private GripId _dragGrip = GripId.None;
        /// <summary>
        /// For section grips this is a full world offset. For a vertical band only X carries the
        /// scalar depth offset, and for a horizontal band only Z carries the height offset.
        /// </summary>
        private Vector3 _dragOffset;

        // Pick preview
        private bool _showPreview;
        /// <summary>
        /// Endpoints of the rubber-band line drawn between the first pick and the cursor;
        /// _showPreview makes the paint handler draw the overlay.
        /// </summary>
        private Vector3 _previewFrom;
        private Vector3 _previewTo;

        // TIFF export constants
        private const int TiffDpi = 150;
        /// <summary>
        /// Export raster size in pixels; ExportOrthoTiff passes both to SetupOrthoExport, so the
        /// export aspect is 8000/6000.
        /// </summary>
        private const int TiffWidth = 8000;
        private const int TiffHeight = 6000;
        /// <summary>
        /// CreateSlice places the band half this gap on each side of the picked value, so a mid
        /// value of 3.0 gives 2.5 to 3.5.
        /// </summary>
        private const float DefaultSliceGap = 1.0f;
        /// <summary>
        /// Flipped on each Top button press, so presses alternate between bottom and top views.
        /// </summary>
        private bool _isBottomView;
        /// <summary>
        /// Set by OnHorizSectionAdd when no section line exists yet; the two slice clicks then also
        /// create the section line.
        /// </summary>
        private bool _sliceCreatesSectionLine;

        /// <summary>
        /// GripDrag and SliceGripDrag are entered only from mouse-down on a grip and left on
        /// mouse-up; the other non-navigate modes are two-click picks.
        /// </summary>
        private enum InteractionMode
        {
            Navigate,
            Measure,
            Calibrate,
            SectionPick,
            GripDrag,
            SlicePick,
            SliceGripDrag
        }

        /// <summary>
        /// P1, P2 and Mid belong to the section line. The Slice values belong to the band and carry
        /// a depth or height, not a world point.
        /// </summary>
        private enum GripId
        {
            None,
            P1,
            P2,
            Mid,
            SliceNear,
            SliceFar,
            SliceMid
        }

        /// <summary>
        /// Makes Dispose idempotent.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// The XAML must be loaded first because CreateGlPanel assigns the panel to GlHost, which
        /// InitializeComponent creates.
        /// </summary>
        public MeshViewport3D()
        {
            InitializeComponent();
            CreateGlPanel();
        }

        // ──────────────────────────────────────────────
        // OpenGL panel construction
        // ──────────────────────────────────────────────

        // Panel that paints itself without erasing the background — prevents flicker
        // when OpenGL draws into it.
        private sealed class GlPanel : System.Windows.Forms.Panel
        {
            /// <summary>
            /// Opaque plus AllPaintingInWmPaint suppress background erasing, so WinForms never
            /// clears the surface between OpenGL frames.
            /// </summary>
            public GlPanel()
            {
                SetStyle(System.Windows.Forms.ControlStyles.UserPaint |
                         System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
                         System.Windows.Forms.ControlStyles.Opaque, true);
            }
        }

        /// <summary>
        /// Builds the panel and wires its events; the GL context is not created here but when the
        /// panel's window handle appears.
        /// </summary>
        private void CreateGlPanel()
        {
            _glPanel = new GlPanel
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                BackColor = System.Drawing.Color.FromArgb(30, 30, 36),
            };

            // WGL needs a real window handle, so context creation is deferred until the hosted
            // panel's handle exists.
            _glPanel.HandleCreated += OnPanelHandleCreated;

            _glPanel.Paint += OnPanelPaint;
            _glPanel.Resize += OnPanelResize;
            _glPanel.MouseDown += OnPanelMouseDown;
            _glPanel.MouseMove += OnPanelMouseMove;
            _glPanel.MouseUp += OnPanelMouseUp;
            _glPanel.MouseWheel += OnPanelMouseWheel;

            // Handing the panel to the WindowsFormsHost is what eventually creates its handle and
            // triggers OnPanelHandleCreated.
            GlHost.Child = _glPanel;
        }

        /// <summary>
        /// Creates the WGL context once, initialises the renderer on it, and uploads any mesh that
        /// was set before GL was ready.
        /// </summary>
        private void OnPanelHandleCreated(object? sender, EventArgs e)
        {
            // A handle can be recreated, so this guard keeps the context and renderer from being
            // set up twice.
            if (_glPanel == null || _glReady) return;
            try
            {
                var ctx = WglInterop.CreateContext(_glPanel.Handle);
                _hdc = ctx.hdc;
                _hglrc = ctx.hglrc;
                // The context must be current before Initialize issues GL calls.
                WglInterop.wglMakeCurrent(_hdc, _hglrc);
                _renderer.Initialize();
                _glReady = true;
                // Replays a mesh that arrived while _glReady was false; SetMesh returned early for
                // it then.
                if (_mesh != null) SetMesh(_mesh);
            }
            catch (Exception ex)
            {
                // On failure _glReady stays false, and only the status text reports the error.
                SetStatus("Errore OpenGL: " + ex.Message);
            }
        }

        // ──────────────────────────────────────────────
        // Public API
        // ──────────────────────────────────────────────

        public void SetMesh(TriangleMesh mesh)
        {
            // Stored before the readiness check so a later OnPanelHandleCreated can upload it.
            _mesh = mesh;
            if (!_glReady) return;
            EnsureGlContext();
            // Upload replaces the renderer's mesh; the returned count is the number of textures
            // actually loaded.
            _loadedTexCount = _renderer.UploadMesh(mesh);
            _camera.ZoomExtents(mesh.Bounds.Min, mesh.Bounds.Max);
            int totalMat = mesh.Materials.Count(m => m.TexturePath != null);
            // The size shown in the label is picked from the number of textured materials: more
            // than 100 shows 512, more than 20 shows 1024, otherwise 2048. For example, 30
            // textured materials show "@1024px".
            int texSize = totalMat > 100 ? 512 : totalMat > 20 ? 1024 : 2048;
            var texInfo = _loadedTexCount > 0 ? $" | {_loadedTexCount}/{totalMat} tex @{texSize}px" : "";
            TriCountText.Text = $"{mesh.TriangleCount:N0} tri, {mesh.Materials.Length} mat{texInfo}";
            SetStatus($"{mesh.VertexCount:N0} vert — OpenGL");
            // Dispatcher.Invoke makes the section toolbar visible on the UI thread even when the
            // mesh arrives from another thread.
            Dispatcher.Invoke(() => SectionBar.Visibility = System.Windows.Visibility.Visible);
            RequestRender();
        }

        /// <summary>
        /// Applies an external SectionDefinition as clip planes unless a section line drawn in the
        /// viewport already owns the clipping.
        /// </summary>
        public void ShowSection(SectionDefinition? section)
        {
            // Skip if section line clip is already active (different source)
            if (_hasSectionLine) return;
            // A null or hidden section removes every clip plane, including any that a slice band
            // had set.
            if (section == null || !section.IsVisible)
            {
                _renderer.ClearClipPlanes();
            }
            else if (section.Mode == SectionMode.Box)
            {
                // Box mode passes all the planes GetBoxPlanes returns; other modes pass the single
                // cutting plane as a Vector4.
                _renderer.SetClipPlanes(section.GetBoxPlanes());
            }
            else
            {
                var plane = section.GetCuttingPlane();
                _renderer.SetClipPlanes(new[] { plane.AsVector4() });
            }
            RequestRender();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the assignment on the UI thread and blocks the caller until it is
        /// done, so this can be called from any thread.
        /// </summary>
        public void SetStatus(string text)
        {
            Dispatcher.Invoke(() => StatusText.Text = text);
        }

        // ──────────────────────────────────────────────
        // Events — direct handling (GLControl pattern)
        // ──────────────────────────────────────────────

        private void OnPanelPaint(object? sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Paint can arrive before the context exists or after disposal; both cases skip
            // drawing.
            if (!_glReady || _glPanel == null) return;
            EnsureGlContext();
            int w = _glPanel.ClientSize.Width;
            int h = _glPanel.ClientSize.Height;
            // A minimised or zero-sized panel would give a zero aspect ratio, so nothing is drawn.
            if (w < 1 || h < 1) return;

            _renderer.Render(_camera, w, h);

            // Same visibility rule as in OnPanelMouseDown: the section line shows in the Vertical
            // overlay, a vertical band in Vertical, and a horizontal band in Slice.
            bool showVerticalOverlay = (_hasSectionLine && _activeOverlay == OverlayView.Vertical) ||
                                       (_hasSlice && ((_sliceIsVertical && _activeOverlay == OverlayView.Vertical) ||
                                         (!_sliceIsVertical && _activeOverlay == OverlayView.Slice)));
            if (_showPreview || showVerticalOverlay)
                _renderer.RenderOverlay(_camera, w, h);

            // Double-buffered output appears only after the buffers are swapped.
            WglInterop.SwapBuffers(_hdc);
        }

        private void OnPanelResize(object? sender, EventArgs e)
        {
            // Resizing only invalidates; the next paint reads the new client size.
            RequestRender();
        }

        /// <summary>
        /// All redraws go through invalidation, so drawing happens only in OnPanelPaint on the
        /// panel's thread.
        /// </summary>
        private void RequestRender()
        {
            _glPanel?.Invalidate();
        }

        /// <summary>
        /// Re-binds the context before GL work, because other GL contexts in the host process may
        /// have become current in the meantime.
        /// </summary>
        private void EnsureGlContext()
        {
            WglInterop.wglMakeCurrent(_hdc, _hglrc);
        }

        // ──────────────────────────────────────────────
        // Mouse — dispatch based on _mode
        // ──────────────────────────────────────────────

        private void OnPanelMouseDown(object? sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Every button press records its position and button so the move handler can compute
            // deltas and know which drag is active.
            _lastMouse = e.Location; _mouseDown = e.Button;
            // WinForms delivers wheel events to the focused control, so focusing on click keeps
            // wheel zoom working.
            _glPanel?.Focus();

            // Only the left button starts grip drags or picks; the middle and right buttons always
            // navigate through the move handler.
            if (e.Button != MouseButtons.Left) return;

            // Grips can be grabbed only when their overlay is visible under the current overlay
            // view.
            bool showCutVertical = _hasSectionLine && _activeOverlay == OverlayView.Vertical;
            bool showCutHoriz = _hasSlice && ((_sliceIsVertical && _activeOverlay == OverlayView.Vertical) ||
                                                 (!_sliceIsVertical && _activeOverlay == OverlayView.Slice));

            // Priority: slice grips first (depth fence), then cutting line grips
            if (_mode == InteractionMode.Navigate && showCutHoriz)
            {
                // Band grips are tested before section-line grips, so where both overlap on screen
                // the band wins.
                var sliceGrip = HitTestSliceGrip(e.X, e.Y);
                if (sliceGrip != GripId.None)
                {
                    _mode = InteractionMode.SliceGripDrag;
                    _dragGrip = sliceGrip;
                    Vector3 wp;
                    float val;
                    if (_sliceIsVertical)
                    {
                        // A vertical band is dragged on the horizontal work plane, and the depth
                        // is the signed distance of the hit point along the section normal.
                        wp = UnprojectToWorkPlane(e.X, e.Y);
                        // Vertical slice: drag offset along depth (normal) axis only
                        val = sliceGrip == GripId.SliceNear ? _sliceNear :
                              sliceGrip == GripId.SliceFar ? _sliceFar :
                              (_sliceNear + _sliceFar) * 0.5f;
                        // Offset = grip value minus cursor depth, so the grip does not jump. For
                        // example, a near grip at 1.5 with the cursor at depth 1.2 stores 0.3, and
                        // later moves add 0.3 back.
                        float planeD = Vector3.Dot(wp - _sectionOrigin, _sectionNormal);
                        _dragOffset = new Vector3(val - planeD, 0, 0);
                    }
                    else
                    {
                        // A horizontal band is dragged on the vertical section plane, so the
                        // cursor's Z gives the height.
                        var wp2 = UnprojectToSectionPlane(e.X, e.Y);
                        // Horizontal slice: drag offset along Z (horizontal height)
                        val = sliceGrip == GripId.SliceNear ? _sliceNear :
                              sliceGrip == GripId.SliceFar ? _sliceFar :
                              (_sliceNear + _sliceFar) * 0.5f;
                        _dragOffset = new Vector3(0, 0, val - wp2.Z);
                    }
                    SetStatus($"Trascinamento {sliceGrip}...");
                    return;
                }
            }

            // While a vertical band exists, its overlay replaces the section line overlay (see
            // UpdateSectionOverlay), so section grips are not offered.
            if (_mode == InteractionMode.Navigate && showCutVertical &&
                !(_hasSlice && _sliceIsVertical))
            {
                var grip = HitTestGrip(e.X, e.Y);
                if (grip != GripId.None)
                {
                    _mode = InteractionMode.GripDrag;
                    _dragGrip = grip;
                    // The offset keeps the grabbed point under the cursor. For Mid, the grip world
                    // point is the origin, so ApplyGripMove receives the new origin position.
                    var worldPt = UnprojectToWorkPlane(e.X, e.Y);
                    Vector3 gripWorld = grip == GripId.P1 ? _sectionP1 :
                          grip == GripId.P2 ? _sectionP2 : _sectionOrigin;
                     _dragOffset = gripWorld - worldPt;
                    SetStatus($"Trascinamento grip {grip}...");
                    return;
                }
            }

            // Pick mode — single/double click
            if (_mode == InteractionMode.SectionPick ||
                _mode == InteractionMode.Measure ||
                _mode == InteractionMode.Calibrate ||
                _mode == InteractionMode.SlicePick)
            {
                // In pick modes a left click only records a point; picking takes priority over
                // navigation because no navigation runs on left press in these modes.
                PickPoint(e.X, e.Y);
                return;
            }

        }

        /// <summary>
        /// Dispatches drags first, then the pick preview, then camera navigation; each branch
        /// returns so only one of them runs per move.
        /// </summary>
        private void OnPanelMouseMove(object? sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Drag grip
            if (_mode == InteractionMode.GripDrag && _mouseDown == MouseButtons.Left)
            {
                // The stored offset is re-added so the grip follows the cursor from where it was
                // grabbed.
                var worldPt = UnprojectToWorkPlane(e.X, e.Y) + _dragOffset;
                ApplyGripMove(_dragGrip, worldPt);
                return;
            }

            // Drag slice grip
            if (_mode == InteractionMode.SliceGripDrag && _mouseDown == MouseButtons.Left)
            {
                if (_sliceIsVertical)
                {
                    var wp = UnprojectToWorkPlane(e.X, e.Y);
                    // Vertical slice: depth = plane distance along normal + drag offset
                    float planeDist = Vector3.Dot(wp - _sectionOrigin, _sectionNormal);
                    // Same projection as on mouse-down plus the stored offset, so the grabbed
                    // value continues smoothly.
                    float depth = planeDist + _dragOffset.X;
                    ApplySliceGripMove(_dragGrip, depth);
                }
                else
                {
                    var wp = UnprojectToSectionPlane(e.X, e.Y);
                    // Horizontal slice: height = Z of drag point + drag offset
                    float z = wp.Z + _dragOffset.Z;
                    ApplySliceGripMove(_dragGrip, z);
                }
                return;
            }

            // Live preview during pick
            if ((_mode == InteractionMode.SectionPick || _mode == InteractionMode.SlicePick) && _pickPoint1.HasValue)
            {
                // The preview uses the same target plane the click will use, so the rubber band
                // ends where the second point will land.
                Vector3 current;
                if (_mode == InteractionMode.SlicePick && !_sliceIsVertical)
                {
                    // Horizontal slice: pick on section plane
                    current = UnprojectToSectionPlane(e.X, e.Y);
                }
                else
                {
                    current = UnprojectToWorkPlane(e.X, e.Y);
                }

                _previewFrom = _pickPoint1.Value;
                _previewTo = current;
                _showPreview = true;
                // SetPreviewLine touches GL buffers, so the context is made current first.
                EnsureGlContext();
                _renderer.SetPreviewLine(_previewFrom, _previewTo);
                RequestRender();
                return;
            }

            // Nav mode — only navigate if left not held
            if (_mode != InteractionMode.Navigate && _mouseDown == MouseButtons.Left)
                return;
            // The previous check stops left-drag orbiting in non-navigate modes, while middle and
            // right drags still pan and zoom there; this line ignores plain hovering.
            if (_mouseDown == MouseButtons.None) return;

            // Deltas are taken from the previous event, and _lastMouse is updated so each move
            // applies only its own increment.
            float dx = e.X - _lastMouse.X;
            float dy = e.Y - _lastMouse.Y;
            _lastMouse = e.Location;

            // A horizontal drag of 10 px orbits by -3 degrees of yaw, a vertical drag pans or
            // zooms by the same 0.3 scale, and a right drag of 20 px zooms by 1.0.
            if (_mouseDown == MouseButtons.Left) _camera.Orbit(-dx * 0.3f, dy * 0.3f);
            else if (_mouseDown == MouseButtons.Middle) _camera.Pan(dx, dy);
            else if (_mouseDown == MouseButtons.Right) _camera.Zoom(dy * 0.05f);

            RequestRender();
        }

        /// <summary>
        /// Ending a drag returns to Navigate; the button is cleared in every mode so the next move
        /// does not keep dragging.
        /// </summary>
        private void OnPanelMouseUp(object? sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_mode == InteractionMode.GripDrag || _mode == InteractionMode.SliceGripDrag)
            {
                _mode = InteractionMode.Navigate;
                _dragGrip = GripId.None;
                SetStatus("Sezione aggiornata — trascina i grip per modificare");
            }
            _mouseDown = MouseButtons.None;
        }

        private void OnPanelMouseWheel(object? sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the wheel direction counts, so each event is one fixed zoom step regardless of
            // Delta's size.
            _camera.Zoom(e.Delta > 0 ? 1f : -1f);
            RequestRender();
        }

        // ──────────────────────────────────────────────
        // Ray-plane intersection for world-plane picking
        // ──────────────────────────────────────────────

        private Vector3 UnprojectToWorkPlane(int screenX, int screenY)
        {
            // Intersects the cursor ray with the horizontal plane at the mesh's centre Z, or Z=0
            // without a mesh; it returns Zero when the panel is missing or has no area.
            if (_glPanel == null) return Vector3.Zero;
            int w = _glPanel.ClientSize.Width, h = _glPanel.ClientSize.Height;
            if (w < 1 || h < 1) return Vector3.Zero;

            // Unproject depends on the camera aspect, which is refreshed from the current panel
            // size before use.
            _camera.AspectRatio = (float)w / Math.Max(1, h);
            float planeZ = _mesh?.Bounds.Center.Z ?? 0f;
            // Unprojecting at depths 0 and 1 gives the ray origin and its direction to the far
            // plane.
            var near = _camera.Unproject(screenX, screenY, 0f, w, h);
            var dir = _camera.Unproject(screenX, screenY, 1f, w, h) - near;

            // A ray parallel to the plane, such as one from a side view, falls back to the near
            // point raised or lowered to the plane's Z.
            if (MathF.Abs(dir.Z) < 1e-8f)
                return new Vector3(near.X, near.Y, planeZ);

            // Example: with near.Z=10, dir.Z=-20 and planeZ=2, t=0.4 and the hit lies 40% of the
            // way along the ray.
            float t = (planeZ - near.Z) / dir.Z;
            return near + dir * t;
        }

        /// <summary>
        /// Intersect ray with the section plane (through the section origin, along the section normal).
        /// Returns world point on the section plane.
        /// </summary>
        private Vector3 UnprojectToSectionPlane(int screenX, int screenY)
        {
            // Without a section line there is no plane, so Zero is returned.
            if (_glPanel == null || !_hasSectionLine) return Vector3.Zero;
            int w = _glPanel.ClientSize.Width, h = _glPanel.ClientSize.Height;
            if (w < 1 || h < 1) return Vector3.Zero;

            _camera.AspectRatio = (float)w / Math.Max(1, h);
            var near = _camera.Unproject(screenX, screenY, 0f, w, h);
            var dir = _camera.Unproject(screenX, screenY, 1f, w, h) - near;

            float denom = Vector3.Dot(_sectionNormal, dir);
            // A ray parallel to the section plane returns the section origin instead of dividing
            // by near zero.
            if (MathF.Abs(denom) < 1e-8f) return _sectionOrigin;

            // Standard ray–plane solve: t is chosen so that normal·(near + dir·t − origin) = 0.
            float t = Vector3.Dot(_sectionNormal, _sectionOrigin - near) / denom;
            return near + dir * t;
        }

        /// <summary>
        /// Turns a click into a world point using a mode-specific method, keeps it as the first
        /// point, or completes the two-click operation with the second point.
        /// </summary>
        private void PickPoint(int screenX, int screenY)
        {
            if (!_glReady || _glPanel == null) return;

            Vector3 world;
            if (_mode == InteractionMode.Measure || _mode == InteractionMode.Calibrate)
            {
                // Depth buffer: pick actual mesh surface point
                EnsureGlContext();
                var viewSize = _glPanel.ClientSize;
                int w = viewSize.Width, h = viewSize.Height;
                // Renders a fresh frame first so the depth buffer matches the current camera
                // before it is read.
                _renderer.Render(_camera, w, h);
                WglInterop.SwapBuffers(_hdc);
                float depth = _renderer.ReadDepthAt(screenX, screenY, h);
                // Depth values at or above 0.9999 are treated as background, so a click that
                // misses the mesh keeps the current first point and asks again.
                if (depth < 0.9999f)
                {
                    _camera.AspectRatio = (float)w / Math.Max(1, h);
                    // Unprojecting with the sampled depth gives the surface point under the
                    // cursor, not a point on a plane.
                    world = _camera.Unproject(screenX, screenY, depth, w, h);
                }
                else
                {
                    SetStatus("Nessuna mesh — clicca sulla geometria per misurare");
                    return;
                }
            }
            else if (_mode == InteractionMode.SlicePick && !_sliceIsVertical)
            {
                // Horizontal slice: pick on section plane (vertical)
                world = UnprojectToSectionPlane(screenX, screenY);
            }
            else
            {
                // Section picks and vertical slice picks land on the horizontal work plane, which
                // suits a top view.
                world = UnprojectToWorkPlane(screenX, screenY);
            }

            // The first click is only stored; the operation runs on the second click.
            if (_pickPoint1 == null)
            {
                _pickPoint1 = world;
                SetStatus($"P1: ({world.X:F2}, {world.Y:F2}) — clicca secondo punto");
                return;
            }

            var p1 = _pickPoint1!.Value;
            var p2 = world;
            float dist = Vector3.Distance(p1, p2);

            if (_mode == InteractionMode.Measure)
            {
                // The distance is in raw mesh units; the calibration scale is not applied here.
                SetStatus($"Distanza: {dist:F4} unità mesh");
                ExitPickMode();
            }
            else if (_mode == InteractionMode.Calibrate)
            {
                // The measured distance is sent to AutoCAD as a command with eight decimals; any
                // exception from the document manager is swallowed.
                _lastMeasuredDistance = dist;
                SetStatus($"Mesh: {dist:F4} — inserisci distanza reale in AutoCAD");
                ExitPickMode();

                try
                {
                    var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                    doc?.SendStringToExecute($"ATSECTCALIBRATE2 {dist:F8}\n", true, false, false);
                }
                catch { }
            }
            else if (_mode == InteractionMode.SectionPick)
            {
                // Points closer than 0.001 keep pick mode and the first point, so the user can
                // retry the second click.
                if (dist < 0.001f) { SetStatus("Punti troppo vicini — riprova"); return; }
                _showPreview = false;
                CreateSectionLine(p1, p2);
                ExitPickMode();
            }
            else if (_mode == InteractionMode.SlicePick)
            {
                _showPreview = false;
                if (_sliceIsVertical)
                {
                    // Builds a section line from the two clicks, hides its own half-space cut, and
                    // centres a band at depth 0, which gives −0.5 to 0.5 around the line.
                    if (_sliceCreatesSectionLine)
                    {
                        if (dist < 0.001f) { SetStatus("Punti troppo vicini — riprova"); return; }
                        CreateSectionLine(p1, p2);
                        _sectionEnabled = false;
                        _activeOverlay = OverlayView.Vertical;
                        CreateSlice(0);
                    }
                    else
                    {
                        // Vertical slice: compute depth offset along section normal
                        float d1 = Vector3.Dot(p1 - _sectionOrigin, _sectionNormal);
                        float d2 = Vector3.Dot(p2 - _sectionOrigin, _sectionNormal);
                        CreateSlice((d1 + d2) * 0.5f);
                    }
                }
                else
                {
                    // Horizontal slice: Z offset
                    CreateSlice((p1.Z + p2.Z) * 0.5f);
                }
                // Pick mode ends only after a successful second pick; the early returns above keep
                // it active.
                ExitPickMode();
            }
        }

        // ──────────────────────────────────────────────
        // Grip hit testing & dragging
        // ──────────────────────────────────────────────

        private GripId HitTestGrip(int screenX, int screenY)
        {
            // Hit-tests the section line's three grips in screen space and returns the first one
            // within the radius.
            if (!_hasSectionLine || _glPanel == null) return GripId.None;
            int w = _glPanel.ClientSize.Width, h = _glPanel.ClientSize.Height;
            _camera.AspectRatio = (float)w / Math.Max(1, h);

            // A 12 px radius compared in squared form; P1 is tested before P2 and Mid, so on
            // overlap the earlier grip wins.
            const float pixelThreshold = 12.0f;
            foreach (var (pos, id) in new[] { (_sectionP1, GripId.P1), (_sectionP2, GripId.P2), (_sectionOrigin, GripId.Mid) })
            {
                var sp = ProjectToScreen(pos, w, h);
                float dx = screenX - sp.X, dy = screenY - sp.Y;
                if (dx * dx + dy * dy < pixelThreshold * pixelThreshold) return id;
            }
            return GripId.None;
        }

        private Vector2 ProjectToScreen(Vector3 world, int viewW, int viewH)
        {
            // Transforms by the camera's view-projection, which is why callers refresh AspectRatio
            // first.
            var vp = _camera.ViewProjection;
            var clip = Vector4.Transform(new Vector4(world, 1f), vp);
            // A point with W near zero is sent far off-screen so it can never match a grip.
            if (MathF.Abs(clip.W) < 1e-9f) return new Vector2(-1000, -1000);
            float ndcX = clip.X / clip.W;
            float ndcY = clip.Y / clip.W;
            // NDC to pixels with Y flipped: NDC (0,0) maps to the panel centre, and NDC Y=+1 maps
            // to the top row, which is 0.
            float sx = (ndcX + 1f) * 0.5f * viewW;
            float sy = (1f - ndcY) * 0.5f * viewH;
            return new Vector2(sx, sy);
        }

        /// <summary>
        /// Moves the grabbed grip, rebuilds the midpoint and normal from the new endpoints, and
        /// reapplies clipping and the overlay.
        /// </summary>
        private void ApplyGripMove(GripId grip, Vector3 newPos)
        {
            switch (grip)
            {
                case GripId.P1:
                    _sectionP1 = newPos;
                    break;
                case GripId.P2:
                    _sectionP2 = newPos;
                    break;
                case GripId.Mid:
                    // The Mid grip translates both endpoints by the same delta, so the line keeps
                    // its length and direction.
                    var delta = newPos - _sectionOrigin;
                    _sectionP1 += delta;
                    _sectionP2 += delta;
                    break;
            }

            _sectionOrigin = (_sectionP1 + _sectionP2) * 0.5f;
            var lineDir = Vector3.Normalize(_sectionP2 - _sectionP1);
            // The cross product with UnitZ keeps the normal horizontal, so the cut stays vertical.
            _sectionNormal = Vector3.Normalize(Vector3.Cross(lineDir, Vector3.UnitZ));
            // A degenerate line yields a near-zero normal, which is replaced by UnitX so clipping
            // still gets a valid plane.
            if (_sectionNormal.LengthSquared() < 0.001f)
                _sectionNormal = Vector3.UnitX;
            // The flip is applied again because the normal was just rebuilt from the endpoints.
            if (_sectionFlipped)
                _sectionNormal = -_sectionNormal;

            ApplySectionClip();
            UpdateSectionOverlay();
        }

        // ──────────────────────────────────────────────
        // Mode helpers
        // ──────────────────────────────────────────────

        private void ExitPickMode()
        {
            // Resets the pick state and button styles; section and slice state are kept.
            _mode = InteractionMode.Navigate;
            _pickPoint1 = null;
            _showPreview = false;
            // Only clear section line overlay if no section is active
            if (!_hasSectionLine && !_hasSlice)
                _renderer.ClearSectionLine();
            // Button styles are WPF resources, so they are changed on the UI thread.
            Dispatcher.Invoke(() =>
            {
                MeasureBtn.Style = (System.Windows.Style)FindResource("ToolBtn");
                CalibrateBtn.Style = (System.Windows.Style)FindResource("ToolBtn");
                SectAddBtn.Style = (System.Windows.Style)FindResource("SectionBtn");
                SectPlanBtn.Style = (System.Windows.Style)FindResource("SectionBtn");
            });
        }

        // ──────────────────────────────────────────────
        // Section operations
        // ──────────────────────────────────────────────

        private void CreateSectionLine(Vector3 p1, Vector3 p2)
        {
            // Creating a line resets enabled, flip and view cycle state, so a new line always
            // starts visible, unflipped, and with FRONT as the next side view.
            _sectionP1 = p1;
            _sectionP2 = p2;
            _sectionOrigin = (p1 + p2) * 0.5f;
            // If p1 equals p2, normalisation gives NaN; callers reject points closer than 0.001
            // before calling.
            var lineDir = Vector3.Normalize(p2 - p1);
            // Normal = perpendicular to section line in the horizontal XY plane (always vertical section)
            _sectionNormal = Vector3.Normalize(Vector3.Cross(lineDir, Vector3.UnitZ));
            if (_sectionNormal.LengthSquared() < 0.001f)
                _sectionNormal = Vector3.UnitX;
            _hasSectionLine = true;
            _sectionEnabled = true;
            _sectionFlipped = false;
            // −1 makes the next Side press advance to index 0.
            _sectionViewIndex = -1;
            ApplySectionClip();
            UpdateSectionOverlay();
            // Button content is set on the UI thread together with the status.
            Dispatcher.Invoke(() =>
            {
                SectToggleBtn.Content = "👁 ON";
                SetStatus("Sezione creata — trascina i grip verdi (estremi) o giallo (centro) per modificare");
            });
        }

        /// <summary>
        /// Rebuilds the whole clip plane list from the current section and slice state; every edit
        /// calls this instead of patching planes.
        /// </summary>
        private void ApplySectionClip()
        {
            var planes = new List<Vector4>();

            if (_hasSectionLine && _sectionEnabled)
            {
                // Example: normal (1,0,0) and origin (5,0,0) give d=−5, so the plane keeps points
                // with x ≥ 5.
                float d = -Vector3.Dot(_sectionNormal, _sectionOrigin);
                planes.Add(new Vector4(_sectionNormal.X, _sectionNormal.Y, _sectionNormal.Z, d)); // half-space: normal·p + d >= 0
            }

            if (_hasSlice && _sliceEnabled)
            {
                if (_sliceIsVertical)
                {
                    // Vertical slice: depth offset along section normal
                    // Depth in [_sliceNear, _sliceFar] measured from sectionOrigin along normal
                    // Near cut: +normal, d = -(normal·origin + near)
                    float d1 = -(Vector3.Dot(_sectionNormal, _sectionOrigin) + _sliceNear);
                    planes.Add(new Vector4(_sectionNormal.X, _sectionNormal.Y, _sectionNormal.Z, d1));
                    // Far cut: -normal, d = normal·origin + far
                    float d2 = Vector3.Dot(_sectionNormal, _sectionOrigin) + _sliceFar;
                    planes.Add(new Vector4(-_sectionNormal.X, -_sectionNormal.Y, -_sectionNormal.Z, d2));
                }
                else
                {
                    // Horizontal slice: Z in [_sliceNear, _sliceFar]
                    planes.Add(new Vector4(0, 0, -1, _sliceFar));
                    // The pair keeps Z between _sliceNear and _sliceFar: the first plane rejects Z
                    // above far, the second rejects Z below near.
                    planes.Add(new Vector4(0, 0, 1, -_sliceNear));
                }
            }

            // An empty list clears the clipping instead of passing zero planes.
            if (planes.Count > 0)
                _renderer.SetClipPlanes(planes.ToArray());
            else
                _renderer.ClearClipPlanes();
            RequestRender();
        }

        /// <summary>
        /// Picks the overlay for the current view: the vertical band, the section line with its
        /// cut-side marker, the horizontal band, or nothing.
        /// </summary>
        private void UpdateSectionOverlay()
        {
            if (_activeOverlay == OverlayView.Vertical)
            {
                // A vertical band replaces the section line overlay in the Vertical view.
                if (_hasSlice && _sliceIsVertical) { UpdateSliceOverlay(); return; }
                if (_hasSectionLine)
                {
                    // The marker sits 30% of the line length along the normal from the origin; a
                    // 10-unit line places it 3 units toward the kept side.
                    float previewLen = Vector3.Distance(_sectionP1, _sectionP2) * 0.3f;
                    var cutPt = _sectionOrigin + _sectionNormal * previewLen;
                    EnsureGlContext();
                    _renderer.SetSectionLine(_sectionP1, _sectionP2, cutPt, true);
                    return;
                }
            }
            if (_activeOverlay == OverlayView.Slice && _hasSlice && !_sliceIsVertical)
            {
                UpdateSliceOverlay(); return;
            }
            _renderer.ClearSectionLine();
        }

        // ──────────────────────────────────────────────
        // Horizontal section plane (orizzontale)
        // ──────────────────────────────────────────────

        private void CreateSlice(float midValue)
        {
            // Centres a band of DefaultSliceGap on midValue, enables it, and applies clipping and
            // the overlay; the caller sets _sliceIsVertical first.
            _sliceNear = midValue - DefaultSliceGap * 0.5f;
            _sliceFar = midValue + DefaultSliceGap * 0.5f;
            _hasSlice = true;
            _sliceEnabled = true;
            ApplySectionClip();
            UpdateSliceOverlay();
            // Vertical bands are reported as depths d, horizontal ones as heights Z.
            string desc = _sliceIsVertical
                ? $"Sezione verticale: d={_sliceNear:F2} → {_sliceFar:F2}"
                : $"Sezione pianta: Z={_sliceNear:F2} → {_sliceFar:F2}";
            Dispatcher.Invoke(() =>
            {
                SetStatus($"{desc} (gap {_sliceFar - _sliceNear:F2}m) — trascina i grip per modificare");
            });
        }

        /// <summary>
        /// Compute viewport geometry for slice overlay.
        /// Vertical: rectangle between section normal offsets (depth offset from cutting line).
        /// Horizontal: rectangle at constant Z.
        /// </summary>
        private (Vector3 nearCenter, Vector3 farCenter, Vector3 midGap, Vector3 nL, Vector3 nR, Vector3 fL, Vector3 fR, Vector3 gapStart, Vector3 gapEnd) GetSliceGeometry()
        {
            // Sizes derive from the section line length: for len 10, halfW is 3, the rectangle
            // extends 8 each way along the line, and the grip arrows reach 1.5 beyond the band.
            var dir = Vector3.Normalize(_sectionP2 - _sectionP1);
            float len = Vector3.Distance(_sectionP1, _sectionP2);
            float halfW = len * 0.3f;
            float rectDepth = len * 0.5f + halfW;
            float gripArrow = len * 0.15f;

            Vector3 nearCenter;
            Vector3 farCenter;

            if (_sliceIsVertical)
            {
                // Vertical fascia oscillante: plane offset by depth along section normal
                // Pattern similar to horizontal fascia: one ref point (section line), cuts at depth ± gap
                var refPt = _sectionOrigin;
                // The near and far centres sit at their signed depths along the normal from the
                // origin, and the rectangle corners extend along the line direction from each.
                nearCenter = refPt + _sectionNormal * _sliceNear;
                farCenter = refPt + _sectionNormal * _sliceFar;
                var nL = nearCenter - dir * rectDepth;
                var nR = nearCenter + dir * rectDepth;
                var fL = farCenter - dir * rectDepth;
                var fR = farCenter + dir * rectDepth;
                var midPt = (nearCenter + farCenter) * 0.5f;
                // The arrow ends extend past the near and far centres, outside the band, along the
                // normal.
                var gS = nearCenter - _sectionNormal * gripArrow;
                var gE = farCenter + _sectionNormal * gripArrow;
                return (nearCenter, farCenter, midPt, nL, nR, fL, fR, gS, gE);
            }
            else
            {
                // Horizontal: centered at midpoint of section line, extending along lineDir
                var mid2 = new Vector2(_sectionOrigin.X, _sectionOrigin.Y);
                var lineDir2 = new Vector2(dir.X, dir.Y);
                // The corners are the line's horizontal extent placed at the near and far heights,
                // so the rectangle stands vertically along the section line.
                var nL = new Vector3(mid2.X - lineDir2.X * rectDepth, mid2.Y - lineDir2.Y * rectDepth, _sliceNear);
                var nR = new Vector3(mid2.X + lineDir2.X * rectDepth, mid2.Y + lineDir2.Y * rectDepth, _sliceNear);
                var fL = new Vector3(nL.X, nL.Y, _sliceFar);
                var fR = new Vector3(nR.X, nR.Y, _sliceFar);
                // The near and far centres are the section origin raised to each height; they
                // double as the hit-test positions of the grips.
                var zRef = new Vector3(_sectionOrigin.X, _sectionOrigin.Y, _sliceNear);
                var zRef2 = new Vector3(_sectionOrigin.X, _sectionOrigin.Y, _sliceFar);
                var midGap2 = (zRef + zRef2) * 0.5f;
                var gL = zRef - Vector3.UnitZ * gripArrow;
                var gR = zRef2 + Vector3.UnitZ * gripArrow;
                return (zRef, zRef2, midGap2, nL, nR, fL, fR, gL, gR);
            }
        }

        /// <summary>
        /// Update 3D overlay to show the current slice as a filled plane.
        /// </summary>
        private void UpdateSliceOverlay()
        {
            // Both a band and a section line are needed because the geometry is built from the
            // line's endpoints.
            if (!_hasSlice || !_hasSectionLine)
            {
                _renderer.ClearSectionLine();
                return;
            }

            EnsureGlContext();
            var geo = GetSliceGeometry();
            // Far corners come before near ones, and gapEnd before gapStart, in the order
            // SetHorizSectionOverlay takes them.
            _renderer.SetHorizSectionOverlay(geo.fL, geo.fR, geo.nL, geo.nR,
                geo.gapEnd, geo.gapStart, geo.farCenter, geo.nearCenter, geo.midGap);
        }

        /// <summary>
        /// Hit-test slice grips (near/far/mid) in screen space.
        /// </summary>
        private GripId HitTestSliceGrip(int screenX, int screenY)
        {
            // Hit-tests the band's grips at the same points the overlay draws them, using the same
            // 12 px radius as HitTestGrip.
            if (!_hasSlice || !_hasSectionLine || _glPanel == null) return GripId.None;
            int w = _glPanel.ClientSize.Width, h = _glPanel.ClientSize.Height;
            _camera.AspectRatio = (float)w / Math.Max(1, h);

            var geo = GetSliceGeometry();

            const float pixelThreshold = 12.0f;
            // The far grip is tested before near and mid, so when the band is thin on screen, far
            // wins.
            foreach (var (pos, id) in new[] { (geo.farCenter, GripId.SliceFar), (geo.nearCenter, GripId.SliceNear), (geo.midGap, GripId.SliceMid) })
            {
                var sp = ProjectToScreen(pos, w, h);
                float dx = screenX - sp.X, dy = screenY - sp.Y;
                if (dx * dx + dy * dy < pixelThreshold * pixelThreshold) return id;
            }
            return GripId.None;
        }

        /// <summary>
        /// Updates one band limit or shifts both, keeping near at least 0.1 below far.
        /// </summary>
        private void ApplySliceGripMove(GripId grip, float newVal)
        {
            switch (grip)
            {
                case GripId.SliceFar:
                    // Example: with near at 1.5, dragging far down to 1.0 clamps far to 1.6.
                    _sliceFar = Math.Max(newVal, _sliceNear + 0.1f);
                    break;
                case GripId.SliceNear:
                    _sliceNear = Math.Min(newVal, _sliceFar - 0.1f);
                    break;
                case GripId.SliceMid:
                    // The mid grip keeps the gap and recentres the band on the dragged value.
                    float gap = _sliceFar - _sliceNear;
                    _sliceFar = newVal + gap / 2;
                    _sliceNear = newVal - gap / 2;
                    break;
            }
            ApplySectionClip();
            UpdateSliceOverlay();
        }

        // ──────────────────────────────────────────────
        // WPF toolbar handlers
        // ──────────────────────────────────────────────

        private void OnViewIso(object s, RoutedEventArgs e)
        {
            // The Iso view shows no section or slice overlay and enables no grips.
            _activeOverlay = OverlayView.None;
            // A press when the camera already sits at yaw −135 and pitch 30 toggles ortho and
            // perspective instead of resetting the view.
            if (_camera.Yaw == -135f && _camera.Pitch == 30f)
            {
                // Already isometric: toggle ortho/perspective
                _camera.IsOrtho = !_camera.IsOrtho;
                if (_camera.IsOrtho && _mesh != null)
                {
                    var sz = _mesh.Bounds.Size;
                    // Ortho width is 1.2 × the largest mesh extent; a size of (10,4,3) gives 12.
                    _camera.OrthoWidth = Math.Max(sz.X, Math.Max(sz.Y, sz.Z)) * 1.2f;
                }
            }
            else
            {
                _camera.SetIsoView();
            }
            IsoBtn.Content = _camera.IsOrtho ? "ORTO" : "ISO";
            RequestRender();
        }

        private void OnViewTop(object s, RoutedEventArgs e)
        {
            // Top and bottom views show the Vertical overlay, which is where the section line and
            // vertical bands are edited.
            _activeOverlay = OverlayView.Vertical;
            _isBottomView = !_isBottomView;
            if (_isBottomView)
            {
                _camera.SetBottomView();
                (s as System.Windows.Controls.Button)!.Content = "BOT";
            }
            else
            {
                _camera.SetTopView();
                (s as System.Windows.Controls.Button)!.Content = "TOP";
            }
            if (_camera.IsOrtho && _mesh != null)
            {
                var sz = _mesh.Bounds.Size;
                // Only X and Y extents are used because Z is the viewing axis in plan.
                _camera.OrthoWidth = Math.Max(sz.X, sz.Y) * 1.2f;
            }
            UpdateSectionOverlay();
            RequestRender();
        }

        /// <summary>
        /// Labels for the four views cycled by the Side button around the section line, in
        /// SetSectionView's index order.
        /// </summary>
        private static readonly string[] SectionViewNames = { "FRONT", "DESTRA", "RETRO", "SINISTRA" };
        /// <summary>
        /// −1 means no section view has been chosen yet; Side's modulo step turns it into 0.
        /// </summary>
        private int _sectionViewIndex = -1;

        private void OnViewFront(object s, RoutedEventArgs e)
        {
            // Front and Side show the Slice overlay, where horizontal bands are edited.
            _activeOverlay = OverlayView.Slice;
            if (_hasSectionLine)
            {
                // With a section line, Front aims along the section normal and resets the Side
                // cycle to index 0.
                _sectionViewIndex = 0;
                SetSectionView(0);
                FrontBtn.Content = "FRONT";
            }
            else
            {
                _camera.SetFrontView();
            }
            UpdateSectionOverlay();
            RequestRender();
        }

        private void OnViewSide(object s, RoutedEventArgs e)
        {
            _activeOverlay = OverlayView.Slice;
            if (_hasSectionLine)
            {
                // Cycles 0→1→2→3→0; from −1 the first press gives 0 (FRONT).
                _sectionViewIndex = (_sectionViewIndex + 1) % 4;
                SetSectionView(_sectionViewIndex);
                SideBtn.Content = SectionViewNames[_sectionViewIndex];
            }
            else
            {
                var result = _camera.CycleSideView();
                // Labels from CycleSideView are cut to their first three letters in upper case.
                SideBtn.Content = result.Length >= 3 ? result[..3].ToUpper() : result.ToUpper();
            }
            UpdateSectionOverlay();
            RequestRender();
        }

        /// <summary>
        /// Set view perpendicular to section line.
        /// index 0 = FRONT (along section normal), 1 = DESTRA, 2 = RETRO (opposite normal), 3 = SINISTRA.
        /// </summary>
        private void SetSectionView(int index)
        {
            // Aims the camera at the section origin along one of four horizontal directions and
            // sets the distance so the mesh fits.
            if (_mesh == null) return;
            var lineDir = Vector3.Normalize(_sectionP2 - _sectionP1);

            // camDir points in the cut direction: index0 = +normal (FRONT), etc.
            Vector3 camDir;
            switch (index)
            {
                case 0: camDir = _sectionNormal; break;
                case 1: camDir = lineDir; break;
                case 2: camDir = -_sectionNormal; break;
                case 3: camDir = -lineDir; break;
                default: camDir = _sectionNormal; break;
            }

            // Fit to mesh
            float tightBound = Vector3.Distance(_mesh.Bounds.Min, _mesh.Bounds.Max) * 0.5f;
            float fovRad = _camera.Fov * MathF.PI / 180f;
            // The distance fits that sphere in the vertical field of view. For example, radius 10
            // and a 60° FOV give 10 / sin 30° = 20.
            float dist = tightBound / MathF.Sin(fovRad * 0.5f);

            _camera.Target = _sectionOrigin;
            _camera.Distance = dist;

            // Compute pitch/yaw from camera-to-origin direction for Pitch+Yaw-based camera
            Vector3 viewDir = -camDir;
            // Yaw and pitch come from the view direction: pitch is the angle above the XY plane,
            // yaw the angle in that plane from +X.
            float newPitch = MathF.Asin(Math.Clamp(viewDir.Z, -1f, 1f)) * 180f / MathF.PI;
            float newYaw = MathF.Atan2(viewDir.Y, viewDir.X) * 180f / MathF.PI;
            _camera.Yaw = newYaw;
            // Pitch is kept below ±90° to avoid the singular straight-up or straight-down
            // orientation.
            _camera.Pitch = Math.Clamp(newPitch, -89.5f, 89.5f);

            // Near and far planes scale with distance (0.1% and 100×), and near never drops below
            // 0.01.
            _camera.NearPlane = Math.Max(0.01f, dist * 0.001f);
            _camera.FarPlane = dist * 100f;

            // In ortho mode the width is 2.2 × the radius, slightly more than the sphere's
            // diameter.
            if (_camera.IsOrtho)
                _camera.OrthoWidth = tightBound * 2.2f;
        }

        private void OnZoomFit(object s, RoutedEventArgs e)
        {
            // Fits the camera to the mesh bounds; it does nothing when no mesh is loaded.
            if (_mesh != null) { _camera.ZoomExtents(_mesh.Bounds.Min, _mesh.Bounds.Max); RequestRender(); }
        }

        private void OnSectionAdd(object s, RoutedEventArgs e)
        {
            // Resets any half-finished pick so the next click is the line's first point.
            _mode = InteractionMode.SectionPick;
            _pickPoint1 = null;
            SectAddBtn.Style = (System.Windows.Style)FindResource("ActiveBtn");
            SetStatus("SEZIONE: clicca primo punto (usa vista TOP)");
        }

        private void OnHorizSectionAdd(object s, RoutedEventArgs e)
        {
            _mode = InteractionMode.SlicePick;
            _pickPoint1 = null;
            // Without a section line the two clicks build both the line and a band at its depth;
            // with a line, the band's orientation follows the current overlay view.
            if (!_hasSectionLine)
            {
                // First create a section plane: always creates BOTH lines + slice from 2 clicks
                _sliceIsVertical = true;
                _sliceCreatesSectionLine = true;
                SectPlanBtn.Style = (System.Windows.Style)FindResource("ActiveBtn");
                SetStatus("SEZIONE: clicca due punti per definire la linea di sezione e la fascia");
            }
            else
            {
                // Fascia for existing section plane — follow active overlay
                _sliceIsVertical = _activeOverlay == OverlayView.Vertical;
                // Vertical bands are picked from a top view as depths, horizontal bands from front
                // or side views as heights.
                _sliceCreatesSectionLine = false;
                SectPlanBtn.Style = (System.Windows.Style)FindResource("ActiveBtn");
                if (_sliceIsVertical)
                {
                    SetStatus("SEZIONE: clicca due punti per definire la fascia verticale (da TOP)");
                }
                else
                {
                    SetStatus("SEZIONE: clicca due punti in altezza per definire la fascia (da FRONT/SIDE)");
                }
            }
        }

        private void OnSectionToggle(object s, RoutedEventArgs e)
        {
            // Both flags switch together: if anything was visible, everything is hidden and the
            // flags are kept; otherwise the kept flags come back (a first slice shows only its band).
            var wasVisible = (_hasSectionLine && _sectionEnabled) || (_hasSlice && _sliceEnabled);
            // The saved flags are overwritten only when something was visible, so repeated presses
            // alternate between hiding everything and restoring that saved state.
            if (wasVisible) { _sectionWasEnabled = _sectionEnabled; _sliceWasEnabled = _sliceEnabled; }
            if (_hasSectionLine) _sectionEnabled = !wasVisible && _sectionWasEnabled;
            if (_hasSlice) _sliceEnabled = !wasVisible && _sliceWasEnabled;
            var anyVisible = (_hasSectionLine && _sectionEnabled) || (_hasSlice && _sliceEnabled);
            // The button label reflects the state after the change.
            SectToggleBtn.Content = anyVisible ? "👁 ON" : "👁 OFF";
            ApplySectionClip();
            SetStatus(anyVisible ? "Sezioni attivate" : "Sezioni disattivate");
        }

        private void OnSectionFlip(object s, RoutedEventArgs e)
        {
            if (!_hasSectionLine) return;
            _sectionFlipped = !_sectionFlipped;
            // Only the normal is negated here; endpoints stay put, and _sectionFlipped makes later
            // grip moves keep the inversion.
            _sectionNormal = -_sectionNormal;
            ApplySectionClip();
            UpdateSectionOverlay();
            SetStatus("Flip — lato mantenuto invertito");
        }

        private void OnSectionDelete(object s, RoutedEventArgs e)
        {
            // Clears every section and slice flag and all clip planes, including planes from
            // ShowSection, and resets the view labels; the point values are left as they were but
            // are ignored.
            _hasSectionLine = false;
            _sectionEnabled = false;
            _sectionFlipped = false;
            _hasSlice = false;
            _sliceEnabled = false;
            _sectionViewIndex = -1;
            _showPreview = false;
            _renderer.ClearClipPlanes();
            _renderer.ClearSectionLine();
            SectToggleBtn.Content = "👁 ON";
            FrontBtn.Content = "FRONT";
            SideBtn.Content = "SIDE";
            SetStatus("Sezioni rimosse");
            RequestRender();
        }

        // ──────────────────────────────────────────────
        // Measure / Calibrate
        // ──────────────────────────────────────────────

        private void OnMeasure(object s, RoutedEventArgs e)
        {
            // Measurement picks mesh surface points through the depth buffer rather than a work
            // plane.
            _mode = InteractionMode.Measure;
            _pickPoint1 = null;
            MeasureBtn.Style = (System.Windows.Style)FindResource("ActiveBtn");
            SetStatus("MISURA: clicca primo punto sulla mesh");
        }

        private void OnCalibrate(object s, RoutedEventArgs e)
        {
            _mode = InteractionMode.Calibrate;
            _pickPoint1 = null;
            CalibrateBtn.Style = (System.Windows.Style)FindResource("ActiveBtn");
            SetStatus("CALIBRA: clicca primo punto sulla mesh");
        }

        /// <summary>
        /// Sets real units per mesh unit; distances below 1e-9 are ignored to avoid dividing by
        /// near zero.
        /// </summary>
        public void ApplyCalibration(double meshDistance, double realDistance)
        {
            if (meshDistance < 1e-9) return;
            // Example: a mesh distance of 2.5 and a real distance of 5 give a scale of 2.
            _calibrationScale = realDistance / meshDistance;
            SetStatus($"Calibrato: x{_calibrationScale:F4} — mesh {meshDistance:F2} = reale {realDistance:F2}");
        }

        // ──────────────────────────────────────────────
        // TIFF Export (CAD panel snapshot)
        // ──────────────────────────────────────────────

        private void OnExportTiff(object s, RoutedEventArgs e)
        {
            // The default file name is built from the current local time.
            var dlg = new SaveFileDialog
            {
                Filter = "TIFF|*.tiff|All|*.*",
                DefaultExt = ".tiff",
                FileName = $"ATSect_{DateTime.Now:yyyyMMdd_HHmmss}"
            };
            // ShowDialog returns bool?, so only an explicit true exports.
            if (dlg.ShowDialog() == true)
            {
                ExportOrthoTiff(dlg.FileName);
                SetStatus("TIFF esportato: " + Path.GetFileName(dlg.FileName));
            }
        }

        private void OnToggleDoubleSide(object s, RoutedEventArgs e)
        {
            // Flips the renderer's face culling mode and mirrors it in the button style, label and
            // status.
            _renderer.DoubleSided = !_renderer.DoubleSided;
            DoubleSideBtn.Style = (System.Windows.Style)FindResource(_renderer.DoubleSided ? "ActiveBtn" : "ToolBtn");
            DoubleSideBtn.Content = _renderer.DoubleSided ? "◧ 2S" : "◧";
            SetStatus(_renderer.DoubleSided ? "Double side ON" : "Double side OFF");
            RequestRender();
        }

        // ──────────────────────────────────────────────
        // AutoCAD Insert
        // ──────────────────────────────────────────────

        private void OnInsertInAutoCAD(object s, RoutedEventArgs e)
        {
            // Writes a TIFF into the sections folder, reports its width in calibrated units, and
            // then sends the insert command to the active AutoCAD document.
            if (_mesh == null) { SetStatus("Caricare prima una mesh OBJ."); return; }

            string sDir = ProjectPaths.GetSectionsDir();
            // The path is kept in _lastTiffPath so callers can read it through LastTiffPath after
            // the command runs.
            _lastTiffPath = Path.Combine(sDir, $"section_{DateTime.Now:yyyyMMdd_HHmmss}.tiff");

            // Export TIFF using the ortho camera set up by SetupOrthoExport.
            // The physical size on paper = ortho width × calibration scale.
            ExportOrthoTiff(_lastTiffPath);

            // lastOrthoWidth is in mesh units
            // Multiply by _calibrationScale to get real metres for AutoCAD insert
            var physicalW = _lastOrthoWidth * _calibrationScale;
            SetStatus($"TIFF {TiffWidth}x{TiffHeight} — ortho={_lastOrthoWidth:F2} — scala={_calibrationScale:F4} — W={physicalW:F2}");

            try
            {
                var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                // Any exception from the document manager is swallowed; the TIFF has already been
                // written by then.
                doc?.SendStringToExecute("ATSECTINSERT\n", true, false, false);
            }
            catch { }
        }

        /// <summary>
        /// Export ortho TIFF: camera set up by SetupOrthoExport, restored afterwards.
        /// TIFF dimensions: TiffWidth x TiffHeight (associated with _lastOrthoWidth in mesh units).
        /// GL Y is flipped so TIFF and camera always align regardless of eye position.
        /// </summary>
        public void ExportOrthoTiff(string path)
        {
            // Renders the current view orthographically at TiffWidth×TiffHeight off-screen and
            // saves it as an LZW-compressed BGRA TIFF with a transparent background.
            if (!_glReady || _mesh == null) return;
            EnsureGlContext();

            int w = TiffWidth, h = TiffHeight;

            // Reuse existing camera setup: set up ortho for the TIFF aspect ratio
            // (aspect = TiffWidth/TiffHeight)
            bool savedOrtho = _camera.IsOrtho;
            float savedOrthoW = _camera.OrthoWidth;
            float savedAspect = _camera.AspectRatio;

            // The returned ortho width in mesh units is what the insert width is derived from.
            var (orthoWidth, _) = _camera.SetupOrthoExport(_mesh.Bounds.Min, _mesh.Bounds.Max, w, h);

            // Store resulting ortho width in mesh units — used for accurate AutoCAD rectangle
            _lastOrthoWidth = orthoWidth;

            // The camera is restored before the null check, so a failed render still leaves the
            // view unchanged.
            var allPixels = _renderer.RenderToPixels(_camera, w, h, transparentBackground: true);

            // Restore camera
            _camera.IsOrtho = savedOrtho;
            _camera.OrthoWidth = savedOrthoW;
            _camera.AspectRatio = savedAspect;

            if (allPixels == null) return;

            // GL rows run from bottom to top, so output row y reads source row h−1−y, which flips
            // the image.
            var m4pixels = new byte[w * h * 4];
            int rowBytes = w * 4;
            for (int y = 0; y < h; y++)
            {
                int srcRow = (h - 1 - y) * rowBytes;
                int dstRow = y * rowBytes;
                for (int x = 0; x < w; x++)
                {
                    int srcIdx = srcRow + x * 4;
                    int dstIdx = dstRow + x * 4;
                    // Bytes 0 and 2 of each pixel are swapped and alpha is kept, giving the
                    // blue-first order Bgra32 expects.
                    m4pixels[dstIdx + 0] = allPixels[srcIdx + 2];
                    m4pixels[dstIdx + 1] = allPixels[srcIdx + 1];
                    m4pixels[dstIdx + 2] = allPixels[srcIdx + 0];
                    m4pixels[dstIdx + 3] = allPixels[srcIdx + 3];
                }
            }

            // 150 dpi matches TiffDpi; the stride is one row of four bytes per pixel.
            var bitmap = System.Windows.Media.Imaging.BitmapSource.Create(w, h, 150, 150,
                System.Windows.Media.PixelFormats.Bgra32, null, m4pixels, w * 4);

            var encoder = new TiffBitmapEncoder { Compression = TiffCompressOption.Lzw };
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // FileMode.Create replaces any existing file at the path.
            using var stream = new FileStream(path, FileMode.Create);
            encoder.Save(stream);
        }

        /// <summary>
        /// Backward compatible: the dpi argument is ignored.
        /// </summary>
        public void ExportViewportToTiff(string path, int dpi)
        {
            // Forwards to ExportOrthoTiff with the fixed pixel size.
            ExportOrthoTiff(path);
        }

        public double GetViewportModelWidth()
        {
            // Returns 10.0 without a mesh; otherwise the largest bounding-box extent in mesh
            // units.
            if (_mesh == null) return 10.0;
            var sz = _mesh.Bounds.Size;
            return Math.Max(sz.X, Math.Max(sz.Y, sz.Z));
        }

        // ──────────────────────────────────────────────
        // Disposal
        // ──────────────────────────────────────────────

        public void Dispose()
        {
            // Releases the GL context and renderer, detaches and disposes the panel, and clears
            // the host.
            if (_isDisposed) return;
            _isDisposed = true;

            if (_glReady && _hdc != IntPtr.Zero)
            {
                // The renderer is disposed while its context is current so its GL objects are
                // deleted in that context.
                EnsureGlContext();
                _renderer?.Dispose();
                // The context is released from the thread before it is deleted.
                WglInterop.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
                if (_hglrc != IntPtr.Zero) WglInterop.wglDeleteContext(_hglrc);
                _hglrc = IntPtr.Zero;
            }

            if (_glPanel != null)
            {
                // Handlers are detached before disposal so no further paint or mouse event reaches
                // this control.
                _glPanel.HandleCreated -= OnPanelHandleCreated;
                _glPanel.Paint -= OnPanelPaint;
                _glPanel.Resize -= OnPanelResize;
                _glPanel.MouseDown -= OnPanelMouseDown;
                _glPanel.MouseMove -= OnPanelMouseMove;
                _glPanel.MouseUp -= OnPanelMouseUp;
                _glPanel.MouseWheel -= OnPanelMouseWheel;
                _glPanel.Dispose();
                _glPanel = null;
            }

            if (GlHost != null)
            {
                // The child is detached before the host is disposed.
                GlHost.Child = null;
                GlHost.Dispose();
            }

            _glReady = false;
        }
    }
}
