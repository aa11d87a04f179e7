namespace ZenriTra.Dialogs.GeoMap {
	partial class AnpGeoDsmDlg {
		System.ComponentModel.IContainer components;
		System.Windows.Forms.Button BtnOk;
		System.Windows.Forms.Button button1;
		System.Windows.Forms.Label label1;
		System.Windows.Forms.Button button2;
		System.Windows.Forms.Button button3;
		System.Windows.Forms.Label label2;
		System.Windows.Forms.Button BtnHelp;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			BtnOk = new System.Windows.Forms.Button();
			button1 = new System.Windows.Forms.Button();
			label1 = new System.Windows.Forms.Label();
			button2 = new System.Windows.Forms.Button();
			button3 = new System.Windows.Forms.Button();
			label2 = new System.Windows.Forms.Label();
			BtnHelp = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// BtnOk
			// 
			this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOk.Location = new System.Drawing.Point(303, 202);
			this.BtnOk.Name = "BtnOk";
			this.BtnOk.Size = new System.Drawing.Size(75, 23);
			this.BtnOk.TabIndex = 0;
			this.BtnOk.Text = "OK";
			this.BtnOk.UseVisualStyleBackColor = true;
			this.BtnOk.Click += this.BtnOk_Click;
			// 
			// button1
			// 
			button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			button1.Location = new System.Drawing.Point(403, 202);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(75, 23);
			button1.TabIndex = 1;
			button1.Text = "Cancel";
			button1.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(26, 56);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(41, 13);
			label1.TabIndex = 3;
			label1.Text = "Tif File:";
			// 
			// button2
			// 
			button2.Location = new System.Drawing.Point(73, 51);
			button2.Name = "button2";
			button2.Size = new System.Drawing.Size(400, 23);
			button2.TabIndex = 4;
			button2.Text = "File Tif...";
			button2.UseVisualStyleBackColor = true;
			button2.Click += this.button2_Click;
			// 
			// button3
			// 
			button3.Location = new System.Drawing.Point(73, 107);
			button3.Name = "button3";
			button3.Size = new System.Drawing.Size(400, 23);
			button3.TabIndex = 6;
			button3.Text = "File Kml ...";
			button3.UseVisualStyleBackColor = true;
			button3.Click += this.button3_Click;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(19, 112);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(46, 13);
			label2.TabIndex = 5;
			label2.Text = "Kml File:";
			// 
			// BtnHelp
			// 
			this.BtnHelp.Location = new System.Drawing.Point(73, 149);
			this.BtnHelp.Name = "BtnHelp";
			this.BtnHelp.Size = new System.Drawing.Size(139, 76);
			this.BtnHelp.TabIndex = 7;
			this.BtnHelp.Text = "Help";
			this.BtnHelp.UseVisualStyleBackColor = true;
			this.BtnHelp.Click += this.BtnHelp_Click;
			// 
			// AnpGeoDsmDlg
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(485, 237);
			Controls.Add(this.BtnHelp);
			Controls.Add(button3);
			Controls.Add(label2);
			Controls.Add(button2);
			Controls.Add(label1);
			Controls.Add(button1);
			Controls.Add(BtnOk);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AnpGeoDsmDlg";
			Text = "Melbelix DSM Creator";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
