/*
 * Handles the section commands of the palette's profile tree menu. Each handler reads the
 * AnpProfile stored in the selected tree node's Tag and checks preconditions, such as an existing
 * projection polyline or a non-empty set of drawn sections. It then opens a dialog or calls a
 * manager class that works on the drawing database. The private helpers at the end load a
 * profile's sections from the database and filter them; most handlers call one of them first and
 * show a warning when nothing qualifies. PrintVol is shared by the print and save volume commands,
 * which differ only in the flag they pass to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        /// <summary>
        /// Removes the drawn profile. After a Yes confirmation it clears the plotted group points,
        /// deletes the projection polyline entity and writes "0" to the ANP_PROFILE_PROFILEDRAW
        /// extended-data entry of the profile object. When IsProfileDraw is false it warns and does
        /// nothing.
        /// </summary>
        private void m_MnuElProfileDraw_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;

            if (Profilo.IsProfileDraw == false)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoProfileDraw);
                return;
            }

            // Answering No cancels; any other result of the Yes/No box goes on to the deletion
            // steps.
            if (MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;

            Profilo.ClearGroupExPointPlot();
            AnpPromptMng.DeleteEntity(Profilo.PolylineProjId);
            Program.AnpDocument.Database.SetXData(Profilo.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFILEDRAW", "0");
        }

        /// <summary>
        /// Calls GetSplitPolylineFromTracciato on the profile, then opens the modal group-sections
        /// dialog for it. Unlike most handlers here, it checks the result of the Tag cast and
        /// returns silently when the Tag is not an AnpProfile.
        /// </summary>
        private void m_MnuCreaSection_Click(object sender, EventArgs e)
        {
            if (m_TreeViewMenu.SelectedNode == null) return;
            AnpProfile? CurProfile = m_TreeViewMenu.SelectedNode.Tag as AnpProfile;
            if (CurProfile == null) return;
            CurProfile.GetSplitPolylineFromTracciato();
            AnpSectionsGroupDlg Dlg = new(CurProfile);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the single-section dialog only when AnpPromptMng reports the current layer as
        /// drawable; otherwise it returns without a message of its own.
        /// </summary>
        private void m_MnuNewSection_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            if (!AnpPromptMng.IsCurrentLayerDrawable()) return;
            AnpSectionsSingleDlg Dlg = new(Profilo);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the sub-assembly projection dialog. The preconditions are checked in order: the
        /// profile's projection polyline must be valid and not erased, and at least one drawn
        /// section must exist. A false return from GetDrawSections and an empty result both end
        /// with the same no-drawn-sections warning.
        /// </summary>
        private void m_MnuNewSubAssemblyProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            // An invalid id and an erased id both count as a missing projection polyline.
            if (Profilo.PolylineProjId.IsValid == false || Profilo.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoProfProj);
                return;
            }

            // With both flags false, only the PointRef filter applies, so every section placed
            // away from the origin is returned whatever its projection state.
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }
            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            AnpSectionsSubAssProjDlg Dlg = new(Profilo, SectionsDraw);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the sub-assembly dialog with the drawn sections and every assembly stored in the
        /// database. When the database holds no assemblies, it first opens the assembly editor on a
        /// new assembly so that one can be defined before choosing.
        /// </summary>
        private void inserisciSezioneTipoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;

            if (Profilo.PolylineProjId.IsValid == false || Profilo.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoProfProj);
                return;
            }

            List<AnpSection> SectionsDraw;
            // A false result returns silently here; GetDrawSections has already warned when the
            // profile has no sections at all.
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false)
                return;

            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            List<AnpAssembly> AssembliesList;
            // Fills AssembliesList from the drawing database; its count decides whether an
            // assembly must be created first.
            Program.AnpDocument.Database.LoadAssembliesFromDb(out AssembliesList);
            if (AssembliesList.Count == 0)
            {
                // The editor starts on a new assembly named "Sezione Tipo 1". Cancel ends the
                // command; on any other result the list is reloaded so that the new assembly
                // reaches the sub-assembly dialog.
                AnpAssemblyViewDlg DlgA = new(new AnpAssembly("Sezione Tipo 1"));
                DialogResult diaRes = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(DlgA);
                if (diaRes == DialogResult.Cancel) return;
                Program.AnpDocument.Database.LoadAssembliesFromDb(out AssembliesList);
            }

            AnpSectionsSubAssemblyDlg Dlg = new(Profilo, SectionsDraw, AssembliesList);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Uses the same precondition chain as the other projection commands, then opens
        /// AnpSectionsSubAssemblyDlg2 with its boolean argument false.
        /// </summary>
        private void m_MnuNewSectionProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;

            if (Profilo.PolylineProjId.IsValid == false || Profilo.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoProfProj);
                return;
            }

            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false)
                return;

            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            AnpSectionsSubAssemblyDlg2 Dlg = new(Profilo, SectionsDraw, false);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Checks for the projection polyline and for drawn sections, but builds the grading dialog
        /// from the profile alone; the section list serves only as the gate.
        /// </summary>
        private void m_MnuInsElementoScarpata_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            if (Profilo.PolylineProjId.IsValid == false || Profilo.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoProfProj);
                return;
            }
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false)
                return;
            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }
            AnpSectionsSubGradDlg Dlg = new(Profilo);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the sub-assembly delete dialog on the drawn sections. Unlike the neighbouring
        /// commands, it does not require the projection polyline to exist.
        /// </summary>
        private void m_MnuElSectProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false)
                return;

            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            AnpSectionsSubAssDelDlg Dlg = new(Profilo, SectionsDraw);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the section projection dialog once the projection polyline exists and drawn
        /// sections are found. A failed lookup and an empty result both show the no-drawn-sections
        /// warning.
        /// </summary>
        private void m_MnuSectionProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;

            if (Profilo.PolylineProjId.IsValid == false || Profilo.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoProfProj);
                return;
            }
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }
            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            AnpSectionsProjDlg Dlg = new(Profilo, SectionsDraw);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Loads every section of the profile, drawn or not, through ExistSections and passes them
        /// to the rename dialog; an empty list warns and stops.
        /// </summary>
        private void m_MnuRicreaSections_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            if (ExistSections(Profilo, out SectionsList) == false) return;
            AnpSectionsRenameDlg Dlg = new(Profilo, SectionsList);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the section drawing dialog. It uses the four-argument GetDrawSections overload, so
        /// PrintList receives the full unfiltered list loaded from the database and SectionsList
        /// the filtered one; the dialog gets PrintList.
        /// </summary>
        private void m_MnuDrawSections_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            List<AnpSection> PrintList;
            // A false result here means the profile has no sections, and this overload shows no
            // warning for that. The group-sections dialog is offered to create them: Cancel ends
            // the command, otherwise PrintList is reloaded with whatever the dialog stored.
            if (GetDrawSections(Profilo, false, out PrintList, out SectionsList) == false)
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSectionsGroupDlg(Profilo)) == DialogResult.Cancel) return;
                Program.AnpDocument.Database.LoadSectionsProfileFromDb(Profilo, out PrintList);
            }

            AnpSectionsDrawDlg Dlg = new(Profilo, PrintList);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        private void m_mnuSectionExport_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            AnpSectionsMng Mng = new();
        }

        /// <summary>
        /// Opens the section delete dialog on the drawn sections with its flag false;
        /// m_MnuELSectionLine opens the same dialog on all sections with the flag true.
        /// </summary>
        private void m_MnuDelSections_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false) return;
            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            AnpSectionsDelDlg Dlg = new(Profilo, SectionsDraw, false);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Gets the list through GetSectionsProj and opens the projected-section delete dialog; a
        /// false result ends the command without a message here.
        /// </summary>
        private void m_MnuElSectionProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            if (GetSectionsProj(Profilo, out SectionsList) == false) return;

            AnpSectionsProjDelDlg Dlg = new(Profilo, SectionsList);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the profile projection properties dialog. The profile's 3D polyline must yield at
        /// least one point, otherwise an error is shown, and the profile must be drawn, otherwise a
        /// warning is shown. After the dialog closes, the profiles node is rebuilt by the profile's
        /// handle, whatever the dialog returned.
        /// </summary>
        private void m_MnuInsProfileProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            if (Profilo.GetPoints3DFromPolyline3D().Count == 0)
            {
                AnpCommon.AnpMessageError(ZenriTra.Properties.AnpCustomResource.msgErrPolyNotFound);
                return;
            }
            if (Profilo.IsProfileDraw == false)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoProfileDraw);
                return;
            }
            AnpProfileProjProprDlg Dlg = new(Profilo);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
            InitializeProfilesNode(Profilo.Handle);
        }

        /// <summary>
        /// Gets its list from the same source as m_MnuElSectionProj and passes it to the rebuild
        /// dialog with the flag true.
        /// </summary>
        private void m_MnuRicreaSectionProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            if (GetSectionsProj(Profilo, out SectionsList) == false) return;

            AnpSectionsRbdProjDlg Dlg = new(Profilo, SectionsList, true);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Runs the volume workflow with bDraw true; m_MnuSaveVol does the same with false. The
        /// wait cursor stays on until PrintVol returns, and then the arrow is restored.
        /// </summary>
        private void m_MnuStampa_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            this.Cursor = Cursors.WaitCursor;
            PrintVol(Profilo, true);
            this.Cursor = Cursors.Arrow;
        }

        private void m_MnuSaveVol_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            this.Cursor = Cursors.WaitCursor;
            PrintVol(Profilo, false);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Runs the volume workflow for a profile. If the projection polyline is missing, it warns
        /// and, when the profile is drawn, opens the projection properties dialog; only an OK
        /// result lets it continue. It then takes the drawn sections that also have a usable
        /// projection polyline and lets the volume dialog pick sections and the draw-areas option.
        /// Finally it computes volume groups with the surfaces manager and hands them to
        /// StampaVolumi together with bDraw.
        /// </summary>
        private void PrintVol(AnpProfile cProfile, bool bDraw)
        {
            if (cProfile.PolylineProjId.IsValid == false || cProfile.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoProfProj);
                // An undrawn profile cannot get a projection here, so the command ends after the
                // warning.
                if (cProfile.IsProfileDraw == false) return;
                AnpProfileProjProprDlg Dlg = new(cProfile);
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg) != DialogResult.OK) return;
            }
            List<AnpSection> SectionsList;
            // bIsProject true drops sections whose PolylineProjId is null, invalid or erased.
            // Example: of 6 sections, 1 at the origin and 2 without a projection polyline leave 3.
            if (GetDrawSections(cProfile, true, false, out SectionsList) == false) return;
            if (SectionsList.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }
            AnpSectionsVolumeDlg Dlg2 = new(cProfile, SectionsList);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg2) == DialogResult.Cancel) return;
            // The computation uses the sections returned by the dialog, not the full SectionsList.
            List<AnpSection> SectionsListOut = Dlg2.SectionOut;
            bool bDrawAree = Dlg2.DrawAree;
            List<AnpVolumiGroup> VolumiGroupList;
            // Creates the area layer only when the dialog asked for areas, and before the volume
            // computation that receives the same flag.
            if (bDrawAree == true)
            {
                Autodesk.AutoCAD.Colors.Color ColorSezioniAree = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 6);
                Autodesk.AutoCAD.DatabaseServices.ObjectId LayerId;
                AnpLayerMng.Create(AnpCommon.LayerSezioniAreeVol, true, ColorSezioniAree, false, out LayerId);
            }
            this.Cursor = Cursors.WaitCursor;
            AnpSurfacesMng SurfaceMng = new();
            // VolumiGroupList is produced here and consumed by StampaVolumi. This call passes true
            // and an empty element name as the last two arguments, where the sub-element command
            // passes false and its element name.
            SurfaceMng.VolumiSezRagguagliate(cProfile, SectionsListOut, out VolumiGroupList, bDrawAree);
            AnpSectionsMng SectionMng = new();
            SectionMng.StampaVolumi(cProfile, SectionsListOut, VolumiGroupList, bDraw, true, "");

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Computes volumes for one element chosen in a dialog. It shares PrintVol's recovery for a
        /// missing projection polyline, but filters with bIsAsseProj, so only sections whose
        /// AssePointSectionProj is not at the origin remain. StampaVolumi's fourth argument is the
        /// negation of the dialog's PrintReport.
        /// </summary>
        private void m_mnuVolumiSottoElementi_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            if (Profilo.PolylineProjId.IsValid == false || Profilo.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoProfProj);
                if (Profilo.IsProfileDraw == false) return;
                AnpProfileProjProprDlg Dlg = new(Profilo);
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg) != DialogResult.OK) return;
            }
            List<AnpSection> SectionsList;
            if (GetDrawSections(Profilo, false, true, out SectionsList) == false) return;
            if (SectionsList.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }
            AnpSectionsVolSottoElDlg Dlg2 = new(Profilo, SectionsList);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg2) == DialogResult.Cancel) return;

            string NomeElemento = Dlg2.NomeElemento;
            List<AnpSection> SectionsListOut = Dlg2.SectionsSelected;
            this.Cursor = Cursors.WaitCursor;
            AnpSurfacesMng SurfaceMng = new();
            List<AnpVolumiGroup> VolumiGroupList;
            // The cursor returns to the arrow before StampaVolumi runs, whereas PrintVol keeps the
            // wait cursor through printing.
            SurfaceMng.CalcolaVolumeElemento(NomeElemento, Profilo, SectionsListOut, out VolumiGroupList);
            this.Cursor = Cursors.Arrow;
            AnpSectionsMng SectionMng = new();
            SectionMng.StampaVolumi(Profilo, SectionsListOut, VolumiGroupList, !Dlg2.PrintReport, false, NomeElemento);
        }

        /// <summary>
        /// Pads the writer so a field of numSp columns is filled after csPrec. For example, numSp 10
        /// and csPrec "abc" write 7 spaces. A value as long as numSp or longer writes nothing.
        /// </summary>
        private void DrawSpazi(ref TextWriter tw, int numSp, string csPrec)
        {
            double dPrecLen = csPrec.Length;
            for (int i = 0; i < (numSp - dPrecLen); i++)
                tw.Write(" ");
        }

        /// <summary>
        /// Passes every loaded section to the rebuild dialog: GetSections with bIsProject false
        /// applies no filter at all, not even the origin check.
        /// </summary>
        private void m_MnuRicreaSections_Click_1(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            if (GetSections(Profilo, false, out SectionsList) == false) return;
            AnpSectionsRbdDlg Dlg = new(Profilo, SectionsList);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the draw-order dialog modelessly, so the handler returns at once while the dialog
        /// keeps working on Profilo and SectionsDraw. An empty drawn list uses the
        /// no-inserted-sections warning rather than the no-drawn one.
        /// </summary>
        private void m_MnuOrderSections_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false) return;
            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectIns);
                return;
            }
            AnpSectionsDrawOrderDlg Dlg = new(Profilo, SectionsDraw);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Dlg);
        }

        private void m_MnuELSectionLine_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            if (ExistSections(Profilo, out SectionsList) == false) return;

            AnpSectionsDelDlg Dlg = new(Profilo, SectionsList, true);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Opens the footprint projection dialog modelessly on the drawn sections; the handler
        /// returns as soon as the dialog is shown.
        /// </summary>
        private void m_MnuIngProg_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false) return;
            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }
            AnpIngombroProjDlg Dlg = new(Profilo, SectionsDraw);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Dlg);
        }

        private void m_MnuIngProjSingle_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, false, out SectionsDraw) == false) return;
            if (SectionsDraw.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            // SectionsDraw is passed by reference, so the dialog constructor can replace the local
            // list; the handler does not read it afterwards.
            AnpIngobroSingleDlg Dlg = new(Profilo, ref SectionsDraw);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Dlg);
        }

        /// <summary>
        /// After a Yes confirmation, it deletes the footprint sections through the sections
        /// manager, which the using block disposes. It then removes the selected node from the
        /// tree.
        /// </summary>
        private void m_MnuElIngProg_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;

            if (MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
            this.Cursor = Cursors.WaitCursor;
            using (AnpSectionsMng SectionsMng = new())
            {
                SectionsMng.DeleteIngombroSections(Profilo);
            }
            // The node is removed from the tree directly; the tree is not rebuilt from the
            // database here.
            m_TreeViewMenu.SelectedNode.Remove();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// ExistSections only gates the command, warning when the profile has no sections; the
        /// redraw dialog receives just the profile.
        /// </summary>
        private void m_mnuRebSectLine_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            if (ExistSections(Profilo, out SectionsList) == false) return;

            AnpSectionsRedrawDlg Dlg = new(Profilo);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// After a Yes confirmation, calls ClearAreeSterroRiporto on the surfaces manager for this
        /// profile under a wait cursor.
        /// </summary>
        private void m_MnuDelAreeStRip_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;

            if (MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
            this.Cursor = Cursors.WaitCursor;
            AnpSurfacesMng SurfaceMng = new();
            SurfaceMng.ClearAreeSterroRiporto(Profilo);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads all sections without filtering and draws the corridor from their elements with
        /// material index 1.
        /// </summary>
        private void m_mnuDrawSurfElementi_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            short indexMaterial = 1;
            List<AnpSection> SectionsList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(Profilo, out SectionsList);
            AnpSurfacesMng SurfaceMng = new AnpSurfacesMng();
            SurfaceMng.DrawCorridorFromElements(Profilo, SectionsList, indexMaterial);
        }
        private void m_MnuCreaSurface_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;
            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            this.Cursor = Cursors.WaitCursor;
            AnpSurfacesMng SurfaceMng = new();
            SurfaceMng.DrawPointsSectionsProj(Profilo, true);  // Calcola tutto partendo dal progetto
            // Rebuilds the palette for the profile's handle after the points are drawn, with the
            // second argument false.
            InitializeControl(Profilo.Handle, false);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Draws the projection border from all loaded sections, with a progress text built from
        /// two resource strings, then rebuilds the palette for the profile.
        /// </summary>
        private void m_MnuCreaBordoProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;
            List<AnpSection> SectionsList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(Profilo, out SectionsList);
            AnpSurfacesMng SurfaceMng = new();
            // The cast gives the null argument the AnpModel type, so the call binds to the
            // overload that takes that type.
            SurfaceMng.DrawBorderSectionsProj((AnpModel)null, Profilo, true, false, false, ZenriTra.Properties.AnpCustomResource.msgCreaPolyBorderProj + " " +
                                              ZenriTra.Properties.AnpCustomResource.msgInCorso, SectionsList);
            InitializeControl(Profilo.Handle, false);
        }

        /// <summary>
        /// Takes the sections that have an axis projection point (bIsAsseProj true) and opens the
        /// model selection dialog for the border points. An empty list is not rejected here, and
        /// the palette is rebuilt afterwards whatever the dialog returns.
        /// </summary>
        private void m_MnuCreaPointsBordo_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpProfile Profilo = Selezione.Tag as AnpProfile;

            List<AnpSection> SectionsDraw;
            if (GetDrawSections(Profilo, false, true, out SectionsDraw) == false) return;
            AnpProfileSelectModel Dlg = new(Profilo, SectionsDraw);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
            InitializeControl(Profilo.Handle, false);
        }

        /// <summary>
        /// Opens the projected-points delete dialog with the selected Tag cast to AnpProfile,
        /// without checking the profile's sections first.
        /// </summary>
        private void m_MnuElProintsProj_Click(object sender, EventArgs e)
        {
            TreeNode? Selezione = m_TreeViewMenu.SelectedNode;
            if (Selezione == null) return;

            AnpSectionsPointsProjDelDlg Dlg = new(Selezione.Tag as AnpProfile);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Dlg);
        }

        /// <summary>
        /// Loads all sections of the profile under a wait cursor and returns false, with a warning,
        /// when there are none. The list is returned unfiltered.
        /// </summary>
        private bool ExistSections(AnpProfile cProfile, out List<AnpSection> cSectionsList)
        {
            this.Cursor = Cursors.WaitCursor;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSectionsList);
            this.Cursor = Cursors.Arrow;
            if (cSectionsList.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectIns);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the sections whose PointRef is still the origin, the complement of the first
        /// filter in GetDrawSections. The list is created before any check, so it is empty, never
        /// null, on a false return; true with an empty list means every section has been placed.
        /// </summary>
        private bool GetNoDrawSections(AnpProfile cProfile, out List<AnpSection> cSectionsDraw)
        {
            cSectionsDraw = new List<AnpSection>();
            if (IsProfileModify(cProfile) == false)
                return false;
            List<AnpSection> SectionsList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out SectionsList);
            if (SectionsList.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectIns);
                return false;
            }
            foreach (AnpSection Section in SectionsList)
            {
                if (Section.PointRef == Autodesk.AutoCAD.Geometry.Point3d.Origin)
                {
                    cSectionsDraw.Add(Section);
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the profile's sections and keeps the drawn ones. A section counts as drawn when
        /// PointRef is not the origin. bIsProject also requires a non-null, valid, non-erased
        /// PolylineProjId, and bIsAsseProj requires AssePointSectionProj away from the origin. It
        /// returns false, with the no-inserted-sections warning, only for an empty database list.
        /// True may still come with an empty list, which is why callers test Count.
        /// </summary>
        private bool GetDrawSections(AnpProfile cProfile, bool bIsProject, bool bIsAsseProj, out List<AnpSection> cSectionsDraw)
        {
            cSectionsDraw = new List<AnpSection>();
            if (IsProfileModify(cProfile) == false) return false;
            this.Cursor = Cursors.WaitCursor;
            List<AnpSection> SectionsList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out SectionsList);
            this.Cursor = Cursors.Arrow;
            if (SectionsList.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectIns);
                return false;
            }
            foreach (AnpSection Section in SectionsList)
            {
                // Example: a PointRef of (0,0,0) skips the section; (120.5, 30, 0) keeps it unless
                // a later test rejects it.
                if (Section.PointRef == Autodesk.AutoCAD.Geometry.Point3d.Origin) continue;
                if (bIsProject == true)
                {
                    if (Section.PolylineProjId == Autodesk.AutoCAD.DatabaseServices.ObjectId.Null) continue;
                    if (Section.PolylineProjId.IsValid == false) continue;
                    if (Section.PolylineProjId.IsErased == true) continue;
                }
                if (bIsAsseProj == true)
                {
                    if (Section.AssePointSectionProj == Autodesk.AutoCAD.Geometry.Point3d.Origin) continue;
                }
                cSectionsDraw.Add(Section);
            }
            return true;
        }

        /// <summary>
        /// This overload also hands back the full loaded list in cSectionsList. It loads before any
        /// check and returns false without a warning when the list is empty, leaving the caller to
        /// react. Its bIsProject test checks validity and erasure but does not compare against
        /// ObjectId.Null separately.
        /// </summary>
        private bool GetDrawSections(AnpProfile cProfile, bool bIsProject, out List<AnpSection> cSectionsList, out List<AnpSection> cSectionsDraw)
        {
            cSectionsDraw = new List<AnpSection>();
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSectionsList);
            if (IsProfileModify(cProfile) == false) return false;
            if (cSectionsList.Count == 0) return false;
            foreach (AnpSection Section in cSectionsList)
            {
                if (Section.PointRef == Autodesk.AutoCAD.Geometry.Point3d.Origin) continue;
                if (bIsProject == true)
                {
                    if (Section.PolylineProjId.IsValid == false) continue;
                    if (Section.PolylineProjId.IsErased == true) continue;
                }
                cSectionsDraw.Add(Section);
            }
            return true;
        }

        /// <summary>
        /// Always returns true, so every IsProfileModify check in this file passes.
        /// </summary>
        private bool IsProfileModify(AnpProfile cProfile)
        {
            return true;
        }

        /// <summary>
        /// Loads all sections and, when bIsProject is true, keeps only those with a valid,
        /// non-erased PolylineProjId; PointRef is not examined. It returns whether any section was
        /// kept. An empty database warns about inserted sections, and a non-empty one with nothing
        /// kept warns about drawn sections.
        /// </summary>
        private bool GetSections(AnpProfile cProfile, bool bIsProject, out List<AnpSection> cSectionsDraw)
        {
            cSectionsDraw = new List<AnpSection>();
            if (IsProfileModify(cProfile) == false) return false;
            this.Cursor = Cursors.WaitCursor;
            List<AnpSection> SectionsList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out SectionsList);
            this.Cursor = Cursors.Arrow;
            if (SectionsList.Count == 0)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectIns);
                return false;
            }
            bool bExist = false;
            foreach (AnpSection Section in SectionsList)
            {
                if (bIsProject == true)
                {
                    if (Section.PolylineProjId.IsValid == false) continue;
                    if (Section.PolylineProjId.IsErased == true) continue;
                }
                cSectionsDraw.Add(Section);
                bExist = true;
            }
            if (bExist == false)
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectDraw);
            return bExist;
        }
    }
}
