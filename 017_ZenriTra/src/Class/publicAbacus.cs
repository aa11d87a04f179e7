/*
 * Geometry helpers for an AutoCAD drawing: AbacPlane projects points onto a horizontal plane,
 * AbacPolygon holds a vertex list it can move, centre, align, scale, fit and draw, and AbacProj,
 * AbacWindow and AbacRay draw lines, rectangles and rays through AnpPromptMng. ProjectOnZ ties
 * these together: it builds an AbacPlane at the polygon's highest Z, projects every vertex,
 * rotates the result with AlignX and then disposes the plane. MoveAtOrigin, MoveAtCenter, Close
 * and Draw change the shared Points list in place, while MoveAt, Scale, Fit, AsList and AlignX
 * return new lists. An AbacPlane needs CreateOnZ before Project, and an AbacWindow needs Draw
 * before Area or Length give a meaningful result.
 */
using ZenriTra.Class;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Surface = Autodesk.AutoCAD.Geometry.Surface;

namespace ZenriTra.Class
{
    /// <summary>
    /// Holds one horizontal projection plane plus the axis lengths used to turn its surface
    /// parameters into drawing coordinates.
    /// </summary>
    internal class AbacPlane
    {
        /// <summary>
        /// Stays null until a CreateOnZ overload runs, so Project and a useful Dispose both depend
        /// on that call coming first.
        /// </summary>
        private Plane PlanePrj;
        public Point3d PrjBase { get; set; }
        /// <summary>
        /// Both axis lengths stay 0 until CreateOnZ sets them, so a projection made before then
        /// would collapse every point to the origin.
        /// </summary>
        private double PrjParamX = 0;
        private double PrjParamY = 0;

        /// <summary>
        /// Releases the Plane, which is disposable geometry; ProjectOnZ calls this once it has
        /// finished projecting.
        /// </summary>
        public void Dispose()
        {
            if (PlanePrj != null)
                PlanePrj.Dispose();
        }
        /// <summary>
        ///  sezione in Z
        /// </summary>
        /// <param name="cBase"></param>
        public void CreateOnZ(Point3d cBase)
        {
            // Only the Z of cBase is used: the three points sit at the world XY origin and along
            // the X and Y axes at that height, so the plane is horizontal.
            PrjBase = cBase;
            Point3d P1 = new Point3d(0, 0, PrjBase.Z);
            Point3d P2 = new Point3d(10, 0, PrjBase.Z);
            Point3d P3 = new Point3d(0, 10, PrjBase.Z);
            PlanePrj = new Plane(P2, P1, P3);
            // Both axes are 10 units long here, so Project turns a parameter pair (0.5, 0.2) into
            // (5, 2).
            PrjParamX = P1.DistanceTo(P2);
            PrjParamY = P1.DistanceTo(P3);
        }
        /// <summary>
        /// Sezione in Z da due punti
        /// </summary>
        /// <param name="cFrom"></param>
        /// <param name="cTo"></param>
        /// <param name="cBase"></param>
        public void CreateOnZ(Point3d cFrom, Point3d cTo, Point3d cBase)
        {
            // The plan direction of the section is cFrom minus cTo; as in the other overload,
            // cBase only supplies the height.
            Vector3d v1 = cFrom - cTo;
            Vector2d v2 = new Vector2d(v1.X, v1.Y);
            Vector2d v3 = v2.GetPerpendicularVector().GetNormal();
            PrjBase = cBase;
            Point3d P1 = new Point3d(0, 0, PrjBase.Z);
            Point3d P2 = new Point3d(v1.X, v1.Y, PrjBase.Z);
            // P3 is a unit vector perpendicular in plan to P2, so the two plane axes are
            // orthogonal. When cFrom and cTo coincide in plan, GetNormal has a zero vector to work
            // with.
            Point3d P3 = new Point3d(v3.X, v3.Y, PrjBase.Z);
            PlanePrj = new Plane(P2, P1, P3);
            // PrjParamX is the plan length of the chord, for example 5 when cFrom minus cTo is (3,
            // 4, 0), and PrjParamY is 1 because P3 is a unit vector.
            PrjParamX = P1.DistanceTo(P2);
            PrjParamY = P1.DistanceTo(P3);
        }
        /// <summary>
        /// Proietta un punto sulla sezione
        /// </summary>
        /// <param name="cStPoint"></param>
        /// <returns></returns>
        public Point3d Project(Point3d cStPoint)
        {
            // ClosestPointTo drops the point straight onto the plane, and ParameterOf then
            // expresses that foot point in the plane's own two parameters.
            Point3d OldPoint = ((Surface)PlanePrj).ClosestPointTo(cStPoint);
            double Dist = OldPoint.DistanceTo(cStPoint);
            Point2d pt2d = ((Surface)PlanePrj).ParameterOf(OldPoint);
            // Each parameter is multiplied by the length of its axis, which gives distances along
            // the section axes.
            double pX = pt2d.X * PrjParamX;
            double pY = pt2d.Y * PrjParamY;
            // The returned point is flattened to Z 0 and is not moved back onto the plane, so
            // callers get 2D section coordinates.
            OldPoint = new Point3d(pX, pY, 0);
            return OldPoint;
        }
    }

