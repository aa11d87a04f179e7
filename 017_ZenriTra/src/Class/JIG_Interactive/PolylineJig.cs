/*
 * Lets the user draw a polyline in the active AutoCAD document and records it as a data model.
 * RunModelJig asks for a first point, builds a PolylineModelJig around it and calls Editor.Drag in
 * a loop. On each pass Sampler either records a keyword, applying undo, colour, line pattern or
 * close to the model, or tracks the cursor point, while WorldDraw paints the in-memory preview
 * polyline. After each drag the loop decides whether to carry on, stop or commit the cursor point
 * through CommitPoint, which grows the model's point list and the preview vertices together.
 * Nothing here adds the preview to the drawing database.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DB = Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra.Class.JIG_Interactive
{

    public class PolylineJig
    {
        /// <summary>
        /// Asks for a first point, then drags repeatedly; each accepted drag commits the picked point.
        /// </summary>
        public static void RunModelJig()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;

            var ptOpts = new PromptPointOptions("\nPrimo punto: ");
            var ptRes = ed.GetPoint(ptOpts);
            // Cancelling or pressing Enter at the first prompt ends the command before any jig is
            // built.
            if (ptRes.Status != PromptStatus.OK)
                return;

            // Starting style is auto-contrast colour, which ApplyStyle turns into ACI 7, with a
            // continuous linetype.
            var style = new PolylineStyleModel
            {
                ColorMode = LineColorMode.AutoContrast,
                LinePattern = LinePattern.Continuous
            };

            var jig = new PolylineModelJig(ed, db, ptRes.Value, style);

            // Leaves only through the breaks below.
            while (true)
            {
                var drag = ed.Drag(jig);

                // Undo, Colore and Linea are carried out by the sampler and the drag goes on;
                // Chiudi has closed the model there.
                if (drag.Status == PromptStatus.Keyword && drag.StringResult != "F" && !jig.Model.IsClosed)
                    continue;

                // Any status that reaches here other than OK ends the loop. That covers cancel,
                // the F keyword and the CL keyword, since CL has already set IsClosed.
                if (drag.Status != PromptStatus.OK)
                    break;

                if (jig.Model.Points.Count >= 2 && jig.Model.IsClosed)
                    break;

                // Example: after the first point the user picks P2 and the drag returns OK, so P2
                // is committed and the model holds two points.
                if (jig.Model.Points.Count > 0)
                {
                    if (!jig.Model.IsClosed)
                    {
                        jig.CommitPoint(jig.CurrentPoint);
                    }
                }
            }
        }
    }

    #region Data Model

    /// <summary>
    /// Rappresenta un vertice della polilinea con metadati barbari.
    /// </summary>
    public class PolylinePointModel
    {
        /// <summary>
        /// Zero-based index equal to the list count at commit time. Undo removes only the last
        /// point, so the values stay contiguous.
        /// </summary>
        public int Order { get; set; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public string PointName { get; set; }

        public DateTime Timestamp { get; set; }

        /// <summary>
        /// With Order 2, X 1.23456, Y 0, Z 0 and no name, this gives "#2 (1.235, 0, 0) []".
        /// CommitPoint never sets PointName.
        /// </summary>
        public override string ToString()
            => $"#{Order} ({X:0.###}, {Y:0.###}, {Z:0.###}) [{PointName}]";
    }

    /// <summary>
    /// Stile completo della polilinea.
    /// </summary>
    public class PolylineStyleModel
    {
        public LineColorMode ColorMode { get; set; }
        public LinePattern LinePattern { get; set; }

        /// <summary>
        /// Red maps to "ACI:1" and any other mode to "ACI:7", the same indices ApplyStyle uses.
        /// </summary>
        public string ColorCode =>
            ColorMode == LineColorMode.Red ? "ACI:1" : "ACI:7";

        /// <summary>
        /// Dashed and Dotted have their own names; every other value, Continuous included, gives
        /// "Continuous".
        /// </summary>
        public string LinetypeName
        {
            get
            {
                switch (LinePattern)
                {
                    case LinePattern.Dashed: return "DASHED";
                    case LinePattern.Dotted: return "DOTTED";
                    default: return "Continuous";
                }
            }
        }
    }

    /// <summary>
    /// Modello completo della entità polilinea.
    /// </summary>
    public class PolylineEntityModel
    {
        /// <summary>
        /// A fresh identifier is generated for each instance.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string LayerName { get; set; } = "0";

        public PolylineStyleModel Style { get; set; } = new PolylineStyleModel();

        public List<PolylinePointModel> Points { get; set; } = new List<PolylinePointModel>();

        public bool IsClosed { get; set; }

        /// <summary>
        /// Counts model points only, not the preview's extra phantom vertex.
        /// </summary>
        public int VertexCount => Points.Count;

        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    }

    #endregion

    
    #region Jig

    public class PolylineModelJig : DrawJig
    {
        private readonly Editor _ed;
        private readonly Database _db;

        /// <summary>
        /// In-memory polyline that WorldDraw paints. The constructor starts it with the first point
        /// plus a phantom copy of it.
        /// </summary>
        private readonly Polyline _previewPline;
        private readonly PolylineEntityModel _model;

        /// <summary>
        /// Starts at the origin because the constructor never sets it. A first cursor sample within
        /// tolerance of the origin therefore reports NoChange.
        /// </summary>
        private Point3d _currentPoint;
        private bool _finished;

        /// <summary>
        /// Keyword from the latest sample, or "F" after an empty Enter. It is reset to null at the
        /// start of each sample.
        /// </summary>
        private string _lastKeyword;

        public PolylineEntityModel Model => _model;

        public Point3d CurrentPoint => _currentPoint;

        /// <summary>
        /// Order matters here. _db must be set before ApplyStyle reads Ltscale, and CommitPoint
        /// must come before AddPhantom so that the model holds one point while the preview holds
        /// two vertices.
        /// </summary>
        public PolylineModelJig(Editor ed,
                                Database db,
                                Point3d firstPoint,
                                PolylineStyleModel style,
                                string layerName = "0")
        {
            _ed = ed;
            _db = db;

            _model = new PolylineEntityModel
            {
                LayerName = layerName,
                Style = style
            };

            _previewPline = new Polyline();
            _previewPline.SetDatabaseDefaults();
            _previewPline.Layer = layerName;

            ApplyStyle();

            CommitPoint(firstPoint);
            AddPhantom(firstPoint);
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Cleared so a keyword from an earlier sample is not read again after a plain point.
            _lastKeyword = null;

            var opts = new JigPromptPointOptions(
                "\nProssimo punto [Undo(U)/Colore(C)/Linea(L)/Chiudi(CL)/Fine(F)]: ");

            // NullResponseAccepted makes Enter return None, which is treated as F below.
            // Accept3dCoordinates lets a typed Z value through.
            opts.UserInputControls =
                UserInputControls.NullResponseAccepted |
                UserInputControls.Accept3dCoordinates;

            opts.Keywords.Add("U", "U", "Undo");
            opts.Keywords.Add("C", "C", "Colore");
            opts.Keywords.Add("L", "L", "Linea");
            opts.Keywords.Add("CL", "CL", "Chiudi");
            opts.Keywords.Add("F", "F", "Fine");

            var res = prompts.AcquirePoint(opts);

            if (res.Status == PromptStatus.Keyword)
            {
                _lastKeyword = res.StringResult;
                // The style keywords change the model only (see ToggleColor); F is left to the caller.
                if (_lastKeyword == "U") Undo();
                else if (_lastKeyword == "C") ToggleColor();
                else if (_lastKeyword == "L") CycleLinePattern();
                else if (_lastKeyword == "CL") _model.IsClosed = true;
                // Returns OK so the drag ends with Keyword status and RunModelJig can read
                // StringResult.
                return SamplerStatus.OK;
            }

            if (res.Status == PromptStatus.None)
            {
                _lastKeyword = "F";
                return SamplerStatus.OK;
            }

            if (res.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            // A move smaller than the global equal-point tolerance returns NoChange, which skips a
            // redraw.
            if (res.Value.DistanceTo(_currentPoint) <
                Tolerance.Global.EqualPoint)
                return SamplerStatus.NoChange;

            _currentPoint = res.Value;

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            // Returning true tells AutoCAD that no per-viewport drawing is needed.
            draw.Geometry.Draw(_previewPline);
            return true;
        }

        /// <summary>
        /// Order takes the count before the add, so a third point gets 2. Only X and Y reach the
        /// preview, with zero bulge and widths, while the model keeps Z.
        /// </summary>
        public void CommitPoint(Point3d pt)
        {
            _model.Points.Add(new PolylinePointModel
            {
                Order = _model.Points.Count,
                X = pt.X,
                Y = pt.Y,
                Z = pt.Z,
                Timestamp = DateTime.UtcNow
            });

            _previewPline.AddVertexAt(_previewPline.NumberOfVertices,
                new Point2d(pt.X, pt.Y), 0, 0, 0);
        }

        /// <summary>
        /// Adds to the preview only, so the model's point count stays one less than the preview's
        /// vertex count.
        /// </summary>
        private void AddPhantom(Point3d pt)
        {
            _previewPline.AddVertexAt(_previewPline.NumberOfVertices,
                new Point2d(pt.X, pt.Y), 0, 0, 0);
        }

        /// <summary>
        /// Trace: preview [A, B, phantom] has 3 vertices, so n is 2. B at index 1 is removed, and
        /// the phantom, now at index 1, is moved onto A. At two or fewer vertices only the model
        /// list shrinks.
        /// </summary>
        private void Undo()
        {
            if (_model.Points.Count == 0)
                return;

            _model.Points.RemoveAt(_model.Points.Count - 1);

            if (_previewPline.NumberOfVertices > 2)
            {
                int n = _previewPline.NumberOfVertices - 1;
                _previewPline.RemoveVertexAt(n - 1);
                var last = _previewPline.GetPoint2dAt(n - 2);
                _previewPline.SetPointAt(n - 1, last);
            }
        }

        private void ApplyStyle()
        {
            _previewPline.Color = _model.Style.ColorMode == LineColorMode.Red
                ? Autodesk.AutoCAD.Colors.Color.FromColorIndex(
                    Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1)
                : Autodesk.AutoCAD.Colors.Color.FromColorIndex(
                    Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 7);

            _previewPline.Linetype = _model.Style.LinetypeName;
            // A zero or negative drawing linetype scale falls back to 1.0.
            _previewPline.LinetypeScale = _db.Ltscale > 0 ? _db.Ltscale : 1.0;
        }

        /// <summary>
        /// Red becomes AutoContrast and any other mode becomes Red.
        /// </summary>
        private void ToggleColor()
        {
            _model.Style.ColorMode =
                _model.Style.ColorMode == LineColorMode.Red
                    ? LineColorMode.AutoContrast
                    : LineColorMode.Red;
        }

        /// <summary>
        /// Cycles Continuous to Dashed, Dashed to Dotted and anything else to Continuous.
        /// </summary>
        private void CycleLinePattern()
        {
            _model.Style.LinePattern =
                _model.Style.LinePattern == LinePattern.Continuous
                    ? LinePattern.Dashed
                    : _model.Style.LinePattern == LinePattern.Dashed
                        ? LinePattern.Dotted
                        : LinePattern.Continuous;
        }
    }

    #endregion
}
