// Stand-in for DOTNETARX.Tools (third-party AutoCAD helpers): the members parts 006, 014, 019 and 054 call,
// written from their callers: they transform an entity of its database.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DOTNETARX
{
    public static class Tools
    {
        /// <summary>Rotates the entity about the base point by the angle (radians) in the XY plane.</summary>
        public static void Rotate(ObjectId id, Point3d basePoint, double angle)
        {
            Transform(id, Matrix3d.Rotation(angle, Vector3d.ZAxis, basePoint));
        }

        /// <summary>Scales the entity about the base point by the factor.</summary>
        public static void Scale(ObjectId id, Point3d basePoint, double scaleFactor)
        {
            Transform(id, Matrix3d.Scaling(scaleFactor, basePoint));
        }

        /// <summary>Moves the entity by the displacement from the first point to the second.</summary>
        public static void Move(ObjectId id, Point3d fromPoint, Point3d toPoint)
        {
            Transform(id, Matrix3d.Displacement(fromPoint.GetVectorTo(toPoint)));
        }

        private static void Transform(ObjectId id, Matrix3d m)
        {
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
            {
                var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                ent.TransformBy(m);
                tr.Commit();
            }
        }
    }
}