    /// <summary>
    /// Pairs a location with a Status value that Draw passes unchanged to AnpPromptMng.DrawRay,
    /// together with the layer name.
    /// </summary>
    public class AbacRay
    {
        public int Status;
        public Point3d Point;

        public void Draw(string csLayerRay)
        {
            AnpPromptMng.DrawRay(Point, csLayerRay, Status);
            return;
        }
    }
    /// <summary>
    /// Keeps an ordered list of AnpPoint vertices; PointLocal feeds the extents, while AsList,
    /// MoveAt and Scale read the X and Y of each vertex.
    /// </summary>
    public class AbacPolygon
    {
        public bool Closed { get; set; }
        public enum AbacPolyType
        {
            eCountur,
            eSection,
            eWindow
        }
        AbacPolyType PolyType;
        /// <summary>
        ///  Lista Punti
        /// </summary>
        public List<AnpPoint> Points = new List<AnpPoint>();
        /// <summary>
        /// Crea un poligono a partire da una lista di punti
        /// </summary>
        /// <param name="cPoly"></param>
        /// <param name="cType"></param>
        public AbacPolygon(List<AnpPoint> cPoly, AbacPolyType cType)
        {
            PolyType = cType;
            foreach (AnpPoint acp in cPoly)
            {
                // Each vertex is copied into a new AnpPoint with an upper-cased Commento; Area,
                // Length and Closed keep their default values with this constructor.
                AnpPoint cp = new AnpPoint(acp.Name, acp.Point, acp.PointType);
                cp.Commento = acp.Commento.ToUpper();
                cp.PointLocal = acp.PointLocal;
                Points.Add(cp);
            }
            Parts = 1;
        }
        /// <summary>
        /// Crea un poligono a partire da una lista di punti
        /// </summary>
        /// <param name="cPoly"></param>
        /// <param name="cType"></param>
        public AbacPolygon(List<Point3d> cPoly, AbacPolyType cType)
        {
            PolyType = cType;
            foreach (Point3d p in cPoly)
            {
                // Plain points become unnamed MODELPOINT vertices whose PointLocal is the same
                // point.
                AnpPoint cp = new AnpPoint("", p, AnpPointType.MODELPOINT);
                cp.PointLocal = p;
                Points.Add(cp);
            }
            Area = AnpPolylineMng.GetArea(Points);
            Length = AnpPolylineMng.Length(Points);
            Parts = 1;
            // IsEqualTo uses the default tolerance, so a list whose last point repeats the first
            // is marked Closed; an empty list throws at cPoly[0].
            if (cPoly[0].IsEqualTo(cPoly[cPoly.Count - 1]))
                Closed = true;
        }
        public double Area { get; set; }
        public double Length { get; set; }
        /// <summary>
        /// Extension
        /// </summary>
        /// <returns></returns>
        public Extents3d GetExtent()
        {
            Extents3d ext = new Extents3d();
            // Seeding the box with the first vertex keeps the world origin out of it, since a
            // default Extents3d starts at zero; an empty Points list throws here.
            ext.Set(Points[0].PointLocal, Points[0].PointLocal);
            foreach (AnpPoint p in Points)
            {
                ext.AddPoint(p.PointLocal);
            }
            return ext;
        }
        /// <summary>
        /// Muove un poligono al MinPoint
        /// </summary>
        public void MoveAtOrigin()
        {
            Extents3d ext = GetExtent();
            List<Point3d> cPoints = AsList();
            Points.Clear();
            foreach (Point3d p in cPoints)
            {
                // The vertices are rebuilt as unnamed MODELPOINT entries at Z 0, so names,
                // comments and point types are lost; with a box minimum of (10, 5), the point (12,
                // 7) becomes (2, 2).
                Point3d cp = new Point3d(p.X - ext.MinPoint.X, p.Y - ext.MinPoint.Y, 0);
                AnpPoint ap = new AnpPoint("", cp, AnpPointType.MODELPOINT);
                ap.PointLocal = cp;
                Points.Add(ap);
            }
        }
        /// <summary>
        /// Muove un poligono al Mezzeria
        /// </summary>
        public void MoveAtCenter()
        {
            Extents3d ext = GetExtent();
            double dX = ext.MaxPoint.X - ext.MinPoint.X;
            double dY = ext.MaxPoint.Y - ext.MinPoint.Y;
            List<Point3d> cPoints = AsList();
            Points.Clear();
            foreach (Point3d p in cPoints)
            {
                // Subtracting the minimum and half the size puts the box centre on the origin: for
                // a box from (10, 5) to (20, 9), the point (20, 9) becomes (5, 2).
                Point3d cp = new Point3d(p.X - ext.MinPoint.X - dX / 2d, p.Y - ext.MinPoint.Y - dY / 2d, 0);
                AnpPoint ap = new AnpPoint("", cp, AnpPointType.MODELPOINT);
                ap.PointLocal = cp;
                Points.Add(ap);
            }
        }
        public void Close()
        {
            if (Points.Count == 0)
                return;
            // There is no check whether the polygon is already closed, so each call appends
            // another copy of the first vertex, taking its Point for both Point and PointLocal.
            AnpPoint ap = new AnpPoint("", Points[0].Point, AnpPointType.MODELPOINT);
            ap.PointLocal = Points[0].Point;
            Points.Add(ap);
        }
        /// <summary>
        /// AbabusPolygon As List Point3d
        /// </summary>
        /// <returns></returns>
        public List<Point3d> AsList()
        {
            List<Point3d> cPoints = new List<Point3d>();
            foreach (AnpPoint p in Points)
            {
                // Z is dropped, so the list is a plan view of the vertices.
                Point3d cp = new Point3d(p.X, p.Y, 0);
                cPoints.Add(cp);
            }
            return cPoints;
        }
        /// <summary>
        /// Align on X
        /// </summary>
        /// <param name="cPoints"></param>
        /// <param name="bFirst"></param>
        /// <returns></returns>
        public List<Point3d> AlignX(List<Point3d> cPoints, bool bFirst = false)
        {
            Point3d Pti = cPoints[0];
            Point3d Ptf = cPoints[cPoints.Count - 1];
            // With bFirst the direction runs from the first to the second point instead of to the
            // last; either way the list needs at least one point, or two when bFirst is set.
            if (bFirst)
                Ptf = cPoints[1];
            Vector3d v1 = Point3d.Origin - Pti;
            List<Point3d> cNew = new List<Point3d>();

            Vector3d W1 = new Vector3d(Pti.X, Pti.Y, 0);
            Vector3d W2 = new Vector3d(Ptf.X, Ptf.Y, 0);
            Vector3d Wn = W2 - W1;
            // GetAngleTo with the Z axis as reference gives the counter-clockwise angle from the
            // chord to the X axis, from 0 to 2 pi.
            double cAng = Wn.GetAngleTo(Vector3d.XAxis, Vector3d.ZAxis);
            double dAsGrade = cAng * 180.0 / System.Math.PI;
            foreach (Point3d p in cPoints)
            {
                Point3d cp = new Point3d(p.X, p.Y, 0);
                // Rotating about Pti by that angle lays the chord along +X, and the displacement
                // then carries Pti to the origin; with Pti (1, 1) and Ptf (2, 2) the angle is 7π/4
                // and Ptf ends at (√2, 0).
                cp = cp.TransformBy(Matrix3d.Rotation(cAng, Vector3d.ZAxis, Pti));
                Point3d cp1 = cp.TransformBy(Matrix3d.Displacement(v1));
                cNew.Add(cp1);
            }
            return cNew;
        }
        /// <summary>
        /// Controlla se è un planare
        /// </summary>
        /// <returns></returns>
        public bool IsPlanar()
        {
            Extents3d exAll = GetExtent();
            // A Z range of up to 0.1 between the lowest and highest PointLocal still counts as
            // planar.
            if (Math.Abs(exAll.MaxPoint.Z - exAll.MinPoint.Z) <= 0.1)
                return true;
            return false;
        }
        /// <summary>
        /// Proietta un Aba in Z Nuova Sezione
        /// </summary>
        /// <returns></returns>
        public List<Point3d> ProjectOnZ()
        {
            Extents3d exAll = GetExtent();
            int nPts = Points.Select(s => s).ToList().Count;
            Point3d PStart = Points[0].PointLocal;
            Point3d PEnd = Points[nPts - 1].PointLocal;
            AbacPlane MaPlane = new AbacPlane();
            // The plane is built at the highest Z of the polygon, so every vertex is projected
            // straight onto that horizontal level.
            MaPlane.CreateOnZ(exAll.MaxPoint);
            List<Point3d> cNew = new List<Point3d>();
            foreach (AnpPoint p in Points)
            {
                Point3d cp = MaPlane.Project(p.PointLocal);
                cNew.Add(cp);
            }
            // AlignX then puts the first projected vertex at the origin and lays the chord from
            // the first to the last vertex along +X.
            cNew = AlignX(cNew);
            MaPlane.Dispose();
            return cNew;
        }
        /// <summary>
        /// Disegna un poligono in Model Space
        /// </summary>
        /// <param name="layerCounturs"></param>
        public void Draw(string layerCounturs, double dOffset = 0)
        {
            int nPts = Points.Count;
            bool bClosed = false;
            // End points closer than 0.01 are merged into their midpoint at Z 0, and the last
            // vertex is removed from Points itself; for (0, 0) and (0.004, 0.002) the first vertex
            // becomes (0.002, 0.001).
            if (Points[0].Point.DistanceTo(Points[nPts - 1].Point) < 0.01)
            {
                Point3d cStart = Points[0].Point;
                Point3d cEnd = Points[nPts - 1].Point;
                double X = (cStart.X + cEnd.X) / 2.0;
                double Y = (cStart.Y + cEnd.Y) / 2.0;
                Points[0].Point = new Point3d(X, Y, 0);
                Points.RemoveAt(nPts - 1);
                // Because the merge changes Points, a later Draw compares the new first and last
                // vertices and usually draws the outline open.
                bClosed = true;
            }
            if (dOffset != 0)
            {
                List<Point3d> cPts = new List<Point3d>();
                foreach (AnpPoint p in Points)
                {
                    // Every vertex is shifted in Y by dOffset, so the outline keeps its shape.
                    Point3d cPLoc = new Point3d(p.Point.X, p.Point.Y + dOffset, 0);
                    cPts.Add(cPLoc);
                }
                // The shifted copy is drawn and Points keeps its original Y values.
                AnpPromptMng.DrawPolyline(cPts, layerCounturs, bClosed, 0);
            }
            else
                AnpPromptMng.DrawPolyline(Points, layerCounturs, bClosed, 0);
        }
        /// <summary>
        /// Muove a cPlotAt
        /// </summary>
        /// <param name="cPlotAt"></param>
        /// <returns></returns>
        public List<Point3d> MoveAt(Point3d cPlotAt)
        {
            List<Point3d> cNew = new List<Point3d>();
            foreach (AnpPoint p in Points)
            {
                Point3d cP = new Point3d(p.X, p.Y, 0);
                // The displacement is the position vector of cPlotAt, so each result is the plan
                // point plus cPlotAt and takes the Z of cPlotAt; Points is left unchanged.
                Point3d cP1 = cP.TransformBy(Matrix3d.Displacement(cPlotAt.GetAsVector()));
                cNew.Add(cP1);
            }
            return cNew;
        }
        /// <summary>
        /// Scale a Center Point3d
        /// </summary>
        /// <param name="dScale"></param>
        /// <param name="cCenter"></param>
        /// <returns></returns>
        public List<Point3d> Scale(double dScale, Point3d cCenter)
        {
            Extents3d ext = GetExtent();
            // The offset is the target centre minus the scaled box centre: for a box from (0, 0)
            // to (4, 2), dScale 2 and cCenter (10, 10), newX is 6 and newY is 8.
            double newX = cCenter.X - (((ext.MaxPoint.X - ext.MinPoint.X) / 2 + ext.MinPoint.X) * dScale);   //centra sulla X
            double newY = cCenter.Y - (((ext.MaxPoint.Y - ext.MinPoint.Y) / 2 + ext.MinPoint.Y) * dScale);   //centra sulla Y
            List<Point3d> cNew = new List<Point3d>();
            foreach (AnpPoint p in Points)
            {
                Point3d cP = new Point3d(p.X, p.Y, 0);
                // Scaling about the origin and then adding the offset puts the box centre exactly
                // on cCenter; in the example, (4, 2) goes to (8, 4) and then to (14, 12).
                Point3d cP1 = cP.TransformBy(Matrix3d.Scaling(dScale, Point3d.Origin));
                cP1 = new Point3d(cP1.X + newX, cP1.Y + newY, 0);
                cNew.Add(cP1);
            }
            return cNew;
        }
        /// <summary>
        ///  Fit a Aba
        /// </summary>
        /// <param name="cLU"></param>
        /// <param name="cBR"></param>
        /// <param name="cCenter"></param>
        /// <returns></returns>
        public List<Point3d> Fit(Point3d cLU, Point3d cBR, Point3d cCenter)
        {
            double dOff = 0.2;
            Extents3d ext = GetExtent();
            double drw1 = Math.Abs(cLU.X - cBR.X);
            double drh1 = Math.Abs(cLU.Y - cBR.Y);
            double drw = ext.MaxPoint.X - ext.MinPoint.X;
            double drh = ext.MaxPoint.Y - ext.MinPoint.Y;
            // The 0.2 margin is added to the polygon's larger side before dividing, which also
            // prevents division by zero for a single point.
            double dMaxSz = Math.Max(drw, drh) + dOff;
            // One factor is used for both axes, so the shape keeps its proportions: a 10 by 4
            // polygon in a 100 by 50 frame gets 50 / 10.2, about 4.90.
            double dMinSz = Math.Min(drw1, drh1) / dMaxSz;
            return Scale(dMinSz, cCenter);
        }
        public object Parts { get; internal set; }
    }
    /// <summary>
    /// Draws the infinite line through P1 and P2 cut to a box: between its top and bottom edges for
    /// eV, or its left and right edges for eH.
    /// </summary>
    public class AbacProj
    {
        public enum AbType
        {
            eH,
            eV
        }
        public Point3d P1, P2;
        public AbType Type;
        public void Draw(Extents3d e, string csLayer)
        {
            // The four corners are top-left, top-right, bottom-left and bottom-right of the box,
            // all at Z 0.
            Point3d cpmin = new Point3d(e.MinPoint.X, e.MaxPoint.Y, 0);
            Point3d cptmax = new Point3d(e.MaxPoint.X, e.MaxPoint.Y, 0);
            Point3d cpmin1 = new Point3d(e.MinPoint.X, e.MinPoint.Y, 0);
            Point3d cptmax1 = new Point3d(e.MaxPoint.X, e.MinPoint.Y, 0);
            Line M1 = null;
            if (Type == AbType.eV)
                M1 = new Line(cpmin, cptmax);
            else
                M1 = new Line(cpmin, cpmin1);
            Point3dCollection col = new Point3dCollection();
            Line M2 = new Line(P1, P2);
            Vector3d vd = P1 - P2;
            // ExtendBoth treats both segments as infinite lines, so a vertical eV line through (5,
            // 1) and (5, 2) meets the top of a box from (0, 0) to (10, 10) at (5, 10).
            M2.IntersectWith(M1, Intersect.ExtendBoth, col, IntPtr.Zero, IntPtr.Zero);
            M1.Dispose();
            // If the line is parallel to the edge there is no intersection, and nothing is drawn.
            if (col.Count == 0)
            {
                M2.Dispose();
                col.Dispose();
                return;
            }
            Point3d cPt0 = col[0];
            col.Clear();
            if (Type == AbType.eV)
                M1 = new Line(cpmin1, cptmax1);
            else
                M1 = new Line(cptmax, cptmax1);
            M2.IntersectWith(M1, Intersect.ExtendBoth, col, IntPtr.Zero, IntPtr.Zero);
            M1.Dispose();
            M2.Dispose();
            if (col.Count == 0)
            {
                col.Dispose();
                return;
            }
            Point3d cPt1 = col[0];
            col.Dispose();
            // The drawn segment runs from the crossing with the first edge to the crossing with
            // the opposite edge, using the first result of each intersection.
            AnpPromptMng.DrawLine(cPt0, cPt1, csLayer);
        }
    }
    /// <summary>
    /// Describes a W by H rectangle that hangs down from Point, raised by OffsetY; Points holds its
    /// corners after the most recent Draw.
    /// </summary>
    public class AbacWindow
    {
        public double OffsetY { get; set; }
        public bool Master;
        public double W { get; set; }
        public double H { get; set; }
        public Point3d Point;
        public List<Point3d> Points = new List<Point3d>();
        public AbacWindow()
        {
            OffsetY = 0;
        }
        public bool ModeR { get; set; }
        public void Draw(string csLayerWin)
        {
            Points.Clear();
            double dy = Point.Y + OffsetY;
            // Without ModeR the rectangle extends to +X: Point (0, 0), OffsetY 1, W 2 and H 3 give
            // corners (0, 1), (2, 1), (2, -2) and (0, -2).
            if (ModeR == false)
            {
                Point3d cLU = new Point3d(Point.X, dy, 0);
                Point3d cRU = new Point3d(Point.X + W, dy, 0);
                Point3d cRB = new Point3d(Point.X + W, dy - H, 0);
                Point3d cLB = new Point3d(Point.X, dy - H, 0);
                Points.Add(cLU); Points.Add(cRU); Points.Add(cRB); Points.Add(cLB);
            }
            else
            {
                Point3d cLU = new Point3d(Point.X, dy, 0);
                // With ModeR the same rectangle is mirrored to extend toward -X from Point.
                Point3d cRU = new Point3d(Point.X - W, dy, 0);
                Point3d cRB = new Point3d(Point.X - W, dy - H, 0);
                Point3d cLB = new Point3d(Point.X, dy - H, 0);
                Points.Add(cLU); Points.Add(cRU); Points.Add(cRB); Points.Add(cLB);
            }
            AnpPromptMng.DrawPolyline(Points, csLayerWin, true, 0);
        }
        /// <summary>
        /// Area and Length measure the corners stored by the last Draw; before the first Draw,
        /// Points is empty.
        /// </summary>
        public double Area()
        {
            return AnpPolylineMng.GetArea(Points);
        }
        public double Length()
        {
            return AnpPolylineMng.Length(Points);
        }

    }
    /// <summary>
    /// Only a list of points with no behaviour.
    /// </summary>
    public class AbacGen
    {
        public List<Point3d> Points = new List<Point3d>();
    }
    public class AbacusFramerCell
    {
        public string Col1 { get; set; }
        public string Col2 { get; set; }
        public string Col3 { get; set; }
        public string Col4 { get; set; }
        public string Col5 { get; set; }
    }

    /// <summary>
    /// Rows is a separate value from Items.Count, and nothing here keeps the two in agreement.
    /// </summary>
    public class AbacusFramer
    {
        public int Rows { get; set; }
        public List<AbacusFramerCell> Items = new List<AbacusFramerCell>();
    }
}
