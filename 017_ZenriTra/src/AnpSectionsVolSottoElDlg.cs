/*
 * Asks the user for a range of sections and a sub-assembly name, then hands the choice back
 * through public properties. The constructor receives the section list. The load handler fills the
 * start and end combo boxes with it in the same order and lists the sub-assembly names. The OK
 * handler checks the choices and copies the inclusive range into SectionsSelected. The outputs are
 * set only when OK succeeds, which also sets DialogResult.OK, so callers should read them only
 * after that result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpSectionsVolSottoElDlg : AnpBaseDlg
    {
        private AnpProfile m_cProfile;
        private List<AnpSection> m_cSectionsList;
        private string m_csNomeElemento;
        /// <summary>
        /// Rebuilt as a new list on each successful OK, and null before that.
        /// </summary>
        private List<AnpSection> m_cSectionOut;
        private bool m_bPrintReport;

        public string NomeElemento
        {
            get { return m_csNomeElemento; }
            set { m_csNomeElemento = value; }
        }
        public List<AnpSection> SectionsSelected
        {
            get { return m_cSectionOut; }
            set { m_cSectionOut = value; }
        }
        public bool PrintReport
        {
            get { return m_bPrintReport; }
            set { m_bPrintReport = value; }
        }

        public AnpSectionsVolSottoElDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            InitializeComponent();

            // Sections are shown in the combo lists by their Name property.
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
            
            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;
        }

        private void AnpSectionsVolSottoElDlg_Load(object sender, EventArgs e)
        {
            // Both combos receive the same items in list order, so a combo index equals the
            // position in m_cSectionsList. The OK handler relies on this.
            foreach (AnpSection section in m_cSectionsList)
            {
                this.m_cmbSectionsStart.Items.Add(section);
                this.m_cmbSectionsEnd.Items.Add(section);
            }

            // The default range is the whole list, with the first section as start and the last as
            // end. With a single section both point to index 0, which OK then rejects.
            if (m_cSectionsList.Count > 0)
            {
                m_cmbSectionsStart.SelectedIndex = 0;
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }

            List<string> csSubAssemList;
            AnpAssemblyMng.GetSubAssembliyNames(out csSubAssemList);

            // With no sub-assembly names, the dialog warns and closes during load, so no selection
            // is returned.
            if (csSubAssemList.Count == 0)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoElStradTrovato); // Stop the command if no sub-assembly is defined
                this.Close();
                return;
            }

            m_cmbName.Items.AddRange(csSubAssemList.ToArray());

            if(m_cmbName.Items.Count > 0)
                m_cmbName.SelectedIndex = 0;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (this.m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoSectStartSel);
                return;
            }

            if (this.m_cmbSectionsEnd.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoSectEndSel);
                return;
            }
            
            // Start must come strictly before end, so any accepted range holds at least two
            // sections.
            if (this.m_cmbSectionsStart.SelectedIndex >= this.m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }

            if(this.m_cmbName.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoElStradSel);
                return;
            }

            this.m_csNomeElemento = this.m_cmbName.SelectedItem.ToString();

            this.m_cSectionOut = new List<AnpSection>();
            // Keeps indices from start through end inclusive; for example, start 1 and end 3
            // copies sections 1, 2 and 3. Reading from the start combo is enough because it holds
            // the same items as the end combo.
            for (int i = 0; i < this.m_cmbSectionsStart.Items.Count; i++)
            {
                if(i >= this.m_cmbSectionsStart.SelectedIndex && i <= this.m_cmbSectionsEnd.SelectedIndex)
                {
                    AnpSection section = this.m_cmbSectionsStart.Items[i] as AnpSection;
                    this.m_cSectionOut.Add(section);
                }
            }
           
            // True means the print-volume option is checked; otherwise the draw-table radio
            // button, which shares the form with it, is the selected one.
            this.m_bPrintReport = m_rbPrintVol.Checked;

            // Setting DialogResult before Close tells a ShowDialog caller that the output
            // properties hold a valid selection.
            this.DialogResult = DialogResult.OK;

            this.Close();
        }
    }
}
