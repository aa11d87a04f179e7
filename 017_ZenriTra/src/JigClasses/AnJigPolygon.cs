/*
 * Lets the user pick the vertices of a polygon in the drawing, with a rubber-band preview.
 * GetPolygonVertices asks for the first point with a plain prompt, stores it, and then calls Drag
 * with this jig over and over. During each drag, Sampler updates mTempPt and WorldDraw previews
 * the closed outline through the cursor. Each accepted drag appends mTempPt to mPts, and Enter
 * ends the loop. The method returns the vertices, or null on cancel or when there are fewer than
 * three.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices.Core;


namespace ZenriTra.JigClasses
{
    public class AnJigPolygon : DrawJig
    {
        /// <summary>
        /// Accepted vertices in pick order. Sampler reads the last one as its base point, so the
        /// list must hold at least one point before Drag is first called.
        /// </summary>
        private Point3dCollection mPts = new Point3dCollection();
        /// <summary>
        /// Current cursor position. It is copied into mPts when a drag is accepted.
        /// </summary>
        private Point3d mTempPt;

        protected override bool WorldDraw(WorldDraw draw)
        {
            WorldGeometry geometry = (WorldGeometry)draw.Geometry;
            if (geometry != null && mPts.Count > 0)
            {
                Point3dCollection drawPts = new Point3dCollection();
                foreach (Point3d pt in mPts)
                {
                    drawPts.Add(pt);
                }
                // The preview runs through the accepted vertices, then the cursor, then back to
                // the first vertex, so the outline is always shown closed.
                drawPts.Add(mTempPt);
                drawPts.Add(mPts[0]); // Chiudi il poligono
                geometry.Polyline(drawPts, Vector3d.ZAxis, IntPtr.Zero);
            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nSeleziona vertice [Invio per chiudere l'area]: ");
            jigOpts.UseBasePoint = true;
            jigOpts.BasePoint = mPts[mPts.Count - 1];
            jigOpts.UserInputControls = UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted | UserInputControls.GovernedByUCSDetect;

            PromptPointResult res = prompts.AcquirePoint(jigOpts);
            if (res.Status == PromptStatus.Cancel) return SamplerStatus.Cancel;
            // Enter gives a null response, and that response is what ends the drag loop in
            // GetPolygonVertices.
            if (res.Status == PromptStatus.None) return SamplerStatus.OK; // Invio pressed

            // Moves shorter than 0.001 report NoChange, which skips a redraw for tiny cursor
            // jitter.
            if (mTempPt.DistanceTo(res.Value) < 0.001) return SamplerStatus.NoChange;
            mTempPt = res.Value;
            return SamplerStatus.OK;
        }

        public static Point3dCollection GetPolygonVertices()
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            AnJigPolygon polyJig = new AnJigPolygon();

            PromptPointOptions ppo = new PromptPointOptions("\nSeleziona il punto di partenza dell'area poligonale: ");
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK) return null;

            // The start point is also the first mTempPt, so the first preview is a degenerate line
            // until the cursor moves.
            polyJig.mPts.Add(ppr.Value);
            polyJig.mTempPt = ppr.Value;

            PromptResult pr;
            while ((pr = ed.Drag(polyJig)).Status == PromptStatus.OK)
            {
                polyJig.mPts.Add(polyJig.mTempPt);
            }

            // Only Enter (status None) finishes normally; a cancel or any other status discards
            // the polygon.
            if (pr.Status != PromptStatus.None) return null;

            // The count includes the start point, so the start point plus two clicks gives three
            // vertices and passes.
            if (polyJig.mPts.Count < 3)
            {
                ed.WriteMessage("\nArea non valida. Servono almeno 3 vertici.");
                return null;
            }

            return polyJig.mPts;
        }
    }
}
