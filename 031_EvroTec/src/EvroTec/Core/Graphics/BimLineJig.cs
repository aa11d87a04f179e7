/*
 * Drives a live preview of a straight wall segment. The constructor records the line's fixed start
 * point and switches the shared BimOverruleContext into jig-draw mode for the wall model. Sampler
 * reads cursor points flattened to Z = 0 and keeps the latest one. Update then moves the line's
 * end point to that position. CurrentJigModel exposes the same shared context statically.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Snap;
using EvroTec.Core.Styles;
using System.Collections.Generic;

namespace EvroTec.Core.Graphics
{
    /// <summary>
    /// EntityJig basato su BIM WallModel.
    /// Usa BimOverruleContext per tracciare la modalità Jig.
    /// </summary>
    public class BimLineJig : EntityJig
    {
        // ── Campi ──────────────────────────────────────────────────────────

        private readonly Point3d _startPt;
        private Point3d _tempEndPt;
        private readonly WallModel _previewModel;
        private readonly WallStyle _style;
        private readonly List<BimWallProxy> _walls;

        // ── Properties ─────────────────────────────────────────────────────

        /// <summary>
        /// Modello del jig corrente; impostarlo a null riporta il contesto allo stato idle.
        /// </summary>
        public static WallModel? CurrentJigModel
        {
            // Reads the shared context directly, so it also reports a model entered by a jig
            // constructor.
            get => BimOverruleContext.JigModel;
            set
            {
                if (value != null) BimOverruleContext.EnterJigDraw(value);
                else               BimOverruleContext.EnterIdle();
            }
        }

        // ── Costruttore ────────────────────────────────────────────────────

        public BimLineJig(Line line, WallModel model,
                          List<BimWallProxy> walls) : base(line)
        {
            // The start point is fixed for the whole drag; only the end point follows the cursor.
            _startPt = line.StartPoint;
            _tempEndPt = line.EndPoint;
            _previewModel = model;
            _walls = walls;
            _style = StyleManager.Get(model.Style.StyleName);

            // Attiva la modalità jig per l'overrule
            BimOverruleContext.EnterJigDraw(model);
        }

        // ── Sampler ────────────────────────────────────────────────────────

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(EvroTec.Properties.Resource.msgWallRevertSide);
            opts.UserInputControls = UserInputControls.DoNotEchoCancelForCtrlC | UserInputControls.AcceptMouseUpAsPoint;
            opts.UseBasePoint = true;
            opts.BasePoint = _startPt;

            // Both None and any other non-OK status end the jig as Cancel.
            PromptPointResult ppr = prompts.AcquirePoint(opts);
            if (ppr.Status == PromptStatus.None) return SamplerStatus.Cancel;
            if (ppr.Status != PromptStatus.OK) return SamplerStatus.Cancel;

            // Z is forced to 0, so the preview stays in the XY plane whatever the cursor
            // elevation.
            Point3d newPt = new Point3d(ppr.Value.X, ppr.Value.Y, 0);
            // A cursor that moves by less than 0.001 units, for example 0.0005, returns NoChange
            // and skips Update.
            if (newPt.DistanceTo(_tempEndPt) < 0.001)
                return SamplerStatus.NoChange;

            _tempEndPt = newPt;
            return SamplerStatus.OK;
        }

        // ── Update ─────────────────────────────────────────────────────────

        protected override bool Update()
        {
            ((Line)Entity).EndPoint = _tempEndPt;
            // It always reports success, because setting an end point cannot fail the way the arc
            // fit can.
            return true;
        }
    }
}
