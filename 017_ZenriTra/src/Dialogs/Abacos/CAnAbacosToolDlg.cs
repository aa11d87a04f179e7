/*
 * Lists AutoCAD table entities that carry the "ANP_ABAC_NAME" XData tag in a tree, with each
 * node's Tag holding an AnAbacosTable. When the window is shown, it rebuilds the list from the
 * drawing. The add button prompts for a point and creates a tagged table there. Double-clicking a
 * node opens CAnAbacosDlg on that table while this window is hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Class.Utility;
using ZenriTra.Properties;
using ZenriTra;
using ZenriTra.Class;

namespace ZenriTra.Dialogs.Abacos
{
    public partial class CAnAbacosToolDlg : Form
    {
        /// <summary>
        /// Holds the same entries as the tree nodes and is cleared and refilled together with them
        /// in DoLoadTables.
        /// </summary>
        List<AnAbacosTable> AbacosTables = new List<AnAbacosTable>();
        public CAnAbacosToolDlg()
        {
            InitializeComponent();
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            // Hiding instead of closing keeps this form instance and its list for later reuse.
            Hide();
        }

        private void BtnAddAbac_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.Geometry.Point3d CurInsPoint = Autodesk.AutoCAD.Geometry.Point3d.Origin;

            // Focus moves to the drawing so that the point prompt is answered in the editor.
            AnpPromptMng.SetFocusToActiveDocument();
            if (AnpPromptMng.SelectPoint(out CurInsPoint, "\n" + AnpCustomResource.msgSelPoinPlot) != (int)AnpPromptStatus.OK)
                return;

            Autodesk.AutoCAD.DatabaseServices.ObjectId CurAbacId;
            Abacus CurAbac = new Abacus();
            String strName = "Abacos";
            AnpAbacMng.AbacAdd(strName, CurInsPoint, CurAbac, out CurAbacId);
            // DoLoadTables uses this XData tag to recognise the table on a later reload.
            Program.AnpDocument.Database.SetXData(CurAbacId, AnpCommon.AppXDataName, "ANP_ABAC_NAME", strName);
            AnAbacosTable CurTable = new AnAbacosTable();
            CurTable.TableId = CurAbacId;
            AbacosTables.Add(CurTable);

            CurTable.Name = strName;
            // The new node shows the fixed name, while a reload labels the node from the table's
            // top-left cell.
            AbacTreeCtl.Nodes.Add(strName).Tag = CurTable;
        }

        private void CAnAbacosToolDlg_Shown(object sender, EventArgs e)
        {
            DoLoadTables();
        }

        private void DoLoadTables()
        {
            AbacTreeCtl.Nodes.Clear();
            AbacosTables.Clear();

            AnpPromptMng.GetEntitiesIdByType("ACAD_TABLE", out ObjectId[] CurAbacosId);

            Array.ForEach(CurAbacosId, curTableId =>
            {
                String CurName;
                // Tables without the tag are skipped, and the tag's value is not used for the
                // label.
                if (Program.AnpDocument.Database.GetXData(curTableId, AnpCommon.AppXDataName, "ANP_ABAC_NAME", out CurName))
                {
                    AnAbacosTable CurAnTable = new AnAbacosTable();
                    CurAnTable.TableId = curTableId;
                    AbacosTables.Add(CurAnTable);
                    Table CurTable;
                    AnpAbacMng.GetTable(curTableId, out CurTable);
                    CurAnTable.CurTable = CurTable;
                    String CurTableName = AnpAbacMng.GetCellText(CurTable, 0, 0);
                    CurAnTable.Name = CurTableName;
                    AbacTreeCtl.Nodes.Add(CurTableName).Tag = CurAnTable;
                }
            });
        }

        private void AbacTreeCtl_DoubleClick(object sender, EventArgs e)
        {
            TreeNode SelectedNode = AbacTreeCtl.SelectedNode;
            if (SelectedNode == null)
                return;

            AnAbacosTable CurAnTable = SelectedNode.Tag as AnAbacosTable;
            CAnAbacosDlg CurDlg = new CAnAbacosDlg(CurAnTable);
            // This window is hidden while the modal dialog runs and shown again once it returns.
            Hide();
            CurDlg.ShowDialog();
            Show();
        }
    }
}
