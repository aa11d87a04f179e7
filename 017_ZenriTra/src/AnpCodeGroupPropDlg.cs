/*
 * A modal dialog for editing a group name. OK accepts the name only when it is non-empty and not
 * already in the list given to the constructor. Cancel closes the dialog through CancelButton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra {
    public class AnpCodeGroupPropDlg : AnpBaseDlg {
        private List<string> m_cGroups;
        private IContainer components;
        private Label label1;
        private TextBox m_txtGroupName;

        public string NomeGruppo {
            get { return m_txtGroupName.Text; }
        }

        public AnpCodeGroupPropDlg(string csName, List<string> cGroups) {
            InitializeComponent();
            m_txtGroupName.Text = csName;
            m_cGroups = cGroups;
        }

        void m_btnOk_Click(object sender, EventArgs e) {
            string csGroupName = m_txtGroupName.Text;
            if(string.IsNullOrEmpty(csGroupName)) {
                MessageBox.Show(AnpCustomResource.msgGroupNameRequered);
                return;
            }
            // Contains uses an exact, case-sensitive match, so a name that differs only in case
            // passes. If the list holds the group's current name, confirming it unchanged is
            // rejected.
            if(m_cGroups.Contains(csGroupName)) {
                MessageBox.Show(AnpCustomResource.msgAttGroup + csGroupName + AnpCustomResource.msgAlredyDefined);
                return;
            }
            // DialogResult is set before Close so that ShowDialog reports OK. A rejected name
            // returns early and leaves the dialog open.
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpCodeGroupPropDlg));
            label1 = new Label();
            m_txtGroupName = new TextBox();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            SuspendLayout();
            // m_btnOk
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // m_btnCancel
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // label1
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // m_txtGroupName
            m_txtGroupName.BackColor = Color.White;
            resources.ApplyResources(m_txtGroupName, "m_txtGroupName");
            m_txtGroupName.Name = "m_txtGroupName";
            // AnpCodeGroupPropDlg
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(label1);
            Controls.Add(m_txtGroupName);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Name = "AnpCodeGroupPropDlg";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
