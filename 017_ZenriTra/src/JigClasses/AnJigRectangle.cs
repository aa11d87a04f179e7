/*
 * Lets the user pick a rectangle interactively and then fills it with a grid of points.
 * JiggerRectangleDraw_Method makes the jig layer current, stores a new jig in the static jigger
 * field and repeats Editor.Drag until three picks are accepted: a start, an end, and a third whose
 * distance from the start–end segment sets the width. While the third point is dragged, Sampler
 * rebuilds the closed outline in mAllVertexes and WorldDraw previews it. Vertexes and
 * GridCalculate read that same static jig, so the drag method must run first; GridCalculate
 * returns the grid in world coordinates.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using ZenriTra;
using static ZenriTra.AnpCommon;
using Melbelix_Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZenriTra.JigClasses
{
    /// <summary>
    /// Jig state lives in this instance; the static members reach it through jigger.
    /// </summary>
    public class AnJigRectangle : DrawJig
    {
        private const string JIGLAYER = "ANP_JIG_AREA";
        private const int YELLOW = 2;

        /// <summary>
        /// Picked and derived corners in UCS-local coordinates; once built it holds start, end, end
        /// offset, start offset and start again, in that order.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Point3dCollection mAllVertexes = new Autodesk.AutoCAD.Geometry.Point3dCollection();
        /// <summary>
        /// Latest cursor position from Sampler, already converted into UCS-local coordinates.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Point3d mLastVertex;
        private string m_csCurMsg = "\nStarting point";

        public AnJigRectangle()
            : base()
        {
            // Count is the number of accepted picks; it selects the prompt and whether Sampler
            // builds the outline.
            Count = 0;
        }

        ~AnJigRectangle()
        {
        }

        public Autodesk.AutoCAD.Geometry.Point3d LastVertex
        {
            get { return mLastVertex; }
            set { mLastVertex = value; }
        }
        private Editor Editor
        {
            get { return Melbelix_Application.DocumentManager.MdiActiveDocument.Editor; }
        }

        /// <summary>
        /// Read from the active document on every access, so it follows UCS changes between calls.
        /// </summary>
        public Matrix3d UCS
        {
            get { return Melbelix_Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem; }
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            WorldGeometry geometry = draw.Geometry;
            if (geometry != null)
            {
                // Vertices are stored UCS-local, so pushing the UCS matrix draws them at their
                // world position.
                geometry.PushModelTransform(this.UCS);

                Autodesk.AutoCAD.Geometry.Point3dCollection allPoints = new Autodesk.AutoCAD.Geometry.Point3dCollection();

                foreach (Autodesk.AutoCAD.Geometry.Point3d point in mAllVertexes)
                {
                    allPoints.Add(point);
                } // foreach

                // The cursor point goes after the stored vertices, so the preview runs from the
                // last stored vertex to the cursor.
                if (mLastVertex != null)
                    allPoints.Add(mLastVertex);

                if (allPoints.Count > 0)
                    geometry.Polyline(allPoints, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, IntPtr.Zero);

                // Remove the current UCS transform we added above
                geometry.PopModelTransform();
            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts = new JigPromptPointOptions(m_csCurMsg);

            jigOpts.UseBasePoint = false;
            jigOpts.UserInputControls = (Autodesk.AutoCAD.EditorInput.UserInputControls.GovernedByOrthoMode |
                Autodesk.AutoCAD.EditorInput.UserInputControls.NullResponseAccepted |
                Autodesk.AutoCAD.EditorInput.UserInputControls.Accept3dCoordinates |
                Autodesk.AutoCAD.EditorInput.UserInputControls.GovernedByUCSDetect);

            PromptPointResult promptResult = prompts.AcquirePoint(jigOpts);
            // Only cancel and error end the drag; other statuses fall through and use the returned
            // value.
            if (promptResult.Status == PromptStatus.Cancel || promptResult.Status == PromptStatus.Error)
                return SamplerStatus.Cancel;

            Autodesk.AutoCAD.Geometry.Point3d csPointDraged = promptResult.Value;
            // The inverse UCS keeps every stored point in the UCS-local frame that WorldDraw and
            // GridCalculate expect.
            Autodesk.AutoCAD.Geometry.Point3d csPointOnView = csPointDraged.TransformBy(UCS.Inverse());
            mLastVertex = csPointOnView;

            // With two picks stored, the cursor only sets the width: its distance to the start–end
            // segment becomes a perpendicular offset applied to both ends.
            if (Count == 2)
            {
                //Draw graph and define a new grid
                Autodesk.AutoCAD.Geometry.Point3d pStart = mAllVertexes[0];
                Autodesk.AutoCAD.Geometry.Point3d pEnd = mAllVertexes[1];

                Autodesk.AutoCAD.Geometry.LineSegment3d ls3 = new Autodesk.AutoCAD.Geometry.LineSegment3d(pStart, pEnd);

                double dLenPerp = ls3.GetDistanceTo(mLastVertex);

                Autodesk.AutoCAD.Geometry.Vector3d vDirection;
                // The sign of the offset depends on which side AnpPointsMng.CCW reports for the
                // cursor. Example: start (0,0), end (10,0), cursor (3,4) gives width 4; direction
                // (10,0) has unit perpendicular (0,1), giving corners (10,4) and (0,4), while
                // direction (-10,0) gives (10,-4) and (0,-4).
                if (!AnpPointsMng.CCW(pStart, pEnd, mLastVertex))
                    vDirection = pEnd - pStart;
                else
                    vDirection = pStart - pEnd;
                double dDirX = vDirection.X;
                double dDirY = vDirection.Y;
                double dLenVector = vDirection.Length;

                // Rotating the direction by 90 degrees and dividing by its length gives the unit
                // perpendicular; the derived corners get Z forced to 0.
                double dUnitPerpX = -dDirY / dLenVector;
                double dUnitPerpY = dDirX / dLenVector;

                Autodesk.AutoCAD.Geometry.Point3d p3LastPointDerived  = new Autodesk.AutoCAD.Geometry.Point3d(pStart.X + (dLenPerp * dUnitPerpX), pStart.Y + (dLenPerp * dUnitPerpY), 0.0);
                Autodesk.AutoCAD.Geometry.Point3d p3LastPointToDerived = new Autodesk.AutoCAD.Geometry.Point3d(pEnd.X + (dLenPerp * dUnitPerpX), pEnd.Y + (dLenPerp * dUnitPerpY), 0.0);

                // The first sample appends three points; later samples overwrite the same slots,
                // so the list stays at five entries during the drag.
                if (mAllVertexes.Count == 2)
                {
                    mAllVertexes.Add(p3LastPointToDerived);
                    mAllVertexes.Add(p3LastPointDerived);
                    mAllVertexes.Add(pStart);
                }
                else
                {
                    mAllVertexes[2] = p3LastPointToDerived;
                    mAllVertexes[3] = p3LastPointDerived;
                    mAllVertexes[4] = pStart;
                } // if 
            } // if

            return SamplerStatus.OK;
        }

        

        public int Count { get; set; }

        /// <summary>
        /// The drag loop adds the final cursor point as a sixth entry; removing it leaves the
        /// closed five-point outline. This changes jigger's list and needs jigger to be set.
        /// </summary>
        public static Autodesk.AutoCAD.Geometry.Point3dCollection Vertexes()
        {
            if (jigger.mAllVertexes.Count == 6)
                jigger.mAllVertexes.RemoveAt(5);
            return jigger.mAllVertexes;
        }

        /// <summary>
        /// Gives the current row as a line across the rectangle: p1n on the end-to-end-offset side,
        /// p2n on the start-to-start-offset side, both at the fraction mDLen divided by the side
        /// length; mDLen then advances by dY. Returns Error once that fraction passes 1.
        /// </summary>
        private static Status GridCalcNext(double dY, out Autodesk.AutoCAD.Geometry.Point3d p1n, out Autodesk.AutoCAD.Geometry.Point3d p2n)
        {
            p1n = new Autodesk.AutoCAD.Geometry.Point3d();
            p2n = new Autodesk.AutoCAD.Geometry.Point3d();
            
            Autodesk.AutoCAD.Geometry.Point3d p1, p2;
            Autodesk.AutoCAD.Geometry.LineSegment3d ls3;

            p1 = jigger.mAllVertexes[1];
            p2 = jigger.mAllVertexes[2];

            ls3 = new Autodesk.AutoCAD.Geometry.LineSegment3d(p1, p2);
            double pectLen = ls3.Length;
            double dFractionN = mDLen / pectLen;
            if (dFractionN > 1)
                return Status.Error;
            
            p1n = ls3.BaryComb(dFractionN);
            
            p1 = jigger.mAllVertexes[4];
            p2 = jigger.mAllVertexes[3];
            
            ls3 = new Autodesk.AutoCAD.Geometry.LineSegment3d(p1, p2);
             pectLen = ls3.Length;
            
            p2n = ls3.BaryComb(dFractionN);

            mDLen += dY;

            return Status.Ok;
        }
        /// <summary>
        /// Running offset across the width, shared between calls, so GridCalculate resets it before
        /// each grid.
        /// </summary>
        private static double mDLen;

        /// <summary>
        /// Walks rows dY apart across the width and, within each row, points dX apart, each
        /// transformed from UCS-local into world coordinates. Example: width 4 and dY 1.5 give
        /// fractions 0, 0.375, 0.75 and stop at 1.125; a 10-long row with dX 3 yields points at 0,
        /// 3, 6 and 9. A point exactly at fraction 1 is kept.
        /// </summary>
        public static Status GridCalculate(double dX, double dY, out Autodesk.AutoCAD.Geometry.Point3dCollection cPoints)
        {
            // users matric
            var curUcs = Melbelix_Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;

            cPoints = new Autodesk.AutoCAD.Geometry.Point3dCollection();
            mDLen = 0;
            
            // verifico rettangolo valido
            if (Vertexes().Count != 5)
                return Status.Error;
            // A non-positive step would never advance mDLen or dDist, so the loops below would not
            // end.
            if (dX <= 0 || dY <= 0)
                return Status.InvalidInput;

            do
            {
                Autodesk.AutoCAD.Geometry.Point3d p1n, p2n;
                if (GridCalcNext(dY, out p1n, out p2n) == Status.Ok)
                {
                    // calc next point
                    Autodesk.AutoCAD.Geometry.LineSegment3d ls3n = new Autodesk.AutoCAD.Geometry.LineSegment3d(p1n, p2n);
                    var len = ls3n.Length;

                    double dDist = 0;
                    do
                    {
                        double dFractionNN = dDist / len;
                        if (dFractionNN > 1)
                            break;
             
                        Autodesk.AutoCAD.Geometry.Point3d p1F = ls3n.BaryComb(dFractionNN);
                        cPoints.Add(p1F.TransformBy(curUcs));
                        dDist += dX;

                    } while (true);
                }
                else
                {
                    break;
                }
            } while (true);

            return Status.Ok;
        }

        /// <summary>
        /// Converts a world point into current UCS coordinates with the inverse UCS matrix.
        /// </summary>
        public static Autodesk.AutoCAD.Geometry.Point3d WGStoUCS(Autodesk.AutoCAD.Geometry.Point3d cP)
        {
            var matUCS = Melbelix_Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            matUCS = matUCS.Inverse();
            Autodesk.AutoCAD.Geometry.Point3d pUCS = cP.TransformBy(matUCS);
            return pUCS;
        }

        public static AnJigRectangle jigger;

        public static bool JiggerRectangleDraw_Method()
        {
            Boolean bOk = false;
            try
            {
                AnpLayer oLayer = null;
                // Reuses the jig layer or creates it with ACI colour YELLOW and looks it up again;
                // any failure throws and is reported by the catch.
                if (!AnpLayerMng.GetLayerFromName(AnJigRectangle.JIGLAYER, out oLayer) || oLayer == null)
                {
                    Color nLayerColor = Color.FromColorIndex(ColorMethod.ByAci, AnJigRectangle.YELLOW);
                    ObjectId id;
                    if (!AnpLayerMng.Create(AnJigRectangle.JIGLAYER, true, nLayerColor, false, out id))
                        throw new Exception("Error on create layer");
                    if (!AnpLayerMng.GetLayerFromObjectId(id, out oLayer))
                        throw new Exception("Error on get layer");
                } // if

                if (oLayer == null)
                    throw new Exception("Error. Inconsistent layer");

                AnpLayerMng.SetCurrentLayer(JIGLAYER);

                Database db = HostApplicationServices.WorkingDatabase;

                // Replaces any previous jig, so later static calls see only this run's picks.
                jigger = new AnJigRectangle();

                PromptResult rc;
                do
                {
                    // Ask the user to set related point

                    rc = Melbelix_Application.DocumentManager.MdiActiveDocument.Editor.Drag(jigger);
                    if (rc.Status == PromptStatus.OK)
                    {
                        // A second pick equal to the first is ignored; a zero-length base segment
                        // would make Sampler divide by zero when building the perpendicular.
                        if (jigger.Count == 1 && jigger.mLastVertex.IsEqualTo(jigger.mAllVertexes[0]))
                            continue;
                        // After the third pick the list holds the five outline points plus this
                        // cursor point.
                        jigger.mAllVertexes.Add(jigger.mLastVertex);

                        ++jigger.Count;
                        if (jigger.Count == 1)
                            jigger.m_csCurMsg = "\nEnd point";
                        if (jigger.Count == 2)
                            jigger.m_csCurMsg = "\nLenght of area";
                        // The loop also ends, returning false, when a drag returns any status
                        // other than OK before the third pick.
                        if (jigger.Count == 3)
                        {
                            bOk = true;
                            break;
                        }
                    }
                } while(rc.Status == PromptStatus.OK);

                return bOk;
            }
             catch(Exception e){
                // Errors are written to the command line and reported as false rather than
                // rethrown.
                Melbelix_Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(e.ToString());
                return false;
            }
        }
    }
}
