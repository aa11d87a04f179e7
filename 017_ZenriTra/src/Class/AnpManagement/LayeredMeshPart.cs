using System.Collections.Generic;
using Assimp;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.AnpManagement
{
    /// <summary>
    /// Parte di un modello importato con un solo materiale: i triangoli delle sue mesh, già
    /// portati nel disegno (asse Z in alto, scala, punto di inserimento), e il layer su cui vanno.
    /// </summary>
    public class LayeredMeshPart
    {
        private readonly List<List<Point3d>> m_cTriangles = new List<List<Point3d>>();

        public string ModelName { get; set; }
        public ObjectId Layer { get; set; } = ObjectId.Null;
        public string LayerName { get; set; }

        /// <summary>
        /// Aggiunge le facce triangolari della mesh. Con bZup il file ha già la Z in alto,
        /// altrimenti la Y del file diventa la Z: (x, y, z) -> (x, -z, y).
        /// </summary>
        public void PutMesh(Mesh cMesh, bool bZup, double dScale, Point3d cInsert)
        {
            foreach (Assimp.Face cFace in cMesh.Faces)
            {
                if (cFace.IndexCount != 3)
                    continue;
                var cTri = new List<Point3d>(3);
                foreach (int nIdx in cFace.Indices)
                {
                    Vector3D v = cMesh.Vertices[nIdx];
                    double x = v.X, y = bZup ? v.Y : -v.Z, z = bZup ? v.Z : v.Y;
                    cTri.Add(new Point3d(cInsert.X + x * dScale, cInsert.Y + y * dScale, cInsert.Z + z * dScale));
                }
                m_cTriangles.Add(cTri);
            }
        }

        /// <summary>I triangoli (tre punti ciascuno) della parte.</summary>
        public List<List<Point3d>> GetRawPoints()
        {
            return m_cTriangles;
        }
    }
}
