/*
 * Holds one process-wide drawing mode (idle, jig drawing, grip editing) and the WallModel that
 * curves with a null ObjectId should render with. Each Enter method sets its own model and clears
 * the other, so at most one is ever set. BimOverrule asks ShouldOverruleTransientCurve from
 * IsApplicable and GetModelForRendering from ResolveModel. Unlike BimOverrule's flags, this state
 * is shared by all threads.
 */
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.Graphics
{
    /// <summary>
    /// Stato dei drawable transient (jig/grip).
    /// </summary>
    public static class BimOverruleContext
    {
        public enum State
        {
            Idle,
            JigDraw,
            GripEdit
        }

        public static State CurrentState { get; private set; } = State.Idle;
        public static WallModel JigModel { get; private set; }
        public static WallModel GripModel { get; private set; }
        public static ObjectId GripEntityId { get; private set; } = ObjectId.Null;

        public static void EnterJigDraw(WallModel model)
        {
            CurrentState = State.JigDraw;
            JigModel = model;
            GripModel = null;
            GripEntityId = ObjectId.Null;
        }

        public static void EnterGripEdit(WallModel model, ObjectId entityId)
        {
            CurrentState = State.GripEdit;
            GripModel = model;
            GripEntityId = entityId;
            JigModel = null;
        }

        public static void EnterIdle()
        {
            CurrentState = State.Idle;
            JigModel = null;
            GripModel = null;
            GripEntityId = ObjectId.Null;
        }

        /// <summary>True se IsApplicable deve applicare overrule a entità transient (jig/grip).</summary>
        public static bool ShouldOverruleTransientCurve()
        {
            if (CurrentState == State.JigDraw && JigModel != null) return true;
            if (CurrentState == State.GripEdit && GripModel != null) return true;
            return false;
        }

        /// <summary>Modello per WorldDraw di entità transient.</summary>
        public static WallModel GetModelForRendering(ObjectId entityId)
        {
            if (entityId.IsNull)
            {
                if (CurrentState == State.JigDraw) return JigModel;
                if (CurrentState == State.GripEdit) return GripModel;
                return null;
            }

            if (CurrentState == State.GripEdit
                && !GripEntityId.IsNull
                && GripEntityId == entityId)
                return GripModel;

            return null;
        }
    }
}
