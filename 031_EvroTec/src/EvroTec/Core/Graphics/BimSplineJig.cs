/*
 * Lets the user drag the last fit point of a spline while picking the next wall point. The
 * constructor switches BimOverruleContext into jig-draw mode so the transient spline renders as a
 * wall with the given model. Sampler reads a point, flattens it to Z=0 and discards
 * near-duplicates, then Update moves the last fit point to it. Nothing here returns the context to
 * idle.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.Graphics
{
    public class BimSplineJig : EntityJig
    {
        /// <summary>
        /// Distance below which a picked point counts as coinciding with the last confirmed or
        /// current preview point.
        /// </summary>
        public const double POINT_TOLL = 0.001;
        private readonly Point3d _lastConfirmedPt;
        private readonly int _dragIndex;
        private Point3d _previewPt;
        private Point3d _lastAcquiredPt;
        public Point3d LastAcquiredPoint => _lastAcquiredPt;

        /// <summary>
        /// The spline needs at least two fit points: the last one is dragged and the one before it
        /// is the fixed base point.
        /// </summary>
        public BimSplineJig(Spline spline, WallModel model) : base(spline)
        {
            _dragIndex = spline.NumFitPoints - 1;
            _lastConfirmedPt = spline.GetFitPointAt(_dragIndex - 1);
            _previewPt = spline.GetFitPointAt(_dragIndex);
            _lastAcquiredPt = _previewPt;

            // Stato jig per il rendering delle entità transient
            BimOverruleContext.EnterJigDraw(model);
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            string kwEnd = EvroTec.Properties.Resource.wallSplineKwEnd;
            string kwUndo = EvroTec.Properties.Resource.wallSplineKwUndo;
            var jigOpts = new JigPromptPointOptions("\n" + string.Format(EvroTec.Properties.Resource.wallSplinePrmNextPoint, kwEnd, kwUndo))
            {
                UserInputControls = UserInputControls.Accept3dCoordinates
                    | UserInputControls.NullResponseAccepted,
                UseBasePoint = true,
                BasePoint = _lastConfirmedPt,
                // Le parole chiave sono già inserite nel messaggio.
                AppendKeywordsToMessage = false,
            };
            jigOpts.Keywords.Add(kwEnd);
            jigOpts.Keywords.Add(kwUndo);

            PromptPointResult res = prompts.AcquirePoint(jigOpts);

            // A keyword ends sampling with OK and leaves _previewPt unchanged.
            if (res.Status == PromptStatus.Keyword)
                return SamplerStatus.OK;

            // An empty response (Enter) cancels the same way as any other non-OK status.
            if (res.Status == PromptStatus.None)
                return SamplerStatus.Cancel;

            if (res.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            // Z is forced to 0, so every fit point lies in the XY plane.
            Point3d currentPt = new Point3d(res.Value.X, res.Value.Y, 0);
            // Recorded before the tolerance checks, so LastAcquiredPoint reflects the pick even
            // when it is rejected as a duplicate.
            _lastAcquiredPt = currentPt;

            // Filtro di tolleranza per evitare punti coincidenti
            if (currentPt.DistanceTo(_lastConfirmedPt) < POINT_TOLL)
                return SamplerStatus.NoChange;

            // NoChange skips Update and redraw when the cursor has not moved by at least
            // POINT_TOLL.
            if (currentPt.DistanceTo(_previewPt) < POINT_TOLL)
                return SamplerStatus.NoChange;

            _previewPt = currentPt;
            return SamplerStatus.OK;
        }

        protected override bool Update()
        {
            // Aggiorniamo solo il punto mobile
            try
            {
                var spline = (Spline)Entity;
                // Only the dragged fit point changes; any exception from the spline makes Update
                // report failure.
                spline.SetFitPointAt(_dragIndex, _previewPt);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
