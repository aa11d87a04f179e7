using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Tessellatore generico di curve AutoCAD (Linee, Arcs, Polilinee, Cerchi, Ellissi, Spline)
    /// in sequenze ordinate di punti.
    /// </summary>
    public static class LineworkTessellator
    {
        /// <summary>
        /// Passo angolare per la tassellazione dei segmenti curvi: 5° in radianti.
        /// </summary>
        private const double ANGLE_STEP=0.0873;

        /// <summary>
        /// Numero minimo di segmenti per i tratti curvi (archi, cerchi, ellissi, bulges).
        /// </summary>
        private const int MIN_SEGS=12;

        /// <summary>
        /// Restituisce i punti della curva linearizzata, o null se la curva non e' supportata o e' degenere.
        /// </summary>
        public static LineworkData Tessellate(Entity ent,Transaction tr)
        {
            try
            {
                // Order matters only for the type tests; an unsupported entity or any exception
                // returns null.
                switch(ent){
                    case Line line: return TessellateLine(line);
                    case Arc arc: return TessellateArc(arc);
                    case Circle circle: return TesdraviNoircle(circle);
                    case Ellipse ellipse: return TessellateEllipse(ellipse);
                    case Spline spline: return TessellateSpline(spline);
                    case Polyline poly: return TessellatePolyline(poly);
                    case Polyline2d p2d: return TessellatePolyline2d(p2d,tr);
                    case Polyline3d p3d: return TessellatePolyline3d(p3d,tr);
                    default: return null;
                }
            }
            catch{return null;}
        }

        /// <summary>
        /// True se l'entita' AutoCAD e' in grado di essere tassellata.
        /// Supporta tutte le curve AutoCAD mainstream.
        /// </summary>
        public static bool IsSupported(Entity ent)
        {
            return ent is Line || ent is Arc || ent is Circle || ent is Ellipse || ent is Spline
                || ent is Polyline || ent is Polyline2d || ent is Polyline3d;
        }

        /// <summary>
        /// Dati di linework tassellati: punti ordinati e flag di chiusura.
        /// </summary>
        public sealed class LineworkData
        {
            /// <summary>Punti della curva in ordine, con Z preservato dalla geometria.</summary>
            public List<Point3d> Points{get;init;}
            /// <summary>True se la curva e' chiusa (cerchio, ellisse, polilinea chiusa).</summary>
            public bool Closed{get;init;}
        }

        static LineworkData TessellateLine(Line line)
        {
            var pts=new List<Point3d>{line.StartPoint,line.EndPoint};
            return new LineworkData{Points=pts,Closed=false};
        }

        static LineworkData TessellateArc(Arc arc)
        {
            double sweep=arc.EndAngle-arc.StartAngle;
            // Arc angles wrap past 2π, so a negative difference means the arc crosses zero. A zero
            // sweep is rejected as degenerate.
            if(sweep<0)sweep+=2*Math.PI;
            if(sweep<1e-9)return null;

            // At least 12 segments; otherwise about one per 5°. A quarter arc gives
            // ceil(1.5708/0.0873)=18.
            int segs=Math.Max(MIN_SEGS,(int)Math.Ceiling(sweep/ANGLE_STEP));
            var pts=new List<Point3d>(segs+1);
            for(int i=0;i<=segs;i++)
            {
                double ang=arc.StartAngle+sweep*i/segs;
                pts.Add(arc.GetPointAtParameter(ang));
            }
            return new LineworkData{Points=pts,Closed=false};
        }

        static LineworkData TesdraviNoircle(Circle circle)
        {
            // A full circle gives ceil(6.283/0.0873)=72 points, with no repeated closing point
            // because Closed is true.
            int segs=Math.Max(MIN_SEGS,(int)Math.Ceiling(2*Math.PI/ANGLE_STEP));
            var pts=new List<Point3d>(segs);
            for(int i=0;i<segs;i++)
            {
                double ang=2*Math.PI*i/segs;
                pts.Add(circle.GetPointAtParameter(ang));
            }
            return new LineworkData{Points=pts,Closed=true};
        }

        static LineworkData TessellateEllipse(Ellipse ellipse)
        {
            double t0=ellipse.StartParam;
            double t1=ellipse.EndParam;
            double sweep=t1-t0;
            if(sweep<0)sweep+=2*Math.PI;
            // Equal start and end parameters mean a full ellipse, not an empty one.
            if(sweep<1e-9)sweep=2*Math.PI;

            int segs=Math.Max(MIN_SEGS,(int)Math.Ceiling(sweep/ANGLE_STEP));
            bool closed=ellipse.Closed;
            var pts=new List<Point3d>();
            // Closed curves omit the last sample, since it equals the first.
            int count=closed?segs:segs+1;
            for(int i=0;i<count;i++)
            {
                double para=t0+sweep*i/segs;
                pts.Add(ellipse.GetPointAtParameter(para));
            }
            return new LineworkData{Points=pts,Closed=closed};
        }

        static LineworkData TessellateSpline(Spline spline)
        {
            // Stima del numero di segmenti dai control points.
            // Fallback a 24 segmenti se la proprietà non è disponibile.
            int ncp=0;
            try{ncp=spline.NumControlPoints;}catch{}
            int estimatedSpans=Math.Max(1,ncp-1);
            // About ten samples per span, never fewer than 24; with 5 control points that is 4
            // spans, so 40 segments.
            int segs=Math.Max(24,estimatedSpans*10);

            double t0=spline.StartParam;
            double sweep=spline.EndParam-t0;
            if(sweep<1e-9)return null;

            bool closed=spline.Closed;
            var pts=new List<Point3d>();
            int count=closed?segs:segs+1;
            for(int i=0;i<count;i++)
            {
                double para=t0+sweep*i/segs;
                pts.Add(spline.GetPointAtParameter(para));
            }
            return new LineworkData{Points=pts,Closed=closed};
        }

        static LineworkData TessellatePolyline(Polyline poly)
        {
            int n=poly.NumberOfVertices;
            if(n<2)return null;
            var pts=new List<Point3d>();
            int segCount=poly.Closed?n:n-1;
            for(int i=0;i<segCount;i++)
            {
                double bulge=poly.GetBulgeAt(i);
                // A straight segment adds only its start vertex; the next segment or the final
                // append supplies the end.
                if(Math.Abs(bulge)<1e-9)
                {
                    pts.Add(poly.GetPoint3dAt(i));
                }
                else
                {
                    // Campiona l'arco del segmento, che giace gia' sul piano della polilinea.
                    var arcSeg=poly.GetArcSegmentAt(i);
                    double start=arcSeg.StartAngle;
                    double sweep=arcSeg.EndAngle-start;
                    if(sweep<0)sweep+=2*Math.PI;
                    // A zero arc sweep is taken as a full turn here, unlike TessellateArc, which
                    // rejects it.
                    if(sweep<1e-9)sweep=2*Math.PI;
                    int segs=Math.Max(MIN_SEGS,(int)Math.Ceiling(sweep/ANGLE_STEP));
                    // j stops before segs so the arc's end point is not duplicated by the next
                    // vertex.
                    for(int j=0;j<segs;j++)
                    {
                        double ang=start+sweep*j/segs;
                        // Il punto valutato sull'arco e' gia' in coordinate mondo.
                        var ptOrig=arcSeg.EvaluatePoint(ang);
                        pts.Add(ptOrig);
                    }
                }
            }
            // Aggiunge l'ultimo vertice se la curva e' aperta.
            if(!poly.Closed)
            {
                // For open polylines the last vertex is never added by the loop, because segCount
                // is n-1.
                pts.Add(poly.GetPoint3dAt(n-1));
            }
            if(pts.Count<2)return null;
            return new LineworkData{Points=pts,Closed=poly.Closed};
        }

        /// <summary>
        /// Tassella una Polyline2d (vecchia polilinea con vertici indipendenti che
        /// possono avere bulge per-vertice). Ogni segmento i -> i+1 e' un arco se
        /// il bulge al vertice iniziale e' non-zero, una linea retta altrimenti.
        /// </summary>
        static LineworkData TessellatePolyline2d(Polyline2d p2d,Transaction tr)
        {
            var verts=new List<(Point3d pos,double bulge)>();
            foreach(ObjectId vid in p2d)
            {
                var vt=tr.GetObject(vid,OpenMode.ForRead) as Vertex2d;
                // Spline control vertices are skipped, so fitted 2D polylines follow their
                // defining vertices only.
                if(vt==null||vt.VertexType==Vertex2dType.SplineControlVertex)continue;
                verts.Add((vt.Position,vt.Bulge));
            }
            int n=verts.Count;
            if(n<2)return null;
            bool closed=p2d.Closed;
            var pts=new List<Point3d>();
            int segCount=closed?n:n-1;
            for(int i=0;i<segCount;i++)
            {
                int next=(i+1)%n;
                var (start,bulge)=verts[i];
                var (end,_)=verts[next];
                pts.Add(start);
                if(Math.Abs(bulge)>1e-9){
                    // Arco: campiona i punti intermedi (esclusi estremi).
                    var arcPts=SampleBulgeSegment(start,end,bulge);
                    // The arc's endpoints are skipped because the start is already added and the
                    // end comes from the next segment.
                    for(int k=1;k<arcPts.Count-1;k++)pts.Add(arcPts[k]);
                }
            }
            // Last vertex.
            if(!closed)pts.Add(verts[n-1].pos);
            return new LineworkData{Points=pts,Closed=closed};
        }

        /// <summary>
        /// Campiona un segmento bulge tra p0 e p1.
        /// </summary>
        static List<Point3d> SampleBulgeSegment(Point3d p0, Point3d p1, double bulge)
        {
            double dx=p1.X-p0.X;
            double dy=p1.Y-p0.Y;
            double chord=Math.Sqrt(dx*dx+dy*dy);
            if(chord<1e-9)return new List<Point3d>{p0,p1};

            double halfChord=bulge*chord/2.0;
            // Radius from the bulge, which is tan(sweep/4): a half-circle with bulge 1 and chord 2
            // gives radius 2*2/4=1.
            double radius=chord*(1+bulge*bulge)/(4*Math.Abs(bulge));
            double midX=(p0.X+p1.X)/2.0;
            double midY=(p0.Y+p1.Y)/2.0;
            double nx=-dy/chord;
            double ny=dx/chord;
            // Signed distance from the chord midpoint to the centre along the left normal. For
            // bulge 1 it is zero, so the centre lies on the chord.
            double d=Math.Sign(bulge)*(radius-Math.Abs(halfChord));
            double cx=midX+d*nx;
            double cy=midY+d*ny;

            double startAng=Math.Atan2(p0.Y-cy,p0.X-cx);
            // Sweep is always positive; its direction comes from the sign of the bulge, positive
            // meaning counter-clockwise.
            double sweep=4*Math.Atan(Math.Abs(bulge));
            double sign=Math.Sign(bulge);

            int segs=Math.Max(MIN_SEGS,(int)Math.Ceiling(sweep/ANGLE_STEP));
            // Z di sfondo per interpolazione (per Polyline2d planari Z1==Z2 in genere).
            double z0=p0.Z;
            double z1=p1.Z;

            var pts=new List<Point3d>(segs+1);
            for(int k=0;k<=segs;k++)
            {
                double ang=startAng+sign*sweep*k/segs;
                // Interpola Z lungo il segmento; per planari Z1==Z2 la formula è un no-op.
                double z=z0+(z1-z0)*k/segs;
                pts.Add(new Point3d(cx+radius*Math.Cos(ang),cy+radius*Math.Sin(ang),z));
            }
            return pts;
        }

        /// <summary>
        /// Tassella una Polyline3d (polilinea con vertici PolylineVertex3d).
        /// Niente bulge, segmenti rettilinei.
        /// </summary>
        static LineworkData TessellatePolyline3d(Polyline3d p3d,Transaction tr)
        {
            var pts=new List<Point3d>();
            foreach(ObjectId vid in p3d)
            {
                var vt=tr.GetObject(vid,OpenMode.ForRead) as PolylineVertex3d;
                // Vertices that are not PolylineVertex3d and spline control vertices are skipped;
                // fewer than two usable vertices gives null.
                if(vt==null||vt.VertexType==Vertex3dType.ControlVertex)continue;
                pts.Add(vt.Position);
            }
            if(pts.Count<2)return null;
            return new LineworkData{Points=pts,Closed=p3d.Closed};
        }
    }
}
