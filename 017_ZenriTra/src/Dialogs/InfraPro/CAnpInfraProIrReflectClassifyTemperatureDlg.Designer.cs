namespace ZenriTra.Dialogs.InfraPro
{
    partial class CAnpInfraProIrReflectClassifyTemperatureDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_btnSave = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            m_btnSample = new System.Windows.Forms.Button();
            m_txtTemperature = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            m_txtPosition = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            m_txtColumn = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            m_txtRow = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            m_txtZone = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            m_btnClassify = new System.Windows.Forms.Button();
            m_txtAnomaly = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            m_txtDelta = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            m_txtAVG = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            groupBox3 = new System.Windows.Forms.GroupBox();
            m_txtImplantCode = new System.Windows.Forms.TextBox();
            m_txtFlightCode = new System.Windows.Forms.TextBox();
            label12 = new System.Windows.Forms.Label();
            label11 = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            m_txtNote = new System.Windows.Forms.TextBox();
            m_cFlightDate = new System.Windows.Forms.TextBox();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // m_btnSave
            // 
            m_btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            m_btnSave.Location = new System.Drawing.Point(269, 393);
            m_btnSave.Name = "m_btnSave";
            m_btnSave.Size = new System.Drawing.Size(75, 30);
            m_btnSave.TabIndex = 15;
            m_btnSave.Text = "OK";
            m_btnSave.UseVisualStyleBackColor = true;
            m_btnSave.Click += m_btnSave_Click;
            // 
            // m_btnCancel
            // 
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            m_btnCancel.Location = new System.Drawing.Point(354, 393);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new System.Drawing.Size(75, 30);
            m_btnCancel.TabIndex = 16;
            m_btnCancel.Text = "Cancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += m_btnCancel_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(m_btnSample);
            groupBox1.Controls.Add(m_txtTemperature);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(m_txtPosition);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(m_txtColumn);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(m_txtRow);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(m_txtZone);
            groupBox1.Controls.Add(label1);
            groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            groupBox1.Location = new System.Drawing.Point(12, 130);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(417, 123);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "Identify HotSpot";
            // 
            // m_btnSample
            // 
            m_btnSample.Location = new System.Drawing.Point(339, 37);
            m_btnSample.Name = "m_btnSample";
            m_btnSample.Size = new System.Drawing.Size(70, 30);
            m_btnSample.TabIndex = 10;
            m_btnSample.Text = "Sample";
            m_btnSample.UseVisualStyleBackColor = true;
            m_btnSample.Click += m_btnSample_Click;
            // 
            // m_txtTemperature
            // 
            m_txtTemperature.Location = new System.Drawing.Point(67, 93);
            m_txtTemperature.Name = "m_txtTemperature";
            m_txtTemperature.Size = new System.Drawing.Size(50, 22);
            m_txtTemperature.TabIndex = 9;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(64, 70);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(110, 16);
            label5.TabIndex = 8;
            label5.Text = "Temperature (°C)";
            // 
            // m_txtPosition
            // 
            m_txtPosition.Location = new System.Drawing.Point(6, 93);
            m_txtPosition.Name = "m_txtPosition";
            m_txtPosition.Size = new System.Drawing.Size(35, 22);
            m_txtPosition.TabIndex = 8;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(2, 70);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(56, 16);
            label4.TabIndex = 6;
            label4.Text = "Position";
            // 
            // m_txtColumn
            // 
            m_txtColumn.Location = new System.Drawing.Point(121, 45);
            m_txtColumn.Name = "m_txtColumn";
            m_txtColumn.Size = new System.Drawing.Size(35, 22);
            m_txtColumn.TabIndex = 7;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(118, 22);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(53, 16);
            label3.TabIndex = 4;
            label3.Text = "Column";
            // 
            // m_txtRow
            // 
            m_txtRow.Location = new System.Drawing.Point(70, 45);
            m_txtRow.Name = "m_txtRow";
            m_txtRow.Size = new System.Drawing.Size(35, 22);
            m_txtRow.TabIndex = 6;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(66, 22);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(35, 16);
            label2.TabIndex = 2;
            label2.Text = "Row";
            // 
            // m_txtZone
            // 
            m_txtZone.Location = new System.Drawing.Point(6, 45);
            m_txtZone.Name = "m_txtZone";
            m_txtZone.Size = new System.Drawing.Size(51, 22);
            m_txtZone.TabIndex = 5;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(2, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(39, 16);
            label1.TabIndex = 0;
            label1.Text = "Zone";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(m_btnClassify);
            groupBox2.Controls.Add(m_txtAnomaly);
            groupBox2.Controls.Add(label8);
            groupBox2.Controls.Add(m_txtDelta);
            groupBox2.Controls.Add(label7);
            groupBox2.Controls.Add(m_txtAVG);
            groupBox2.Controls.Add(label6);
            groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            groupBox2.Location = new System.Drawing.Point(12, 259);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(417, 131);
            groupBox2.TabIndex = 3;
            groupBox2.TabStop = false;
            groupBox2.Text = "Classify temperature";
            // 
            // m_btnClassify
            // 
            m_btnClassify.Enabled = false;
            m_btnClassify.Location = new System.Drawing.Point(339, 45);
            m_btnClassify.Name = "m_btnClassify";
            m_btnClassify.Size = new System.Drawing.Size(70, 30);
            m_btnClassify.TabIndex = 14;
            m_btnClassify.Text = "Classify";
            m_btnClassify.UseVisualStyleBackColor = true;
            m_btnClassify.Click += m_btnClassify_Click;
            // 
            // m_txtAnomaly
            // 
            m_txtAnomaly.Enabled = false;
            m_txtAnomaly.Location = new System.Drawing.Point(6, 101);
            m_txtAnomaly.Name = "m_txtAnomaly";
            m_txtAnomaly.Size = new System.Drawing.Size(40, 22);
            m_txtAnomaly.TabIndex = 13;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(2, 78);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(93, 16);
            label8.TabIndex = 15;
            label8.Text = "Anomaly level";
            // 
            // m_txtDelta
            // 
            m_txtDelta.Enabled = false;
            m_txtDelta.Location = new System.Drawing.Point(101, 53);
            m_txtDelta.Name = "m_txtDelta";
            m_txtDelta.Size = new System.Drawing.Size(40, 22);
            m_txtDelta.TabIndex = 12;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(101, 30);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(64, 16);
            label7.TabIndex = 13;
            label7.Text = "Delta (°C)";
            // 
            // m_txtAVG
            // 
            m_txtAVG.Enabled = false;
            m_txtAVG.Location = new System.Drawing.Point(6, 53);
            m_txtAVG.Name = "m_txtAVG";
            m_txtAVG.Size = new System.Drawing.Size(40, 22);
            m_txtAVG.TabIndex = 11;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(2, 30);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(84, 16);
            label6.TabIndex = 11;
            label6.Text = "Average (°C)";
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(m_cFlightDate);
            groupBox3.Controls.Add(m_txtImplantCode);
            groupBox3.Controls.Add(m_txtFlightCode);
            groupBox3.Controls.Add(label12);
            groupBox3.Controls.Add(label11);
            groupBox3.Controls.Add(label10);
            groupBox3.Controls.Add(label9);
            groupBox3.Controls.Add(m_txtNote);
            groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            groupBox3.Location = new System.Drawing.Point(12, 4);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(417, 120);
            groupBox3.TabIndex = 4;
            groupBox3.TabStop = false;
            // 
            // m_txtImplantCode
            // 
            m_txtImplantCode.Location = new System.Drawing.Point(6, 41);
            m_txtImplantCode.Name = "m_txtImplantCode";
            m_txtImplantCode.Size = new System.Drawing.Size(100, 22);
            m_txtImplantCode.TabIndex = 1;
            // 
            // m_txtFlightCode
            // 
            m_txtFlightCode.Location = new System.Drawing.Point(112, 41);
            m_txtFlightCode.Name = "m_txtFlightCode";
            m_txtFlightCode.Size = new System.Drawing.Size(100, 22);
            m_txtFlightCode.TabIndex = 2;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(3, 66);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(37, 16);
            label12.TabIndex = 21;
            label12.Text = "Date";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(108, 17);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(74, 16);
            label11.TabIndex = 20;
            label11.Text = "Flight code";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(2, 17);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(85, 16);
            label10.TabIndex = 19;
            label10.Text = "Implant code";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(215, 17);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(37, 16);
            label9.TabIndex = 18;
            label9.Text = "Note";
            // 
            // m_txtNote
            // 
            m_txtNote.Location = new System.Drawing.Point(218, 40);
            m_txtNote.Multiline = true;
            m_txtNote.Name = "m_txtNote";
            m_txtNote.Size = new System.Drawing.Size(191, 69);
            m_txtNote.TabIndex = 4;
            // 
            // m_cFlightDate
            // 
            m_cFlightDate.Location = new System.Drawing.Point(5, 83);
            m_cFlightDate.Name = "m_cFlightDate";
            m_cFlightDate.Size = new System.Drawing.Size(207, 26);
            m_cFlightDate.TabIndex = 22;
            // 
            // CAnpInfraProIrReflectClassifyTemperatureDlg
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            ClientSize = new System.Drawing.Size(441, 427);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(m_btnCancel);
            Controls.Add(m_btnSave);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CAnpInfraProIrReflectClassifyTemperatureDlg";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "IR Reflectance Classify Temperature";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button m_btnSave;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtRow;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtZone;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox m_txtTemperature;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox m_txtPosition;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtColumn;
        private System.Windows.Forms.Button m_btnSample;
        private System.Windows.Forms.Button m_btnClassify;
        private System.Windows.Forms.TextBox m_txtAnomaly;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox m_txtDelta;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox m_txtAVG;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox m_txtNote;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox m_txtImplantCode;
        private System.Windows.Forms.TextBox m_txtFlightCode;
        private System.Windows.Forms.TextBox m_cFlightDate;
    }
}
