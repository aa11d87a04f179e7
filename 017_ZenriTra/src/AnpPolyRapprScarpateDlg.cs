using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Rappresentazione grafica di una scarpata tra il ciglio e il piede: tratti dal ciglio verso
    /// il piede, al passo dato, alternati lunghi (fino al piede) e corti. Disegna chiude con OK
    /// (il chiamante riapre il dialogo per la scarpata successiva), Annulla ultima chiude con
    /// Abort (il chiamante annulla l'ultimo comando), Chiudi con Cancel.
    /// </summary>
    public partial class AnpPolyRapprScarpateDlg : AnpBaseDlg
    {
        public AnpPolyRapprScarpateDlg()
        {
            InitializeComponent();
        }

        private void m_btnUndo_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
            Close();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Hide();
            Entity cCiglio, cPiede;
            if (AnpPromptMng.SelectEntity(out cCiglio, "LINE,ARC,LWPOLYLINE,POLYLINE", "\nSelezionare il ciglio della scarpata: ", "") != 0
                || AnpPromptMng.SelectEntity(out cPiede, "LINE,ARC,LWPOLYLINE,POLYLINE", "\nSelezionare il piede della scarpata: ", "") != 0
                || !(cCiglio is Curve) || !(cPiede is Curve))
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            string csLayer = string.IsNullOrWhiteSpace(m_txtLayer.Text) ? "0" : m_txtLayer.Text.Trim();
            AnpLayerMng.Create(csLayer, true, null, false, out ObjectId _);
            DrawTratti(cCiglio.ObjectId, cPiede.ObjectId, (double)m_numPasso.Value, (double)m_numCorto.Value / 100.0, csLayer);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Disegna i tratti; restituisce quanti ne ha disegnati.
        /// </summary>
        internal static int DrawTratti(ObjectId cCiglioId, ObjectId cPiedeId, double dPasso, double dCorto, string csLayer)
        {
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            int nTratti = 0;
            using (cDoc.LockDocument())
            using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
            {
                Curve cCiglio = (Curve)cTr.GetObject(cCiglioId, OpenMode.ForRead);
                Curve cPiede = (Curve)cTr.GetObject(cPiedeId, OpenMode.ForRead);
                BlockTable cBt = (BlockTable)cTr.GetObject(cDoc.Database.BlockTableId, OpenMode.ForRead);
                BlockTableRecord cMs = (BlockTableRecord)cTr.GetObject(cBt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                double dLen = cCiglio.Length;
                for (double d = 0; d <= dLen + 1e-9; d += dPasso)
                {
                    Point3d cP = cCiglio.GetPointAtDist(Math.Min(d, dLen));
                    Point3d cQ = cPiede.GetClosestPointTo(cP, false);
                    if (nTratti % 2 == 1)
                        cQ = cP + (cQ - cP) * dCorto;
                    if (cP.DistanceTo(cQ) > 1e-9)
                    {
                        Line cLine = new Line(cP, cQ) { Layer = csLayer };
                        cMs.AppendEntity(cLine);
                        cTr.AddNewlyCreatedDBObject(cLine, true);
                    }
                    nTratti++;
                }
                cTr.Commit();
            }
            return nTratti;
        }
    }
}
