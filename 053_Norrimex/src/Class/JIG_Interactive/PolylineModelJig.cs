using Norrimex.Class.Diagnostic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace Norrimex.Class.JIG_Interactive
{
    /// <summary>
    /// Draw jig that keeps a data model and a preview polyline in step: the preview always holds
    /// every committed point plus one trailing phantom vertex, so it has one more vertex than the
    /// model.
    /// </summary>
    public class PolylineModelJig : DrawJig
    {
        // --- Variabili Private ---
        private readonly Editor _ed;
        private readonly Database _db;
        private readonly Polyline _previewPline;
        private readonly PolylineEntityModel _model;

        private Point3d _currentPoint;
        private bool _finished;
        /// <summary>
        /// Cleared at the start of every sample, so it only reflects the keyword from the most
        /// recent acquisition.
        /// </summary>
        private string _lastKeyword; // conserva keyword non-point (U/C/L/CL/F)

        // --- Interfaccia Pubblica per il Comando ---
        public bool HasNewPoint { get; private set; }
        public Point3d LastCommittedPoint { get; private set; }
        public PolylineEntityModel Model => _model;

        /// <summary>
        /// The first point is committed at once, so the model is never empty after construction;
        /// the preview starts with two vertices at the same spot.
        /// </summary>
        public PolylineModelJig(Editor ed, Database db, Point3d firstPoint, PolylineStyleModel style, string layerName = "0")
        {
            _ed = ed;
            _db = db;
            _model = new PolylineEntityModel { LayerName = layerName, Style = style };

            _previewPline = new Polyline();
            _previewPline.SetDatabaseDefaults();
            _previewPline.Layer = layerName;
            ApplyStyle();

            // Inizializzazione: Committamo il primo punto e ne creiamo uno fantasma
            CommitPoint(firstPoint);
            AddPhantom(firstPoint);
        }

        /// <summary>
        /// Campiona l'input dell'utente (Mouse Move o Click)
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Reset first so a keyword or cancelled sample never reports a stale point from an
            // earlier sample.
            HasNewPoint = false;
            _lastKeyword = null;

            JigPromptPointOptions opts = new JigPromptPointOptions("\nProssimo punto [Undo(U)/Colore(C)/Linea(L)/Chiudi(CL)/Fine(F)]: ");
            // NullResponseAccepted makes Enter come back as PromptStatus.None, which is mapped to
            // the finish keyword below.
            opts.UserInputControls = UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted;

            opts.Keywords.Add("U", "U", "Undo");
            opts.Keywords.Add("C", "C", "Colore");
            opts.Keywords.Add("L", "L", "Linea");
            opts.Keywords.Add("CL", "CL", "Chiudi");
            opts.Keywords.Add("F", "F", "Fine");

            PromptPointResult ppr = prompts.AcquirePoint(opts);

            // Gestione Keywords
            if (ppr.Status == PromptStatus.Keyword)
            {
                _lastKeyword = ppr.StringResult; // U | C | L | CL | F
                // The style keywords change the model only (see ToggleColor); F is left to the caller.
                if (_lastKeyword == "U") Undo();
                else if (_lastKeyword == "C") ToggleColor();
                else if (_lastKeyword == "L") CycleLinePattern();
                else if (_lastKeyword == "CL") _model.IsClosed = true;
                return SamplerStatus.OK;
            }

            // ENTER = Fine polilinea
            if (ppr.Status == PromptStatus.None)
            {
                _lastKeyword = "F";
                return SamplerStatus.OK;
            }

            // Any other status, such as Esc, cancels the whole jig.
            if (ppr.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            _currentPoint = ppr.Value;
            // The phantom vertex follows the cursor.
            _previewPline.SetPointAt(_previewPline.NumberOfVertices - 1, new Point2d(_currentPoint.X, _currentPoint.Y));
            HasNewPoint = true;
            // Set on every successful sample, including mouse moves, although the point is not
            // added to the model here.
            LastCommittedPoint = _currentPoint;
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Disegna la linea in tempo reale nel viewport
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            draw.Geometry.Draw(_previewPline);
            return true;
        }

        // --- Metodi Pubblici (Operatività del Comando) ---

        public void CommitPoint(Point3d pt)
        {
            // Order equals the index before insertion, so a run of commits numbers points 0, 1, 2
            // and so on.
            _model.Points.Add(new PolylinePointModel
            {
                Order = _model.Points.Count,
                X = pt.X,
                Y = pt.Y,
                Z = pt.Z,
                Timestamp = DateTime.UtcNow
            });

            // Inserted after the committed vertices, so when called after construction it lands
            // before the phantom rather than behind it.
            _previewPline.AddVertexAt(_model.Points.Count - 1, new Point2d(pt.X, pt.Y), 0, 0, 0);
        }

        // --- Metodi Privati ---

        private void AddPhantom(Point3d pt)
        {
            _previewPline.AddVertexAt(_previewPline.NumberOfVertices, new Point2d(pt.X, pt.Y), 0, 0, 0);
        }

        private void Undo()
        {
            // The model count is checked, while the preview removal below has its own vertex
            // guard; with two preview vertices the model loses a point but the preview does not.
            if (_model.Points.Count == 0) return;

            // Rimuovi dal modello
            _model.Points.RemoveAt(_model.Points.Count - 1);

            // Rimuovi dalla Polilinea (il fantasma e l'ultimo punto)
            // Poiché il fantasma è sempre l'ultimo vertice attivo nel JIG, 
            // dobbiamo rimuovere quello prima dell'ultimo.
            if (_previewPline.NumberOfVertices > 2)
            {
                // With vertices [A, B, phantom], lastIdx is 2: B at index 1 is removed, and the
                // phantom, now at index 1, is moved onto A at index 0.
                int lastIdx = _previewPline.NumberOfVertices - 1;
                _previewPline.RemoveVertexAt(lastIdx - 1); // Rimuove il punto committato

                // Sposta il fantasma sul nuovo ultimo punto
                Point2d newPhantomPos = _previewPline.GetPoint2dAt(lastIdx - 2);
                _previewPline.SetPointAt(lastIdx - 1, newPhantomPos);
            }
        }

        private void ApplyStyle()
        {
            // ACI 1 is red and ACI 7 is white/black; any mode other than Red falls back to 7.
            _previewPline.Color = _model.Style.ColorMode == LineColorMode.Red ? Color.FromColorIndex(ColorMethod.ByAci, 1) : Color.FromColorIndex(ColorMethod.ByAci, 7);
            _previewPline.Linetype = _model.Style.LinetypeName;

            // A zero or negative drawing LTSCALE would make the linetype unusable, so 1.0 is used
            // instead.
            _previewPline.LinetypeScale = _db.Ltscale > 0 ? _db.Ltscale : 1.0;
        }

        private void ToggleColor()
        {
            // This changes only the model; the preview keeps its old colour until ApplyStyle runs
            // again.
            _model.Style.ColorMode = _model.Style.ColorMode == LineColorMode.Red
                ? LineColorMode.AutoContrast : LineColorMode.Red;
        }

        private void CycleLinePattern()
        {
            // Any value not listed, including Dotted, wraps back to Continuous.
            _model.Style.LinePattern = _model.Style.LinePattern switch
            {
                LinePattern.Continuous => LinePattern.Dashed,
                LinePattern.Dashed => LinePattern.Dotted,
                _ => LinePattern.Continuous
            };
        }
    }
}
