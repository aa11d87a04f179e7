/*
 * Angle helpers: ComputeAngle measures the direction from one point toward another against a UCS x
 * axis, using a custom arctangent.
 */
using System;
using Autodesk.AutoCAD.Geometry;


namespace ZenriTra.JigClasses
{
    class AnJigPolyline
    {
        /// <summary>
        /// For x &gt; 0 this is the plain atan(y/x). For x &lt; 0 it subtracts π, so y = 1, x = -1
        /// gives -π/4 - π = -5π/4. On the y axis it gives ±π by the sign of y, and 0 at the origin.
        /// </summary>
        public static double Atan(double y, double x)
        {
            if (x > 0.0)
            {
                return Math.Atan(y / x);
            }
            else if (x < 0.0)
            {
                return Math.Atan(y / x) - Math.PI;
            }
            else if (y > 0.0)
            {
                return Math.PI;
            }
            else if (y < 0.0)
            {
                return -Math.PI;
            }
            return 0.0;
        }
        public static double ComputeAngle(Point3d startPoint, Point3d endPoint, Vector3d xdir, Matrix3d ucs)
        {
            // vcen is half the chord vector. Both components are scaled by the same factor, so the
            // angle is unchanged.
            Vector3d vcen = new Vector3d((endPoint.X - startPoint.X) / 2.0, (endPoint.Y - startPoint.Y) / 2.0, (endPoint.Z - startPoint.Z) / 2.0);
            double dotProduct = vcen.DotProduct(xdir);
            Vector3d zDir = Vector3d.ZAxis;
            zDir = zDir.TransformBy(ucs);
            // The y component is the projection onto (UCS Z × xdir), which is the direction
            // perpendicular to xdir within the UCS plane.
            return AnJigPolyline.Atan(vcen.DotProduct(zDir.CrossProduct(xdir)), dotProduct);
        }    
 
    }
}
