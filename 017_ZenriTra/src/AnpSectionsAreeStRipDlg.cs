/*
 * Lets the user pick a contiguous run of sections by choosing a first and a last entry from the
 * same list. Load fills both combo boxes with that list in the same order. The OK handler turns
 * the two chosen indexes into SectionOut and copies the checkbox into ClearAree. Callers read both
 * after an OK result; SectionOut stays null otherwise.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using ZenriTra.Properties;

namespace ZenriTra
{
	public class AnpSectionsAreeStRipDlg : Form
	{
		private AnpProfile m_cProfile;
		private List<AnpSection> m_cSectionsList;
		List<AnpSection> m_cSectionOut;
		private System.ComponentModel.IContainer components;
		private bool m_bClearAree;
		private ComboBox m_cmbSectionsEnd;
		private Label label1;
		private ComboBox m_cmbSectionsStart;
		private Label label3;
		private Label m_lblTitolo;
		private CheckBox m_ckClearAree;

		public bool ClearAree
		{
			get { return m_bClearAree; }
			// OK overwrites this field with the checkbox state; the setter does not change the
			// checkbox.
			set { m_bClearAree = value; }
		}
		/// <summary>
		/// Null until OK succeeds; afterwards a new list holding the chosen range in list order.
		/// </summary>
		public List<AnpSection> SectionOut
		{
			get { return m_cSectionOut; }
		}

		public AnpSectionsAreeStRipDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
		{
			InitializeComponent();

			m_cmbSectionsStart.DisplayMember =
				m_cmbSectionsEnd.DisplayMember = "Name";

			m_cProfile = cProfile;
			m_cSectionsList = cSectionsList;
		}

		private void AnpSectionsAreeStRipDlg_Load(object sender, EventArgs e)
		{
			foreach (AnpSection cSect in m_cSectionsList)
			{
				m_cmbSectionsStart.Items.Add(cSect);
				m_cmbSectionsEnd.Items.Add(cSect);
			}

			// With an empty list nothing is selected, so OK stops at the first warning; otherwise
			// the defaults span the whole list.
			if (m_cSectionsList.Count > 0)
			{
				m_cmbSectionsStart.SelectedIndex = 0;
				m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
			}
		}

		private void m_btnOk_Click(object sender, EventArgs e)
		{
			if (m_cmbSectionsStart.SelectedIndex == -1)
			{
				AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectStartSel);
				return;
			}

			if (m_cmbSectionsEnd.SelectedIndex == -1)
			{
				AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectEndSel);
				return;
			}

			// Start must not come after end; picking one section twice selects just that section.
			if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
			{
				AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
				return;
			}

			m_cSectionOut = new List<AnpSection>();
			// Both combos hold identical items, so the start combo's items stand for the list:
			// with start 1 and end 3 of five sections, the sections at 1, 2 and 3 are returned.
			for (int i = 0; i < m_cmbSectionsStart.Items.Count; i++)
			{
				if (i >= m_cmbSectionsStart.SelectedIndex && i <= m_cmbSectionsEnd.SelectedIndex)
				{
					AnpSection cSect = m_cmbSectionsStart.Items[i] as AnpSection;
					m_cSectionOut.Add(cSect);
				}
			}

			m_bClearAree = m_ckClearAree.Checked;

			DialogResult = DialogResult.OK;

			Close();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Button m_btnOk;
			System.Windows.Forms.Button m_btnCancel;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsAreeStRipDlg));
			this.m_cmbSectionsEnd = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.m_cmbSectionsStart = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.m_ckClearAree = new System.Windows.Forms.CheckBox();
			m_btnOk = new System.Windows.Forms.Button();
			m_btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_btnOk
			// 
			resources.ApplyResources(m_btnOk, "m_btnOk");
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			m_btnOk.Name = "m_btnOk";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += m_btnOk_Click;
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(m_btnCancel, "m_btnCancel");
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_cmbSectionsEnd
			// 
			this.m_cmbSectionsEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbSectionsEnd.FormattingEnabled = true;
			resources.ApplyResources(this.m_cmbSectionsEnd, "m_cmbSectionsEnd");
			this.m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_cmbSectionsStart
			// 
			this.m_cmbSectionsStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbSectionsStart.FormattingEnabled = true;
			resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
			this.m_cmbSectionsStart.Name = "m_cmbSectionsStart";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// m_lblTitolo
			// 
			resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
			this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitolo.Name = "m_lblTitolo";
			// 
			// m_ckClearAree
			// 
			resources.ApplyResources(this.m_ckClearAree, "m_ckClearAree");
			this.m_ckClearAree.Name = "m_ckClearAree";
			this.m_ckClearAree.UseVisualStyleBackColor = true;
			// 
			// AnpSectionsAreeStRipDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = m_btnCancel;
			this.Controls.Add(this.m_ckClearAree);
			this.Controls.Add(m_btnOk);
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.m_cmbSectionsEnd);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_cmbSectionsStart);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_lblTitolo);
			this.Name = "AnpSectionsAreeStRipDlg";
			this.Load += AnpSectionsAreeStRipDlg_Load;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
