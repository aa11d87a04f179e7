/*
 * Asks the user for a contiguous range of sections, picked as a start and an end from two combo
 * boxes that hold the same list in the same order. On OK it checks that both ends are chosen and
 * ordered, then copies the sections between them into SectionOut. It also copies the checkbox into
 * ClearObjects and closes with DialogResult.OK. The caller reads those two properties only after
 * an OK result. A constructor flag swaps the title and checkbox texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra
{
    public class AnpSectionsSelDlg : AnpBaseDlg
    {
        private AnpProfile m_cProfile;
        private List<AnpSection> m_cSectionsList;
        /// <summary>
        /// Stays null until OK succeeds, so callers must check the dialog result first.
        /// </summary>
        private List<AnpSection> m_cSectionOut;
        private bool m_bClearObjects;

        private IContainer components;
        private CheckBox m_ckClearAree;
        private ComboBox m_cmbSectionsEnd;
        private Label label1;
        private ComboBox m_cmbSectionsStart;
        private Label label3;
        private Label m_lblTitolo;

        /// <summary>
        /// Set from the checkbox only when OK succeeds; otherwise it keeps whatever the caller
        /// assigned.
        /// </summary>
        public bool ClearObjects { get => m_bClearObjects; set => m_bClearObjects = value; }
        public List<AnpSection> SectionOut { get => m_cSectionOut; }

        public AnpSectionsSelDlg(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bIsVincles)
        {
            InitializeComponent();

            // The combos hold AnpSection objects and show their Name property, which lets the OK
            // handler cast items back to sections.
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
             
            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;

            if (bIsVincles)
            {
                // cambio il testo contenuto in alcuni controlli
                m_lblTitolo.Text = "Trasferisci vincoli di Progetto";
                m_ckClearAree.Text = "Cancella VIncoli di Progetto inseriti";
            }
        }

        private void AnpSectionsSelDlg_Load(object sender, EventArgs e)
        {
            foreach (AnpSection cSect in m_cSectionsList)
            {
                m_cmbSectionsStart.Items.Add(cSect);
                m_cmbSectionsEnd.Items.Add(cSect);
            }

            if (m_cSectionsList.Count > 0) 
            {
                m_cmbSectionsStart.SelectedIndex = 0;
                // The defaults span the whole list, from the first item to the last.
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

            // Keeps indices from start to end, both included. With 5 sections, start 1 and end 3
            // give items 1, 2 and 3. Items are read from the start combo, which has the same order
            // as the end combo.
            for (int i = 0; i < m_cmbSectionsStart.Items.Count; i++)
            {
                if (i >= m_cmbSectionsStart.SelectedIndex && i <= m_cmbSectionsEnd.SelectedIndex)
                {
                    AnpSection cSect = (AnpSection)m_cmbSectionsStart.Items[i];
                    m_cSectionOut.Add(cSect);
                }
            }

            m_bClearObjects = m_ckClearAree.Checked;
            
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // Closes with DialogResult.Cancel and leaves SectionOut and ClearObjects as they were.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpSectionsSelDlg));
            m_ckClearAree = new CheckBox();
            m_cmbSectionsEnd = new ComboBox();
            label1 = new Label();
            m_cmbSectionsStart = new ComboBox();
            label3 = new Label();
            m_lblTitolo = new Label();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new EventHandler(m_btnCancel_Click);
            // 
            // m_ckClearAree
            // 
            resources.ApplyResources(m_ckClearAree, "m_ckClearAree");
            m_ckClearAree.Name = "m_ckClearAree";
            m_ckClearAree.UseVisualStyleBackColor = true;
            // 
            // m_cmbSectionsEnd
            // 
            m_cmbSectionsEnd.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbSectionsEnd.FormattingEnabled = true;
            resources.ApplyResources(m_cmbSectionsEnd, "m_cmbSectionsEnd");
            m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // m_cmbSectionsStart
            // 
            m_cmbSectionsStart.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbSectionsStart.FormattingEnabled = true;
            resources.ApplyResources(m_cmbSectionsStart, "m_cmbSectionsStart");
            m_cmbSectionsStart.Name = "m_cmbSectionsStart";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // AnpSectionsSelDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(m_ckClearAree);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(m_cmbSectionsEnd);
            this.Controls.Add(label1);
            this.Controls.Add(m_cmbSectionsStart);
            this.Controls.Add(label3);
            this.Controls.Add(m_lblTitolo);
            this.Name = "AnpSectionsSelDlg";
            this.Load += new EventHandler(AnpSectionsSelDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
