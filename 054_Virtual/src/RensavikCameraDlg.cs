/*
 * Edits one camera's name, elevation, horizontal value, speed, reverse flag and 3D polyline path.
 * The parameterless constructor starts from a new RensavikCamera, while the other loads an
 * existing one into the controls through LoadParameter. Picking a path hides the form and prompts
 * for a Polyline3d, turning down any polyline that cameras already use. When a path is made it
 * saves straight away through the OK handler, which writes every value as XData on the path
 * polyline and refreshes the scene panel. Closing tells an owning RensavikCamerasDlg and hands
 * focus back to AutoCAD.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;

namespace Virtual
{
    public partial class RensavikCameraDlg : Form
    {
        #region Variable
        /// <summary>
        /// The camera being edited, shared by LoadParameter, the OK handler and SelectPolyline,
        /// which sets its PolyOriginId and PolyId.
        /// </summary>
        private RensavikCamera m_cCamera;
        #endregion
        #region Function
        public string CameraName
        {
            // Write-only; it changes just the text box, and the name reaches the drawing only when
            // OK writes the box text to XData.
            set { this.m_cTxtName.Text = value; }            
        }
        /// <summary>
        /// A new camera takes its default name from RensavikCamera.
        /// </summary>
        public RensavikCameraDlg()
        {
            InitializeComponent();
            this.m_cCamera = new RensavikCamera();
            this.m_cTxtName.Text = this.m_cCamera.Name;
        }
        public RensavikCameraDlg(RensavikCamera cCamera)
        {
            // Controls must exist before LoadParameter writes to them, so this order is required.
            InitializeComponent();
            this.m_cCamera = cCamera;
            LoadParameter();
        }
        #endregion
        #region Method
        private void LoadParameter()
        {
            ObjectId id3dPolyLine = this.m_cCamera.PolyId;
            this.m_cTxtName.Text = this.m_cCamera.Name;
            this.m_cNumElevation.Value = this.m_cCamera.Elevation;
            // Assigning Value throws if it falls outside the designer ranges, which are -10 to 10
            // for horizontal and 0 to 150 for speed.
            this.m_cNumHorizontal.Value = this.m_cCamera.Horizontal;
            this.m_cNumVel.Value = this.m_cCamera.Speed;

            // A found path is shown as chosen, and its length is rounded to two places (123.456
            // shows as 123.46). Reselection is then disabled, so an existing camera keeps its
            // path.
            Polyline3d cPoly = this.m_cCamera.GetCameraById();
            if (cPoly != null)
            {
                this.m_cLblPolilineaOk.Visible = true;
                this.m_clblLunghValue.Text = Math.Round(cPoly.Length, 2).ToString();
                this.m_cBtnSelPolyLine.Enabled = false;
            }

            // The flag is an integer, and only the value 1 checks the box.
            if (this.m_cCamera.ReversePath == 1)
            {
                this.m_ckPathReverse.Checked = true;
            }  
       }
        private void m_cBtnOk_Click(object sender, EventArgs e)
        {
            
            // An empty name or a missing or erased path closes the dialog without writing anything
            // and without setting OK.
            if (this.m_cTxtName.Text == "")
            {
                this.Close();
                return;
            }
            if (!(this.m_cCamera.PolyId.IsValid) || this.m_cCamera.PolyId.IsErased)
            {
                this.Close();
                return;
            }
            ObjectId id = this.m_cCamera.PolyId;
            // Each value is a string under application name VIRTUAL with its own key, and decimals
            // are formatted with the current culture.
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "CAMERA", this.m_cTxtName.Text);
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "CAMERAE", this.m_cNumElevation.Value.ToString());
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "CAMERAH", this.m_cNumHorizontal.Value.ToString());
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "CAMERAS", this.m_cNumVel.Value.ToString());
            // The picked source polyline is stored as the 64-bit number of its ObjectId pointer.
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "CAMERAID", m_cCamera.PolyOriginId.OldIdPtr.ToInt64().ToString());
            int iReverse = 0;
            if (this.m_ckPathReverse.Checked)
            {
                iReverse = 1;
            }
            Program.LandDocument.Database.SetXData(id, "VIRTUAL", "CAMERAREVPATH", iReverse.ToString());

            // Runs after all XData is written, so the panel reads the new values.
            Program.UCScenaPanel.InizializeControl();
            
            this.DialogResult = DialogResult.OK;
            this.Close();

        }
        private void m_cBtnAnnulla_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPolyline();
        }
        #region Function
        private void SelectPolyline()
        {
            // The form is hidden so the user can pick in the drawing, and the branches that go
            // back to the dialog make it visible again.
            this.Visible = false;
            Entity cEnt;
            // A result of 1 is reported as a wrong selection, 2 returns without a message, and any
            // other value goes on to check the entity.
            int iRet = RensavikPromptMng.SelectEntity(out cEnt, "POLYLINE", "\n" + RensavikCustomResource.msgSel3dPoly);
            if (iRet == 1)
            {
                System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgPoly3DSelNotCorrect);
                this.Visible = true;
                return;
            }
            else if (iRet == 2)
            {
                this.Visible = true;
                return;
            }

            // An exact full-name match lets only Polyline3d through, so a subclass would not pass
            // either.
            if (cEnt.GetType().FullName == "Autodesk.AutoCAD.DatabaseServices.Polyline3d")
            {
                if (Program.LandDocument.Database.CamerasContainPolyline(cEnt.ObjectId))
                {
                    System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgPolylineAlredyUsed);
                    this.Visible = true;
                    return;
                }
                // Set before the layer step, so it stays set even if that step fails.
                m_cCamera.PolyOriginId = cEnt.ObjectId;
                ObjectId idLayer;
                if (!new RensavikLayerMngr().Create("RENSAVIK-CMR-CAMERAS", true, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 128, 0), true, out idLayer))
                {
                    System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + " RENSAVIK-CMR-CAMERAS");
                    return;
                }

                Polyline3d poly3d = cEnt as Polyline3d;
                Acad3DPolyline poly3dAcad;
                // The picked polyline is copied onto the RENSAVIK-CMR-CAMERAS layer and the copy
                // becomes the camera path; the original stays where it was.
                RensavikPromptMng.CreateSplit3DPolyLine(poly3d, 3.0, "RENSAVIK-CMR-CAMERAS", true, false, out poly3dAcad);
                if (poly3dAcad != null)
                {
                    // The COM ObjectID is turned back into a managed ObjectId through its pointer
                    // value.
                    ObjectId id3dPolyLine = new ObjectId(new IntPtr(poly3dAcad.ObjectID));
                    this.m_cCamera.PolyId = id3dPolyLine;
                    this.m_cLblPolilineaOk.Visible = true;
                    // The length shown is that of the picked polyline, not of the new path.
                    this.m_clblLunghValue.Text = System.Math.Round(poly3d.Length, 2).ToString();
                    this.m_cBtnSelPolyLine.Enabled = false;

                    System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgCameraOk);
                    // Saves and closes at once; the handler does not use its sender or arguments.
                    this.m_cBtnOk_Click(null, null); 
                    return;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgPoly3DSelNotCorrect);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgPoly3DSelNotCorrect);
            }
            this.Visible = true;
        }
        #endregion

        private void RensavikCameraDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The type test also fails on null, so only a RensavikCamerasDlg owner is told.
            if (this.Owner != null && this.Owner is RensavikCamerasDlg)
            {
                ((RensavikCamerasDlg)this.Owner).FormChildClosed();
            }
            RensavikUtil.AcSetFocus();
        }

        private void label3_Click(object sender, EventArgs e)
        {
            SelectPolyline();
        }
        #endregion
    }
}
