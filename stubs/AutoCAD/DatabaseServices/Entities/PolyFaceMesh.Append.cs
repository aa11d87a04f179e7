// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class PolyFaceMesh
    {
        private readonly List<PolyFaceMeshVertex> meshVertices = new List<PolyFaceMeshVertex>();
        private readonly List<FaceRecord> faceRecords = new List<FaceRecord>();

        /// <summary>Vertices and face records appended so far.</summary>
        public IReadOnlyList<PolyFaceMeshVertex> MeshVertices => meshVertices;
        public IReadOnlyList<FaceRecord> FaceRecords => faceRecords;

        public ObjectId AppendVertex(PolyFaceMeshVertex vertex)
        {
            meshVertices.Add(vertex);
            NotifyModified();
            return vertex.ObjectId;
        }

        public ObjectId AppendFaceRecord(FaceRecord face)
        {
            faceRecords.Add(face);
            NotifyModified();
            return face.ObjectId;
        }
    }
}
