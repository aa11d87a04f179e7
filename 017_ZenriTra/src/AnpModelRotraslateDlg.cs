using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Rototraslazione di un modello su un gruppo di punti: per ogni punto di arrivo si indica
    /// il punto corrispondente sul modello; con Esegui tutte le entità dei layer del modello sono
    /// rototraslate (AnGestRoto), i parametri salvati sul blocco ANP_UTILITY_ROTOINFO e mostrati.
    /// </summary>
    public partial class AnpModelRotraslateDlg : AnpBaseDlg
    {
        private const string RotoInfoBlock = "ANP_UTILITY_ROTOINFO";
        private AnpModel m_cModel;
        private AnpGroupPoints m_cGrPointsTo;
        private List<AnpPoint> m_cPointsToList;

        public AnpModelRotraslateDlg(AnpModel cModel, AnpGroupPoints cGrPointsTo, List<AnpPoint> cPointsToList)
        {
            InitializeComponent();
            m_cModel = cModel;
            m_cGrPointsTo = cGrPointsTo;
            m_cPointsToList = cPointsToList ?? new List<AnpPoint>();
            foreach (AnpPoint cPoint in m_cPointsToList)
                m_cmbPointTo.Items.Add(cPoint.Name);
            if (m_cmbPointTo.Items.Count > 0)
                m_cmbPointTo.SelectedIndex = 0;
            Text = Text + " - " + cModel?.Name;
        }

        private void m_btnPick_Click(object sender, EventArgs e)
        {
            if (m_cmbPointTo.SelectedIndex < 0) return;
            AnpPoint cTo = m_cPointsToList[m_cmbPointTo.SelectedIndex];
            Hide();
            try
            {
                if (AnpPromptMng.SelectPoint(out Point3d cFrom, "\nPunto del modello corrispondente a " + cTo.Name + ": ") != 0)
                    return;
                ListViewItem cItem = m_lvPairs.Items.Add(cTo.Name);
                cItem.SubItems.Add(cFrom.X.ToString("f3"));
                cItem.SubItems.Add(cFrom.Y.ToString("f3"));
                cItem.SubItems.Add(cFrom.Z.ToString("f3"));
                cItem.SubItems.Add(cTo.Point.X.ToString("f3"));
                cItem.SubItems.Add(cTo.Point.Y.ToString("f3"));
                cItem.SubItems.Add(cTo.Point.Z.ToString("f3"));
                cItem.Tag = new AnpPairPoints(cTo.Name, new AnpPoint(cTo.Name, cFrom, AnpPointType.MODELPOINT), cTo);
                if (m_cmbPointTo.SelectedIndex < m_cmbPointTo.Items.Count - 1)
                    m_cmbPointTo.SelectedIndex++;
            }
            finally
            {
                Show();
            }
        }

        private void m_btnRemove_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem cItem in m_lvPairs.SelectedItems)
                m_lvPairs.Items.Remove(cItem);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_lvPairs.Items.Count == 0)
            {
                MessageBox.Show(this, "Indicare almeno una coppia di punti", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            AnGestRoto cGestRoto = new AnGestRoto();
            List<AnpPoint> cFrom = new List<AnpPoint>();
            List<AnpPoint> cTo = new List<AnpPoint>();
            foreach (ListViewItem cItem in m_lvPairs.Items)
            {
                AnpPairPoints cPair = (AnpPairPoints)cItem.Tag;
                cGestRoto.AddPLocal(cPair.PointFrom.Point);
                cGestRoto.AddPGlobal(cPair.PointTo.Point);
                cFrom.Add(cPair.PointFrom);
                cTo.Add(cPair.PointTo);
            }

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            // Entità del modello e punti indicati seguono la stessa trasformazione
            AnpLayerMng.GetEntitiesArrayFromLayers(m_cModel.Layers, "", out List<ObjectId> cIds);
            Matrix3d cMatrix = cGestRoto.GetMatrix();
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId cInfoId;
            using (cDoc.LockDocument())
            {
                using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in cIds)
                    {
                        if (cTr.GetObject(cId, OpenMode.ForWrite) is Entity cEnt)
                            cEnt.TransformBy(cMatrix);
                    }
                    cInfoId = InsertRotoInfoBlock(cDoc.Database, cTr);
                    cTr.Commit();
                }
            }
            cGestRoto.ApplyRototraslazione(ref cFrom);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            SetRotoInfo(cInfoId, cGestRoto, cFrom, cTo);
            AnpPromptMng.Regen();

            new AnpPointsRotResultDlg(cFrom, cTo, cGestRoto.SM, cGestRoto.AN, cGestRoto.SC, cGestRoto.DislivelloMedio).ShowDialog(this);
            Close();
        }

        /// <summary>
        /// Blocco (vuoto) che porta nei dati estesi i parametri dell'ultima rototraslazione.
        /// </summary>
        private static ObjectId InsertRotoInfoBlock(Database cDb, Transaction cTr)
        {
            BlockTable cBt = (BlockTable)cTr.GetObject(cDb.BlockTableId, OpenMode.ForWrite);
            ObjectId cBlockId;
            if (cBt.Has(RotoInfoBlock))
            {
                cBlockId = cBt[RotoInfoBlock];
            }
            else
            {
                BlockTableRecord cBtr = new BlockTableRecord { Name = RotoInfoBlock };
                cBlockId = cBt.Add(cBtr);
                cTr.AddNewlyCreatedDBObject(cBtr, true);
            }
            BlockTableRecord cMs = (BlockTableRecord)cTr.GetObject(cBt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            BlockReference cRef = new BlockReference(Point3d.Origin, cBlockId);
            ObjectId cRefId = cMs.AppendEntity(cRef);
            cTr.AddNewlyCreatedDBObject(cRef, true);
            return cRefId;
        }

        private static void SetRotoInfo(ObjectId cId, AnGestRoto cGestRoto, List<AnpPoint> cFrom, List<AnpPoint> cTo)
        {
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSFROM", PointsToString(cFrom));
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSTO", PointsToString(cTo));
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCMEDIO", cGestRoto.SM.ToString());
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", cGestRoto.AN.ToString());
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", cGestRoto.SC.ToString());
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_POINTS_ROTODISLMEDIO", cGestRoto.DislivelloMedio.ToString());
        }

        // Stesso formato "nome;x;y;z$..." usato per i gruppi di punti
        private static string PointsToString(List<AnpPoint> cPoints)
        {
            List<string> cRecords = new List<string>();
            foreach (AnpPoint cPoint in cPoints)
                cRecords.Add(cPoint.Name + ";" + cPoint.Point.X + ";" + cPoint.Point.Y + ";" + cPoint.Point.Z);
            return string.Join("$", cRecords);
        }
    }
}
