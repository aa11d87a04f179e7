using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM;

/// <summary>
/// 3D geometry of a railing: one post per placement, the post profile (a circle or the style's polyline, in
/// the XY plane, centred on the post's base point) extruded up to its top point; the handrail, the handrail
/// profile carried along the handrail points of the posts (one extrusion per span, stood square to the span,
/// joined into one solid).
/// </summary>
public static class RailGeometryBuilder
{
    public static RailGeometryResult Build(IReadOnlyList<PostPlacement> posts, SectionProfile postProfile, SectionProfile handrailProfile,
        RailPlacementParams p, Curve hostCurve, Database db, Transaction tr)
    {
        var warnings = new List<string>();
        var postSolids = new List<Solid3d>();
        foreach (var post in posts)
        {
            Vector3d up = post.TopPoint - post.BasePoint;
            if (up.Length < 1e-6) { warnings.Add($"  WARN: montante {post.StepIndex} di altezza nulla."); continue; }
            Curve profile = MakeProfile(postProfile, Matrix3d.Displacement(post.BasePoint - Point3d.Origin));
            var solid = new Solid3d();
            try { solid.CreateExtrudedSolid(profile, up, new SweepOptions()); postSolids.Add(solid); }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) { solid.Dispose(); warnings.Add($"  WARN: montante {post.StepIndex}: {ex.Message}"); }
            finally { profile.Dispose(); }
        }

        Solid3d? handrail = null;
        if (handrailProfile != null)
        {
            for (int i = 0; i + 1 < posts.Count; i++)
            {
                Point3d a = posts[i].HandrailPoint, b = posts[i + 1].HandrailPoint;
                Vector3d span = b - a;
                if (span.Length < 1e-6) continue;
                Vector3d z = span.GetNormal();
                Vector3d x = z.IsParallelTo(Vector3d.ZAxis) ? Vector3d.XAxis : Vector3d.ZAxis.CrossProduct(z).GetNormal();
                Vector3d y = z.CrossProduct(x);
                Curve profile = MakeProfile(handrailProfile, Matrix3d.AlignCoordinateSystem(
                    Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, a, x, y, z));
                var piece = new Solid3d();
                try { piece.CreateExtrudedSolid(profile, span, new SweepOptions()); }
                catch (Autodesk.AutoCAD.Runtime.Exception ex) { piece.Dispose(); warnings.Add($"  WARN: corrimano campata {i}: {ex.Message}"); continue; }
                finally { profile.Dispose(); }
                if (handrail == null) handrail = piece;
                else { handrail.BooleanOperation(BooleanOperationType.BoolUnite, piece); piece.Dispose(); }
            }
            if (handrail == null && posts.Count > 1) warnings.Add("  WARN: corrimano non generato.");
        }
        return new RailGeometryResult(postSolids, handrail, warnings);
    }

    /// <summary>The profile as a closed curve in its own XY plane, centred on its origin, moved by the matrix.</summary>
    private static Curve MakeProfile(SectionProfile profile, Matrix3d to)
    {
        Curve c;
        if (profile.Type == SectionProfileType.Circle || profile.Vertices.Count < 3)
            c = new Circle(Point3d.Origin, Vector3d.ZAxis, Math.Max(profile.Radius, 0.01));
        else
        {
            // I vertici sono quelli memorizzati (assoluti): il profilo si centra sul centro del suo ingombro.
            double cx = (profile.Bounds.MinX + profile.Bounds.MaxX) / 2, cy = (profile.Bounds.MinY + profile.Bounds.MaxY) / 2;
            var pl = new Polyline();
            for (int i = 0; i < profile.Vertices.Count; i++)
                pl.AddVertexAt(i, new Point2d(profile.Vertices[i].X - cx, profile.Vertices[i].Y - cy), profile.Vertices[i].Bulge, 0, 0);
            pl.Closed = true;
            c = pl;
        }
        c.TransformBy(to);
        return c;
    }
}
