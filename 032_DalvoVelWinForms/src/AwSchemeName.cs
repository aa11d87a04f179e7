using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalvoVel.WinForms
{
    /// <summary>
    /// Asks the name of a new NDVI scheme. scheme_name stays empty on cancel, and a name already in
    /// m_SchemeArrayNames is refused.
    /// </summary>
    public class AwSchemeName : Form
    {
        /// <summary>
        /// Number the new scheme will have; it gives the proposed name.
        /// </summary>
        public int items_exist;
        public Dictionary<string, List<NDVIIndexColor>> m_SchemeArrayNames;
        public string scheme_name = "";

        private TextBox textBoxName;
        private Label label1;
        private Button buttonOk;
        private Button buttonCancel;

        public AwSchemeName()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            this.textBoxName.Text = "Scheme " + items_exist;
            base.OnLoad(e);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            string csName = this.textBoxName.Text.Trim();
            if (string.IsNullOrEmpty(csName))
            {
                MessageBox.Show("Please enter a name");
                return;
            }
            if (m_SchemeArrayNames != null && m_SchemeArrayNames.ContainsKey(csName))
            {
                MessageBox.Show("The name " + csName + " already exists");
                return;
            }
            scheme_name = csName;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            scheme_name = "";
            this.Close();
        }

        private void InitializeComponent()
        {
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Size = new System.Drawing.Size(260, 16);
            this.label1.Text = "Scheme name";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(12, 32);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(260, 20);
            this.textBoxName.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(116, 64);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(197, 64);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // AwSchemeName
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(284, 99);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AwSchemeName";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New NDVI scheme";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
