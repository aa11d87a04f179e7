using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpSectionsSingleDlg : AnpBaseDlg
    {
        AnpProfile m_cProfile;
        List<AnpSection> m_cSections;
        short m_nColorIndex;

        #region OVERRIDE

        /// <summary>
        /// Clean the resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region COSTRUTTORE

        public AnpSectionsSingleDlg(AnpProfile cProfile)
            : base()
        {
            InitializeComponent();
            m_cProfile = cProfile;
            // Starts from the colour already stored for the profile's sections; SelectColor
            // replaces it only when the colour dialog returns OK.
            m_nColorIndex = cProfile.Sections.ColorIndex;
            m_btnColorProj.BackColor = AnpUtil.GetColor(m_nColorIndex);
       }

        #endregion

        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            InsertSections();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            InsertSections();
        }
        /// <summary>
        /// Effettua la selezione di una polilinea per ottenere i vertici su cui posizionare le sezioni
        /// </summary>
        void InsertSections()
        {
            // The form is hidden so the user can select in the drawing; it is shown again only
            // when the selection is not OK, since otherwise the dialog closes.
            Visible = false;

            ObjectId[] pIds;
            if (AnpPromptMng.SelectEntities("LINE", Properties.AnpCustomResource.msgSelLine, out pIds) != IDMPrompt.OK)
            {
                Visible = true;
                return;
            }

            // Values are read after selection, while the form is hidden, so they are the ones the
            // user set before picking.
            short nColorIndex = m_nColorIndex;
            string csPrefix = m_txtPrefix.Text;
            int numSection = (int)m_numSection.Value;

            List<string> cTxtExport = new List<string>();
            // Creo le sezioni
            this.Cursor = Cursors.WaitCursor;
            AnpSectionsMng sectMng = new AnpSectionsMng();
            sectMng.InsertSectionsLine(pIds, m_cProfile, nColorIndex, csPrefix, numSection, m_cSections, ref cTxtExport);
            this.Cursor = Cursors.Arrow;

            // Reinizializzo il palette per aggiornare l'elenco delle sezioni
            Program.MainPalette.InitializeControl();
            Close();
        }

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void m_btnColorProj_Click(object sender, EventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// Seleziona un colore da una finestra
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog acadCd = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (acadCd.ShowDialog() == DialogResult.OK)
            {
                m_nColorIndex = acadCd.Color.ColorIndex;
                m_btnColorProj.BackColor = AnpUtil.GetColor(acadCd.Color.ColorIndex);
            }
        }

        private void AnpSectionsSingleDlg_Load(object sender, EventArgs e)
        {
            // Carico la lista delle sezioni e inizializzo il numero
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out m_cSections);
            // Proposes the next free number as count plus one, e.g. 4 loaded sections give 5; this
            // overwrites the designer value and is capped by the control's range 1 to 1000.
            int iNumSection = m_cSections.Count + 1;
            m_numSection.Value = iNumSection;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {

        }

        private void m_btnSelProgr_Click(object sender, EventArgs e)
        {
            DrawSectionsAtProgressiva();
        }

        private void m_linkSelProgr_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DrawSectionsAtProgressiva();
        }
        /// <summary>
        /// Inserisce una sezione nella posizione corrispondente alla progressiva
        /// </summary>
        void DrawSectionsAtProgressiva()
        {
            // Se il profilo non è disegnato, non proseguo
            if (m_cProfile.PolylineId.IsErased || m_cProfile.PolylineId.IsValid == false)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgPolyTraccNotFound);
                return;
            }
            // Carico i valori
            string csPrefix = m_txtPrefix.Text;
            // NumericUpDown values are decimals; numbers are cast to int and widths to double for
            // the section manager.
            int numSection = (int)m_numSection.Value;
            double dProfondDex = (double)m_NumProfDex.Value;
            double dProfondSin = (double)m_NumProfSin.Value;

            // carico i punti 3d dal polyline, applico la correzione e creo la nuova polilinea
            List<Point3d> cPointsPoly3d = AnpPolylineMng.GetPoints3DFromPolyline(m_cProfile.PolylineId);
            cPointsPoly3d = AnpPolylineMng.GetPoints3DNoElevation(cPointsPoly3d);
            Polyline cPoly = AnpPolylineMng.GetPolyline(cPointsPoly3d);

            // Stringhe per l'esportazione
            List<string> cTxtExport = new List<string>();

            // Loops until the point prompt returns anything other than OK; that prompt result is
            // the only way out, so each accepted pick draws one section and asks again.
            while (true)
            {
                // Seleziono il punto della progressiva senza snap
                Point3d point;
                if (AnpPromptMng.SelectPoint(out point, "\n" + Properties.AnpCustomResource.msgSelPoint) != IDMPrompt.OK) return;
                // per snappare al polyline indipendentemente dallo z inserisco il punto a zero
                // altrimenti in vista non c'è corrispondenza tra il punto selezionato
                // e la perpendicolare data dal get closest point senza l'azzeramento del valore z
                point = new Point3d(point.X, point.Y, 0);
                try
                {
                    // continuo chiedere all'utente un altro punto
                    Point3d pointClosest = cPoly.GetClosestPointTo(point, true);
                    DrawSectionAtProgr(pointClosest, csPrefix, numSection, dProfondSin, dProfondDex,
                                                                m_nColorIndex, cPointsPoly3d, ref cTxtExport);
                    // The number advances even when DrawSectionAtProgr draws nothing, so a miss
                    // still consumes a number, e.g. picks numbered 5, 6, 7 with the second missing
                    // leave no section 6.
                    ++numSection;
                }
                catch
                {
                    // Any exception from the projection or drawing only writes a message and the
                    // loop continues, so the user can pick again.
                    Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFindZero);
                }
            }
        }

        private void DrawSectionAtProgr(Point3d cPointSect, string csPrefix, int numSection,
                                                double dProfondSin, double dProfondDex, short nColorIndex,
                                                    List<Point3d> cPointsPoly, ref List<string> cTxtExport)
        {
            Point3d pointStart = Point3d.Origin;
            Point3d pointEnd = Point3d.Origin;
            bool bFound = false;

            // Starts at 1 so each pass pairs vertex idz-1 with idz; a list with fewer than two
            // points makes no pair and nothing is drawn.
            for (int idz = 1; idz < cPointsPoly.Count; ++idz)
            {
                Point3d pSeg1 = cPointsPoly[idz - 1];
                Point3d pSeg2 = cPointsPoly[idz];
                if (AnpUtil.PointInSegmentAndVertex(cPointSect, pSeg1, pSeg2))
                {
                    pointStart = pSeg1;
                    pointEnd = pSeg2;
                    bFound = true;
                    // Takes the first matching segment, so a point on a shared vertex is assigned
                    // to the earlier segment.
                    break;
                }
            }


            if (bFound)
            {
                AnpSectionsMng sectMng = new AnpSectionsMng();
                // Creo il nome della sezione
                string csName = sectMng.GetSectionName(csPrefix, numSection, m_cSections);
                // disegno la sezione
                Point3d pointStartInt;
                Point3d pointEndInt;
                ObjectId cLineSectionCenterId;
                if (sectMng.DrawSectionLine(csName, m_cProfile,
                                            pointStart, cPointSect, pointEnd,
                                            dProfondSin, dProfondDex, nColorIndex, m_cProfile.Handle.ToString(),
                                            out pointStartInt, out pointEndInt, out cLineSectionCenterId, ref cTxtExport))
                {
                    // Only sections that DrawSectionLine reports as drawn join m_cSections, so
                    // later names from GetSectionName are derived from the sections actually
                    // placed.
                    AnpSection cSection = new AnpSection(csName, cPointSect, pointStartInt, pointEndInt);
                    m_cSections.Add(cSection);
                }
            }
        }
    }
}
