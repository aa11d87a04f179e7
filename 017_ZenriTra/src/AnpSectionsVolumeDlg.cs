using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra
{
    /// <summary>
    /// Classe dialogo per selezione sezioni calcolo volume
    /// </summary>
    public partial class AnpSectionsVolumeDlg : AnpBaseDlg
    {
        //---
        #region Variabili
        // Oggetto profilo
        private AnpProfile m_cProfile = null;
        // Sezioni di Input
        private List<AnpSection> m_cSectionsList = null;
        // Sezioni di Output
        private List<AnpSection> m_cSectionOut = null;

        private Boolean m_bDrawAree = false;

        #endregion

        //---
        #region Proprietà
        /// <summary>
        /// Restituisce le sezioni di output
        /// </summary>
        public List<AnpSection> SectionOut
        {
            // Stays null until OK passes every check, so a cancelled first showing leaves it null.
            get { return m_cSectionOut; }
            set { m_cSectionOut = value; }
        }

        /// <summary>
        /// Restituisce il DrawAree
        /// </summary>
        public Boolean DrawAree
        {
            // Read from the checkbox only on a valid OK, so Cancel keeps the previous value.
            get { return m_bDrawAree; }
            set { m_bDrawAree = value; }
        }

        #endregion

        //---
        #region Costruttori
        /// <summary>
        /// Costruttore 
        /// </summary>
        public AnpSectionsVolumeDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            InitializeComponent();
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;
        }

        #endregion

        //---
        private void AnpSectionsVolumeDlg_Load(object sender, System.EventArgs e)
        {            
            // Carico elenco sezioni
            foreach (AnpSection cSec in m_cSectionsList)
            {
                m_cmbSectionsStart.Items.Add(cSec);
                m_cmbSectionsEnd.Items.Add(cSec);
            }

            //Inizializzo alla prima e ultima sezione
            if (m_cSectionsList.Count > 0)
            {
                // With an empty list both combos stay at -1, so OK shows the "no start section"
                // warning.
                m_cmbSectionsStart.SelectedIndex = 0;
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            //Controllo che siano state inserite sezioni
            if (m_cmbSectionsStart.SelectedIndex == -1)
            {
                // Non ci sono sezioni selezionate, errore  
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectStartSel);
                return;
            }

            if (m_cmbSectionsEnd.SelectedIndex == -1)
            {
                // Non ci sono sezioni selezionate, errore  
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectEndSel);
                return;
            }

            // Start must come strictly before end, so equal indexes are rejected and a valid range
            // always holds at least two sections.
            if (m_cmbSectionsStart.SelectedIndex >= m_cmbSectionsEnd.SelectedIndex)
            {
                // Sezione iniziale maggiore o uguale alla finale, errore  
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }

            //DRAW AREA
            m_bDrawAree = m_ckDrawAree.Checked;

            //creo la lista delle sezioni di ritorno
            m_cSectionOut = new List<AnpSection>();
            for (int i = 0; i < m_cmbSectionsStart.Items.Count; i++)
            {
                // Indexes work in both combos because both are filled from the same list in the
                // same order. The range is inclusive, so start 2 and end 5 return four sections,
                // in list order.
                if (i >= m_cmbSectionsStart.SelectedIndex && i <= m_cmbSectionsEnd.SelectedIndex)
                {
                    AnpSection cSec = (m_cmbSectionsStart.Items[i] as AnpSection);
                    m_cSectionOut.Add(cSec);
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
