// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class SubDMesh : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public SubDMesh() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d ConvertToSolid(bool flag, bool flag1) { return default; }
        /// <summary>The face list as SetSubDMesh takes it: per face its vertex count, then the vertex indices.</summary>
        public virtual Autodesk.AutoCAD.Geometry.Int32Collection FaceArray
        {
            get
            {
                var list = new System.Collections.Generic.List<int>();
                foreach (int[] face in faces) { list.Add(face.Length); list.AddRange(face); }
                return new Autodesk.AutoCAD.Geometry.Int32Collection(list.ToArray());
            }
        }
        /// <summary>The plane through the face (origin its first vertex, normal by Newell's method).</summary>
        public virtual Autodesk.AutoCAD.Geometry.Plane GetFacePlane(Autodesk.AutoCAD.DatabaseServices.SubentityId subentityId)
        {
            int index = subentityId.IndexPtr.ToInt32();
            if (index < 0 || index >= faces.Count) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "No such face.");
            int[] face = faces[index];
            var n = Region.Newell(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(face, i => vertices[i])));
            return new Autodesk.AutoCAD.Geometry.Plane(vertices[face[0]], n.GetNormal());
        }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> vertices = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();
        private readonly System.Collections.Generic.List<int[]> faces = new System.Collections.Generic.List<int[]>();
        public virtual int NumberOfFaces { get; set; }
        /// <summary>Sets the vertices and the face list (per face: its vertex count, then the vertex indices).</summary>
        public virtual void SetSubDMesh(Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection, object value, int index)
        {
            vertices.Clear(); faces.Clear();
            foreach (Autodesk.AutoCAD.Geometry.Point3d p in point3dCollection) vertices.Add(p);
            var list = new System.Collections.Generic.List<int>();
            foreach (object o in (System.Collections.IEnumerable)value) list.Add(System.Convert.ToInt32(o));
            for (int i = 0; i < list.Count; i += list[i] + 1) faces.Add(list.GetRange(i + 1, list[i]).ToArray());
            NumberOfFaces = faces.Count;
        }
        public virtual Autodesk.AutoCAD.Geometry.Point3dCollection Vertices => new Autodesk.AutoCAD.Geometry.Point3dCollection(vertices.ToArray());
    }
}
