/*
 * A modal WinForms dialog that collects options for placing a chosen block reference along a
 * polyline, either at a fixed step, a number of copies, or at the vertices. The constructor
 * restores the last prefix, text height, start number and block from values stored under the
 * "BLK_" keys through AnpPromptMng. The two accepting buttons copy the control values into the
 * read-only properties and save them back for the next opening, so callers should read the
 * properties only after the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Dialogs.GestionePolilinee
{
    public class AnpInsPolyBlockDlg : Form
    {
        /// <summary>
        /// The entity picked or restored as the block to insert; it is set before the name label,
        /// so it can hold an entity even when the label's Tag is still null.
        /// </summary>
        public Entity InsBlock;
        private IContainer components;
        public NumericUpDown m_NumDist2D;
        private Label label7;
        private LinkLabel m_cBlkPick;
        private LinkLabel m_cLblSelDist;
        public NumericUpDown mNumInstances;
        private Label label1;
        private Label mBlockName;
        private TextBox cPrefix;
        private Label lblPrefix;
        private CheckBox cAlignBlk;
        public NumericUpDown cHText;
        private Label lblHText;
        private Label lblLenEnt;
        private CheckBox cProgBlk;
        private CheckBox cCapEnd;
        private CheckBox cReset;
        private Label label2;
        public NumericUpDown cStartFrom;

        /// <summary>
        /// These three flags start false and are set only by the accepting buttons, so a cancelled
        /// dialog leaves them all false.
        /// </summary>
        public bool InsertAtVertices { get; private set; }

        public bool InsertAtStep { get; private set; }

        public bool InsertInstances { get; private set; }

        public string Prefix { get; private set; }

        public int Instances { get; private set; }

        public double Step { get; private set; }

        public bool Align { get; private set; }

        public bool CapEnd { get; private set; }
        public bool Prog { get; private set; }

        public double HText { get; set; }

        public double CurveLen { get; set; }

        public bool ResetAtNode { get; set; }

        public int StartFrom { get; set; }

        /// <summary>
        /// dLen is shown only in the length label; CurveLen is not set here.
        /// </summary>
        public AnpInsPolyBlockDlg(double dLen = 0.0)
        {
            InitializeComponent();
            Align = true;
            string csPrefix;

            if (AnpPromptMng.GetDicString("BLK_PREFIX", out csPrefix))
            {
                cPrefix.Text = csPrefix;
            }

            double dHText;
            
            if (AnpPromptMng.GetDicDouble("BLK_HTEXT", out dHText))
            {
                cHText.Value = Convert.ToDecimal(dHText);
            }

            int nStartFrom;
            
            if (AnpPromptMng.GetDicInt("BLK_NSTARTFROM", out nStartFrom))
            {
                cStartFrom.Value = nStartFrom;
            }

            object cBlkRefHandle;

            // The block is stored as a handle, so it is converted back to an ObjectId and then to
            // an entity. Any exception on that path, including a non-block entity whose null cast
            // fails, is reported and leaves the label and Tag unchanged.
            if (AnpPromptMng.GetDicObject("BLK_BLKREF", out cBlkRefHandle))
            {
                try
                {
                    ObjectId objectId;
                    AnpPromptMng.GetObjectIdByHandle((long)cBlkRefHandle, out objectId);
                    InsBlock = AnpPromptMng.GetEntityById(objectId);
                    var blockReference = InsBlock as BlockReference;
                    mBlockName.Text = blockReference.Name;
                    mBlockName.Tag = blockReference;
                }
                catch (Exception ex)
                {
                    AnpPromptMng.WriteMessage(ex.Message);
                }
            }

            // N3 gives three decimals with group separators, so 1234.5 shows as "Curve
            // len:1,234.500" under an English culture.
            lblLenEnt.Text = $"Curve len:{dLen:N3}";
            InsertAtVertices = false;
            InsertAtStep = false;
            InsertInstances = false;
            cAlignBlk.Checked = Align;
        }

        /// <summary>
        /// A positive result from either point prompt ends the handler, leaving the step unchanged.
        /// </summary>
        private void m_cLblSelDist_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Point3d cPtFrom = new Point3d();
            Point3d cPtTo = new Point3d();
            if (AnpPromptMng.SelectPoint(out cPtFrom, "From Point:") > 0)
            {
                return;
            }

            if (AnpPromptMng.SelectPoint(out cPtTo, cPtFrom, "To Point:") > 0)
            {
                return;
            }

            // Both points are flattened to Z = 0 so the step is a plan distance: (0,0,5) to
            // (3,4,0) gives 5 rather than about 7.07.
            var cPtFrom2D = new Point3d(cPtFrom.X, cPtFrom.Y, 0.0);
            var cPtTo2D = new Point3d(cPtTo.X, cPtTo.Y, 0.0);
            // Clamped because assigning a NumericUpDown a value above Maximum (10000) throws.
            m_NumDist2D.Value = Math.Min(Convert.ToDecimal(cPtFrom2D.DistanceTo(cPtTo2D)), m_NumDist2D.Maximum);
        }

        private void m_cBlkPick_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // InsBlock, the label and Tag keep the earlier block when the selection fails.
            Entity selected;
            if (!AnpPromptMng.SelectEntityM(out selected,
                    "BLOCKREFERENCE,INSERT", AnpCustomResource.msgSelBlock))
            {
                return;
            }
            InsBlock = selected;

            var blockReference = InsBlock as BlockReference;
            mBlockName.Text = blockReference.Name;
            mBlockName.Tag = blockReference;
            long value;

            // Saving the handle lets the next opening of the dialog restore this block.
            if (AnpPromptMng.GetHandleByObjectId(blockReference.ObjectId, out value))
            {
                AnpPromptMng.SetDicObject("BLK_BLKREF", value);
            }
        }

        /// <summary>
        /// The button's own DialogResult is OK, so the checks set None to keep the form open when
        /// input is invalid.
        /// </summary>
        private void m_cBtnOK_Click(object sender, EventArgs e)
        {
            // A count of 1 passes when a step is given. For example, N = 1 and step 2.5 sets both
            // InsertAtStep and InsertInstances, with Instances = 1.
            if (mNumInstances.Value < 2m && m_NumDist2D.Value == 0m)
            {
                MessageBox.Show("Please, define a number greater " + "than 1 or a distance!");
                base.DialogResult = DialogResult.None;
                return;
            }
            if (mBlockName.Tag == null)
            {
                MessageBox.Show("Please, select a block reference!");
                base.DialogResult = DialogResult.None;
                return;
            }
            // Both modes can be active at once, and Step keeps its previous value when the
            // distance is zero.
            if (m_NumDist2D.Value != 0m)
            {
                InsertAtStep = true;
                Step = Convert.ToDouble(m_NumDist2D.Value);
            }
            if (mNumInstances.Value != 0m)
            {
                InsertInstances = true;
                Instances = Convert.ToInt32(mNumInstances.Value);
            }
            Prefix = cPrefix.Text.TrimEnd();
            AnpPromptMng.SetDicString("BLK_PREFIX", Prefix);
            Align = cAlignBlk.Checked;
            CapEnd = cCapEnd.Checked;
            ResetAtNode = cReset.Checked;
            Prog = cProgBlk.Checked;
            AnpPromptMng.SetDicDouble("BLK_HTEXT", Convert.ToDouble(cHText.Value));
            HText = Convert.ToDouble(cHText.Value);
            StartFrom = Convert.ToInt32(cStartFrom.Value);
            AnpPromptMng.SetDicInt("BLK_NSTARTFROM", StartFrom);
            base.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// This shares OK's block check and saved settings but skips the step and count checks, so
        /// InsertAtStep and InsertInstances stay false.
        /// </summary>
        private void mInsOnNode_Click(object sender, EventArgs e)
        {
            if (mBlockName.Tag == null)
            {
                MessageBox.Show("Please, select a block reference!");
                base.DialogResult = DialogResult.None;
                return;
            }
            Prefix = cPrefix.Text.TrimEnd();
            AnpPromptMng.SetDicString("BLK_PREFIX", Prefix);
            Align = cAlignBlk.Checked;
            CapEnd = cCapEnd.Checked;
            ResetAtNode = cReset.Checked;
            Prog = cProgBlk.Checked;
            AnpPromptMng.SetDicDouble("BLK_HTEXT", Convert.ToDouble(cHText.Value));
            HText = Convert.ToDouble(cHText.Value);
            StartFrom = Convert.ToInt32(cStartFrom.Value);
            AnpPromptMng.SetDicInt("BLK_NSTARTFROM", StartFrom);
            InsertAtVertices = true;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/blocks-on-polyline/") { UseShellExecute = true });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The decimal {5,0,0,65536} holds scale 1 in bits 16–23, giving a default text height of
        /// 0.5; the start number defaults to 1. Both the OK and vertices buttons close the dialog
        /// with OK, while Help has no DialogResult and leaves it open.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_NumDist2D = new NumericUpDown();
            this.label7 = new Label();
            this.m_cBlkPick = new LinkLabel();
            this.m_cLblSelDist = new LinkLabel();
            this.mNumInstances = new NumericUpDown();
            this.label1 = new Label();
            this.mBlockName = new Label();
            this.cPrefix = new TextBox();
            this.lblPrefix = new Label();
            this.cAlignBlk = new CheckBox();
            this.cHText = new NumericUpDown();
            this.lblHText = new Label();
            this.lblLenEnt = new Label();
            this.cProgBlk = new CheckBox();
            this.cCapEnd = new CheckBox();
            this.cReset = new CheckBox();
            this.label2 = new Label();
            this.cStartFrom = new NumericUpDown();
            Button m_cBtnOK = new Button();
            Button m_cBtnCancel = new Button();
            Button mInsOnNode = new Button();
            Button btnHelp = new Button();
            ((ISupportInitialize)this.m_NumDist2D).BeginInit();
            ((ISupportInitialize)this.mNumInstances).BeginInit();
            ((ISupportInitialize)this.cHText).BeginInit();
            ((ISupportInitialize)this.cStartFrom).BeginInit();
            this.SuspendLayout();
            // 
            // m_cBtnOK
            // 
            m_cBtnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_cBtnOK.DialogResult = DialogResult.OK;
            m_cBtnOK.ForeColor = Color.FromArgb(77, 77, 77);
            m_cBtnOK.ImeMode = ImeMode.NoControl;
            m_cBtnOK.Location = new Point(260, 212);
            m_cBtnOK.Name = "m_cBtnOK";
            m_cBtnOK.Size = new Size(75, 23);
            m_cBtnOK.TabIndex = 177;
            m_cBtnOK.Text = "Ok";
            m_cBtnOK.UseVisualStyleBackColor = true;
            m_cBtnOK.Click += new EventHandler(this.m_cBtnOK_Click);
            // 
            // m_cBtnCancel
            // 
            m_cBtnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_cBtnCancel.DialogResult = DialogResult.Cancel;
            m_cBtnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_cBtnCancel.ImeMode = ImeMode.NoControl;
            m_cBtnCancel.Location = new Point(341, 212);
            m_cBtnCancel.Name = "m_cBtnCancel";
            m_cBtnCancel.Size = new Size(75, 23);
            m_cBtnCancel.TabIndex = 178;
            m_cBtnCancel.Text = "Cancel";
            m_cBtnCancel.UseVisualStyleBackColor = true;
            // 
            // mInsOnNode
            // 
            mInsOnNode.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            mInsOnNode.DialogResult = DialogResult.OK;
            mInsOnNode.ForeColor = Color.FromArgb(77, 77, 77);
            mInsOnNode.ImeMode = ImeMode.NoControl;
            mInsOnNode.Location = new Point(89, 212);
            mInsOnNode.Name = "mInsOnNode";
            mInsOnNode.Size = new Size(136, 23);
            mInsOnNode.TabIndex = 180;
            mInsOnNode.Text = "Insert at  Vertices";
            mInsOnNode.UseVisualStyleBackColor = true;
            mInsOnNode.Click += new EventHandler(this.mInsOnNode_Click);
            // 
            // btnHelp
            // 
            btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnHelp.ForeColor = Color.FromArgb(77, 77, 77);
            btnHelp.ImeMode = ImeMode.NoControl;
            btnHelp.Location = new Point(341, 12);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new Size(75, 23);
            btnHelp.TabIndex = 190;
            btnHelp.Text = "Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // m_NumDist2D
            // 
            this.m_NumDist2D.DecimalPlaces = 3;
            this.m_NumDist2D.Location = new Point(89, 72);
            this.m_NumDist2D.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.m_NumDist2D.Name = "m_NumDist2D";
            this.m_NumDist2D.RightToLeft = RightToLeft.No;
            this.m_NumDist2D.Size = new Size(81, 20);
            this.m_NumDist2D.TabIndex = 169;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ImeMode = ImeMode.NoControl;
            this.label7.Location = new Point(54, 74);
            this.label7.Name = "label7";
            this.label7.Size = new Size(29, 13);
            this.label7.TabIndex = 170;
            this.label7.Text = "Step";
            // 
            // m_cBlkPick
            // 
            this.m_cBlkPick.AutoSize = true;
            this.m_cBlkPick.DisabledLinkColor = Color.FromArgb(39, 91, 177);
            this.m_cBlkPick.ImeMode = ImeMode.NoControl;
            this.m_cBlkPick.LinkColor = Color.FromArgb(39, 91, 177);
            this.m_cBlkPick.Location = new Point(30, 182);
            this.m_cBlkPick.Name = "m_cBlkPick";
            this.m_cBlkPick.Size = new Size(58, 13);
            this.m_cBlkPick.TabIndex = 173;
            this.m_cBlkPick.TabStop = true;
            this.m_cBlkPick.Text = "Pick Block";
            this.m_cBlkPick.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_cBlkPick_LinkClicked);
            // 
            // m_cLblSelDist
            // 
            this.m_cLblSelDist.AutoSize = true;
            this.m_cLblSelDist.DisabledLinkColor = Color.FromArgb(39, 91, 177);
            this.m_cLblSelDist.ImeMode = ImeMode.NoControl;
            this.m_cLblSelDist.LinkColor = Color.FromArgb(39, 91, 177);
            this.m_cLblSelDist.Location = new Point(176, 74);
            this.m_cLblSelDist.Name = "m_cLblSelDist";
            this.m_cLblSelDist.Size = new Size(49, 13);
            this.m_cLblSelDist.TabIndex = 174;
            this.m_cLblSelDist.TabStop = true;
            this.m_cLblSelDist.Text = "Distance";
            this.m_cLblSelDist.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_cLblSelDist_LinkClicked);
            // 
            // mNumInstances
            // 
            this.mNumInstances.Location = new Point(89, 98);
            this.mNumInstances.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.mNumInstances.Name = "mNumInstances";
            this.mNumInstances.RightToLeft = RightToLeft.No;
            this.mNumInstances.Size = new Size(81, 20);
            this.mNumInstances.TabIndex = 175;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = ImeMode.NoControl;
            this.label1.Location = new Point(54, 100);
            this.label1.Name = "label1";
            this.label1.Size = new Size(19, 13);
            this.label1.TabIndex = 176;
            this.label1.Text = "N°";
            // 
            // mBlockName
            // 
            this.mBlockName.AutoSize = true;
            this.mBlockName.ImeMode = ImeMode.NoControl;
            this.mBlockName.Location = new Point(86, 182);
            this.mBlockName.Name = "mBlockName";
            this.mBlockName.Size = new Size(16, 13);
            this.mBlockName.TabIndex = 179;
            this.mBlockName.Text = "...";
            // 
            // cPrefix
            // 
            this.cPrefix.Location = new Point(89, 124);
            this.cPrefix.Name = "cPrefix";
            this.cPrefix.Size = new Size(81, 20);
            this.cPrefix.TabIndex = 181;
            // 
            // lblPrefix
            // 
            this.lblPrefix.AutoSize = true;
            this.lblPrefix.ImeMode = ImeMode.NoControl;
            this.lblPrefix.Location = new Point(54, 127);
            this.lblPrefix.Name = "lblPrefix";
            this.lblPrefix.Size = new Size(33, 13);
            this.lblPrefix.TabIndex = 182;
            this.lblPrefix.Text = "Prefix";
            // 
            // cAlignBlk
            // 
            this.cAlignBlk.AutoSize = true;
            this.cAlignBlk.Location = new Point(312, 71);
            this.cAlignBlk.Name = "cAlignBlk";
            this.cAlignBlk.RightToLeft = RightToLeft.No;
            this.cAlignBlk.Size = new Size(49, 17);
            this.cAlignBlk.TabIndex = 183;
            this.cAlignBlk.Text = "Align";
            this.cAlignBlk.TextAlign = ContentAlignment.MiddleCenter;
            this.cAlignBlk.UseVisualStyleBackColor = true;
            // 
            // cHText
            // 
            this.cHText.DecimalPlaces = 2;
            this.cHText.Location = new Point(89, 150);
            this.cHText.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.cHText.Name = "cHText";
            this.cHText.RightToLeft = RightToLeft.No;
            this.cHText.Size = new Size(81, 20);
            this.cHText.TabIndex = 184;
            this.cHText.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            // 
            // lblHText
            // 
            this.lblHText.AutoSize = true;
            this.lblHText.ImeMode = ImeMode.NoControl;
            this.lblHText.Location = new Point(46, 152);
            this.lblHText.Name = "lblHText";
            this.lblHText.Size = new Size(42, 13);
            this.lblHText.TabIndex = 185;
            this.lblHText.Text = "H Text:";
            // 
            // lblLenEnt
            // 
            this.lblLenEnt.AutoSize = true;
            this.lblLenEnt.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.lblLenEnt.ImeMode = ImeMode.NoControl;
            this.lblLenEnt.Location = new Point(85, 21);
            this.lblLenEnt.Name = "lblLenEnt";
            this.lblLenEnt.Size = new Size(25, 24);
            this.lblLenEnt.TabIndex = 186;
            this.lblLenEnt.Text = "...";
            // 
            // cProgBlk
            // 
            this.cProgBlk.AutoSize = true;
            this.cProgBlk.Location = new Point(312, 94);
            this.cProgBlk.Name = "cProgBlk";
            this.cProgBlk.RightToLeft = RightToLeft.No;
            this.cProgBlk.Size = new Size(48, 17);
            this.cProgBlk.TabIndex = 187;
            this.cProgBlk.Text = "Prog";
            this.cProgBlk.TextAlign = ContentAlignment.MiddleCenter;
            this.cProgBlk.UseVisualStyleBackColor = true;
            // 
            // cCapEnd
            // 
            this.cCapEnd.AutoSize = true;
            this.cCapEnd.Location = new Point(312, 117);
            this.cCapEnd.Name = "cCapEnd";
            this.cCapEnd.RightToLeft = RightToLeft.No;
            this.cCapEnd.Size = new Size(67, 17);
            this.cCapEnd.TabIndex = 188;
            this.cCapEnd.Text = "Cap End";
            this.cCapEnd.TextAlign = ContentAlignment.MiddleCenter;
            this.cCapEnd.UseVisualStyleBackColor = true;
            // 
            // cReset
            // 
            this.cReset.AutoSize = true;
            this.cReset.Location = new Point(312, 140);
            this.cReset.Name = "cReset";
            this.cReset.RightToLeft = RightToLeft.No;
            this.cReset.Size = new Size(95, 17);
            this.cReset.TabIndex = 189;
            this.cReset.Text = "Reset at Node";
            this.cReset.TextAlign = ContentAlignment.MiddleCenter;
            this.cReset.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = ImeMode.NoControl;
            this.label2.Location = new Point(175, 153);
            this.label2.Name = "label2";
            this.label2.Size = new Size(32, 13);
            this.label2.TabIndex = 192;
            this.label2.Text = "Start:";
            // 
            // cStartFrom
            // 
            this.cStartFrom.Location = new Point(203, 151);
            this.cStartFrom.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.cStartFrom.Name = "cStartFrom";
            this.cStartFrom.RightToLeft = RightToLeft.No;
            this.cStartFrom.Size = new Size(66, 20);
            this.cStartFrom.TabIndex = 193;
            this.cStartFrom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // AnpInsPolyBlockDlg
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(428, 247);
            this.Controls.Add(this.cStartFrom);
            this.Controls.Add(this.label2);
            this.Controls.Add(btnHelp);
            this.Controls.Add(this.cReset);
            this.Controls.Add(this.cCapEnd);
            this.Controls.Add(this.cProgBlk);
            this.Controls.Add(this.lblLenEnt);
            this.Controls.Add(this.cHText);
            this.Controls.Add(this.lblHText);
            this.Controls.Add(this.cAlignBlk);
            this.Controls.Add(this.lblPrefix);
            this.Controls.Add(this.cPrefix);
            this.Controls.Add(mInsOnNode);
            this.Controls.Add(this.mBlockName);
            this.Controls.Add(m_cBtnOK);
            this.Controls.Add(m_cBtnCancel);
            this.Controls.Add(this.mNumInstances);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cLblSelDist);
            this.Controls.Add(this.m_cBlkPick);
            this.Controls.Add(this.m_NumDist2D);
            this.Controls.Add(this.label7);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpInsPolyBlockDlg";
            this.Text = "Melbelix - Insert Block on Polyline";
            ((ISupportInitialize)this.m_NumDist2D).EndInit();
            ((ISupportInitialize)this.mNumInstances).EndInit();
            ((ISupportInitialize)this.cHText).EndInit();
            ((ISupportInitialize)this.cStartFrom).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
