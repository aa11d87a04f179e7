/*
 * Lets the user choose a start–end range of a profile's sections, plus grid, grouping and sheet
 * settings, and passes them to AnpSectionsMng.PrintOrderSectionsTr. Initial values come from the
 * profile's Sections settings. Change handlers keep the numeric, checkbox and combo controls
 * consistent with each other. After each draw, OK or Apply refreshes the main palette and reloads
 * the sections from the document database, keeping only those whose reference point is away from
 * the origin. It then refills both combos. Control events already fire during construction, so the
 * order of the assignments there decides the final values.
 */
using ZenriTra.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;


namespace ZenriTra
{
    public partial class AnpSectionsDrawOrderDlg : Form
    {
        /// <summary>
        /// Profile whose Sections settings seed the controls; it is also passed to the draw and to
        /// the database reload.
        /// </summary>
        AnpProfile m_cProfile;
        /// <summary>
        /// Sections listed in both combos; replaced by the filtered reload after every draw.
        /// </summary>
        List<AnpSection> m_cSections;
        /// <summary>
        /// Copies each profile setting into its control only when it fits under that control's
        /// maximum; otherwise the designer default stays. These assignments fire the wired
        /// handlers: with NumCols 4 and NumRows 5 the row handler sets the group maximum to 20, so
        /// a NumMaxGp of 12 is kept while 30 leaves the value at 20.
        /// </summary>
        public AnpSectionsDrawOrderDlg(AnpProfile cProfile, List<AnpSection> cSections)
        {
            InitializeComponent();
            this.m_cSections = cSections;
            this.m_cProfile = cProfile;
            if (this.m_numNCol.Maximum >= cProfile.Sections.NumCols)
            {
                this.m_numNCol.Value = cProfile.Sections.NumCols;
                this.m_numNColPage.Value = cProfile.Sections.NumCols;
            }
            if (this.m_numHeigRow.Maximum >= cProfile.Sections.HeightRow)
            {
                this.m_numHeigRow.Value = cProfile.Sections.HeightRow;
            }
            if (this.m_numNWidCol.Maximum >= cProfile.Sections.WidthCol)
            {
                this.m_numNWidCol.Value = cProfile.Sections.WidthCol;
            }
            
            this.m_ckCreaGroups.Checked = cProfile.Sections.CreateGroupsDraw;
            if (this.m_numNRow.Maximum >= cProfile.Sections.NumRows)
            {
                this.m_numNRow.Value = cProfile.Sections.NumRows;
            }
            if (this.m_numMax.Maximum >= cProfile.Sections.NumMaxGp)
            {
                this.m_numMax.Value = cProfile.Sections.NumMaxGp;
            }
            this.m_ckBox.Checked = cProfile.Sections.CreateBox;
            // Setting the sheet combo's SelectedIndex below runs its handler, which overwrites
            // these two sizes with preset values for indices 0 to 4.
            this.m_numHFoglioU.Value = (decimal)cProfile.Sections.FoglioHeight;
            this.m_numWFoglioU.Value = (decimal)cProfile.Sections.FoglioWidth;
            this.m_cmbBox.SelectedIndex = cProfile.Sections.FoglioIndex;


            // Combo items are AnpSection objects, shown by their Name property.
            this.m_cmbSectionsStart.DisplayMember = "Name";
            this.m_cmbSectionsEnd.DisplayMember = "Name";
        }

