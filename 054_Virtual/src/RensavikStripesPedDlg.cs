/*
 * Edits one pedestrian-stripe set held in a RensavikStrip. The constructor copies the strip's dash
 * length, width, strip length, name, colour, image and 3D settings into the controls. Polylines
 * picked in the drawing are tagged on the strip under "STRIPESPEDPID". CreateStripes then locks
 * the document, creates or reuses the stripe layer and calls CreateStrip for each 3D polyline;
 * CreateStrip builds the geometry and writes the settings to the layer's XData through SaveXData.
 * OK saves once more, refreshes the scene panel and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    public partial class RensavikStripesPedDlg : Form
    {

        RensavikStrip m_cStrip;

        public RensavikStripesPedDlg(ref RensavikStrip cStrip)
        {
            InitializeComponent();

            this.m_cStrip = cStrip;

            // NumericUpDown.Value throws if the value is outside Minimum..Maximum, so stored
            // values must fit the designer ranges: 0.1–10 for dash and strip length, 0.01–10 for
            // width.
            this.m_NumTrattLeng.Value = this.m_cStrip.LenghtDash;
            this.m_NumLineWidth.Value = this.m_cStrip.Width;
            this.m_NumStripLengh.Value = this.m_cStrip.Lenght;

            if (!string.IsNullOrEmpty(this.m_cStrip.Name))
                this.m_cTxtName.Text = this.m_cStrip.Name;

            // The colour swatch's BackColor is the only place the chosen colour is kept;
            // CreateStripes and SaveXData read it back from here.
            this.m_btnStripColor.BackColor = RensavikCommon.GetColorFromString(this.m_cStrip.Color, System.Drawing.Color.White); 

            this.m_lblNumbPoly.Text = this.m_cStrip.GetPolylinesId("STRIPESPEDPID").Count.ToString();

            if (string.IsNullOrEmpty(this.m_cStrip.Image))
            {
                this.m_ptcImage.Image = null;
                this.m_cLinkElImage.Text = RensavikCustomResource.lblSelect;
            }
            else
            {
                // When the stored image path no longer exists on disk, the layer's STRIPESPEDIMG
                // entry is blanked so it is not loaded again.
                if (!System.IO.File.Exists(this.m_cStrip.Image))
                {
                    Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDIMG", "");
                    this.m_cLinkElImage.Text = RensavikCustomResource.lblSelect;
                }
                else
                {
                    try
                    {
                        // Image.FromFile keeps the file open for as long as the image is alive. A
                        // file that cannot be decoded only shows a message and leaves the link
                        // text unchanged.
                        this.m_ptcImage.Image = System.Drawing.Bitmap.FromFile(this.m_cStrip.Image);
                        this.m_cLinkElImage.Text = RensavikCustomResource.lblDelImage;
                    }
                    catch
                    {
                        MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
                    }
                }
            }

            // Any flag value other than 1 leaves the checkbox cleared and the height at its
            // designer default.
            if (this.m_cStrip.CreateStripes3D == 1)
            {
                this.m_ckCrea3D.Checked = true;
                this.m_NumStrip3DHeight.Value = (decimal) this.m_cStrip.Heigth;
            }
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            this.SelectPolyAndCreateStrip();
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.SelectPolyAndCreateStrip();
        }

        void SelectPolyAndCreateStrip()
        {
            // The form is made invisible while the user picks in the drawing. Opacity is clamped
            // to 1.0, so the later assignments of 100 make it fully opaque again.
            this.Opacity = 0;

            ObjectId[] entId;
            // Return codes 1 and 2 both abort with the form restored; any other code goes on to
            // use entId.
            int iRt = RensavikPromptMng.SelectEntities(out entId, "POLYLINE", "\n" + RensavikCustomResource.msgSel3dPoly);

            if (iRt == 1)
            {
                this.Opacity = 100;
                return;
            }
            else if (iRt == 2)
            {
                this.Opacity = 100;
                return;
            }

            // An id is tagged only if it is valid, not erased, and ObjectIsUsed reports false for
            // it.
            foreach (ObjectId id in entId)
                if (id.IsValid)
                    if (!id.IsErased)
                        if (!RensavikPromptMng.ObjectIsUsed(id))
                            this.m_cStrip.AddObjectId(id, "STRIPESPEDPID");

            this.m_lblNumbPoly.Text = this.m_cStrip.GetPolylinesId("STRIPESPEDPID").Count.ToString();

            // With no name, the selection is stored but nothing is built. With a name, the stripes
            // are rebuilt for every tagged polyline, not only the ones just picked.
            if (this.m_cTxtName.Text == "")
            {
                this.Opacity = 100;
                return;
            }
            else
            {
                ArrayList cArrList = new ArrayList();
                cArrList.AddRange(this.m_cStrip.GetPolylinesId("STRIPESPEDPID"));
                CreateStripes(cArrList);
                this.Opacity = 100;
            }
        }

        /// <summary>
        /// Leaves no trace if the document has been destroyed. The document lock covers layer
        /// creation, clearing and building every strip.
        /// </summary>
        void CreateStripes(ArrayList cPolylinesList)
        {
            if (Program.LandDocument.DocumentDestroyed)
                return;

            RensavikLayerMngr cLayerMng = new RensavikLayerMngr();

            Document cDoc = Program.LandDocument.ActiveDocument;

            using (DocumentLock acLckDoc = cDoc.LockDocument())
            {

                string csLayerName;
                // The first build makes a new layer from the prefix and the upper-cased name, so
                // "cross" gives GetNewLayerName("RENSAVIK-STP-", "CROSS"). Later builds reuse the
                // stored LayerName.
                if (string.IsNullOrEmpty(this.m_cStrip.LayerName))
                    csLayerName = cLayerMng.GetNewLayerName("RENSAVIK-STP-", this.m_cTxtName.Text.ToUpper());
                else
                    csLayerName = this.m_cStrip.LayerName;

                System.Drawing.Color cColor = this.m_btnStripColor.BackColor;
                Autodesk.AutoCAD.Colors.Color cAcadColor = RensavikCommon.GetAcadColor(cColor);
                ObjectId idLayer;
                // On failure the method returns before LayerId is set, so the dialog stays open
                // and OK will just close it.
                if (!cLayerMng.Create(csLayerName, true, cAcadColor, false, out idLayer))
                {
                    MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + " " + csLayerName);
                    return;
                }

                this.m_cStrip.LayerName = csLayerName;
                this.m_cStrip.LayerId = idLayer;

                // A failed clear is only reported; building still goes ahead.
                if (!cLayerMng.Clear(csLayerName, this.m_cStrip.GetPolylinesId("STRIPESPEDPID")))
                    MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + csLayerName);

                foreach (ObjectId cObjId in cPolylinesList)
                {
                    DBObject cObj;
                    bool isSel = RensavikPromptMng.GetEntityById(cObjId, out cObj);
                    if (isSel)
                    {
                        // Entities that are not Polyline3d are skipped without a message.
                        Polyline3d cPoly3D = cObj as Polyline3d;
                        if (cPoly3D != null)
                            CreateStrip(cPoly3D, this.m_NumTrattLeng.Value,
                                                   this.m_NumStripLengh.Value,
                                                        this.m_NumLineWidth.Value, this.m_cTxtName.Text);
                    }
                }
            }
            // Runs after the lock is released. Through the OK handler it saves again and closes
            // the dialog, because the name is known to be non-empty here.
            this.m_cBtnOk_Click(null, null);
        }

        private void m_BtnCreateStrip_Click(object sender, EventArgs e)
        {
            // Three checks run in order: at least one tagged polyline, a name, and a non-zero
            // height when 3D is on.
            if (this.m_cStrip.GetPolylinesId("STRIPESPEDPID").Count == 0)
            {
                MessageBox.Show(RensavikCustomResource.msgPolylineNotSel, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (this.m_cTxtName.Text == "")
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (this.m_ckCrea3D.Checked && this.m_NumStrip3DHeight.Value == 0)
            {
                MessageBox.Show(RensavikCustomResource.msgHeightRequered, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            this.Cursor = Cursors.WaitCursor;

            ArrayList cPolylinesList = this.m_cStrip.GetPolylinesId("STRIPESPEDPID");

            CreateStripes(cPolylinesList);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// A fresh stripes manager is made for each polyline. The 3D flag and height are set on it
        /// only when the checkbox is ticked. The method always returns true, and its caller ignores
        /// the result.
        /// </summary>
        bool CreateStrip(Polyline3d cPoly3D, Decimal dDashLen, Decimal dStripLen, Decimal dWidth, string csStripName)
        {
            RensavikLayerMngr cLayerMng = new RensavikLayerMngr();

            string csLayerStyle = this.m_cStrip.LayerName;

            RensavikStripesMng cStripsMng = new RensavikStripesMng();
            if (this.m_ckCrea3D.Checked)
            {
                cStripsMng.CreateStrip3D = true;
                cStripsMng.Height3D = (double)this.m_NumStrip3DHeight.Value;
            }

            cStripsMng.CreatePedStripes(csLayerStyle, dStripLen, dDashLen, dWidth, cPoly3D);

            // After building, entities of types POLYLINE and LWPOLYLINE on the layer are cleared,
            // with the tagged polyline ids passed along.
            if(!cLayerMng.Clear(csLayerStyle, "POLYLINE,LWPOLYLINE", m_cStrip.GetPolylinesId("STRIPESPEDPID")))
                MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + csLayerStyle);

            // Runs once per polyline, so n polylines write the same layer XData n times, and OK
            // writes it once more.
            SaveXData();

            RensavikUtil.AcSetFocus();

            return true;

        }




        private void m_cBtnOk_Click(object sender, EventArgs e)
        {
            ObjectId idLayer = this.m_cStrip.LayerId;
            // An invalid or erased layer id means no stripes were ever built. The form then closes
            // without saving and without DialogResult.OK.
            if (!idLayer.IsValid || idLayer.IsErased)
            {
                this.Close();
                return;
            }

            if (this.m_cTxtName.Text == "")
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            SaveXData();

            Program.UCScenaPanel.InizializeControl();

            this.DialogResult = DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// Does nothing until a layer exists. All settings are stored as strings on the layer under
        /// the "VIRTUAL" application name.
        /// </summary>
        void SaveXData()
        {
            if (this.m_cStrip.LayerId.IsValid)
            {
                // The colour is stored as "R G B"; orange (255,128,0) becomes "255 128 0".
                string csColor = m_btnStripColor.BackColor.R.ToString() + " " + m_btnStripColor.BackColor.G.ToString() + " " + m_btnStripColor.BackColor.B.ToString();

                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPED", this.m_cStrip.LayerName);

                ArrayList cPolylinesList = this.m_cStrip.GetPolylinesId("STRIPESPEDPID");
                int j = 1;
                foreach (ObjectId cObjId in cPolylinesList)
                {
                    // Each live polyline is tagged with the layer name, which links it back to
                    // this stripe set.
                    if (cObjId.IsValid)
                        if (!cObjId.IsErased)
                            Program.LandDocument.Database.SetXData(cObjId, "VIRTUAL", "STRIPESPEDPID", this.m_cStrip.LayerName);

                    string csCorrName;
                    // Only polylines that carry POLYCORR use up a number, so the keys stay
                    // contiguous. Three polylines where only the first and third have it give
                    // STRIPESPEDPN1 and STRIPESPEDPN2.
                    if (Program.LandDocument.Database.GetXData(cObjId, "VIRTUAL", "POLYCORR", out csCorrName))
                    {
                        Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDPN" + j.ToString(), csCorrName);
                        j++;
                    } 
                }

                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDN", this.m_cTxtName.Text);

                // double.ToString uses the current culture's decimal separator, so these values
                // must be parsed back under the same culture.
                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDW", ((double)this.m_NumLineWidth.Value).ToString());

                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDL", ((double)this.m_NumStripLengh.Value).ToString());

                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDDL", ((double)this.m_NumTrattLeng.Value).ToString());

                // The style entry is written as "1" whatever the other settings are.
                int iStyle = 1;
                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDD", iStyle.ToString());

                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDC", csColor);

                Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDIMG", this.m_cStrip.Image);

                // When 3D is off, only the flag is reset; an earlier STRIPESPEDH entry is left in
                // place.
                if (this.m_ckCrea3D.Checked)
                {
                    Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPED3D", "1");
                    Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPEDH",  ((double)this.m_NumStrip3DHeight.Value).ToString());
                }
                else
                    Program.LandDocument.Database.SetXData(this.m_cStrip.LayerId, "VIRTUAL", "STRIPESPED3D", "0");
            }
        }

        private void m_cLinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void pictureBox4_Click(object sender, EventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// Cancelling leaves the swatch as it was. A new colour reaches the drawing only on the
        /// next build or save.
        /// </summary>
        void SelectColor()
        {
            DialogResult cDlgRes = this.m_ColorDlg.ShowDialog();
            if (cDlgRes == DialogResult.Cancel)
                return;

            this.m_btnStripColor.BackColor = this.m_ColorDlg.Color;

        }

        private void RensavikPedStripDlg_FormClosing(object sender, FormClosingEventArgs e)
        {

            // The owner is cast to RensavikSceneMngDlg. Any other owner type throws here while closing.
            if (this.Owner != null)
            {
                ((RensavikSceneMngDlg)this.Owner).FormStripesClosed();
                // The owner's opacity is restored on every close that has an owner, including
                // closes that go through OK.
                this.Owner.Opacity = 100;
            }
            // Focus is handed back through AcSetFocus whether or not there is an owner.
            RensavikUtil.AcSetFocus();

        }

        private void m_cLinkElImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link text works as a mode switch: while it reads lblSelect, a click picks an
            // image; otherwise it offers to remove the current one.
            if (this.m_cLinkElImage.Text == RensavikCustomResource.lblSelect)
            {
                SelectImage();
                return;
            }

            DialogResult cRes = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (cRes == DialogResult.No)
                return;

            // Removal changes only the in-memory strip and the preview. The layer's XData keeps
            // the old path until SaveXData runs.
            this.m_cLinkElImage.Text = RensavikCustomResource.lblSelect;
            this.m_cStrip.Image = "";
            this.m_ptcImage.Image = null;
        }

        private void m_ptcImage_Click(object sender, EventArgs e)
        {
            SelectImage();
        }

        void SelectImage()
        {
            DialogResult cRes = this.m_cOpenFIleDlg.ShowDialog();
            if (cRes == DialogResult.Cancel)
            {
                return;
            }

            // m_cStrip.Image is set only after the bitmap loads. If the file cannot be loaded, the
            // previous image and path stay as they were.
            try
            {
                string csFileImage = this.m_cOpenFIleDlg.FileName;
                this.m_ptcImage.Image = System.Drawing.Bitmap.FromFile(csFileImage);
                this.m_cLinkElImage.Text = RensavikCustomResource.lblDelImage;
                this.m_cStrip.Image = csFileImage;
            }
            catch
            {
                MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
            }

            return;

        }
    }
}
