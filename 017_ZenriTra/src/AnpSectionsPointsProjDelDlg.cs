/*
 * Lets the user pick which projected elements of one profile to erase, and erases them when OK is
 * pressed. The constructor stores the profile, and m_btnOk_Click reads four check boxes that all
 * start checked. For each checked box it clears the matching items named after that profile.
 * Points, border polylines and constraint lines are removed both from a per-profile layer and from
 * a group whose id the profile holds, while intersection points are cleared from their group only.
 * Cancel closes the dialog through the CancelButton binding without touching the drawing.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace ZenriTra
{
    /// <summary>
    /// Holds only the profile; its name and its group ids decide what gets cleared.
    /// </summary>
    public class AnpSectionsPointsProjDelDlg : AnpBaseDlg
    {
        #region Membri
        private AnpProfile m_cProfile;           // Profilo in cui riportare i punti
        #endregion

        #region Costruttore
        /// <summary>
        /// Costruttore principale.
        /// </summary>
        public AnpSectionsPointsProjDelDlg(AnpProfile cProfile)
        {
            // Inizializzo la gui.
            InitializeComponent();

            // Salvo le sezioni.
            m_cProfile = cProfile;
        }
        #endregion

        #region Eventi
        /// <summary>
        /// Runs each chosen deletion in turn under a wait cursor, then closes the dialog.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            bool bPointsProj = m_ckElPointsProj.Checked;
            bool bInterPointsProj = m_ckElIntersPoints.Checked;
            bool bPolyProj = m_ckElPolyProj.Checked;
            bool bVincProj = m_ckElVincProj.Checked;

            // With nothing ticked a warning is shown and the dialog stays open so the user can
            // choose again; nothing is cleared.
            if (!bPointsProj && !bInterPointsProj && !bPolyProj && !bVincProj)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoParamSel);
                return;
            }

            // Cambio cursore.
            Cursor = Cursors.WaitCursor;

            // Cancellazione punti nel layer
            if (bPointsProj)
            {
                // The layer name is the base name, an underscore and the profile name in upper
                // case, so a profile named Asse1 maps to the base name followed by _ASSE1; the
                // layer and the group are both cleared.
                AnpLayerMng.Clear(AnpCommon.LayerCorridorPunti + "_" + m_cProfile.Name.ToUpper(), true);
                AnpGroupMng.ClearGroup(m_cProfile.PointsProjGroupId);
            }

            // Cancellazione bordo nel layer
            if (bPolyProj)
            {
                AnpLayerMng.Clear(AnpCommon.LayerBordoProg + "_" + m_cProfile.Name.ToUpper(), true);
                AnpGroupMng.ClearGroup(m_cProfile.BordoProjGroupId);
            }

            // Cancellazione intersezioni dal gruppo
            if (bInterPointsProj)
            {
                // Intersection points have no per-profile layer here, so only their group is
                // emptied.
                AnpGroupMng.ClearGroup(m_cProfile.PointsIntersGroupId);
            }

            // Cancellazione punti nel layer
            if (bVincProj)
            {
                AnpLayerMng.Clear(AnpCommon.LayerCorridorVincoli + "_" + m_cProfile.Name.ToUpper(), true);
                // Constraint lines are tied to FutureLinesGroupId rather than to a group carrying
                // their own name.
                AnpGroupMng.ClearGroup(m_cProfile.FutureLinesGroupId);
            }

            // Ripristino cursore.
            Cursor = System.Windows.Forms.Cursors.Arrow;

            // Chiudo il dialogo.
            Close();
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Cancellazione risorse.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Metodo richiesto per il supporto del Designer.
        /// E' possibile modificare i propri contenuti con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpSectionsPointsProjDelDlg));
            m_lblTitolo = new Label();
            groupBox1 = new GroupBox();
            m_ckElVincProj = new CheckBox();
            m_ckElPolyProj = new CheckBox();
            m_ckElIntersPoints = new CheckBox();
            m_ckElPointsProj = new CheckBox();
            var m_btnOk = new Button();
            var m_btnCancel = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += m_btnOk_Click;
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(m_ckElVincProj);
            groupBox1.Controls.Add(m_ckElPolyProj);
            groupBox1.Controls.Add(m_ckElIntersPoints);
            groupBox1.Controls.Add(m_ckElPointsProj);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // m_ckElVincProj
            // 
            resources.ApplyResources(m_ckElVincProj, "m_ckElVincProj");
            m_ckElVincProj.BackColor = Color.Transparent;
            m_ckElVincProj.Checked = true;
            m_ckElVincProj.CheckState = CheckState.Checked;
            m_ckElVincProj.Name = "m_ckElVincProj";
            m_ckElVincProj.UseVisualStyleBackColor = false;
            // 
            // m_ckElPolyProj
            // 
            resources.ApplyResources(m_ckElPolyProj, "m_ckElPolyProj");
            m_ckElPolyProj.BackColor = Color.Transparent;
            m_ckElPolyProj.Checked = true;
            m_ckElPolyProj.CheckState = CheckState.Checked;
            m_ckElPolyProj.Name = "m_ckElPolyProj";
            m_ckElPolyProj.UseVisualStyleBackColor = false;
            // 
            // m_ckElIntersPoints
            // 
            resources.ApplyResources(m_ckElIntersPoints, "m_ckElIntersPoints");
            m_ckElIntersPoints.BackColor = Color.Transparent;
            m_ckElIntersPoints.Checked = true;
            m_ckElIntersPoints.CheckState = CheckState.Checked;
            m_ckElIntersPoints.Name = "m_ckElIntersPoints";
            m_ckElIntersPoints.UseVisualStyleBackColor = false;
            // 
            // m_ckElPointsProj
            // 
            resources.ApplyResources(m_ckElPointsProj, "m_ckElPointsProj");
            m_ckElPointsProj.BackColor = Color.Transparent;
            m_ckElPointsProj.Checked = true;
            m_ckElPointsProj.CheckState = CheckState.Checked;
            m_ckElPointsProj.Name = "m_ckElPointsProj";
            m_ckElPointsProj.UseVisualStyleBackColor = false;
            // 
            // AnpSectionsPointsProjDelDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(groupBox1);
            Controls.Add(m_lblTitolo);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Name = "AnpSectionsPointsProjDelDlg";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private IContainer components;

        private Label m_lblTitolo;
        private GroupBox groupBox1;
        /// <summary>
        /// The four option boxes are read only by m_btnOk_Click.
        /// </summary>
        private CheckBox m_ckElIntersPoints;
        private CheckBox m_ckElPointsProj;
        private CheckBox m_ckElPolyProj;
        private CheckBox m_ckElVincProj;
    }
}