        /// <summary>
        /// Runs only when there is at least one section. It caps the column and row counts at the
        /// section count and selects the first and last sections, so the default range covers all
        /// of them.
        /// </summary>
        private void AnpSectionsDrawOrderDlg_Load(object sender, EventArgs e)
        {
            if(this.m_cSections.Count >= 1)
            {
                this.m_numNCol.Maximum = m_cSections.Count;
                this.m_numNRow.Maximum = m_cSections.Count;
                InitCombo(0, m_cSections.Count - 1);
            }
        }
        /// <summary>
        /// Refills both combos from m_cSections in the same order, so one index names the same
        /// section in both. When the start index is set, the end combo still has no selection (-1),
        /// so the start handler first moves end to start; the requested end index is applied
        /// afterwards. For example, InitCombo(0, 6) ends with 0 and 6.
        /// </summary>
        void InitCombo(int nIndexStart, int nIndexEnd)
        {
            m_cmbSectionsStart.Items.Clear();
            m_cmbSectionsEnd.Items.Clear();
            foreach (AnpSection cAnpSec in this.m_cSections)
            {
                this.m_cmbSectionsStart.Items.Add(cAnpSec);
                this.m_cmbSectionsEnd.Items.Add(cAnpSec);
            }
            this.m_cmbSectionsStart.SelectedIndex = nIndexStart;
            this.m_cmbSectionsEnd.SelectedIndex = nIndexEnd;
        }
        /// <summary>
        /// Closes only after a successful draw; after a validation message or a draw failure the
        /// dialog stays open.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (!OrderSections())
                return;
            this.Close();
        }
        /// <summary>
        /// Validates the range and collects the sections from start to end inclusive, then reads
        /// the layout values. With grouping on, the per-page column count replaces the plain one.
        /// Returns false after a validation message or a failed draw, true otherwise.
        /// </summary>
        bool OrderSections()
        {
            if(this.m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoSectStartSel);
                return false;
            }
            if (this.m_cmbSectionsEnd.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoSectEndSel);
                return false;
            }
            // Start must not be after end. Picking the same section for both draws that one
            // section, as the combo handlers allow.
            if (this.m_cmbSectionsStart.SelectedIndex > this.m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrSelSectIncorrect);
                return false;
            }
            List<AnpSection> cSewctionsDraw = new List<AnpSection>();
            for(int i = 0; i < this.m_cmbSectionsStart.Items.Count;i++)
            {
                if (i >= this.m_cmbSectionsStart.SelectedIndex && i <= this.m_cmbSectionsEnd.SelectedIndex)
                {
                    AnpSection cSec = this.m_cmbSectionsStart.Items[i] as AnpSection;
                    cSewctionsDraw.Add(cSec);
                }
            }
            int nNumCol =(int)m_numNCol.Value;
            int nDistXCol =(int) m_numNWidCol.Value;
            int nDistYRow = (int)m_numHeigRow.Value;
            int nNumRow = (int)m_numNRow.Value;
            int nNumMaxGp = (int)m_numMax.Value;
            bool bGroup = false;
            if(this.m_ckCreaGroups.Checked)
            {
                bGroup = true;
                nNumCol = (int)m_numNColPage.Value;
            }
            bool bBox = this.m_ckBox.Checked;
            double dWFoglio = (double)this.m_numWFoglioU.Value;
            double dHFoglio = (double)this.m_numHFoglioU.Value; 
            double dRaoBox = 5.0;
            bool bOrdered = true;
            // bOrdered is false whenever the range leaves out some listed sections, for example 3
            // of 10.
            if (cSewctionsDraw.Count < m_cSections.Count)
                bOrdered = false;
            this.Cursor = Cursors.WaitCursor;
            bool bDrawn = true;
            // The draw runs in one transaction: it is stopped on success, or rolled back on any
            // exception, whose message is then shown.
            using (AnpSectionsMng cDrawMng = new AnpSectionsMng())
            {
                try
                {
                    AnpTransactionMng.StartTransaction();
                    cDrawMng.PrintOrderSectionsTr(m_cProfile, cSewctionsDraw, nNumCol, nDistXCol, nDistYRow,  bGroup, nNumRow, nNumMaxGp,
                        bBox, dHFoglio, dWFoglio, dRaoBox, this.m_cmbBox.SelectedIndex, false,bOrdered);
                    AnpTransactionMng.StopTransaction();
                }
                catch (Exception ex)
                {
                    AnpTransactionMng.RollbackTransaction();
                    bDrawn = false;
                    AnpCommon.AnpMessageWarning(ex.Message);
                }
            }
            // Palette refresh, reload and combo refill happen whether or not the draw succeeded.
            Program.MainPalette.InitializeControl();
            GetDrawSections(out this.m_cSections);
            // The old indices are reapplied to the reloaded list, which can be shorter.
            // They are capped at the last index of the new list.
            int nLast = this.m_cSections.Count - 1;
            InitCombo(Math.Min(this.m_cmbSectionsStart.SelectedIndex, nLast), Math.Min(this.m_cmbSectionsEnd.SelectedIndex, nLast));
            this.Cursor = Cursors.Arrow;
            return bDrawn;
        }
        /// <summary>
        /// Loads the profile's sections from the document database and keeps only those whose
        /// reference point is not the origin. Returns false when the database has none, leaving the
        /// out list empty. The local list shadows the field, which changes only through the out
        /// argument.
        /// </summary>
        bool GetDrawSections(out List<AnpSection> cSectionsDraw)
        {
            cSectionsDraw = new List<AnpSection>();
            this.Cursor = Cursors.WaitCursor;
            List<AnpSection> m_cSections;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(this.m_cProfile, out m_cSections);
            this.Cursor = Cursors.Arrow;
            if (m_cSections.Count == 0)
                return false;
            foreach(AnpSection cSec in m_cSections)
            {
                if(cSec.PointRef != Autodesk.AutoCAD.Geometry.Point3d.Origin)
                {
                    cSectionsDraw.Add(cSec);
                }
            }
            return true;
        }

        /// <summary>
        /// Turning grouping on switches from the plain column count to the per-page columns, rows
        /// and group maximum; turning it off does the reverse.
        /// </summary>
        private void m_ckCreaGroups_CheckedChanged(object sender, EventArgs e)
        {
            if(this.m_ckCreaGroups.Checked)
            {
                this.m_numNCol.Enabled = false;
                this.m_numNColPage.Enabled = true;
                this.m_numNRow.Enabled = true;
                this.m_numMax.Enabled = true;
            }
            else
            {
                this.m_numNCol.Enabled = true;
                this.m_numNColPage.Enabled = false;
                this.m_numNRow.Enabled = false;
                this.m_numMax.Enabled = false;
            }
        }

        /// <summary>
        /// The group maximum is columns times rows, and the value is reset to that product; for
        /// example, 3 × 3 gives 9.
        /// </summary>
        private void m_numNCol_ValueChanged(object sender, EventArgs e)
        {
            int nNumCol = (int)m_numNCol.Value;
            int nNumRow = (int)m_numNRow.Value;
            int nMax = nNumCol * nNumRow;
            this.m_numMax.Maximum = nMax;
            this.m_numMax.Value = nMax;
        }

        /// <summary>
        /// Before recomputing the maximum, this also syncs the per-page columns to the plain count.
        /// That assignment fires the per-page handler only when the value actually differs.
        /// </summary>
        private void m_numNRow_ValueChanged(object sender, EventArgs e)
        {
            int nNumCol = (int)m_numNCol.Value;
            int nNumRow = (int)m_numNRow.Value;
            int nMax = nNumCol * nNumRow;
            this.m_numNColPage.Value = nNumCol;
            this.m_numMax.Maximum = nMax;
            this.m_numMax.Value = nMax;
           
        }

        private void m_numNColPage_ValueChanged(object sender, EventArgs e)
        {
            int nNumCol = (int)m_numNColPage.Value;
            // This copies the per-page columns, capped at the plain maximum, into the plain count
            // and then recomputes the group maximum from them.
            this.m_numNCol.Value = Math.Min(nNumCol, this.m_numNCol.Maximum);
            this.m_numNRow_ValueChanged(null, null);
        }

        /// <summary>
        /// Indices 0 to 4 take a fixed sheet size from AnpCommon.GetBoxSize at scale 1.0 and lock
        /// the size fields. Any higher index unlocks them for manual entry. No selection (-1) is
        /// ignored.
        /// </summary>
        private void m_cmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nIndex = this.m_cmbBox.SelectedIndex;
            if (nIndex == -1)
                return;
            if(nIndex <=4)
            {
                double dHFoglio, dWFoglio,dRaoBox;
                AnpCommon.GetBoxSize(this.m_cmbBox.SelectedIndex, 1.0, out dWFoglio, out dHFoglio, out dRaoBox);
                this.m_numHFoglioU.Value =(decimal) dHFoglio;
                this.m_numWFoglioU.Value = (decimal)dWFoglio;
                this.m_numHFoglioU.Enabled = false;
                this.m_numWFoglioU.Enabled = false;
            }
            else
            {
                this.m_numHFoglioU.Enabled = true;
                this.m_numWFoglioU.Enabled = true;
            }
        }

        /// <summary>
        /// The sheet handler runs first because it may re-enable the size fields. Unchecking then
        /// disables the combo and both fields afterwards, so they stay off.
        /// </summary>
        private void m_ckBox_CheckedChanged(object sender, EventArgs e)
        {
            m_cmbBox_SelectedIndexChanged(null, null);
            if(!this.m_ckBox.Checked)
            {
                this.m_cmbBox.Enabled = false;
                this.m_numWFoglioU.Enabled = false;
                this.m_numHFoglioU.Enabled = false;
            }
            else
            {
                this.m_cmbBox.Enabled = true;
            }
        }

        /// <summary>
        /// Draws with the same logic as OK but keeps the dialog open whatever the result.
        /// </summary>
        private void m_btnApply_Click(object sender, EventArgs e)
        {
            OrderSections();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps start from coming after end by moving end up to start. Ignored while the combo has
        /// no selection.
        /// </summary>
        private void m_cmbSectionsStart_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_cmbSectionsStart.SelectedIndex == -1)
                return;
            if(m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
            {
                m_cmbSectionsEnd.SelectedIndex = m_cmbSectionsStart.SelectedIndex;
            }
        }

        /// <summary>
        /// Mirrors the start handler: moving end before start pulls start down to it.
        /// </summary>
        private void m_cmbSectionsEnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_cmbSectionsEnd.SelectedIndex == -1)
                return;
            if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
            {
                m_cmbSectionsStart.SelectedIndex = m_cmbSectionsEnd.SelectedIndex;
            }
        }
       
       
    }
}
