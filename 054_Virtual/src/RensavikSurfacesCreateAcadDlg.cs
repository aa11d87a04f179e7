/*
 * A dialog lets the user pick one target surface from the land document's surfaces and tick any
 * number of other surfaces, then records the choices as "VIRTUAL" XData on the drawing entities.
 * On load the combo is filled and preselected from the current target, and the ticked list is
 * rebuilt from the database each time the combo selection changes. OK clears the previous target's
 * mark, writes or clears OTHERSURFACE on every listed surface, resets corridor surfaces, writes
 * the target XData, closes, reloads surfaces from the database and opens the target-surface
 * dialog. Two links pick layers in the drawing to choose the target or tick others, and a
 * document-destroyed subscription, removed on closing, reloads the contents.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

namespace Virtual
{
    public partial class RensavikSurfacesCreateAcadDlg : Form
    {
        /// <summary>
        /// When true, OK never starts 3D navigation even if the checkbox is ticked.
        /// </summary>
        private bool m_bDialog;
        /// <summary>
        /// Target read in LoadParams; OK clears its SURFACETARGET XData before SaveSurfaces writes
        /// the new target, so reselecting the same surface still ends up marked.
        /// </summary>
        private RensavikSurface m_cSurfaceTargetPrev;
        /// <summary>
        /// Taken once in the constructor; both list builders iterate it and it is not reassigned
        /// later.
        /// </summary>
        private List<RensavikSurface> m_cSurfaces;

        //-----------------------------------------------------------------------------------------

        public RensavikSurfacesCreateAcadDlg(bool bDialog)
        {
            InitializeComponent();

            m_bDialog = bDialog;
            m_cSurfaces = Program.LandDocument.Database.Surfaces;
            // Items are RensavikSurface objects, and the combo shows their Name property.
            m_cCmbSurface.DisplayMember = "Name";
            // Removed in FormClosing with an equal delegate, which matches because delegate
            // equality compares target and method.
            Program.LandDocument.documentDestroyedEvent += new documentDestroyedEventHandler(OnDocumentDestroyedAction);
        }

        //-----------------------------------------------------------------------------------------

        private void RensavikSurfacesCreateAcadDlg_Load(object sender, EventArgs e)
        {
            LoadParams();
        }

        //-----------------------------------------------------------------------------------------

        private void LoadParams()
        {
            RensavikSurface cSurfaceTarget = Program.LandDocument.Database.TargetSurface;
            // Remembered so OK can clear the old target's mark even after the user picks another.
            m_cSurfaceTargetPrev = cSurfaceTarget;
            // The checkbox starts checked from the designer, so only a zero value changes it; a
            // later reload through OnDocumentDestroyedAction never re-checks it.
            if (cSurfaceTarget.Navigate3D == 0)
            {
                m_ckNavigate3D.Checked = false;
            }

            // Order matters: the other-surfaces list excludes the combo's selected item, so the
            // combo must be filled first. Setting SelectedIndex inside LoadSurfaces already raises
            // SelectedIndexChanged, and this explicit call covers the case where nothing got
            // selected.
            LoadSurfaces(cSurfaceTarget);
            LoadOtherSurfaces();
        }

        //-----------------------------------------------------------------------------------------

        private void LoadSurfaces(RensavikSurface cSurfaceTarget)
        {
            m_cCmbSurface.Items.Clear();

            string strValue;
            foreach (RensavikSurface cSurface in m_cSurfaces)
            {
                // AutoCAD surfaces are filtered by name, XData tags and layer; other types only by
                // the SURFACETARGETCOPY tag.
                if (cSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                {
                    // A surface with either of these names, or carrying any of these VIRTUAL XData
                    // entries, is never offered; the read value is ignored, only presence counts.
                    if (cSurface.Name == "RENSAVIK-CMR-CAMERAS" ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPES", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPESPED", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "PLBUILDINGS", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGSG", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGS", out strValue) ||
                        cSurface.Name == "RENSAVIK-PLC-POLYCORR")
                    {
                        continue;
                    }
                    // Layers not starting with "ANP" pass; ANP layers pass only with one of the
                    // listed prefixes. Example: "TERRENO" and "ANP_STRADA_1" are kept,
                    // "ANP_EDIFICI" is skipped.
                    if (!cSurface.LayerName.StartsWith("ANP") ||
                        cSurface.LayerName.StartsWith("ANP_STRADA") ||
                        cSurface.LayerName.StartsWith("ANP_SUPERFICI") ||
                        cSurface.LayerName.StartsWith("ANP_SPIANAMENTI") ||
                        cSurface.LayerName.StartsWith("ANP_GOOGLE"))
                    {
                        //allows anprile's surface
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    bool lockXData = Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "SURFACETARGETCOPY", out strValue);
                    if (lockXData)
                    {
                        continue;
                    }
                }

                string strName = cSurface.GetDescription();
                // The surface object itself is stored; DisplayMember set in the constructor makes
                // the combo show its Name.
                int nIdx = m_cCmbSurface.Items.Add(cSurface);
                // Matches on either NameRef or Name; if several items match, the last one wins
                // because each match overwrites SelectedIndex, and every assignment rebuilds the
                // list through SelectedIndexChanged.
                if (cSurface.Name == cSurfaceTarget.NameRef || cSurface.Name == cSurfaceTarget.Name)
                {
                    m_cCmbSurface.SelectedIndex = nIdx;
                }
            }


        }

        //-----------------------------------------------------------------------------------------

        private void LoadOtherSurfaces()
        {
            m_cLVOtherSurface.Items.Clear();
            // With no combo selection a default-constructed surface is used, so the exclusion test
            // below compares against its Name.
            RensavikSurface cSurfaceTarget = new RensavikSurface();
            if (m_cCmbSurface.SelectedIndex != -1)
            {
                cSurfaceTarget = (RensavikSurface)m_cCmbSurface.SelectedItem;
            }

            // Surfaces already marked as other surfaces in the database; they decide which rows
            // start ticked.
            List<RensavikSurface> cOtherSurfaces = Program.LandDocument.Database.OtherSurfaces;
            foreach (RensavikSurface cSurface in m_cSurfaces)
            {
                // The chosen target never appears among the other surfaces.
                if (cSurface.Name == cSurfaceTarget.Name)
                {
                    continue;
                }

                if (cSurface.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
                {
                    string strValue;
                    // Same filter as LoadSurfaces; if the two drift apart, a surface could be
                    // offered as target but not as other surface or the reverse.
                    if (cSurface.Name == "RENSAVIK-CMR-CAMERAS" ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPES", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "STRIPESPED", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGSG", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "BUILDINGS", out strValue) ||
                        Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "PLBUILDINGS", out strValue) ||
                        cSurface.Name == "RENSAVIK-PLC-POLYCORR")
                    {
                        continue;
                    }
                    if (!cSurface.LayerName.StartsWith("ANP") ||
                        cSurface.LayerName.StartsWith("ANP_STRADA") ||
                        cSurface.LayerName.StartsWith("ANP_SUPERFICI") ||
                        cSurface.LayerName.StartsWith("ANP_SPIANAMENTI") ||
                        cSurface.LayerName.StartsWith("ANP_GOOGLE"))
                    {
                        //allows anprile's surface
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    string strValue;
                    bool lockXData = Program.LandDocument.Database.GetXData(cSurface.GetObjectId(), "VIRTUAL", "SURFACETARGETCOPY", out strValue);
                    if (lockXData)
                    {
                        continue;
                    }
                }

                string strType = cSurface.GetDescription();
                // Column one shows the name and column two the description; Tag keeps the surface
                // for the OK handler and the multi-layer link.
                ListViewItem item = m_cLVOtherSurface.Items.Add(cSurface.Name);
                item.SubItems.Add(strType);
                item.Tag = cSurface;
                // Ticked when its name matches any stored other surface, so unsaved ticks are lost
                // whenever the combo selection changes and the list is rebuilt.
                foreach (RensavikSurface cOtherSurface in cOtherSurfaces)
                {
                    if (cSurface.Name == cOtherSurface.Name)
                    {
                        item.Checked = true;
                        break;
                    }
                }

            }
        }

        //-----------------------------------------------------------------------------------------

        private void m_cBtnOk_Click(object sender, EventArgs e)
        {

            // Nothing selected, for example when the filtered combo ended up empty.
            if (m_cCmbSurface.SelectedIndex == -1)
            {
                MessageBox.Show(RensavikCustomResource.msgNotExistSurfaces);
                return;
            }

            RensavikSurface cSurfaceTarget = (RensavikSurface)m_cCmbSurface.SelectedItem;
            // Rejected before any XData is written, so a refused surface leaves the drawing
            // unchanged.
            if (!cSurfaceTarget.IsCorrect())
            {
                MessageBox.Show(RensavikCustomResource.msgSurfIncorrect);
                return;
            }

            // From here on XData is written; the old target is cleared first, then the other
            // surfaces, then the new target.
            Cursor = Cursors.WaitCursor;

            //reset last SurfaceTarget
            Program.LandDocument.Database.SetXData(m_cSurfaceTargetPrev.GetObjectId(), "VIRTUAL", "SURFACETARGET", "");

            //OtherSurfaces
            for (int i = 0; i < m_cLVOtherSurface.Items.Count; i++)
            {
                // Every listed row is written either way, so unticking a row clears a mark saved
                // earlier; surfaces filtered out of the list keep whatever they had.
                ListViewItem item = m_cLVOtherSurface.Items[i];
                RensavikSurface cSurfaceOther = (RensavikSurface)item.Tag;
                if (item.Checked)
                {
                    Program.LandDocument.Database.SetXData(cSurfaceOther.GetObjectId(), "VIRTUAL", "OTHERSURFACE", cSurfaceOther.Name);
                    Program.LandDocument.Database.SetXData(cSurfaceOther.GetObjectId(), "VIRTUAL", "OTHERSURFACEDETAIL", RensavikCommon.DetailPathName);
                }
                else
                {
                    // Only OTHERSURFACE is cleared; OTHERSURFACEDETAIL keeps its previous value.
                    Program.LandDocument.Database.SetXData(cSurfaceOther.GetObjectId(), "VIRTUAL", "OTHERSURFACE", "");
                }
            }

            //SurfaceTarget
            bool lockSave = SaveSurfaces(cSurfaceTarget);
            // SaveSurfaces as shown returns true, so this branch always runs.
            if (lockSave)
            {
                // The form is made invisible before navigation starts so it does not sit over the
                // 3D view.
                if (!m_bDialog && m_ckNavigate3D.Checked)
                {
                    this.Opacity = 0;
                    Program.EnableMainPanel();
                    Program.CmdNavigate();
                }

                // Close raises FormClosing, which unsubscribes the document event; the code after
                // Close still runs, reloading surfaces so TargetSurface reflects the XData just
                // written before the target dialog opens.
                Program.UCScenaPanel.InizializeControl();
                this.Opacity = 0;
                this.DialogResult = DialogResult.OK;
                this.Close();
                lockSave = Program.LandDocument.Database.LoadSurfacesFromDb();
                // If the reload fails the target dialog is not shown.
                if (!lockSave)
                {
                    return;
                }

                cSurfaceTarget = Program.LandDocument.Database.TargetSurface;
                // Owned by UCScenaPanel because this form is already closed.
                RensavikSurfaceTargetDlg cDialog = new RensavikSurfaceTargetDlg(ref cSurfaceTarget);
                cDialog.ShowDialog(Program.UCScenaPanel);
            }

            Cursor = Cursors.Arrow;
        }

        //-----------------------------------------------------------------------------------------

        private bool SaveSurfaces(RensavikSurface cSurfaceTarget)
        {
            List<RensavikCorridorSurface> cCorridorSurfaces;
            // Every corridor surface is marked not ready with "0" on its layer before the new
            // target is written.
            Program.LandDocument.Database.LoadCorridorSurfacesFromDb(out cCorridorSurfaces);
            foreach (RensavikCorridorSurface cCorridorSurface in cCorridorSurfaces)
            {
                Program.LandDocument.Database.SetXData(cCorridorSurface.LayerId, "VIRTUAL", "CORRIDORSURFACEOK", "0");
            }

            ObjectId entId = cSurfaceTarget.GetObjectId();
            // Cleared in case the new target was ticked as an other surface earlier.
            Program.LandDocument.Database.SetXData(entId, "VIRTUAL", "OTHERSURFACE", "");
            Program.LandDocument.Database.SetXData(entId, "VIRTUAL", "SURFACETARGETLAYER", "SURFACETARGET");
            Program.LandDocument.Database.SetXData(entId, "VIRTUAL", "SURFACETARGET", cSurfaceTarget.Name);
            Program.LandDocument.Database.SetXData(entId, "VIRTUAL", "SURFACETARGETTYPE", cSurfaceTarget.SurfaceType.ToString());
            Program.LandDocument.Database.SetXData(entId, "VIRTUAL", "SURFACETARGETDETAIL", RensavikCommon.DetailPathName);
            // Convert.ToInt32 on a bool yields 1 or 0, stored as "1" or "0"; LoadParams unchecks
            // the box when Navigate3D reads back as 0.
            Program.LandDocument.Database.SetXData(entId, "VIRTUAL", "SURFACETARGETN3D", Convert.ToInt32(m_ckNavigate3D.Checked).ToString());
            return true;
        }

        //-----------------------------------------------------------------------------------------

        private void m_cCmbSurface_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds on every change so the new target drops out of the list and the previous
            // one reappears.
            LoadOtherSurfaces();
        }

        //-----------------------------------------------------------------------------------------

        private void RensavikSurfacesCreateAcadDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether by OK, Cancel or the title bar.
            Program.EnableMainPanel();
            Program.LandDocument.FormSurfacesClosedEvent(this);
            Program.LandDocument.documentDestroyedEvent -= new documentDestroyedEventHandler(OnDocumentDestroyedAction);
            RensavikUtil.AcSetFocus();
        }

        //-----------------------------------------------------------------------------------------

        private void OnDocumentDestroyedAction(object cObj)
        {
            bool lockSave = Program.ExistSurfaces();

            // Reloads the combo and list in place; m_cSurfaces is not reassigned here.
            LoadParams();
        }

        //-----------------------------------------------------------------------------------------

        private void m_linkSelLayer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //Select one layer
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            string strLayerRet;
            // The layer of a picked POLYLINE or 3DFACE entity; on failure or cancel nothing
            // changes.
            bool ok = cLayerMngr.GetLayerByEntity("POLYLINE,3DFACE", "Seleziona Face3D", out strLayerRet);
            if (!ok)
            {
                return;
            }

            // Selects the first combo item whose layer name equals the picked one exactly; if none
            // matches the selection stays as it was.
            for (int i = 0; i < m_cCmbSurface.Items.Count; i++)
            {
                RensavikSurface cSurface = (RensavikSurface)m_cCmbSurface.Items[i];
                if (cSurface.LayerName == strLayerRet)
                {
                    m_cCmbSurface.SelectedIndex = i;
                    return;
                }
            }
        }

        //-----------------------------------------------------------------------------------------

        private void m_linkSelLayers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //Select more layers
            RensavikLayerMngr cLayerMngr = new RensavikLayerMngr();
            List<string> lstLayers;
            // The return value is ignored; the loop below relies only on the returned layer list.
            cLayerMngr.GetLayersByEntities("POLYLINE,3DFACE", "Seleziona Face3D", out lstLayers);
            foreach (ListViewItem lvItem in m_cLVOtherSurface.Items)
            {
                // Already ticked rows are skipped, so this link only adds ticks and never removes
                // one.
                if (!lvItem.Checked)
                {
                    RensavikSurface cSurface = lvItem.Tag as RensavikSurface;
                    foreach (string strLayer in lstLayers)
                    {
                        if (cSurface.LayerName == strLayer)
                        {
                            lvItem.Checked = true;
                        }
                    }
                }
            }
        }

    }
}
