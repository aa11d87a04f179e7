/*
 * Lets the user pick a range of project sections and a template assembly, then draws that
 * assembly's polylines and hatches onto every section in the range. The constructor stores the
 * profile and both lists, and the Load handler fills the combos from them. The OK handler does the
 * work: it validates the choices, collects the range, and reads the assembly's group entities and
 * reference point. It then draws each polyline through AddSectionProj and each hatch directly.
 * After that it can add slopes on the left and/or right through AddSectionGrad and can rebuild the
 * chosen sections.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System;
using ZenriTra.Properties;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpSectionsSubAssemblyDlg : AnpBaseDlg
    {
        /// <summary>
        /// Set once in the constructor and read by Load, the OK handler and both drawing helpers;
        /// m_cProfile supplies the draw scales.
        /// </summary>
        AnpProfile m_cProfile = null;
        private List<AnpSection> m_cSectionsList = null; //Sezioni in progetto
        List<AnpAssembly> m_cAssembliesList = null; //sezioni tipo

        public AnpSectionsSubAssemblyDlg(AnpProfile cProfile, List<AnpSection> cSectionsList, List<AnpAssembly> cAssembliesList)
        {
            InitializeComponent();
            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;
            m_cAssembliesList = cAssembliesList;

            // The combos hold the section and assembly objects themselves and show their Name, so
            // SelectedItem can be cast back to AnpSection or AnpAssembly in the OK handler.
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
            m_cmbSezTipo.DisplayMember = "Name";
         }

        private void AnpSectionProjDlg_Load(object sender, EventArgs e)
        {
            // Both combos receive the sections in list order, so a combo index equals the position
            // in m_cSectionsList, which the start/end order check depends on.
            foreach (AnpSection cSection in m_cSectionsList)
            {
                m_cmbSectionsStart.Items.Add(cSection);
                m_cmbSectionsEnd.Items.Add(cSection);
            }

            //Setto il valore di default delle cmb
            if (m_cSectionsList.Count > 0)
            {
                // By default the whole range is selected: with 5 sections, start is index 0 and
                // end is index 4. With no sections nothing is selected and OK stops with a
                // warning.
                m_cmbSectionsStart.SelectedIndex = 0;
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }


            foreach (AnpAssembly cAssembly in m_cAssembliesList)
            {
                m_cmbSezTipo.Items.Add(cAssembly);
            }
            if (m_cAssembliesList.Count > 0)
            {
                m_cmbSezTipo.SelectedIndex = 0;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Each failed check shows a warning and returns, leaving the dialog open so the user
            // can correct the choice.
            if (m_cmbSezTipo.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoSezioneTipoSel);
                return;
            }
            if (m_cmbSectionsStart.SelectedIndex == -1) //non ho selezionato il range
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectStartSel);
                return;
            }
            if (m_cmbSectionsEnd.SelectedIndex == -1) //non ho selezionato il range
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectEndSel);
                return;
            }
            // Indexes stand for list positions, so a start after the end is rejected; start equal
            // to end is allowed and gives a one-section range.
            if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }

            //Chiudo il dialog e procedo con il disegno della sistemazione
            //------------------------------------------------------------
            AnpSection cSectionStart = (AnpSection)m_cmbSectionsStart.SelectedItem;
            AnpSection cSectionEnd = (AnpSection)m_cmbSectionsEnd.SelectedItem;

            List<AnpSection> cSectionsSel = new List<AnpSection>(); //sezioni selezionate
            // Adding begins at the first section whose Name matches the start section and ends at
            // the end section, found by reference. For sections A,B,C,D with start B and end C,
            // the result is B,C.
            bool bAdding = false;
            foreach (AnpSection cSection in m_cSectionsList)
            {
                if (!bAdding)
                {
                    if (cSection.Name == cSectionStart.Name)
                    {
                        bAdding = true;
                        cSectionsSel.Add(cSection);
                    }
                }
                else
                {
                    cSectionsSel.Add(cSection);
                }
                // This test comes after the add, so the end section is included; when start and
                // end are the same section, the loop stops right after adding it.
                if (cSection == cSectionEnd)
                    break;
            }

            //Recupero le polyline
            //--------------------
            AnpAssembly cAssembly = (AnpAssembly)m_cmbSezTipo.SelectedItem;


            List<Polyline> cPolyline = new List<Polyline>(); //polilinee
            List<AnpHatch> cAnpHatch = new List<AnpHatch>(); //campiture
            List<Line> cLines = new List<Line>(); //linee
            List<DBText> cTexts = new List<DBText>(); //testi

            List<ObjectId> ids;
            // The assembly group's entities are sorted by type into four lists; entities of any
            // other type are not collected.
            AnpGroupMng.GetGroupEnties(cAssembly.GroupId, out ids);
            foreach (ObjectId id in ids)
            {
                DBObject cObj;
                AnpPromptMng.GetEntityById(id, out cObj);
                if (cObj is Polyline)
                {
                    cPolyline.Add(cObj as Polyline);
                }
                else if (cObj is Hatch)
                {
                    // Hatches are not drawn as they are; they are rebuilt into AnpHatch objects
                    // for the hatch drawing call.
                    Hatch cHatch1 = cObj as Hatch;
                    //Devo ricostruire il Hatch
                    cAnpHatch.Add(AnpHatch.CreateHatch(cHatch1));

                }
                else if (cObj is Line)
                {
                    cLines.Add(cObj as Line);
                }
                else if (cObj is DBText)
                {
                    cTexts.Add(cObj as DBText);
                }
            }

            //Punto di riferimento, il cross ad esempio
            //-----------------------------------------
            DBObject cObjPoint;
            // The assembly's reference point is required; if it cannot be read, the dialog warns
            // and returns before anything is drawn.
            if (!AnpPromptMng.GetEntityById(cAssembly.PointId, out cObjPoint))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgSezTipoInvalida);
                return;
            }

            DBPoint cAssePointSectionProj = cObjPoint as DBPoint;

            // Polylines are named _EL1, _EL2 and so on. The hatch loop increments before naming,
            // so after two polylines (nGiro = 3) the first hatch is named _EL4.
            int nGiro = 1;
            int colInd = 3;
            foreach (Polyline cline in cPolyline)
            {
                // Each polyline is drawn in its own colour index.
                colInd = cline.ColorIndex;//colore della linea di profilo
                string csName = cAssembly.Name + "_EL" + nGiro;
                // If any polyline fails, an error is shown and the handler returns, but the
                // polylines drawn before it remain in the sections.
                if (!AddSectionProj(ref cSectionsSel, csName, false, colInd, cline, cAssePointSectionProj.Position))
                {

                    AnpCommon.AnpMessageError(AnpCustomResource.msgErrInsSezStradale);
                    return;
                }
                nGiro++;
            }

            foreach (AnpHatch hat in cAnpHatch)
            {
                nGiro++;
                string csName = cAssembly.Name + "_EL" + nGiro;
                AnpSectionsMng.DrawSectionsSubAssemblyHatch(ref cSectionsSel, csName, cAssePointSectionProj.Position, m_cProfile.Sections.ScaleXDraw,
                                                       m_cProfile.Sections.ScaleYDraw, false, hat);
            }

            //Calcolo dell'ascissa dove andrà posizionata la griglia
            //------------------------------------------------------
            if (m_ckCreateGrad.Checked || m_ckCreaGradDex.Checked)
            {
                // cMaxP ends as the point with the smallest X among all polyline points and cMinP
                // as the point with the largest X, and Origin marks a value not yet set. For
                // polylines spanning X -5..3 and -2..8, cMaxP is the X = -5 point and cMinP the X
                // = 8 point.
                Point3d cMaxP = Point3d.Origin;
                Point3d cMinP = Point3d.Origin;
                foreach (Polyline cline in cPolyline)
                {
                    List<Point3d> cPointList = new List<Point3d>();
                    cPointList = AnpPolylineMng.GetPoints3DFromPolyline(cline);
                    if (cPointList.Count == 0) //non ho linee, non ho punti, non ho nulla.......
                        continue;

                    Point3d cMaxPList = AnpUtil.GetMaxPointX(cPointList);
                    Point3d cMinPList = AnpUtil.GetMinPointX(cPointList);

                    if (cMaxP == Point3d.Origin)
                    {
                        cMaxP = cMinPList;
                    }
                    else if (cMaxP.X > cMinPList.X)
                    {
                        cMaxP = cMinPList; //minimo
                    }
                    if (cMinP == Point3d.Origin)
                    {
                        cMinP = cMaxPList;
                    }
                    else if (cMinP.X < cMaxPList.X)
                    {
                        cMinP = cMaxPList; //massimo
                    }
                }
                // The right-hand slope starts from the rightmost point with bIsLeft false, and the
                // left one starts from the leftmost point with bIsLeft true.
                if (m_ckCreaGradDex.Checked)
                {
                    AddSectionGrad(cSectionsSel, cMinP, false, cAssePointSectionProj.Position);
                }
                if (m_ckCreateGrad.Checked)
                {
                    AddSectionGrad(cSectionsSel, cMaxP, true, cAssePointSectionProj.Position);
                }
            }

            List<string> csErrorList = new List<string>(); //lista degli errori

            // Only the selected range is rebuilt, and only when this checkbox is ticked.
            if (m_ckDrawFinche.Checked) //ricostruisci sezioni
            {
                Point3d cMovePoint = Point3d.Origin;
                AnpSectionsMng cProjSect = new AnpSectionsMng();
                cProjSect.RebuildSections(cSectionsSel, m_cProfile, false, true, ref cMovePoint, ref csErrorList);
            }

            // OK is reported only after all drawing steps have run; every earlier return leaves
            // the dialog open.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Converts the left and right angle spinners from degrees to radians and passes them, with
        /// the profile's draw scales, to DrawSectionsSubAssembly. The remaining flags are fixed to
        /// false and the two optional entities to null. The manager's boolean result is returned
        /// unchanged.
        /// </summary>
        private bool AddSectionProj(ref List<AnpSection> cSectionsSel, string csName, bool bDrawFinche, int nColorIndex, Entity cPolyline, Point3d cAssePointSectionProj)
        {

            //Angoli
            double dAngolo1 = AnpUtil.GetRadianti((double)m_numAngleStart.Value);
            double dAngolo2 = AnpUtil.GetRadianti((double)m_numAngleEnd.Value);
            
            //Pendenza a dx
            bool bGetPendPosNeg = false;
            // The right-hand angles are passed while bGetPendPosNeg stays false.
            double dAnglePendPos = AnpUtil.GetRadianti((double)m_numAngleDexStart.Value);
            double dAnglePendNeg = AnpUtil.GetRadianti((double)m_numAngleDexEnd.Value);

            using (AnpSectionsMng cProjSect = new AnpSectionsMng())
            {
                // A wait cursor is shown while the manager draws across all the selected sections.
                this.Cursor = Cursors.WaitCursor;
                bool bRet = cProjSect.DrawSectionsSubAssembly(ref cSectionsSel, csName, cPolyline, cAssePointSectionProj,
                    m_cProfile.Sections.ScaleXDraw, m_cProfile.Sections.ScaleYDraw, (short)nColorIndex, bDrawFinche,
                    false, dAngolo1, dAngolo2, bGetPendPosNeg, false, dAnglePendPos, dAnglePendNeg, false, (Entity)null, (Entity)null);
                this.Cursor = Cursors.Arrow;
                return bRet;
            }
        }

        /// <summary>
        /// Draws a side slope from cPointGrad for each selected section. Each side uses its own
        /// angle spinners, and the result is always true.
        /// </summary>
        private bool AddSectionGrad(List<AnpSection> cSectionsSel, Point3d cPointGrad, bool bIsLeft, Point3d cPointRef)
        {
            //Angoli
            double dAngolo1 = AnpUtil.GetRadianti((double)(bIsLeft ? m_numAngleStart.Value : m_numAngleDexStart.Value));
            double dAngolo2 = AnpUtil.GetRadianti((double)(bIsLeft ? m_numAngleEnd.Value : m_numAngleDexEnd.Value));
            using (AnpSectionsMng cProjSect = new AnpSectionsMng())
            {
                // Unlike AddSectionProj, this call passes the state of the m_ckDrawFinche checkbox
                // rather than a fixed value, and shows no wait cursor.
                cProjSect.DrawSectionsSubAssemblyGrad(cSectionsSel, cPointGrad, cPointRef, m_cProfile.Sections.ScaleXDraw, m_cProfile.Sections.ScaleYDraw, dAngolo1, dAngolo2, bIsLeft, 1, m_ckDrawFinche.Checked);
            }
            return true;
        }

        /// <summary>
        /// Ticking the checkbox enables the left angle spinners and unticking disables them;
        /// AddSectionProj reads these spinners whatever their state.
        /// </summary>
        private void m_ckCreateGrad_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckCreateGrad.Checked)
            {
                m_numAngleEnd.Enabled = true;
                m_numAngleStart.Enabled = true;
            }
            else
            {
                m_numAngleEnd.Enabled = false;
                m_numAngleStart.Enabled = false;
            }
        }

        /// <summary>
        /// Does the same as the left checkbox handler for the right-hand angle spinners.
        /// </summary>
        private void m_ckCreaGradDex_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckCreaGradDex.Checked)
            {
                m_numAngleDexEnd.Enabled = true;
                m_numAngleDexStart.Enabled = true;
            }
            else
            {
                m_numAngleDexEnd.Enabled = false;
                m_numAngleDexStart.Enabled = false;
            }
        }

    }
}
