using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Intersezione del modello con una curva o polilinea: la curva è campionata al passo dato
    /// (vertici compresi) e ogni punto prende la quota del modello; il risultato è una polilinea
    /// 3D sul layer indicato. Si possono scegliere più curve di seguito.
    /// </summary>
    public partial class AnpIntModelCurvePolylineDlg : AnpBaseDlg
    {
        private List<AnpModel> m_cModels;

        public AnpIntModelCurvePolylineDlg()
        {
            InitializeComponent();
            Program.AnpDocument.Database.LoadModelsFromDb(out m_cModels);
            foreach (AnpModel cModel in m_cModels)
                m_cmbModel.Items.Add(cModel.Name);
            if (m_cmbModel.Items.Count > 0)
                m_cmbModel.SelectedIndex = 0;
        }

        private void m_btnSelPoly_Click(object sender, EventArgs e)
        {
            if (m_cmbModel.SelectedIndex < 0)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoModel);
                return;
            }
            AnpModelMng.GetFaces3DFromModel(m_cModels[m_cmbModel.SelectedIndex], out List<AnpEntity> cFaces);
            Hide();
            try
            {
                if (AnpPromptMng.SelectEntity(out Entity cEnt, "LINE,ARC,LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline, "") != 0 || cEnt == null)
                    return;
                List<Point3d> cPoints = SamplePoints(cEnt.ObjectId, (double)m_numPasso.Value, p => AnpFacesMng.FindElevation(cFaces, p));
                string csLayer = string.IsNullOrWhiteSpace(m_txtLayer.Text) ? "0" : m_txtLayer.Text.Trim();
                AnpLayerMng.Create(csLayer, true, null, false, out ObjectId _);
                AnpPromptMng.DrawPolyline3D(cPoints, csLayer, false, false);
                AnpPromptMng.Regen();
            }
            finally
            {
                Show();
            }
        }

        /// <summary>
        /// Punti della curva al passo dato e nei suoi vertici, con la quota calcolata.
        /// </summary>
        internal static List<Point3d> SamplePoints(ObjectId cCurveId, double dPasso, Func<Point3d, double> cQuota)
        {
            SortedSet<double> cDist = new SortedSet<double>();
            List<Point3d> cPoints = new List<Point3d>();
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
            {
                Curve cCurve = (Curve)cTr.GetObject(cCurveId, OpenMode.ForRead);
                double dLen = cCurve.Length;
                for (double d = 0; d < dLen; d += dPasso)
                    cDist.Add(d);
                cDist.Add(dLen);
                // i parametri interi sono i vertici solo sulle polilinee (su linee e archi il parametro è continuo)
                if (cCurve is Polyline || cCurve is Polyline2d || cCurve is Polyline3d)
                    for (int i = (int)Math.Ceiling(cCurve.StartParam); i < cCurve.EndParam; i++)
                        cDist.Add(cCurve.GetDistanceAtParameter(i));
                foreach (double d in cDist)
                {
                    Point3d cP = cCurve.GetPointAtDist(d);
                    cPoints.Add(new Point3d(cP.X, cP.Y, cQuota(cP)));
                }
                cTr.Commit();
            }
            return cPoints;
        }
    }
}
