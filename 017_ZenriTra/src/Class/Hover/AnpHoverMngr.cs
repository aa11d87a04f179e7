/*
 * Tracks the cursor in the active AutoCAD editor once StartHover subscribes OnHover to
 * PointMonitor. On each cursor move, the first entity under the cursor has its ANALIST_P xdata
 * read; without a first field the tooltip is hidden, otherwise a circle-and-cross transient marker
 * is drawn at the entity's extents max point and a tooltip shows the second field. The hovered id
 * and marker position stay in static fields, which the CLICK_ANALIST_ICON command reads to decide
 * whether a picked point hits the marker. Tooltip placement converts the cursor point through an
 * off-screen graphics device built from the current viewport.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Runtime;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using View = Autodesk.AutoCAD.GraphicsSystem.View;
using Size = System.Drawing.Size;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace ZenriTra.Class.Hover
{
    internal class AnpHoverMngr
    {

        /// <summary>
        /// Set by ShowTooltip to the last entity given a tooltip; ClickAnalistIcon returns early
        /// while it is still Null, and hiding the tooltip does not reset it.
        /// </summary>
        static ObjectId _hoverId = ObjectId.Null;
        /// <summary>
        /// -1 means no marker is drawn; ClearIcon uses it only as the flag to skip erasing.
        /// </summary>
        static int _transientHandle = -1;
        /// <summary>
        /// Marker radius and half-length of the cross arms in drawing units; it also scales the
        /// click tolerance, 8 × 1.5 = 12 units.
        /// </summary>
        static double _iconSize = 8.0; // grandezza icona
        private static ObjectId _currentPoint = ObjectId.Null;
        /// <summary>
        /// Marker position, compared with the picked point in ClickAnalistIcon.
        /// </summary>
        private static Point3d _hoverPos;
        /// <summary>
        /// Created on the first ShowTooltip and reused afterwards.
        /// </summary>
        private static HoverToolTip _tooltip;

        /// <summary>
        /// Attaches only to the editor of the document active at call time; calling it twice
        /// subscribes OnHover twice.
        /// </summary>
        public static void StartHover()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;

            ed.PointMonitor += OnHover;
            ed.WriteMessage("\nHover Analist attivo (.NET 8).");
        }

        static void OnHover(object sender, PointMonitorEventArgs e)
        {
            var hits = e.Context.GetPickedEntities();

            if (hits == null || hits.Length == 0)
            {
                ClearIcon();
                return;
            }

            // Only the first picked path and the first id in it are checked; other entities under
            // the cursor are ignored.
            var id = hits[0].GetObjectIds()[0];

            (string xdata, string cad1) = HasAnalistXData(id);

            // In this branch only the tooltip is hidden; ClearIcon is not called, so the marker is
            // removed only when nothing is picked or another marker is drawn.
            if (xdata == "")
            {
                if (_tooltip != null)
                {
                    _tooltip.Hide();
                }

                _currentPoint = ObjectId.Null;
            }
            else
            {
                // se il mouse è in un punto a cui è associato un oggetto
                _hoverPos = GetEntityCenter(id);
                DrawIcon(_hoverPos);
                // The tooltip text is the second xdata field, placed at the raw cursor point
                // converted to screen coordinates.
                ShowTooltip(id, cad1, e.Context.RawPoint);
            }
        }

        /// <summary>
        /// Opens a read transaction and returns the first xdata string split on '|': "A|B|C" gives
        /// ("A","B"), "A" gives ("A",""); a non-entity or no string value gives ("","").
        /// </summary>
        static (string, string) HasAnalistXData(ObjectId id)
        {
            using (var tr = id.Database.TransactionManager.StartTransaction())
            {
                var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null) return ("", "");

                var rb = ent.GetXDataForApplication("ANALIST_P");
                if (rb != null && rb.AsArray().Length > 0)
                {
                    var x = rb.GetEnumerator();
                    while (x.MoveNext())
                    {
                        var tv = x.Current;
                        // 1000 is the DXF group code for an xdata string; only the first such
                        // value is used.
                        if (tv.TypeCode == 1000)
                        {
                            string data = tv.Value.ToString();

                            string[] typeValue = data.Split('|');

                            return (typeValue.Length > 0 ? typeValue[0] : "",
                                    typeValue.Length > 1 ? typeValue[1] : "");
                        }
                    }
                }

                return ("", "");
            }
        }

        /// <summary>
        /// Returns the max corner of the geometric extents, not a centre: a line from (0,0) to
        /// (10,5) gives (10,5,0), where the marker is then drawn.
        /// </summary>
        static Point3d GetEntityCenter(ObjectId id)
        {
            using (var tr = id.Database.TransactionManager.StartTransaction())
            {
                var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                Extents3d ext = ent.GeometricExtents;
                return ext.MaxPoint;
            }
        }

        /// <summary>
        /// Draws a yellow circle (colour index 2) of radius _iconSize plus a cross spanning
        /// ±_iconSize, all as DirectShortTerm transients with sub-mode 1 and an empty viewport
        /// list, after calling ClearIcon.
        /// </summary>
        static void DrawIcon(Point3d pos)
        {
            ClearIcon();

            var tm = TransientManager.CurrentTransientManager;

            var circle = new Circle(pos, Vector3d.ZAxis, _iconSize);
            circle.ColorIndex = 2;

            var line1 = new Line(
                new Point3d(pos.X - _iconSize, pos.Y, pos.Z),
                new Point3d(pos.X + _iconSize, pos.Y, pos.Z));
            var line2 = new Line(
                new Point3d(pos.X, pos.Y - _iconSize, pos.Z),
                new Point3d(pos.X, pos.Y + _iconSize, pos.Z));

            tm.AddTransient(circle, TransientDrawingMode.DirectShortTerm, 1, new Autodesk.AutoCAD.Geometry.IntegerCollection());
            tm.AddTransient(line1, TransientDrawingMode.DirectShortTerm, 1, new Autodesk.AutoCAD.Geometry.IntegerCollection());
            tm.AddTransient(line2, TransientDrawingMode.DirectShortTerm, 1, new Autodesk.AutoCAD.Geometry.IntegerCollection());

            // Only marks that a marker exists; ClearIcon compares against -1, never against this
            // value.
            _transientHandle = circle.GetHashCode();
        }

        static void ClearIcon()
        {
            if (_transientHandle == -1) return;

            // Erases by the same mode, sub-mode and empty viewport list used in DrawIcon rather
            // than by passing the drawn entities.
            TransientManager.CurrentTransientManager.EraseTransients(
                TransientDrawingMode.DirectShortTerm, 1, new Autodesk.AutoCAD.Geometry.IntegerCollection());
            _transientHandle = -1;
        }

        /// <summary>
        /// Prompts for a point and opens the dialog when it lies within 12 units of the marker:
        /// marker at (100,50), pick (108,50) gives 8 and opens; (115,50) gives 15 and does nothing.
        /// </summary>
        [CommandMethod("CLICK_ANALIST_ICON")]
        public static void ClickAnalistIcon()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;

            var opts = new PromptPointOptions("\nClicca sull’icona:");
            var res = ed.GetPoint(opts);
            if (res.Status != PromptStatus.OK) return;

            if (_hoverId.IsNull) return;

            // Se il click è vicino all’icona → apri dialog
            if(res.Value.DistanceTo(_hoverPos) < _iconSize * 1.5)
                new AnpHoverDialog(_hoverId).ShowDialog();
        }


        public static View GetGsView(Editor ed)
        {
            return ed.Document.GraphicsManager.GetCurrentAcGsView(0);
        }

        /// <summary>
        /// Builds a temporary view from the CVPORT viewport, adds it to an off-screen device sized
        /// to the display, and reads the world-to-device matrix only after the device is updated;
        /// view and device are disposed before returning.
        /// </summary>
        private static Point3d Point3dToScreen(Point3d cPoint)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;
            var gsman = doc.GraphicsManager;

            int iCurVP = Convert.ToInt32(Application.GetSystemVariable("CVPORT"));

            using (var v = new View())
            {
                var descr = new Autodesk.AutoCAD.GraphicsSystem.KernelDescriptor();
                descr.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));
                var kernel = Autodesk.AutoCAD.GraphicsSystem.Manager.AcquireGraphicsKernel(descr);

                gsman.SetViewFromViewport(v, iCurVP);
                v.VisualStyle = new Autodesk.AutoCAD.GraphicsInterface.VisualStyle(Autodesk.AutoCAD.GraphicsInterface.VisualStyleType.Wireframe3D);

                var device = gsman.CreateAutoCADOffScreenDevice(kernel);
                using (device)
                {
                    // Imposta la dimensione del device
                    var size = gsman.DeviceIndependentDisplaySize;
                    // Display size is truncated to whole pixels.
                    var drawingSize = new Size((int)size.Width, (int)size.Height);

                    device.OnSize(drawingSize);

                    // Imposta il render del device
                    device.DeviceRenderType = Autodesk.AutoCAD.GraphicsSystem.RendererType.Default;

                    // Imposta il colore di fondo
                    device.BackgroundColor = System.Drawing.Color.White;

                    device.Add(v);
                    device.Update();

                    var t = v.WorldToDeviceMatrix;
                    Point3d z = cPoint.TransformBy(t);

                    // Z is dropped and Y is measured from the display height: height 1080 and
                    // device Y 300 give 780.
                    return new Point3d(z.X, (int)size.Height - z.Y, 0);
                }
            }

        }
        /// <summary>
        /// Refreshes the text on every call but moves and shows the form only when it is hidden or
        /// the entity changed, so it stays put while the cursor moves over one entity.
        /// </summary>
        static void ShowTooltip(ObjectId id, string text, Point3d wcs)
        {
            int iCVport = Convert.ToInt32(Application.GetSystemVariable("CVPORT"));
            var view = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView();
 
            Point3d screen = Point3dToScreen(wcs);
            int x = (int)screen.X;
            int y = (int)screen.Y;

            if (_tooltip == null)
                _tooltip = new HoverToolTip();

            _tooltip.SetText(text);

            if (!_tooltip.Visible || _hoverId != id)
            {
                _tooltip.Location = new System.Drawing.Point(x, y);
                _tooltip.Show();

                // Focus goes back to the active drawing after showing the top-most form.
                AnpPromptMng.SetFocusToActiveDocument();
            }

            // Stored after the check, so the next call with the same id only updates the text.
            _hoverId = id;
        }
        static void HideTooltip()
        {
            if (_tooltip != null && _tooltip.Visible)
                _tooltip.Hide();
            _currentPoint = ObjectId.Null;
        }
    }
}
