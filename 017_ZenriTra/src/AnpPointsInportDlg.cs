/*
 * Imports survey points from a delimited text file into model space of the active AutoCAD drawing.
 * The user picks a file with the browse button, chooses a column format and a separator, and can
 * ask for a model built from the points layer. The OK handler checks the file and separator, then
 * InportFile maps the format to column positions. It reads the file twice inside one document lock
 * and transaction: once to count lines for the progress bar, once to add a point and an optional
 * label per line. It then commits, optionally creates the model, closes the dialog and zooms to
 * extents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using System.IO;

namespace ZenriTra
{
    /// <summary>
    /// A failed check shows a warning and leaves the dialog open. Once the import starts, the
    /// dialog closes at the end even if the import throws.
    /// </summary>
    public class AnpPointsInportDlg : AnpBaseDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Read-only, so the path can only come from the file dialog opened in button1_Click.
        /// </summary>
        private System.Windows.Forms.TextBox m_txtFilePath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox m_ckCreateModel;
        private System.Windows.Forms.ComboBox m_cmbFormatFile;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Only the first character is used as the separator, and an empty box means a single
        /// space.
        /// </summary>
        private System.Windows.Forms.TextBox m_txtSeparetor;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox m_txtModelName;
        private System.Windows.Forms.GroupBox groupBox1;

        #region Custom Constructors
        public AnpPointsInportDlg()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// The texts, positions and the eight format strings all come from the form's resources.
        /// Cancel is also the CancelButton, so Esc closes the form. OK has no DialogResult and
        /// relies on its click handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsInportDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtFilePath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_ckCreateModel = new System.Windows.Forms.CheckBox();
            this.m_cmbFormatFile = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtSeparetor = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label6 = new System.Windows.Forms.Label();
            this.m_txtModelName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_txtFilePath
            // 
            this.m_txtFilePath.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtFilePath, "m_txtFilePath");
            this.m_txtFilePath.Name = "m_txtFilePath";
            this.m_txtFilePath.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_ckCreateModel
            // 
            resources.ApplyResources(this.m_ckCreateModel, "m_ckCreateModel");
            this.m_ckCreateModel.Name = "m_ckCreateModel";
            this.m_ckCreateModel.UseVisualStyleBackColor = true;
            this.m_ckCreateModel.CheckedChanged += new System.EventHandler(this.m_ckCreateModel_CheckedChanged);
            // 
            // m_cmbFormatFile
            // 
            this.m_cmbFormatFile.DisplayMember = "PNEZ";
            this.m_cmbFormatFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFormatFile.FormattingEnabled = true;
            this.m_cmbFormatFile.Items.AddRange(new object[] {
            resources.GetString("m_cmbFormatFile.Items"),
            resources.GetString("m_cmbFormatFile.Items1"),
            resources.GetString("m_cmbFormatFile.Items2"),
            resources.GetString("m_cmbFormatFile.Items3"),
            resources.GetString("m_cmbFormatFile.Items4"),
            resources.GetString("m_cmbFormatFile.Items5"),
            resources.GetString("m_cmbFormatFile.Items6"),
            resources.GetString("m_cmbFormatFile.Items7")});
            resources.ApplyResources(this.m_cmbFormatFile, "m_cmbFormatFile");
            this.m_cmbFormatFile.Name = "m_cmbFormatFile";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_txtSeparetor
            // 
            this.m_txtSeparetor.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtSeparetor, "m_txtSeparetor");
            this.m_txtSeparetor.Name = "m_txtSeparetor";
            // 
            // openFileDialog1
            // 
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_txtModelName
            // 
            this.m_txtModelName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtModelName, "m_txtModelName");
            this.m_txtModelName.Name = "m_txtModelName";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.m_ckCreateModel);
            this.groupBox1.Controls.Add(this.m_txtModelName);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // AnpPointsInportDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_txtSeparetor);
            this.Controls.Add(this.button1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cmbFormatFile);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtFilePath);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpPointsInportDlg";
            this.Load += new System.EventHandler(this.AnpPointsInportDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Evented Methods

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string LayerPoints = AnpCommon.LayerPunti;

            //VERIFICO L'ESISTENZA DEL FILE
            string FilePath = m_txtFilePath.Text;
            if (!File.Exists(FilePath))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoFileSel);
                return;
            }

            //recupero il separatore da inportare
            string Separator = m_txtSeparetor.Text;
            // Only Separator[0] is passed on, so typing ", " splits on the comma alone.
            if (string.IsNullOrEmpty(Separator))
                Separator = " ";

            Cursor = Cursors.WaitCursor;

            //recupero il formato dei punti da inportare
            string FileFormat = m_cmbFormatFile.SelectedItem.ToString();

            // The selected text must equal one of the case labels in InportFile exactly. Otherwise
            // nothing is imported and no message is shown.
            InportFile(LayerPoints, FilePath, FileFormat, Separator[0]);

            Cursor = Cursors.Arrow;
        }

        private void InportFile(string csLayer, string csFilePath, string csFormat, char csSep)
        {
            if (!File.Exists(csFilePath))
                return;

            // These checks run before any layer or database work, so a missing model name or layer
            // aborts with no change to the drawing.
            if (m_ckCreateModel.Checked && string.IsNullOrEmpty(m_txtModelName.Text))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNomeModlHide);
                return;
            }

            if (string.IsNullOrEmpty(csLayer))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNolayerSel);
                return;
            }

            // The point layer and a companion layer with a "_TEXT" suffix ("A" gives "A_TEXT") are
            // requested before the format is checked. idLayer is kept for the model step at the
            // end.
            AnpLayerMng mng = new AnpLayerMng();

            ObjectId idLayer;
            AnpLayerMng.Create(csLayer, true, null, false, out idLayer);

            ObjectId idLayerText;
            AnpLayerMng.Create(csLayer + "_TEXT", true, null, false, out idLayerText);

            int posIdxX = -1, posIdxY = -1, posIdxZ = -1, posIdxD = -1, posIdxN = -1;

            // Each case sets the zero-based column of the label (P), X (E), Y (N) and Z, and a
            // column left at -1 is never read. For PNEZ, the tokens "12", "5000.5", "2000.25" and
            // "10" give label "12", Y from the second token, X from the third and Z from the
            // fourth.
            switch (csFormat)
            {
                //ENZ
                //X Y Z
                case "ENZ": posIdxX = 0; posIdxY = 1; posIdxZ = 2; break;

                //NEZ
                //Y X Z
                case "NEZ": posIdxY = 0; posIdxX = 1; posIdxZ = 2; break;

                //PEN
                //D X Y
                case "PEN": posIdxD = 0; posIdxX = 1; posIdxY = 2; break;

                //PNE
                //D Y X
                case "PNE": posIdxD = 0; posIdxY = 1; posIdxX = 2; break;

                //PENZ
                //D X Y Z
                case "PENZ": posIdxD = 0; posIdxX = 1; posIdxY = 2; posIdxZ = 3; break;

                //PNEZ
                //D Y X Z
                case "PNEZ": posIdxD = 0; posIdxY = 1; posIdxX = 2; posIdxZ = 3; break;

                //PENZD
                //D X Y Z N
                case "PENZD": posIdxD = 0; posIdxX = 1; posIdxY = 2; posIdxZ = 3; posIdxN = 4; break;

                //PNEZD
                //D Y X Z N
                case "PNEZD": posIdxD = 0; posIdxY = 1; posIdxX = 2; posIdxZ = 3; posIdxN = 4; break;

                // An unknown format returns silently after the layer calls have already run.
                default:
                    return;
            }


            // Reset at the start of every line, so a blank or short line never reuses the
            // previous line's coordinates and label.
            double X = 0, Y = 0, Z = 0;
            string numPT = string.Empty;

            Point3d PointPrev = new Point3d(0, 0, 0);

            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Program.AnpDocument.ActiveDocument;
            
            // Lock the document all the time we're accessing the database.
            using (DocumentLock docLock = acDoc.LockDocument())
            {
                // If anything throws before Commit, the transaction is disposed uncommitted and
                // every point and label added in it is rolled back.
                using (Transaction acTrans = acDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open the Block table record Model space for write
                        var acBlkTbl = (BlockTable)acTrans.GetObject(acDoc.Database.BlockTableId, OpenMode.ForWrite);
                        BlockTableRecord acBlkTblRec;
                        acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        int pi = 0;// P Index
                        int pc = 1;// P Counter

                        //Set Total Count //////////////////////////////////////
                        using (StreamReader sr = new StreamReader(csFilePath))
                        {
                            // The first pass only counts lines, blank ones included, to set the
                            // progress bar's maximum.
                            while (sr.Peek() >= 0)
                            {
                                string line = sr.ReadLine().Trim();
                                pi++;
                            }
                        }
                        ////////////////////////////////////
                        Program.AnpProgressBar = new AnpProgressBar("Lettura Punti", "Lettura Punti in corso ...", true, 1, pi);
                        Program.AnpProgressBar.Show(Program.MainPalette);
                        //////////////////////////////////////////

                        using (StreamReader sr = new StreamReader(csFilePath))
                        {
                            // The bar advances only for lines that produced a point, with pc
                            // starting at 1. Lines skipped in this pass still count toward the
                            // maximum.
                            while (sr.Peek() >= 0)
                            {
                                string line = sr.ReadLine().Trim();
                                string[] strListLine = line.Split(csSep);
                                X = 0; Y = 0; Z = 0; numPT = string.Empty;

                                // Empty tokens are dropped, so runs of separators collapse. With a
                                // space separator, "1  2  3" yields three fields, and column
                                // positions count only the non-empty fields.
                                List<string> datalist = new List<string>();
                                for (int i = 0; i < strListLine.Length; i++)
                                {
                                    if (strListLine[i] == "")
                                        continue;
                                    datalist.Add(strListLine[i]);
                                }

                                //N° Pun
                                if (posIdxD != -1 && datalist.Count > posIdxD)
                                    numPT = datalist[posIdxD];

                                //X
                                if (posIdxX != -1 && datalist.Count > posIdxX)
                                    X = AnpCommon.ConvertToDouble(datalist[posIdxX]);

                                //Y
                                if (posIdxY != -1 && datalist.Count > posIdxY)
                                    Y = AnpCommon.ConvertToDouble(datalist[posIdxY]);

                                //Z
                                if (posIdxZ != -1 && datalist.Count > posIdxZ)
                                    Z = AnpCommon.ConvertToDouble(datalist[posIdxZ]);

                                // A line whose fields all give zero draws nothing, such as a blank
                                // line or one too short for the format. A real point at the origin
                                // is skipped the same way.
                                if (X != 0 || Y != 0 || Z != 0)
                                {
                                    var punto = new Point3d(X, Y, Z);

                                    DBPoint idEnt;
                                    AnpPromptMng.InsertPoint(punto, csLayer, acDoc.Database, acBlkTblRec, out idEnt);

                                    pi++;

                                    if (!string.IsNullOrEmpty(numPT))
                                    {
                                        // The label sits on the point itself at height 1, and
                                        // TextIntersectWith depends on that height.
                                        var acText = new DBText();
                                        acText.TextString = numPT;
                                        acText.Position = punto;
                                        acText.Height = 1;

                                        if (!string.IsNullOrEmpty(csLayer + "_TEXT"))
                                            acText.Layer = csLayer + "_TEXT";
                                        //Verifico se lo aggiungo in relazione a quello precedente
                                        if (!TextIntersectWith(acText, PointPrev))
                                        {
                                            AnpPromptMng.InsertText(acDoc.Database, acBlkTblRec, ref acText);
                                            // PointPrev moves only when a label is actually drawn.
                                            // Each new label is therefore tested against the last
                                            // drawn label, not the last point.
                                            PointPrev = punto;
                                        }
                                    }

                                    /////////////////////////////////////////////
                                    Program.ProgressBarChanged("Lettura Punti in corso ...", false, pc++);
                                    ///////////////////////////////////////
                                }
                            }

                            sr.Close();
                        }

                        //////////////////////////////7
                        // Commit the changes and dispose of the transaction
                        acTrans.Commit();
                        acBlkTblRec.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        // Only the stack trace is shown. Execution then goes on to the model step
                        // and closes the dialog as on success.
                        AnpCommon.AnpMessageError(ex.StackTrace);
                    }
                }
            }

            if (m_ckCreateModel.Checked)
            {
                string NomeModello = m_txtModelName.Text;

                AnpModelMng modlMng = new AnpModelMng();

                // A model is created only when no model of that name exists. An existing one is
                // left as is, and the imported points remain in the drawing either way.
                if (!AnpModelMng.ExistModel(NomeModello))
                {
                    var acLayer = new AnpLayer(csLayer, idLayer);
                    var acLayerList = new List<AnpLayer>();
                    acLayerList.Add(acLayer);

                    AnpModelMng.CreateModel(NomeModello, acLayerList);
                }
            }

            // The dialog closes itself here rather than through a DialogResult. The palette is
            // then reinitialized and a zoom-extents command is sent so the imported points come
            // into view.
            this.Close();
            Program.MainPalette.InitializeControl();

            AnpPromptMng.SendToAcadCommand("_zoom _e ");
        }

        /// <summary>
        /// Skips the label when it would overlap the last drawn label. The X test assumes about one
        /// drawing unit per character at height 1. The Y test allows the text height plus 0.5
        /// above. Both tests must hold. For example, "12" at X 101 against a previous X of 100 at
        /// the same Y overlaps, because 101 lies between 100 and 102. Points to the left of or
        /// below the previous one never count as overlapping.
        /// </summary>
        private bool TextIntersectWith(DBText cText, Point3d cPointPrev)
        {
            int Count = cText.TextString.Length;
            if (cText.Position.X > cPointPrev.X && cText.Position.X < cPointPrev.X + Count)
                if (cText.Position.Y >= cPointPrev.Y && cText.Position.Y < cPointPrev.Y + cText.Height + 0.5)
                    return true;
            return false;
        }

        /// <summary>
        /// Applies the same overlap test as the single-point overload to each point in turn. It
        /// returns true at the first overlap and false for an empty list.
        /// </summary>
        private bool TextIntersectWith(DBText cText, List<Point3d> cTextList)
        {
            int Count = cText.TextString.Length;
            foreach (Point3d point in cTextList)
            {
                if (cText.Position.X > point.X && cText.Position.X < point.X + Count)
                    if (cText.Position.Y >= point.Y && cText.Position.Y < point.Y + cText.Height + 0.5)
                        return true;
            }
            return false;
        }

        private void AnpPointsInportDlg_Load(object sender, EventArgs e)
        {
            // Selects the sixth format entry so SelectedItem is set before OK can be pressed.
            m_cmbFormatFile.SelectedIndex = 5;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            var res = openFileDialog1.ShowDialog();
            // Cancelling keeps any path chosen earlier.
            if (res == DialogResult.Cancel)
                return;

            m_txtFilePath.Text = openFileDialog1.FileName;
        }

        private void m_ckCreateModel_CheckedChanged(object sender, EventArgs e)
        {
            // The model name box is editable only while model creation is checked.
            m_txtModelName.Enabled = m_ckCreateModel.Checked;
        }
        #endregion

    }
}
