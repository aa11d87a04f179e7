/*
 * Modal box that shows two lines of text above one OK button. Callers fill it through the Row1 and
 * Row2 setters before showing it. The button's DialogResult.OK closes the form and is returned
 * from ShowDialog.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

using ZenriTra;
using ZenriTra.PaletteSet;

namespace ZenriTra.Dialogs.Spianamenti
{
	public class AnpSpVolumiHorizDlgShowDlg : Form
	{
	    public AnpSpVolumiHorizDlgShowDlg()
	    {
	        InitializeComponent();
	    }
	    // Value properties
	    public string Row1 { set { this.m_lblRow1.Text = value; } }
	    public string Row2 { set { this.m_lblRow2.Text = value; } }

	    protected override void Dispose(bool disposing)
	    {
	        if (disposing && (components != null))
	        {
	            components.Dispose();
	        }
	        base.Dispose(disposing);
	    }

	    #region Windows Form Designer generated code

	    /// <summary>
	    ///  Required method for Designer support - do not modify
	    ///  the contents of this method with the code editor.
	    /// </summary>
	    private void InitializeComponent()
	    {
			this.m_lblRow1 = new System.Windows.Forms.Label();
			this.m_lblRow2 = new System.Windows.Forms.Label();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblRow1
			// 
			this.m_lblRow1.AccessibleName = "";
			this.m_lblRow1.AutoSize = true;
			this.m_lblRow1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblRow1.Location = new System.Drawing.Point(131, 68);
			this.m_lblRow1.Name = "m_lblRow1";
			this.m_lblRow1.Size = new System.Drawing.Size(48, 25);
			this.m_lblRow1.TabIndex = 0;
			this.m_lblRow1.Text = "......";
			// 
			// m_lblRow2
			// 
			this.m_lblRow2.AccessibleName = "";
			this.m_lblRow2.AutoSize = true;
			this.m_lblRow2.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblRow2.Location = new System.Drawing.Point(131, 130);
			this.m_lblRow2.Name = "m_lblRow2";
			this.m_lblRow2.Size = new System.Drawing.Size(48, 25);
			this.m_lblRow2.TabIndex = 1;
			this.m_lblRow2.Text = "......";
			// 
			// m_btnOK
			// 
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_btnOK.Location = new System.Drawing.Point(383, 213);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(91, 35);
			this.m_btnOK.TabIndex = 2;
			this.m_btnOK.Text = "OK";
			this.m_btnOK.UseVisualStyleBackColor = true;
			// 
			// AnpSpVolumiHorizDlgShowDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(486, 260);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_lblRow2);
			this.Controls.Add(this.m_lblRow1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnpSpVolumiHorizDlgShowDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "AnpSpVolumiHorizDlgShowDlg";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		/// <summary>
		/// Holds designer-created components, if any. Dispose releases them only when disposing is
		/// true.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label m_lblRow1;
		private System.Windows.Forms.Label m_lblRow2;
		private System.Windows.Forms.Button m_btnOK;
	    #endregion
	}
}
