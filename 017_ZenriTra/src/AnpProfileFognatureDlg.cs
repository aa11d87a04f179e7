/*
 * Lets the user pick a polyline in the AutoCAD drawing, keeps it on the profile only if
 * AnpProfileMng confirms it belongs to that profile, then draws through DrawProfileFognatura. The
 * link and the icon button both run SelectPolyline; the Disegna button redraws from the stored id.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public partial class AnpProfileFognatureDlg : AnpBaseDlg
    {
        /// <summary>
        /// SelectPolyline writes the accepted polyline id into this profile, and both drawing paths
        /// read from it.
        /// </summary>
        private AnpProfile m_cProfile;

        public AnpProfileFognatureDlg(AnpProfile cProfile)
        {
            InitializeComponent();

            m_cProfile = cProfile;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // A null, erased or invalid id shows a message and draws nothing; the dialog is not
            // closed after drawing either.
            if (m_cProfile.PolylineFognaturaId.IsNull || m_cProfile.PolylineFognaturaId.IsErased || !m_cProfile.PolylineFognaturaId.IsValid)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgErrNoPolySel);
                return;
            }

            AnpProfileMng mng = new AnpProfileMng();
            mng.DrawProfileFognatura(m_cProfile);
        }

        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPolyline();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPolyline();
        }

        private void SelectPolyline()
        {
            // Hidden so the user can pick in the drawing. It is shown again when the pick is
            // cancelled or rejected.
            Visible = false;
            Entity entPoly;
            if (!AnpPromptMng.SelectPolyline(out entPoly, ""))
            {
                Visible = true;
                return;
            }
            //verifica se la polilinea selezionata è effettivamente parte del profilo
            if (!AnpProfileMng.IsPolylineInProfile(m_cProfile, entPoly.ObjectId))
            {
                Visible = true;
                MessageBox.Show(Properties.AnpCustomResource.msgErrorPolySel);
                return;
            }
            // Stored only after the membership check; the dialog stays hidden after this
            // successful pick.
            m_cProfile.PolylineFognaturaId = entPoly.ObjectId;
            AnpProfileMng mng = new AnpProfileMng();
            mng.DrawProfileFognatura(m_cProfile);
        }
    }
}
