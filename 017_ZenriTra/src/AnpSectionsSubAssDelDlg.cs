/*
 * Runs a dialog that deletes a run of consecutive project sections from a profile. The user picks
 * a polyline, hatch or block reference in the drawing, and the section manager maps that entity to
 * the start section. The user then picks an end section from a combo box. OK collects every
 * section from the start through the end, inclusive, and hands them to the manager for deletion.
 * If the manager reports that a 3D model was removed, the deleted sections are rebuilt.
 * m_cPolyline and m_cSectionStart are shared state: the selection step must fill them before OK
 * accepts anything.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ZenriTra
{   
    /// <summary>
    /// Classe dialogo eliminazione sezioni di progetto
    /// in sottotratta
    /// </summary>
    public class AnpSectionsSubAssDelDlg : AnpBaseDlg
    {
        #region variabili

        /// <summary>
        /// Profilo di riferimento
        /// </summary>
        private AnpProfile m_cProfile;

        /// <summary>
        /// Polilinea selezionata
        /// </summary>
        private Entity m_cPolyline;

        /// <summary>
        /// Lista delle sezioni presenti nel profilo di riferimento
        /// </summary>
        private List<AnpSection> m_cSectionsList;

        /// <summary>
        /// Sezione iniziale
        /// </summary>
        private AnpSection m_cSectionStart;

        #endregion

        #region controlli

        /// <summary>
        /// Container that Dispose releases when it is set.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox m_gbProj;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.ComboBox m_cmbSectionsEnd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbSectionsStart;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblTitolo;
        protected System.Windows.Forms.Label label7;

        #endregion

        #region "Costruttori"

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="cProfile">Profilo di riferimento</param>
        /// <param name="cSectionsList">Sezioni presenti nel profilo di riferimento</param>
        public AnpSectionsSubAssDelDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            // Must run first, because the combo boxes configured below are created here.
            InitializeComponent();

            // setta variabili
            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;

            // combobox
            m_cmbSectionsStart.DisplayMember = "Name";
            // Each combo shows the Name property of its AnpSection items instead of the type name.
            m_cmbSectionsEnd.DisplayMember = "Name";
        }

        #endregion

        #region "Metodi e funzioni private"

        /// <summary>
        /// Seleziono polilinea pulsante Select
        /// </summary>
        /// <param name="sender">Oggetto sorgente evento</param>
        /// <param name="e">Parametri evento</param>
        private void m_linkSelPoly_LinkClicked(object sender, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {            // seleziona polilinea
            // The boolean result is discarded; the outcome is visible only through m_cPolyline and
            // the start combo.
            SelectPolyline(out m_cPolyline);
        }

        /// <summary>
        /// Seleziono polilinea
        /// </summary>
        /// <param name="sender">Oggetto sorgente evento</param>
        /// <param name="e">Parametri evento</param>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {                       
            // seleziona polilinea
            SelectPolyline(out m_cPolyline);
        }

        /// <summary>
        /// Seleziona la polilinea del profilo
        /// </summary>
        /// <param name="cPolyline">Polilinea selezionata</param>
        /// <returns>TRUE -> se selezionata correttamente</returns>
        private bool SelectPolyline(out Entity cPolyline)
        {
            // nascondo il dialogo
            this.Visible = false;

            // seleziona polilinea 
            bool bSelected = AnpPromptMng.SelectEntityM(out cPolyline,
                                                        "LWPOLYLINE," + "POLYLINE," + "HATCH," + "BLOCKREFERENCE," + "INSERT",
                                                        Properties.AnpCustomResource.msgSelPolyOrHatch);

            // mostro la finestra
            this.Visible = true;

            // The dialog is shown again before this check, so a cancelled prompt also returns with
            // the dialog visible.
            if (bSelected == false)
            {                
                return false;
            }

            // Sections are reloaded from the database here, rather than reused from
            // m_cSectionsList, so the manager can match the entity against every section of the
            // profile.
            AnpSectionsMng cSectMng = new AnpSectionsMng();
            List<AnpSection> cSectionsAll;
       
            // carica tutte le sezioni del profilo
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out cSectionsAll);

            AnpSection cSectionPolySel;
  
            // ottiene sezione polilinea 
            int i = cSectMng.GetSectionPolylineDel(cPolyline, cSectionsAll, out cSectionPolySel);
           
            // The manager's code is handled as follows: 1 means a section was found, 0 means the
            // object is not valid, and 2 means the section cannot be a start. Any other value
            // skips every branch and returns true without touching the start.
            if (i == 1)
            {
                // aggiorna combobox start
                foreach (AnpSection cSection in m_cSectionsList)
                {
                    // The match is by name, because cSectionsAll holds separately loaded objects
                    // and not the instances shown in the combo.
                    if (cSection.Name == cSectionPolySel.Name)
                    {
                        m_cmbSectionsStart.SelectedItem = cSection;
                        m_cSectionStart = cSection;
                        break;
                    }
                }
                // If no name matched, this restores the start kept from an earlier selection. If
                // there was none, it clears the combo's selection, and OK then rejects it.
                m_cmbSectionsStart.SelectedItem = m_cSectionStart;
            }
            else if (i == 0)
            {
                // The polyline is cleared so that OK refuses to run with an entity that does not
                // map to a valid start.
                cPolyline = null;

                // messaggio 
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrObjSelIncorrect);
                return false;
            }
            else if(i == 2)
            {
                cPolyline = null;

                // messaggio 
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgSectStartNotCorrect);
                return false;
            }

            // mostro la finestra
            this.Visible = true;

            // Reached after a match, or with any manager code other than 0, 1 or 2.
            return true;
        }

        /// <summary>
        /// Cancella sezioni di progetto
        /// </summary>
        /// <param name="sender">Oggetto sorgente evento</param>
        /// <param name="e">Parametri evento</param>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Both values come only from SelectPolyline, so OK cannot proceed until a valid entity
            // has been picked.
            if (m_cPolyline == null || 
                m_cSectionStart == null )
            {                
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoPolySel);
                return;
            }

            // controlla combobox sezione iniziale
            if (m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoSectStartSel);
                return;
            }

            // controlla combobox sezione finale
            if (m_cmbSectionsEnd.SelectedIndex == -1)
            {                
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoSectEndSel);
                return;
            }

            // controlla combobox sezione iniziale e finale
            if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
            {
                // Both combos hold m_cSectionsList in the same order, so their indexes compare
                // positions. For example, start 3 and end 1 are rejected, while equal indexes
                // delete a single section.
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }

            // ottengo sezione finale
            AnpSection cSectionEnd = (AnpSection)m_cmbSectionsEnd.SelectedItem;

            // sezioni da eliminare
            List<AnpSection> cSectionsSel = new List<AnpSection>();
            // The flag switches on at the start section, and from then on every later section is
            // collected.
            bool bEliminate = false;

            // ottengo sezioni da eliminare:
            // devono stare tra la sezione iniziale e finale comprese
            foreach (AnpSection cSection in m_cSectionsList)
            {
                // The start is found by matching the name of the start combo's current item, which
                // the user may have changed after the selection step. m_cSectionStart is not used
                // here.
                if (!bEliminate &&
                    cSection.Name == ((AnpSection)m_cmbSectionsStart.SelectedItem).Name)
                {
                    // parte eliminazione
                    bEliminate = true;
                    cSectionsSel.Add(cSection);
                }
                else if (bEliminate ) 
                {
                    // aggiungo per eliminazione
                    cSectionsSel.Add(cSection);
                }

                // The end test uses reference equality. This works because both combos were filled
                // with the same instances from m_cSectionsList. For example, with A,B,C,D, start B
                // and end C, the loop adds B, then C, then stops, giving [B,C].
                if ((object)cSection == (object)cSectionEnd)
                {
                    // esco
                    break;
                }
            }

            // risultato eliminazione
            bool bDrawFinche;

            // elimina sezioni di progetto
            if(DeleteSectionProj(cSectionsSel, out bDrawFinche) == false) 
            {               
                // On failure the dialog stays open with its current choices.
                return; 
            }

            // lista nomi sezioni da aggiornare
            List<string> cSectNames = new List<string>();

            // Set by the manager when a deleted section had a 3D model, in which case the selected
            // sections are rebuilt with 3D model construction enabled.
            if(bDrawFinche)
            {
                // aggiornare se disco 3d cancellato 
                // tutti i dischi della sottotratta
                Point3d cStart = Point3d.Origin;

                // Disposed as soon as the rebuild returns.
                using (AnpSectionsMng cSectMng = new AnpSectionsMng())
                {
                    // cStart starts at the origin and cSectNames starts empty, and both are passed
                    // by reference for the manager to update.
                    cSectMng.RebuildSections(cSectionsSel,
                                             m_cProfile,
                                             false,
                                             true, // costruzione modelli 3d sezioni di progetto
                                             ref cStart,
                                             ref cSectNames);
                }
            }

            // Setting the result before closing lets the caller tell a completed deletion apart
            // from Cancel, which the designer binds to DialogResult.Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();

            return;
        }

        /// <summary>
        /// Elimina sezioni di progretto
        /// </summary>
        /// <param name="cSectionsSel">Sezioni di progetto</param>
        /// <param name="bDrawFinche">TRUE -> se occorre ricostruire i modelli 3d</param>
        /// <returns>TRUE -> se eliminate correttamente</returns>
        private bool DeleteSectionProj(List<AnpSection> cSectionsSel,
                                       out bool bDrawFinche)
        {
            AnpSectionsMng cSectMng = new AnpSectionsMng();

            // A wait cursor is shown while the manager deletes, and it is reset to the arrow
            // afterwards.
            Cursor = Cursors.WaitCursor;            

            // elimina
            bool bOk = cSectMng.DeleteSectionProj(cSectionsSel, 
                                                  m_cPolyline,
                                                  out bDrawFinche);

            Cursor = Cursors.Arrow;

            return bOk;
        }

        /// <summary>
        /// Init dialogo
        /// </summary>
        /// <param name="sender">Oggetto sorgente evento</param>
        /// <param name="e">Parametri evento</param>
        private void AnpSectionsSubAssDelDlg_Load(object sender, EventArgs e)
        {
            // init combobox start e end
            foreach (AnpSection cSection in m_cSectionsList)
            {
                // The same instance goes into both combos, which the reference comparison in OK
                // depends on.
                m_cmbSectionsStart.Items.Add(cSection);
                // The end combo gets the same items in the same order, keeping the two sets of
                // indexes comparable.
                m_cmbSectionsEnd.Items.Add(cSection);
            }

            // se ci sono sezioni 
            if (m_cSectionsList.Count > 0)
            {
                // seleziona prima sezione start
                m_cmbSectionsStart.SelectedIndex = 0;

                // seleziona ultima sezione end
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }
        }

        #endregion

        #region "Designer"

        /// <summary>
        /// Libera le risorse
        /// </summary>
        /// <param name="disposing">TRUE -> libera le risorse gestite</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose and only if the
            // container exists; the base form then releases its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Init controlli
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsSubAssDelDlg));
            this.m_gbProj = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_cmbSectionsEnd = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cmbSectionsStart = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_gbProj.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_gbProj
            // 
            this.m_gbProj.Controls.Add(this.label7);
            this.m_gbProj.Controls.Add(this.m_linkSelPoly);
            this.m_gbProj.Controls.Add(this.m_cBtnSelPolyLine);
            resources.ApplyResources(this.m_gbProj, "m_gbProj");
            this.m_gbProj.Name = "m_gbProj";
            this.m_gbProj.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // m_linkSelPoly
            // 
            resources.ApplyResources(this.m_linkSelPoly, "m_linkSelPoly");
            this.m_linkSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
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
            resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
            this.m_cmbSectionsStart.FormattingEnabled = true;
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
            // AnpSectionsSubAssDelDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_gbProj);
            this.Controls.Add(this.m_cmbSectionsEnd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbSectionsStart);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsSubAssDelDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.AnpSectionsSubAssDelDlg_Load);
            this.m_gbProj.ResumeLayout(false);
            this.m_gbProj.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
