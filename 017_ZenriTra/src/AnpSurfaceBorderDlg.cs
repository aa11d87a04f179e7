/*
 * Asks for a name and a border kind, then has the user pick a closed polyline in the drawing and
 * builds an AnpBorder from them. The caller reads the result through Border once DialogResult is
 * OK.
 */
using System;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public partial class AnpSurfaceBorderDlg : AnpBaseDlg
    {
        AnpBorder m_cBorder;

        public AnpSurfaceBorderDlg()
        {
            InitializeComponent();
        }

        internal AnpBorder Border
        {
            get { return m_cBorder; }
            set { m_cBorder = value; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // An empty name stops the dialog before any prompt in the drawing, so the user is
            // never asked to pick an entity for a border that would be rejected.
            if (m_txtName.Text == "")
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            Entity cEnt;
            // A result of 1 or more from SelectEntity counts as no usable selection and leaves the
            // dialog open.
            if (AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline, "") >= 1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgobjError);
                return;
            }

            ObjectId idPoly = cEnt.ObjectId;
            AnpPolylineMng.GetPoints3DFromPolyline(idPoly);
            // Open polylines are refused, because a border needs a closed outline.
            if (!AnpPolylineMng.IsPolylineClosed(cEnt))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorPolySel);

                return;
            }

            bool b3d = true;
            if (cEnt is Polyline3d)
                b3d = false;

            // OUT is the default, which matches m_rbOut being checked in the designer; only
            // m_rbHide switches it.
            AnpBorderType type = AnpBorderType.OUT;
            if (m_rbHide.Checked)
                type = AnpBorderType.HIDE;

            // Border is replaced only on this path, so after Cancel or a failed check it keeps
            // whatever value it had before.
            m_cBorder = new AnpBorder(m_txtName.Text, idPoly, type, b3d, "");

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
