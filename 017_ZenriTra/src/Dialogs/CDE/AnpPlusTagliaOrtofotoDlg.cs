/*
 * Cuts an orthophoto in the AutoCAD drawing to the outline of contours that the user selects. The
 * constructor prompts at once for the raster image. The user then picks contours with the button
 * or the link, and OK passes the raster and the contour ObjectIds to
 * AnpPromptMng.TagliaImmaginetif. The dialog hides while a prompt is active so the user can pick
 * in the drawing, and it closes only after a cut succeeds.
 */
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra.Dialogs.CDE
{
    public partial class AnpPlusTagliaOrtofotoDlg : System.Windows.Forms.Form
    {
        private RasterImage         m_cRasterIm;
        private ObjectId[]          m_cPolysId;

        public AnpPlusTagliaOrtofotoDlg()
        {
            InitializeComponent();
            InitDlg();
        }

        /// <summary>
        /// Clears any earlier contour selection and asks for a raster. It returns false and leaves
        /// the text box empty if none is picked. The button for choosing another orthophoto is
        /// hidden when the drawing holds at most one raster image.
        /// </summary>
        public bool InitDlg()
        {
            m_cPolysId = null;

            m_cRasterIm = AnpPromptMng.DoSelectRaster();
            if (m_cRasterIm == null)
            {
                AnpPromptMng.WriteMessage("No Orthophoto selected.");
                return false;
            }
            else
                m_txtOrtho.Text = Path.GetFileName(m_cRasterIm.Path);

            //  Verifico se ci sono più ortofoto nel disegno nel caso affermativo abilito il bottono di selezione
            if (AnpUtil.GetRasterImages().Count() <= 1)
                m_btnSelectOrtho.Visible = false;

            return true;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DoSelectOrthophoto();
        }

        /// <summary>
        ///  Permette di selezionare l'ortofoto da tagliare
        /// </summary>
        private void DoSelectOrthophoto()
        {
            // The "none selected" case is thrown so that it reaches the same WriteMessage path as
            // other errors, and finally always shows the dialog again.
            try
            {
                this.Hide();

                m_cRasterIm = AnpPromptMng.DoSelectRaster();
                if (m_cRasterIm == null)
                    throw new Exception("No Orthophoto selected. " + Environment.NewLine);
                else
                    m_txtOrtho.Text = Path.GetFileName(m_cRasterIm.Path);
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
            finally
            {
                this.Show();
            }
        }

        private void m_BtnOk_Click(object sender, EventArgs e)
        {
            DoCutOrthophoto();
        }

        private void DoCutOrthophoto()
        {
            try
            {
                // A raster and at least one contour are both required before a cut is attempted.
                if (m_cRasterIm == null || m_cPolysId == null || m_cPolysId.Length == 0)
                {
                    MessageBox.Show("Select Orthophoto and Contours",
                        "Analist +",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return;
                }

                // When the cut fails, the dialog stays open so the user can change the selection
                // and try again.
                if (!AnpPromptMng.TagliaImmaginetif(m_cRasterIm, m_cPolysId))
                {
                    MessageBox.Show("Error on cut Orthophoto",
                        "Analist +",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return;
                }

                this.Close();
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        private void m_btnSelectCont_Click(object sender, EventArgs e)
        {
            DoSelectContour();
        }

        private void m_cLblSelCont_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoSelectContour();
        }

        private void DoSelectContour()
        {
            try
            {
                this.Hide();

                // Cleared first, so that when a selection fails no ids from an earlier pick are
                // left behind.
                m_cPolysId = null;

                string csMsg = Properties.AnpCustomResource.msgSelEnt;

                // The type filter limits the selection to lightweight and old-style polylines,
                // splines and circles.
                if (AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE,SPLINE,CIRCLE", csMsg, out m_cPolysId) > 0)
                    throw new Exception("No Contours selected." + Environment.NewLine);
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
            finally
            {
                this.Show();
            }
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
	}
}
