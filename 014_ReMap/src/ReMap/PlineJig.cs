using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Jig di una polilinea disegnata vertice per vertice nel piano XY dell'UCS: l'ultimo vertice segue il
    /// cursore, AddLatestVertex lo fissa e ne apre uno nuovo.
    /// </summary>
    public class PlineJig : EntityJig
    {
        private Point3d m_cTempPoint;
        private Plane m_cPlane;

        public PlineJig(Matrix3d ucs) : base(new Polyline())
        {
            Point3d cOrigin = new Point3d(0, 0, 0);
            Vector3d cNormal = new Vector3d(0, 0, 1).TransformBy(ucs);
            m_cPlane = new Plane(cOrigin, cNormal);
            Polyline cPline = (Polyline)Entity;
            cPline.SetDatabaseDefaults();
            cPline.Normal = cNormal;
            // Il vertice che segue il cursore.
            cPline.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions cOpts = new JigPromptPointOptions();
            cOpts.UserInputControls = UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted;
            Polyline cPline = (Polyline)Entity;
            cOpts.Message = cPline.NumberOfVertices == 1 ? "\nPrimo vertice: " : "\nVertice successivo: ";
            if (cPline.NumberOfVertices > 1)
            {
                cOpts.UseBasePoint = true;
                cOpts.BasePoint = cPline.GetPoint3dAt(cPline.NumberOfVertices - 2);
            }
            PromptPointResult cRes = prompts.AcquirePoint(cOpts);
            if (cRes.Status != PromptStatus.OK) return SamplerStatus.Cancel;
            if (m_cTempPoint == cRes.Value) return SamplerStatus.NoChange;
            m_cTempPoint = cRes.Value;
            return SamplerStatus.OK;
        }

        protected override bool Update()
        {
            Polyline cPline = (Polyline)Entity;
            cPline.SetPointAt(cPline.NumberOfVertices - 1, m_cTempPoint.Convert2d(m_cPlane));
            return true;
        }

        public Entity GetEntity()
        {
            return Entity;
        }

        /// <summary>
        /// Fissa l'ultimo vertice e ne aggiunge uno nuovo che seguirà il cursore.
        /// </summary>
        public void AddLatestVertex()
        {
            Polyline cPline = (Polyline)Entity;
            cPline.AddVertexAt(cPline.NumberOfVertices, new Point2d(0, 0), 0, 0, 0);
        }

        /// <summary>
        /// Toglie il vertice che segue il cursore.
        /// </summary>
        public void RemoveLastVertex()
        {
            Polyline cPline = (Polyline)Entity;
            cPline.RemoveVertexAt(cPline.NumberOfVertices - 1);
        }
    }
}
