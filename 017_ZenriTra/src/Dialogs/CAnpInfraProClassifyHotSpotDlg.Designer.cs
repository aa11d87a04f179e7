using System.ComponentModel;
using System.Windows.Forms;

namespace ZenriTra.Dialogs
{
    partial class CAnpInfraProClassifyHotSpotDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;



        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblOutFolder = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_btnAddMeasure = new System.Windows.Forms.Button();
            this.labelMin = new System.Windows.Forms.Label();
            this.labelMax = new System.Windows.Forms.Label();
            this.m_pctBoxScale = new System.Windows.Forms.PictureBox();
            this.m_pctImage = new Cyotek.Windows.Forms.ImageBox();
            this.m_btnRemoveMeasure = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnRemoveTempRef = new System.Windows.Forms.Button();
            this.m_btnAddRefTemp = new System.Windows.Forms.Button();
            this.m_lblInfoClass = new System.Windows.Forms.Label();
            this.m_lblInfoCoord = new System.Windows.Forms.Label();
            this.m_cGridViewClass = new System.Windows.Forms.DataGridView();
            this.m_cNumHotSpot = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_cClass = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_cTemp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_btnAddRow = new System.Windows.Forms.Button();
            this.m_btnDeleteRow = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtZone = new System.Windows.Forms.TextBox();
            this.m_txtRow = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_txtColumn = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtPosition = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_lblMediumTemperature = new System.Windows.Forms.Label();
            this.m_txtFlightCode = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.m_cFlightDate = new System.Windows.Forms.DateTimePicker();
            this.m_txtPlantCode = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.m_txtNote = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.m_txtDroneCode = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.m_txtNote1 = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_pctBoxScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cGridViewClass)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblOutFolder
            // 
            this.m_lblOutFolder.AutoSize = true;
            this.m_lblOutFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblOutFolder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.m_lblOutFolder.Location = new System.Drawing.Point(362, 328);
            this.m_lblOutFolder.Name = "m_lblOutFolder";
            this.m_lblOutFolder.Size = new System.Drawing.Size(0, 20);
            this.m_lblOutFolder.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(158, 24);
            this.label1.TabIndex = 64;
            this.label1.Text = "Selected image:";
            // 
            // m_btnAddMeasure
            // 
            this.m_btnAddMeasure.Location = new System.Drawing.Point(16, 554);
            this.m_btnAddMeasure.Name = "m_btnAddMeasure";
            this.m_btnAddMeasure.Size = new System.Drawing.Size(130, 23);
            this.m_btnAddMeasure.TabIndex = 11;
            this.m_btnAddMeasure.Text = "Classify measurements";
            this.m_btnAddMeasure.UseVisualStyleBackColor = true;
            this.m_btnAddMeasure.Click += new System.EventHandler(this.m_btnAddMeasure_Click);
            // 
            // labelMin
            // 
            this.labelMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMin.AutoSize = true;
            this.labelMin.ForeColor = System.Drawing.Color.White;
            this.labelMin.Location = new System.Drawing.Point(658, 525);
            this.labelMin.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(43, 13);
            this.labelMin.TabIndex = 69;
            this.labelMin.Text = "777777";
            this.labelMin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelMax
            // 
            this.labelMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMax.AutoSize = true;
            this.labelMax.ForeColor = System.Drawing.Color.White;
            this.labelMax.Location = new System.Drawing.Point(658, 45);
            this.labelMax.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelMax.Name = "labelMax";
            this.labelMax.Size = new System.Drawing.Size(43, 13);
            this.labelMax.TabIndex = 68;
            this.labelMax.Text = "777777";
            this.labelMax.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_pctBoxScale
            // 
            this.m_pctBoxScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pctBoxScale.BackColor = System.Drawing.Color.White;
            this.m_pctBoxScale.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pctBoxScale.Location = new System.Drawing.Point(659, 61);
            this.m_pctBoxScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_pctBoxScale.Name = "m_pctBoxScale";
            this.m_pctBoxScale.Size = new System.Drawing.Size(30, 461);
            this.m_pctBoxScale.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_pctBoxScale.TabIndex = 67;
            this.m_pctBoxScale.TabStop = false;
            // 
            // m_pctImage
            // 
            this.m_pctImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pctImage.AutoScroll = true;
            this.m_pctImage.AutoSize = false;
            this.m_pctImage.BackColor = System.Drawing.SystemColors.Window;
            this.m_pctImage.Location = new System.Drawing.Point(16, 36);
            this.m_pctImage.Name = "m_pctImage";
            this.m_pctImage.Size = new System.Drawing.Size(640, 512);
            this.m_pctImage.TabIndex = 66;
            this.m_pctImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_pctImage_MouseDown);
            this.m_pctImage.MouseLeave += new System.EventHandler(this.M_pctImage_MouseLeave);
            this.m_pctImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.M_pctImage_MouseMove);
            this.m_pctImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.M_pctImage_MouseUp);
            // 
            // m_btnRemoveMeasure
            // 
            this.m_btnRemoveMeasure.Location = new System.Drawing.Point(161, 554);
            this.m_btnRemoveMeasure.Name = "m_btnRemoveMeasure";
            this.m_btnRemoveMeasure.Size = new System.Drawing.Size(107, 23);
            this.m_btnRemoveMeasure.TabIndex = 12;
            this.m_btnRemoveMeasure.Text = "Remove measure";
            this.m_btnRemoveMeasure.UseVisualStyleBackColor = true;
            this.m_btnRemoveMeasure.Click += new System.EventHandler(this.m_btnRemoveMeasure_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(691, 61);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 20);
            this.label2.TabIndex = 71;
            this.label2.Text = "Anomaly legend:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCancel.Location = new System.Drawing.Point(921, 694);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 18;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnOk.Location = new System.Drawing.Point(840, 694);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 17;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnRemoveTempRef
            // 
            this.m_btnRemoveTempRef.Location = new System.Drawing.Point(494, 554);
            this.m_btnRemoveTempRef.Name = "m_btnRemoveTempRef";
            this.m_btnRemoveTempRef.Size = new System.Drawing.Size(162, 23);
            this.m_btnRemoveTempRef.TabIndex = 14;
            this.m_btnRemoveTempRef.Text = "Remove reference temperature";
            this.m_btnRemoveTempRef.UseVisualStyleBackColor = true;
            this.m_btnRemoveTempRef.Click += new System.EventHandler(this.m_btnRemoveTempRef_Click);
            // 
            // m_btnAddRefTemp
            // 
            this.m_btnAddRefTemp.Location = new System.Drawing.Point(326, 554);
            this.m_btnAddRefTemp.Name = "m_btnAddRefTemp";
            this.m_btnAddRefTemp.Size = new System.Drawing.Size(162, 23);
            this.m_btnAddRefTemp.TabIndex = 13;
            this.m_btnAddRefTemp.Text = "Add reference temperature";
            this.m_btnAddRefTemp.UseVisualStyleBackColor = true;
            this.m_btnAddRefTemp.Click += new System.EventHandler(this.m_btnAddRefTemp_Click);
            // 
            // m_lblInfoClass
            // 
            this.m_lblInfoClass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblInfoClass.AutoSize = true;
            this.m_lblInfoClass.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblInfoClass.ForeColor = System.Drawing.Color.Crimson;
            this.m_lblInfoClass.Location = new System.Drawing.Point(13, 600);
            this.m_lblInfoClass.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblInfoClass.Name = "m_lblInfoClass";
            this.m_lblInfoClass.Size = new System.Drawing.Size(134, 20);
            this.m_lblInfoClass.TabIndex = 80;
            this.m_lblInfoClass.Text = "Info Classification";
            this.m_lblInfoClass.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblInfoCoord
            // 
            this.m_lblInfoCoord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblInfoCoord.AutoSize = true;
            this.m_lblInfoCoord.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblInfoCoord.ForeColor = System.Drawing.Color.Crimson;
            this.m_lblInfoCoord.Location = new System.Drawing.Point(13, 700);
            this.m_lblInfoCoord.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblInfoCoord.Name = "m_lblInfoCoord";
            this.m_lblInfoCoord.Size = new System.Drawing.Size(91, 20);
            this.m_lblInfoCoord.TabIndex = 80;
            this.m_lblInfoCoord.Text = "Coordinate:";
            this.m_lblInfoCoord.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_cGridViewClass
            // 
            this.m_cGridViewClass.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.m_cGridViewClass.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_cGridViewClass.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_cNumHotSpot,
            this.m_cClass,
            this.m_cTemp});
            this.m_cGridViewClass.Location = new System.Drawing.Point(700, 90);
            this.m_cGridViewClass.Name = "m_cGridViewClass";
            this.m_cGridViewClass.Size = new System.Drawing.Size(250, 220);
            this.m_cGridViewClass.TabIndex = 78;
            // 
            // m_cNumHotSpot
            // 
            this.m_cNumHotSpot.HeaderText = "Hot Spot";
            this.m_cNumHotSpot.Name = "m_cNumHotSpot";
            this.m_cNumHotSpot.ReadOnly = true;
            this.m_cNumHotSpot.Width = 70;
            // 
            // m_cClass
            // 
            this.m_cClass.HeaderText = "Class";
            this.m_cClass.Name = "m_cClass";
            this.m_cClass.Width = 60;
            // 
            // m_cTemp
            // 
            this.m_cTemp.HeaderText = "Temp.C°";
            this.m_cTemp.Name = "m_cTemp";
            this.m_cTemp.Width = 60;
            // 
            // m_btnAddRow
            // 
            this.m_btnAddRow.Location = new System.Drawing.Point(700, 320);
            this.m_btnAddRow.Name = "m_btnAddRow";
            this.m_btnAddRow.Size = new System.Drawing.Size(87, 23);
            this.m_btnAddRow.TabIndex = 15;
            this.m_btnAddRow.Text = "Add Row";
            this.m_btnAddRow.UseVisualStyleBackColor = true;
            this.m_btnAddRow.Click += new System.EventHandler(this.m_btnAddRow_Click);
            // 
            // m_btnDeleteRow
            // 
            this.m_btnDeleteRow.Location = new System.Drawing.Point(800, 320);
            this.m_btnDeleteRow.Name = "m_btnDeleteRow";
            this.m_btnDeleteRow.Size = new System.Drawing.Size(87, 23);
            this.m_btnDeleteRow.TabIndex = 16;
            this.m_btnDeleteRow.Text = "Delete Row";
            this.m_btnDeleteRow.UseVisualStyleBackColor = true;
            this.m_btnDeleteRow.Click += new System.EventHandler(this.m_btnDeleteRow_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(734, 361);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 13);
            this.label3.TabIndex = 81;
            this.label3.Text = "Zone:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtZone
            // 
            this.m_txtZone.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.m_txtZone.Location = new System.Drawing.Point(909, 358);
            this.m_txtZone.Name = "m_txtZone";
            this.m_txtZone.Size = new System.Drawing.Size(87, 20);
            this.m_txtZone.TabIndex = 1;
            // 
            // m_txtRow
            // 
            this.m_txtRow.Location = new System.Drawing.Point(909, 384);
            this.m_txtRow.Name = "m_txtRow";
            this.m_txtRow.Size = new System.Drawing.Size(87, 20);
            this.m_txtRow.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(734, 387);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 83;
            this.label4.Text = "Row:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtColumn
            // 
            this.m_txtColumn.Location = new System.Drawing.Point(909, 410);
            this.m_txtColumn.Name = "m_txtColumn";
            this.m_txtColumn.Size = new System.Drawing.Size(87, 20);
            this.m_txtColumn.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(734, 413);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 13);
            this.label5.TabIndex = 85;
            this.label5.Text = "Column:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtPosition
            // 
            this.m_txtPosition.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.m_txtPosition.Location = new System.Drawing.Point(909, 436);
            this.m_txtPosition.Name = "m_txtPosition";
            this.m_txtPosition.Size = new System.Drawing.Size(87, 20);
            this.m_txtPosition.TabIndex = 4;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(734, 439);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 87;
            this.label6.Text = "Position:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblMediumTemperature
            // 
            this.m_lblMediumTemperature.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblMediumTemperature.AutoSize = true;
            this.m_lblMediumTemperature.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblMediumTemperature.ForeColor = System.Drawing.Color.Crimson;
            this.m_lblMediumTemperature.Location = new System.Drawing.Point(733, 655);
            this.m_lblMediumTemperature.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_lblMediumTemperature.Name = "m_lblMediumTemperature";
            this.m_lblMediumTemperature.Size = new System.Drawing.Size(160, 20);
            this.m_lblMediumTemperature.TabIndex = 89;
            this.m_lblMediumTemperature.Text = "Medium temperature:";
            this.m_lblMediumTemperature.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtFlightCode
            // 
            this.m_txtFlightCode.Location = new System.Drawing.Point(909, 462);
            this.m_txtFlightCode.Name = "m_txtFlightCode";
            this.m_txtFlightCode.Size = new System.Drawing.Size(87, 20);
            this.m_txtFlightCode.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(734, 465);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(62, 13);
            this.label7.TabIndex = 90;
            this.label7.Text = "Flight code:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.White;
            this.label8.Location = new System.Drawing.Point(734, 491);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(61, 13);
            this.label8.TabIndex = 92;
            this.label8.Text = "Flight Date:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_cFlightDate
            // 
            this.m_cFlightDate.CustomFormat = "";
            this.m_cFlightDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.m_cFlightDate.Location = new System.Drawing.Point(909, 488);
            this.m_cFlightDate.Name = "m_cFlightDate";
            this.m_cFlightDate.Size = new System.Drawing.Size(87, 20);
            this.m_cFlightDate.TabIndex = 6;
            // 
            // m_txtPlantCode
            // 
            this.m_txtPlantCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.m_txtPlantCode.Location = new System.Drawing.Point(909, 514);
            this.m_txtPlantCode.Name = "m_txtPlantCode";
            this.m_txtPlantCode.Size = new System.Drawing.Size(87, 20);
            this.m_txtPlantCode.TabIndex = 7;
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(734, 517);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(61, 13);
            this.label9.TabIndex = 94;
            this.label9.Text = "Plant code:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtNote
            // 
            this.m_txtNote.AcceptsReturn = true;
            this.m_txtNote.Location = new System.Drawing.Point(781, 592);
            this.m_txtNote.Multiline = true;
            this.m_txtNote.Name = "m_txtNote";
            this.m_txtNote.Size = new System.Drawing.Size(215, 50);
            this.m_txtNote.TabIndex = 10;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(734, 595);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(42, 13);
            this.label10.TabIndex = 96;
            this.label10.Text = "Note 2:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtDroneCode
            // 
            this.m_txtDroneCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.m_txtDroneCode.Location = new System.Drawing.Point(909, 540);
            this.m_txtDroneCode.Name = "m_txtDroneCode";
            this.m_txtDroneCode.Size = new System.Drawing.Size(87, 20);
            this.m_txtDroneCode.TabIndex = 8;
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.ForeColor = System.Drawing.Color.White;
            this.label11.Location = new System.Drawing.Point(734, 543);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(66, 13);
            this.label11.TabIndex = 99;
            this.label11.Text = "Drone code:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtNote1
            // 
            this.m_txtNote1.Location = new System.Drawing.Point(909, 566);
            this.m_txtNote1.Name = "m_txtNote1";
            this.m_txtNote1.Size = new System.Drawing.Size(87, 20);
            this.m_txtNote1.TabIndex = 9;
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label12.AutoSize = true;
            this.label12.ForeColor = System.Drawing.Color.White;
            this.label12.Location = new System.Drawing.Point(734, 569);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(42, 13);
            this.label12.TabIndex = 100;
            this.label12.Text = "Note 1:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CAnpInfraProClassifyHotSpotDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Controls.Add(this.m_txtNote1);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.m_txtDroneCode);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.m_txtNote);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.m_txtPlantCode);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.m_cFlightDate);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.m_txtFlightCode);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.m_lblMediumTemperature);
            this.Controls.Add(this.m_txtPosition);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_txtColumn);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_txtRow);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_txtZone);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_btnAddRow);
            this.Controls.Add(this.m_btnDeleteRow);
            this.Controls.Add(this.m_cGridViewClass);
            this.Controls.Add(this.m_lblInfoCoord);
            this.Controls.Add(this.m_lblInfoClass);
            this.Controls.Add(this.m_btnRemoveTempRef);
            this.Controls.Add(this.m_btnAddRefTemp);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_btnRemoveMeasure);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.m_pctBoxScale);
            this.Controls.Add(this.m_pctImage);
            this.Controls.Add(this.m_btnAddMeasure);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_lblOutFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CAnpInfraProClassifyHotSpotDlg";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InfraPro Select Hot Spot";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CAnpInfraProClassifyHotSpotDlg_FormClosing);
            this.Load += new System.EventHandler(this.CAnpInfraProSelectImageDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_pctBoxScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cGridViewClass)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Label m_lblOutFolder;
        private Label label1;
        private Button m_btnAddMeasure;
        private Label labelMin;
        private Label labelMax;
        private PictureBox m_pctBoxScale;
        private Cyotek.Windows.Forms.ImageBox m_pctImage;
        private Button m_btnRemoveMeasure;
        private Label label2;
        private Button m_btnCancel;
        private Button m_btnOk;
        private Button m_btnRemoveTempRef;
        private Button m_btnAddRefTemp;
        private Label m_lblInfoClass;
        private Label m_lblInfoCoord;
        private DataGridView m_cGridViewClass;
        private DataGridViewTextBoxColumn m_cNumHotSpot;
        private DataGridViewTextBoxColumn m_cClass;
        private DataGridViewTextBoxColumn m_cTemp;
        private Button m_btnAddRow;
        private Button m_btnDeleteRow;
        private Label label3;
        private TextBox m_txtZone;
        private TextBox m_txtRow;
        private Label label4;
        private TextBox m_txtColumn;
        private Label label5;
        private TextBox m_txtPosition;
        private Label label6;
        private Label m_lblMediumTemperature;
        private TextBox m_txtFlightCode;
        private Label label7;
        private Label label8;
        private DateTimePicker m_cFlightDate;
        private TextBox m_txtPlantCode;
        private Label label9;
        private TextBox m_txtNote;
        private Label label10;
        private TextBox m_txtDroneCode;
        private Label label11;
        private TextBox m_txtNote1;
        private Label label12;
    }
}
