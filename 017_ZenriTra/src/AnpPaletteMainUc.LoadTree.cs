/*
 * Rebuilds the palette's object tree from the project database and relabels its menu items from
 * AnpCustomResource. InitializeControl first recreates the tree skeleton when asked to or when the
 * tree is empty. It then refills each category under the root node: point groups, tracciati with
 * their profile and section children, profiles, assemblies, spianamenti-related objects and
 * surfaces. Each added child stores its loaded object in Tag, so later handlers can read it from
 * the selected node. Tracciati whose polyline is still live also get PolyTracciatoModified
 * attached to that polyline's Modified event. The last step assigns the Text of every menu item
 * from the resource class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;


namespace ZenriTra
{
    /// <summary>
    /// User control personalizzato per il contenitore di menu
    /// </summary>
    public partial class AnpPaletteMainUc : UserControl
    {
        #region Public methods

        /// <summary>
        /// Refreshes the tree and the menu captions. bInitTreeView forces the skeleton to be
        /// rebuilt, and nProfileHandle is passed only to InitializeProfilesNode. The skeleton step
        /// must run first because every later step looks up a category under
        /// m_TreeViewMenu.Nodes[0] by key.
        /// </summary>
        public void InitializeControl(Int64 nProfileHandle, Boolean bInitTreeView)
        {
            // Rebuilds when the caller asks or when no root exists yet. Otherwise the existing
            // category nodes are reused, and the steps below clear and refill their children.
            if (bInitTreeView || m_TreeViewMenu.Nodes.Count == 0)
            {
                InitializeTreeView();
            }

            // The models category is refreshed by its own helper before the database-backed
            // categories. Its position in the sequence does not depend on their results.
            InitializeModelsNode();

            List<AnpGroupPoints> Groups;
            // The loader reports success through its return value and fills Groups through the out
            // parameter. When it returns false, the block is skipped and the current point-group
            // children stay as they are.
            if (Program.AnpDocument.Database.LoadGroupsPointsFromDb(out Groups))
            {
                // The string indexer of TreeNodeCollection matches a child by its Name key, here
                // "Node_Points" under the single root node.
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Points"];

                // Clearing before re-adding keeps repeated calls from duplicating groups. For
                // example, calling twice with 3 groups still leaves 3 children, not 6.
                Node.Nodes.Clear();

                foreach (AnpGroupPoints G in Groups)
                {
                    // Add(key, text, imageIndex, selectedImageIndex) uses the same key for every
                    // group, so a lookup by key cannot tell groups apart. Each group is identified
                    // by its Tag instead.
                    TreeNode NodeName = Node.Nodes.Add("Node_Point", G.Name, 20, 20);

                    // Handlers on this node read the AnpGroupPoints back from Tag.
                    NodeName.Tag = G;
                }
            }

            // On success the loader refreshes the Database.Tracciati list that is read just below,
            // rather than returning the list through an out parameter.
            if (Program.AnpDocument.Database.LoadTracciatiFromDb())
            {
                // The list is read from the database object right after a successful load, so it
                // reflects that load.
                List<AnpTracciato> Tracciati = Program.AnpDocument.Database.Tracciati;

                TreeNode NodeTrackingRoot = m_TreeViewMenu.Nodes[0].Nodes["Node_Tracciati"];

                // If the root has no "Node_Tracciati" key, the whole tracciato refresh is skipped,
                // including the event wiring.
                if (NodeTrackingRoot != null)
                {
                    // Removes the previous tracciati together with their profile and section
                    // subnodes before they are rebuilt.
                    NodeTrackingRoot.Nodes.Clear();

                    foreach (AnpTracciato T in Tracciati)
                    {
                        // Every tracciato node gets two fixed children: a profile node and a
                        // sections node.
                        TreeNode NodeTracking = NodeTrackingRoot.Nodes.Add("Node_Tracciato", T.Name, 20, 20);

                        NodeTracking.Tag = T;

                        // Aggiungo nodo Profilo
                        TreeNode NodeTrackingProfile = NodeTracking.Nodes.Add("Node_ProfileTracciato", AnpCustomResource.lblProfile, 0, 0);
                        // The profile node carries the tracciato's Profilo, not the tracciato
                        // itself.
                        NodeTrackingProfile.Tag = T.Profilo;

                        // Aggiungo nodo Sezioni
                        TreeNode NodeProfileSections = NodeTracking.Nodes.Add("Node_Profile_Section", AnpCustomResource.msgSections, 5, 5);
                        // The sections node carries the same Profilo object as the profile node.
                        // Only the key and the image (0 versus 5) distinguish the two.
                        NodeProfileSections.Tag = T.Profilo;

                        // PolyId links the tracciato to its polyline in the drawing. That entity
                        // is watched so PolyTracciatoModified runs when the polyline changes.
                        ObjectId objectId = T.PolyId;
                        // Ids that are null, invalid or erased are skipped, because opening them
                        // in a transaction would fail. Such tracciati still appear in the tree but
                        // get no Modified handler.
                        if (objectId != ObjectId.Null && objectId.IsValid && !objectId.IsErased)
                        {
                            // Palette code runs outside a command, so the document is locked
                            // before its database is read. The lock is released when this using
                            // block ends, after the transaction has closed.
                            using (Program.AnpDocument.ActiveDocument.LockDocument())
                            {
                                // The polyline is assumed to belong to the active document's
                                // database, which is the one locked above.
                                Database db = Program.AnpDocument.ActiveDatabase;

                                // An exception while opening the polyline is caught and ignored.
                                // That tracciato then has no handler, and the loop moves on to the
                                // next tracciato.
                                try
                                {
                                    using (Transaction trans = db.TransactionManager.StartTransaction())
                                    {
                                        // Opening ForRead is enough to attach an event handler; no
                                        // write access to the polyline is requested.
                                        DBObject dBObject = trans.GetObject(objectId, OpenMode.ForRead);

                                        // After this subscription, any later change to the
                                        // polyline raises PolyTracciatoModified in this control.
                                        dBObject.Modified += PolyTracciatoModified;
                                        // Committing ends the read-only transaction normally;
                                        // nothing is written to the drawing by this block.
                                        trans.Commit();

                                        dBObject.Dispose();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }

            // Profiles are refreshed after tracciati, using the handle supplied by the caller.
            InitializeProfilesNode(nProfileHandle);

            // Assemblies are refreshed only when the stored culture setting is not exactly
            // "en-US". Under "en-US" the Assemblies node is neither cleared nor filled and keeps
            // its current children.
            if (Settings.Default.g_csCurrentCulture != "en-US")
            {
                // This lookup runs before the load attempt, so the node is cleared even when
                // LoadAssembliesFromDb then returns false.
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Assemblies"];

                // Unlike the points and surfaces categories, clearing here comes before the load.
                // A failed load therefore leaves this category empty.
                Node.Nodes.Clear();

                List<AnpAssembly> Assemblies;
                if (Program.AnpDocument.Database.LoadAssembliesFromDb(out Assemblies))
                {
                    // One image index is used for every assembly node, both normal and selected.
                    Int32 nImageIdx = 23;
                    foreach (AnpAssembly A in Assemblies)
                    {
                        // All assemblies share the key "Node_Assembly", and Tag identifies the
                        // individual assembly.
                        TreeNode NodeName = Node.Nodes.Add("Node_Assembly", A.Name, nImageIdx, nImageIdx);

                        NodeName.Tag = A;
                    }
                }
            }

            // Spianamenti, scarpate, gradoni, vasche and volumes all go under the one
            // "Node_Spianamenti" node.
            List<AnpSpianamento> spianamenti;
            // This is the only step that clears the shared node, and only when this load succeeds.
            // The four loaders after it append without clearing, so it must run before them.
            if (Program.AnpDocument.Database.LoadSpianamentiFromDb(out spianamenti))
            {
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Spianamenti"];

                Node.Nodes.Clear();

                foreach (AnpSpianamento S in spianamenti)
                {
                    // The key "Node_Sbanc" marks plain spianamenti within the shared node.
                    TreeNode NodeName = Node.Nodes.Add("Node_Sbanc", S.Name, 14, 14);

                    NodeName.Tag = S;
                }
            }

            List<AnpSpianamento> scarpate;
            if (Program.AnpDocument.Database.LoadScarpateFromDb(out scarpate))
            {
                // The same shared node is looked up again. Scarpate are appended after the
                // spianamenti already added above.
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Spianamenti"];

                foreach (AnpSpianamento S in scarpate)
                {
                    // Scarpate are loaded as AnpSpianamento, the same type as spianamenti. The key
                    // "Node_Scarpata" is what tells the two apart, since Tag alone cannot.
                    TreeNode NodeName = Node.Nodes.Add("Node_Scarpata", S.Name, 14, 14);

                    NodeName.Tag = S;
                }
            }

            List<AnpSurfaceGradoni> gradoni;
            if (Program.AnpDocument.Database.LoadSuperficiGradoniFromDb(out gradoni))
            {
                // Gradoni surfaces are appended to the shared node after spianamenti and scarpate.
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Spianamenti"];

                foreach (AnpSurfaceGradoni surfaceGradoni in gradoni)
                {
                    // Gradoni and vasche share image 22, so the keys "Node_SupGradoni" and
                    // "Node_Vasca" are what distinguish them.
                    TreeNode NodeName = Node.Nodes.Add("Node_SupGradoni", surfaceGradoni.Name, 22, 22);

                    NodeName.Tag = surfaceGradoni;
                }
            }

            List<AnpVasca> vasche;
            if (Program.AnpDocument.Database.LoadVascheFromDb(out vasche))
            {
                // Vasche are appended after gradoni, keeping the order in which the loaders run.
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Spianamenti"];

                foreach (AnpVasca vasca in vasche)
                {
                    TreeNode NodeName = Node.Nodes.Add("Node_Vasca", vasca.Name, 22, 22);

                    NodeName.Tag = vasca;
                }
            }

            List<AnpVolumeModel> VolModels;
            if (Program.AnpDocument.Database.LoadVolumiFromDb(out VolModels))
            {
                // Volumes are the last group appended to the shared node. Its final order is
                // spianamenti, scarpate, gradoni, vasche, then volumes.
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Spianamenti"];

                String strIdTag;
                foreach (AnpVolumeModel V in VolModels)
                {
                    Program.AnpDocument.Database.GetXData(V.ObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_TAG", out strIdTag);

                    // Volume nodes use image 24 and the key "Node_Volume", with the AnpVolumeModel
                    // kept in Tag.
                    TreeNode NodeName = Node.Nodes.Add("Node_Volume", V.Name, 24, 24);

                    NodeName.Tag = V;
                }
            }

            List<AnpSurface> surfaces;
            // Surfaces are cleared and refilled only when this load succeeds. On failure the
            // previous surface nodes remain.
            if (Program.AnpDocument.Database.LoadSurfacesFromDb(out surfaces))
            {
                // Surfaces have their own "Node_Surfaces" category, separate from the shared
                // spianamenti node.
                TreeNode Node = m_TreeViewMenu.Nodes[0].Nodes["Node_Surfaces"];

                Node.Nodes.Clear();

                foreach (AnpSurface S in surfaces)
                {
                    // IsProgetto selects the image: 31 for project surfaces, 16 for the others.
                    // Both kinds share the key "Node_Surface".
                    if (S.IsProgetto)
                    {
                        TreeNode NodeName = Node.Nodes.Add("Node_Surface", S.Name, 31, 31);
                        NodeName.Tag = S;
                    }
                    else
                    {
                        TreeNode NodeName = Node.Nodes.Add("Node_Surface", S.Name, 16, 16);
                        NodeName.Tag = S;
                    }
                }
            }

            // From here on only menu captions are set, and none of them depend on what the tree
            // loads returned. The captions are reassigned on every call to InitializeControl, not
            // only the first.
            condividiOrtofotoToolStripMenuItem.Text = AnpCustomResource.condividiOrtofotoToolStripMenuItem;

            //Strumenti Surface
            m_mnuSegsEntites.Text = AnpCustomResource.m_mnuSegsEntites;
            // Surface tool items take their captions from AnpCustomResource properties, which are
            // mostly named after the menu field.
            m_mnuLengthEntites.Text = AnpCustomResource.m_mnuLengthEntites;
            m_MnuAreeStRip.Text = AnpCustomResource.m_MnuAreeStRip;
            m_MnuCreaSections.Text = AnpCustomResource.m_MnuCreaSections;
            m_MnuDelAreeStRip.Text = AnpCustomResource.m_MnuDelAreeStRip;
            m_MnuDelSections.Text = AnpCustomResource.m_MnuDelSections;
            m_MnuDrawSections.Text = AnpCustomResource.m_MnuDrawSections;
            m_MnuElIngProg.Text = AnpCustomResource.m_MnuElIngProg;
            m_MnuELSectionLine.Text = AnpCustomResource.m_MnuELSectionLine;
            m_MnuElSectionProj.Text = AnpCustomResource.m_MnuElSectionProj;
            m_MnuElSectProj.Text = AnpCustomResource.m_MnuElSectProj;
            m_MnuIngProg.Text = AnpCustomResource.m_MnuIngProg;
            m_MnuIngProjSingle.Text = AnpCustomResource.m_MnuIngProjSingle;
            m_MnuInsElementoScarpata.Text = AnpCustomResource.m_MnuInsElementoScarpata;
            m_MnuMovTerra.Text = AnpCustomResource.m_MnuMovTerra;
            m_MnuNewSection.Text = AnpCustomResource.m_MnuNewSection;
            m_MnuNewSubAssembly.Text = AnpCustomResource.m_MnuNewSubAssembly;
            m_MnuOrderSections.Text = AnpCustomResource.m_MnuOrderSections;
            m_MnuRebSectLine.Text = AnpCustomResource.m_MnuRebSectLine;
            m_MnuRicreaSectionProj.Text = AnpCustomResource.m_MnuRicreaSectionProj;
            m_MnuRicreaSections.Text = AnpCustomResource.m_MnuRicreaSections;
            m_MnuRinominaSections.Text = AnpCustomResource.m_MnuRinominaSections;
            m_MnuSectionProj.Text = AnpCustomResource.m_MnuSectionProj;
            m_MnuSections.Text = AnpCustomResource.m_MnuSections;
            m_mnuSectionsProg.Text = AnpCustomResource.m_mnuSectionsProg;
            m_MnuSectStradale.Text = AnpCustomResource.m_MnuSectStradale;
            // m_MnuTableVolumi receives a caption here and again further down from
            // m_MnuTableVolumi. The later assignment is the one left on the item.
            m_MnuTableVolumi.Text = AnpCustomResource.m_MnuStampa;
            m_MnuStatoFinale.Text = AnpCustomResource.m_MnuStatoFinale;
            m_MnuStatoFinale2.Text = AnpCustomResource.m_MnuStatoFinale2;
            m_MnuTraccePlan.Text = AnpCustomResource.m_MnuTraccePlan;
            m_mnuDrawNewSections.Text = AnpCustomResource.m_mnuDrawNewSections;
            m_mnuCreaPrintSections.Text = AnpCustomResource.m_mnuCreaPrintSections;
            m_mnuRedrawIngombri.Text = AnpCustomResource.m_mnuRedrawIngombri;
            m_mnuTableIngonbri.Text = AnpCustomResource.m_mnuTableIngonbri;
            m_MnuNewSubAssemblyProj.Text = AnpCustomResource.m_MnuNewSubAssemblyProj;
            m_mnuDelSectionsProj.Text = AnpCustomResource.m_mnuDelSectionsProj;
            m_mnuInsertSectionTipo.Text = AnpCustomResource.m_mnuInsertSectionTipo;
            m_mnuInsertSectionsBlock.Text = AnpCustomResource.m_mnuInsertSectionsBlock;
            // A second areas item reuses the m_MnuAreeStRip caption, so both items show the same
            // text.
            m_MnuAreeStRip2.Text = AnpCustomResource.m_MnuAreeStRip;
            m_MnuAreeStRipVinc.Text = AnpCustomResource.m_MnuAreeStRipVinc;
            m_MnuDelAreeStRip.Text = AnpCustomResource.m_MnuDelAreeStRip;
            m_SubAreeTerrProj.Text = AnpCustomResource.m_SubAreeTerrProj;
            m_MnuTableVolumi.Text = AnpCustomResource.m_MnuTableVolumi;
            m_MnuSaveVol.Text = AnpCustomResource.m_MnuSaveVol;
            m_mnuVolumiSottoElementi.Text = AnpCustomResource.m_mnuVolumiSottoElementi;
            m_mnuDrawSurfaceProj.Text = AnpCustomResource.m_mnuDrawSurfaceProj;
            m_mnuDelElementsProj.Text = AnpCustomResource.m_mnuDelElementsProj;
            m_mnuDelSurfaceProj.Text = AnpCustomResource.m_mnuDelSurfaceProj;
            m_mnuTransfPointsProjInPlan.Text = AnpCustomResource.m_mnuTransfPointsProjInPlan;
            m_mnuDrawPointsIntCurveCont.Text = AnpCustomResource.m_mnuDrawPointsIntCurveCont;
            m_mnuDrawBoundaryProject.Text = AnpCustomResource.m_mnuDrawBoundaryProject;
            m_mnuExtractVinclesProject.Text = AnpCustomResource.m_mnuExtractVinclesProject;
            // m_mnuDelElProject reuses the caption of m_mnuDelElementsProj, and the two items
            // below likewise reuse the surface-project captions.
            m_mnuDelElProject.Text = AnpCustomResource.m_mnuDelElementsProj;
            m_mnuDrawPointsTraccInPlan.Text = AnpCustomResource.m_mnuDrawPointsTraccInPlan;
            m_mnuDelPointsTraccInPlan.Text = AnpCustomResource.m_mnuDelPointsTraccInPlan;
            // m_mnudrawSurfaceProject differs from m_mnuDrawSurfaceProj only in letter case and
            // shares its caption resource.
            m_mnudrawSurfaceProject.Text = AnpCustomResource.m_mnuDrawSurfaceProj;
            m_mnuDelSurfProj.Text = AnpCustomResource.m_mnuDelSurfaceProj;

            //menu Model
            m_MnuCreaModel.Text = AnpCustomResource.m_MnuCreaModel;
            // In the model menu, the modify item shows the generic m_MnuProperty caption, as the
            // property items of several other menus do.
            m_MnuElModel.Text = AnpCustomResource.m_MnuElModel;
            m_MnuExportModel.Text = AnpCustomResource.m_MnuExportModel;
            m_MnuModModel.Text = AnpCustomResource.m_MnuProperty;
            m_MnuExportModelWGS84.Text = AnpCustomResource.m_MnuExportModelWGS84;

            //menu Punti
            m_mnuNewGroupPoints.Text = AnpCustomResource.m_mnuNewGroupPoints;
            // The point menu items each map to a resource of the same name, apart from
            // m_mnuEsportaFileWGS and m_mnuDecimaPoints, whose resource names differ.
            m_mnuImportPointsFromStrum.Text = AnpCustomResource.m_mnuImportPointsFromStrum;
            m_mnuImportPointsFromFile.Text = AnpCustomResource.m_mnuImportPointsFromFile;
            m_mnuPuntiImport.Text = AnpCustomResource.m_mnuPuntiImport;
            m_mnuPuntiImportFromModel.Text = AnpCustomResource.m_mnuPuntiImportFromModel;
            m_mnuImportPntText.Text = AnpCustomResource.m_mnuImportPntText;
            m_mnuImportPointsFromBlocks.Text = AnpCustomResource.m_mnuImportPointsFromBlocks;
            m_mnuUpdateCoord.Text = AnpCustomResource.m_mnuUpdateCoord;
            m_mnuGroupPointsUnion.Text = AnpCustomResource.m_mnuGroupPointsUnion;
            m_mnuPuntiRotoTrasl.Text = AnpCustomResource.m_mnuPuntiRotoTrasl;
            m_mnuDecimaFIle.Text = AnpCustomResource.m_mnuDecimaFIle;
            m_mnuGgestioneCodici.Text = AnpCustomResource.m_mnuGgestioneCodici;
            m_mnuProprietaPunti.Text = AnpCustomResource.m_mnuProprietaPunti;
            m_mnuZoomGroupPoint.Text = AnpCustomResource.m_mnuZoomGroupPoint;
            m_mnuPointsOrient.Text = AnpCustomResource.m_mnuPointsOrient;
            m_mnuPointsView.Text = AnpCustomResource.m_mnuPointsView;
            m_mnuPointsModify.Text = AnpCustomResource.m_mnuPointsModify;
            m_mnuDrawPointsBlock.Text = AnpCustomResource.m_mnuDrawPointsBlock;
            m_mnuPointsDouble.Text = AnpCustomResource.m_mnuPointsDouble;
            m_mnuHidePoints.Text = AnpCustomResource.m_mnuHidePoints;
            m_mnuRestoreHidePoints.Text = AnpCustomResource.m_mnuRestoreHidePoints;
            m_mnuUpdatePoints.Text = AnpCustomResource.m_mnuUpdatePoints;
            m_mnuPointsElCode.Text = AnpCustomResource.m_mnuPointsElCode;
            m_mnuDeletePointsName.Text = AnpCustomResource.m_mnuDeletePointsName;
            m_mnuPointsCheckText.Text = AnpCustomResource.m_mnuPointsCheckText;
            m_mnuOrdinaPunti.Text = AnpCustomResource.m_mnuOrdinaPunti;
            m_mnuPointstraslZ.Text = AnpCustomResource.m_mnuPointstraslZ;
            m_mnuGeneraCollCodici.Text = AnpCustomResource.m_mnuGeneraCollCodici;
            m_mnuDeleteCollCodici.Text = AnpCustomResource.m_mnuDeleteCollCodici;
            m_mnuMappaCodici.Text = AnpCustomResource.m_mnuMappaCodici;
            m_mnuContextHull.Text = AnpCustomResource.m_mnuContextHull;
            m_mnuReportRototraslazione.Text = AnpCustomResource.m_mnuReportRototraslazione;
            m_mnuEsportaFileXYZ.Text = AnpCustomResource.m_mnuEsportaFileXYZ;
            m_mnuExportPoints.Text = AnpCustomResource.m_mnuExportPoints;
            m_mnuPointsDelete.Text = AnpCustomResource.m_mnuPointsDelete;
            m_mnuEsportaFileWGS.Text = AnpCustomResource.m_mnuEsportaFileWGS84;
            // The decimation item's caption comes from mnuDecimatorPoints, a resource without the
            // m_ prefix.
            m_mnuDecimaPoints.Text = AnpCustomResource.mnuDecimatorPoints;

            //menu Cloud
            m_mnuImportCloud.Text = AnpCustomResource.mnuImportCloud;
            // The cloud menu mixes resources with and without the m_ prefix; each caption is still
            // read from AnpCustomResource.
            m_mnuRecap.Text = AnpCustomResource.mnuRecap;
            m_mnuCloudExportToPts.Text = AnpCustomResource.m_mnuCloudExportToPts;
            m_MnuTriangola.Text = AnpCustomResource.m_MnuTriangola;
            m_MnuCreateSurfaceFromCloud.Text = AnpCustomResource.m_MnuCreateSurfaceFromCloud;

            //menu Superfici
            m_mnuInportSurface.Text = AnpCustomResource.m_mnuInportSurface;
            m_mnuSurfaceUnion.Text = AnpCustomResource.m_mnuSurfaceUnion;
            m_mnuDeleteCurveTot.Text = AnpCustomResource.m_mnuDeleteCurveTot;
            m_mnuCurvrLivTot.Text = AnpCustomResource.m_mnuCurvrLivTot;
            m_mnuSurfaceDsm.Text = AnpCustomResource.m_mnuSurfaceDsm;
            // SDAnalisysToolStripMenuItem gets a caption here and again under the SurfaceDif
            // section. The later value is the one that stays.
            SDAnalisysToolStripMenuItem.Text = AnpCustomResource.m_mnuSurfaceAnalisys;
            m_mnuSurfacesUnion.Text = AnpCustomResource.m_mnuCreaSurfaceUnion;
            m_mnuCreaSurfIntersModel.Text = AnpCustomResource.m_mnuCreaSurfIntersModel;
            m_mnuImportObj.Text = AnpCustomResource.m_mnuImportObj;

            //menu Modifica Superfici
            m_MnuCurveLivello.Text = AnpCustomResource.m_MnuCurveLivello;
            // The surface properties item shares the generic m_MnuProperty caption.
            m_MnuModifySurface.Text = AnpCustomResource.m_MnuProperty;
            m_mnuDeleteSurface.Text = AnpCustomResource.m_mnuDeleteSurface;
            m_mnuColorSurface.Text = AnpCustomResource.m_MnuColorSurface;
            m_mnuStyleSurf.Text = AnpCustomResource.m_mnuStyleSurf;
            m_mnuParamSurface.Text = AnpCustomResource.m_mnuParamSurface;
            m_mnuDelCurveLiv.Text = AnpCustomResource.m_mnuDelCurveLiv;
            m_mnuDeleteSurfacePoints.Text = AnpCustomResource.m_mnuDeleteSurfacePoints;
            m_mnuDeleteTriangles.Text = AnpCustomResource.m_mnuDeleteTriangles;
            m_mnuDelPointsOnBorder.Text = AnpCustomResource.m_mnuDelPointsOnBorder;
            m_mnuDelSurfaceVincoli.Text = AnpCustomResource.m_mnuDelSurfaceVincoli;
            m_mnuEstraiContorno.Text = AnpCustomResource.m_mnuEstraiContorno;
            m_mnuInsertVincle.Text = AnpCustomResource.m_mnuInsertVincle;
            m_mnuRedrawTriangles.Text = AnpCustomResource.m_mnuRedrawTriangles;
            m_mnuRptError.Text = AnpCustomResource.m_mnuRptError;
            m_mnuSurfacePointonTriangles.Text = AnpCustomResource.m_mnuSurfacePointonTriangles;
            m_mnuSurfInsHide.Text = AnpCustomResource.m_mnuSurfInsHide;
            // m_mnuReshapeSurface shows the m_mnuSurfTools caption, not one named after the field.
            m_mnuReshapeSurface.Text = AnpCustomResource.m_mnuSurfTools;
            m_mnuVerifyVincles.Text = AnpCustomResource.m_mnuVerifyVincles;
            m_mnuSurfCalcAreeTriangles.Text = AnpCustomResource.m_mnuCalcSurfTriangles;
            m_mnuIntTriangles.Text = AnpCustomResource.m_mnuIntTriangles;
            m_mnuDelTrianglesBySideLen.Text = AnpCustomResource.m_mnuDelTrianglesBySideLen;

            // Menu SurfaceDif
            SDAnalisysToolStripMenuItem.Text = AnpCustomResource.m_mnuSurfDifAnalisys;

            // Menu Rilevati
            m_mnuCreaSpianamento.Text = AnpCustomResource.m_mnuCreaSpianamento;
            // The rilevati menu covers the creation commands for the objects listed under the
            // shared spianamenti node.
            m_mnuCreaSpAngleVbl.Text = AnpCustomResource.m_mnuCreaSpAngleVbl;
            m_MnuCreaVasca.Text = AnpCustomResource.m_MnuCreaVasca;
            m_mnuCreaGradoni.Text = AnpCustomResource.m_mnuCreaGradoni;
            m_mnuCreaSpFromProfile.Text = AnpCustomResource.m_mnuCreaSpFromProfile;
            m_mnuCreaSpFromCloud.Text = AnpCustomResource.m_mnuCreaSpFromCloud;
            m_mnuVolumeFromModels.Text = AnpCustomResource.m_mnuVolumeFromModels;
            m_mnuVolumeHorizontal.Text = AnpCustomResource.m_mnuVolumeHorizontal;
            m_mnuCreaScarpata3D.Text = AnpCustomResource.m_mnuCreaScarpata3D;
            m_mnuVolumeCumulo.Text = AnpCustomResource.m_mnuVolumeCumulo;

            m_MnuRidisegnaSbanc.Text = AnpCustomResource.m_MnuRidisegnaSbanc;
            // Modify and properties items for spianamenti, volumes and gradoni surfaces all show
            // the m_MnuProperty caption.
            m_MnuModificaSbanc.Text = AnpCustomResource.m_MnuProperty;
            m_MnuElSbanc.Text = AnpCustomResource.m_MnuElSbanc;
            m_mnuSpCreaSurface.Text = AnpCustomResource.m_mnuSpCreaSurface;
            m_mnuVolDelete.Text = AnpCustomResource.m_mnuVolDelete;
            m_mnuVolProprieta.Text = AnpCustomResource.m_MnuProperty;

            m_mnuSurfGradDelete.Text = AnpCustomResource.m_mnuSurfGradDelete;
            m_mnuSurfGradModify.Text = AnpCustomResource.m_MnuProperty;

            //menu Tracciato
            m_mnuCreaTracciato.Text = AnpCustomResource.m_mnuCreaTracciato;
            // The tracciato menu's properties item also uses m_MnuProperty.
            m_mnuRedrawTrack.Text = AnpCustomResource.m_mnuRedrawTrack;
            mnuTrackCurveMng.Text = AnpCustomResource.mnuTrackCurveMng;
            m_mnuTrackCurveAuto.Text = AnpCustomResource.m_mnuTrackCurveAuto;
            m_mnuDeleteTrack.Text = AnpCustomResource.m_mnuDeleteTrack;
            m_mnuProprietaTracciato.Text = AnpCustomResource.m_MnuProperty;

            //menu Profili
            m_MnuCreaProfile.Text = AnpCustomResource.m_MnuCreaProfile;
            // The profile creation items read captions named after their fields.
            m_mnuProfileFromFile.Text = AnpCustomResource.m_mnuProfileFromFile;
            m_mnuProfilePoly3d.Text = AnpCustomResource.m_mnuProfilePoly3d;

            m_mnuDrawSection.Text = AnpCustomResource.m_mnuDrawSection;
            m_mnuDrawSectFromPoly.Text = AnpCustomResource.m_mnuDrawSectFromPoly;
            m_mnuDrawSurfCorrTotal.Text = AnpCustomResource.m_mnuDrawSurfCorrTotal;
            m_mnuDrawPointsCurveCont.Text = AnpCustomResource.m_mnuDrawPointsCurveCont;
            m_mnuDrawSurfaceProfileUnion.Text = AnpCustomResource.m_mnuDrawSurfaceProfileUnion;

            //menu Modifica Profili
            m_MnuElProfile.Text = AnpCustomResource.m_MnuElProfile;
            // The profile editing items are relabelled in the same way; m_MnuProprProfile has its
            // own caption rather than the generic one.
            m_MnuElProfileDraw.Text = AnpCustomResource.m_MnuElProfileDraw;
            m_MnuElProfileProj.Text = AnpCustomResource.m_MnuElProfileProj;
            m_MnuInsProfileProj.Text = AnpCustomResource.m_MnuInsProfileProj;
            m_MnuProprProfile.Text = AnpCustomResource.m_MnuProprProfile;
            m_MnuRebuildProfile.Text = AnpCustomResource.m_MnuRebuildProfile;
            m_mnuInsOtherPolyProj.Text = AnpCustomResource.m_mnuInsOtherPolyProj;
            m_mnuReDrawProfile.Text = AnpCustomResource.m_mnuReDrawProfile;

            m_mnuDrawProfileTracciato.Text = AnpCustomResource.m_mnuDrawProfileTracciato;
            m_mnuProfileGestioneFinche.Text = AnpCustomResource.m_mnuProfileGestioneFinche;
            m_MnuModQuoteProj.Text = AnpCustomResource.m_MnuModQuoteProj;
            m_mnuProfilePolyPendenze.Text = AnpCustomResource.m_mnuProfilePolyPendenze;
            m_mnuProfilePolyPendenzeDel.Text = AnpCustomResource.m_mnuProfilePolyPendenzeDel;
            m_mnuProfileZoom.Text = AnpCustomResource.m_mnuProfileZoom;
            m_mnuDisegnoProfiloView.Text = AnpCustomResource.m_mnuDisegnoProfiloView;
            m_mnuProfileMove.Text = AnpCustomResource.m_mnuProfileMove;
            m_DrawProfileSpezz.Text = AnpCustomResource.m_DrawProfileSpezz;
            m_mnuProfileExport.Text = AnpCustomResource.m_mnuProfileExport;
            m_mnuTablesVolProfiles.Text = AnpCustomResource.m_mnuTablesVolProfiles;

            //menu Profili da file
            m_mnuProfiloFileProgr.Text = AnpCustomResource.m_mnuProfiloFileProgr;
            // Deleting a file-based profile reuses the m_MnuElProfile caption of the ordinary
            // profile delete item.
            m_mnuProfiloFileDelete.Text = AnpCustomResource.m_MnuElProfile;
            m_mnuProfiloFileProprieta.Text = AnpCustomResource.m_MnuProperty;
            m_mnuRedrawProfFile.Text = AnpCustomResource.m_mnuRedrawProfFile;
            m_mnuDrawProfilePolyProj.Text = AnpCustomResource.m_mnuDrawProfilePolyProj;

            //Menu Sezioni
            m_mnuRedrawSection.Text = AnpCustomResource.m_mnuRedrawSection;
            // The section menu's properties item, just below, uses the shared m_MnuProperty
            // caption.
            m_mnuSectionRemarkablePoint.Text = AnpCustomResource.m_mnuSectionRemarkablePoint;

            m_mnuDeleteSection.Text = AnpCustomResource.m_mnuDeleteSection;
            m_mnuPropertySection.Text = AnpCustomResource.m_MnuProperty;

            //Menu Google
            m_mnuGoogleInport.Text = AnpCustomResource.m_mnuGoogleInport;
            // Google menu captions, each from the resource of the same name.
            m_mnuOpenFolderImageGoogle.Text = AnpCustomResource.m_mnuOpenFolderImageGoogle;
            m_mnuImportKml.Text = AnpCustomResource.m_mnuImportKml;
            m_mnuConfigGoogle.Text = AnpCustomResource.m_mnuConfigGoogle;

            //Menu Wms
            m_mnuWmsCatasto.Text = AnpCustomResource.m_mnuCadastral;
            // The WMS items read the cadastral resources, whose names differ from the field names.
            m_mnuWmsCatastoMappe.Text = AnpCustomResource.m_mnuCadastralMapping;

            //Menu OneRay
            m_mnuOneRayExport.Text = AnpCustomResource.m_mnuOneRayExport;
            // OneRay export and view captions.
            m_mnuOneRayView.Text = AnpCustomResource.m_mnuOneRayView;

            //Menu Utility
            m_mnuConvertPoly2Din3D.Text = AnpCustomResource.m_mnuConvertPoly2Din3D;
            // Utility polyline and point commands, each from the resource of the same name.
            m_mnuConvertPoly3Din2D.Text = AnpCustomResource.m_mnuConvertPoly3Din2D;
            m_mnuUnionPolyies3D.Text = AnpCustomResource.m_mnuUnionPolyies3D;
            m_mnuUnionPointsInPoly3D.Text = AnpCustomResource.m_mnuUnionPointsInPoly3D;
            m_mnuOffsetPoly3D.Text = AnpCustomResource.m_mnuOffsetPoly3D;
            m_mnuEditPoly3D.Text = AnpCustomResource.m_mnuEditPoly3D;
            m_mnuProjectPolyInArc.Text = AnpCustomResource.m_mnuProjectPolyInArc;
            m_mnuProjectPolyOnModel.Text = AnpCustomResource.m_mnuProjectPolyOnModel;
            m_mnuProjectPointsOnPoly.Text = AnpCustomResource.m_mnuProjectPointsOnPoly;
            m_mnuUnionSameElevation.Text = AnpCustomResource.m_mnuUnionSameElevation;
            m_mnuUnionPointsInDirection.Text = AnpCustomResource.m_mnuUnionPointsInDirection;

            // The polygon area, division and union commands follow.
            m_mnuAreaPolygon.Text = AnpCustomResource.m_mnuAreaPolygon;
            m_mnuDividePolygon.Text = AnpCustomResource.m_mnuDividePolygon;
            m_mnuUnionPolygon.Text = AnpCustomResource.m_mnuUnionPolygon;

            m_mnuRapprScarpate.Text = AnpCustomResource.m_mnuRapprScarpate;
            m_muSelectEntitiesInPoly.Text = AnpCustomResource.m_muSelectEntitiesInPoly;
            m_mnuDelEntitiesInPoly.Text = AnpCustomResource.m_mnuDelEntitiesInPoly;
            m_mnuCreaPolygonFromCircle.Text = AnpCustomResource.m_mnuCreaPolygonFromCircle;

            //Linea3D
            m_mnuDrawPolyline3D.Text = AnpCustomResource.m_mnuDrawPolyLine3D;
            m_mnuRotoModel.Text = AnpCustomResource.m_mnuRotoModel;
            m_mnuReportRoto.Text = AnpCustomResource.m_mnuReportRoto;
            m_mnuTraslaAsseZ.Text = AnpCustomResource.m_mnuTraslaAsseZ;
            m_mnuTraslaQuotaZero.Text = AnpCustomResource.m_mnuTraslaQuotaZero;
            m_mnuPointOnTriangles.Text = AnpCustomResource.m_mnuPointOnTriangles;
            m_mnuProjectPolyOnCurve.Text = AnpCustomResource.m_mnuProjectPolyOnCurve;
            m_mnuRouteObjects.Text = AnpCustomResource.m_mnuRouteObjects;

            //Quota
            m_mnuQuoteMng.Text = AnpCustomResource.m_mnuQuoteMng;

            //Testi
            m_mnuMoveTexts.Text = AnpCustomResource.m_mnuMoveTexts;

            //Menu Extra
            m_mnuLoadDwt.Text = AnpCustomResource.m_mnuLoadDwt;
            // The Extra menu captions head the drawing, layer, view and other utility groups.
            m_mnuUtilDraw.Text = AnpCustomResource.m_mnuUtilDraw;
            m_mnuUtilLayersMng.Text = AnpCustomResource.m_mnuUtilLayersMng;
            m_mnuUtilView.Text = AnpCustomResource.m_mnuUtilView;
            m_mnuUtilOther.Text = AnpCustomResource.m_mnuUtilOther;

            //Menu disegno
            m_MnuUtDrawLine.Text = AnpCustomResource.m_mnuDrawLine;
            // Drawing items take captions from m_mnuDraw resources, whose names differ from the
            // m_MnuUt fields.
            m_MnuUtDrawPoly.Text = AnpCustomResource.m_mnuDrawPolyLine;
            m_MnuUtDrawPoly3D.Text = AnpCustomResource.m_mnuDrawPolyLine3D;
            m_MnuUtDrawPolyPend.Text = AnpCustomResource.m_mnuDrawPolyPend;
            m_MnuUtDrawProgr.Text = AnpCustomResource.m_mnuDrawProgr;
            m_MnuUtDeleteProgr.Text = AnpCustomResource.m_mnuDelProgr;
            m_MnuUtDrawPend.Text = AnpCustomResource.m_mnuDrawPendenze;
            // m_mnuDrawPendenze and m_MnuUtDrawPend show the same m_mnuDrawPendenze caption.
            m_mnuDrawPendenze.Text = AnpCustomResource.m_mnuDrawPendenze;
            m_MnuUtDrawTrac.Text = AnpCustomResource.m_mnuDrawTracciato;

            //Menu Funzioni di utilità
            m_mnuCreaGruppo.Text = AnpCustomResource.m_mnuCreaGruppo;
            // Grouping, view orientation and layer utilities each read a resource of the same
            // name.
            m_mnuSeparaGruppo.Text = AnpCustomResource.m_mnuSeparaGruppo;
            m_mnuOrbit.Text = AnpCustomResource.m_mnuOrbit;
            m_mnuViewAlto.Text = AnpCustomResource.m_mnuViewAlto;
            m_mnuViewBasso.Text = AnpCustomResource.m_mnuViewBasso;
            m_mnuViewDestra.Text = AnpCustomResource.m_mnuViewDestra;
            m_mnuViewFronte.Text = AnpCustomResource.m_mnuViewFronte;
            m_mnuViewRetro.Text = AnpCustomResource.m_mnuViewRetro;
            m_mnuViewSin.Text = AnpCustomResource.m_mnuViewSin;
            m_MnuUtlCongelaLyr.Text = AnpCustomResource.m_MnuUtlCongelaLyr;
            m_mnuIsolaLayers.Text = AnpCustomResource.m_mnuIsolaLayers;
            m_mnuInsertBlockOnPolyline.Text = AnpCustomResource.m_mnuInsertBlockOnPolyline;
            m_mnuDrawPolyBersaglio.Text = AnpCustomResource.m_mnuDrawPolyBersaglio;
            m_mnuUnionLinesInPoly3d.Text = AnpCustomResource.m_mnuUnionLinesInPoly3d;
            m_mnuSplitPolyline.Text = AnpCustomResource.m_mnuSplitPolyline;
            m_mnuPolylineInvert.Text = AnpCustomResource.m_mnuPolylineInvert;
            m_mnuProjectPoly3dOnLine.Text = AnpCustomResource.m_mnuProjectPoly3dOnLine;
            m_mnuAreaPerPolygon.Text = AnpCustomResource.m_mnuAreaPerPolygon;

            //Menu model
            m_mnuModelOff.Text = AnpCustomResource.m_mnuModelOff;
            // The model on and off items.
            m_mnuModelOn.Text = AnpCustomResource.m_mnuModelOn;

            m_mnuSaveDwgFromModel.Text = AnpCustomResource.m_mnuSaveDwgFromModel;
            m_mnuModelCalculateSurfaceTr.Text = AnpCustomResource.m_mnuModelCalculateSurfaceTr;
            m_mnuModelsIntersect.Text = AnpCustomResource.m_mnuModelsIntersect;
            m_linkExplodeEntity.Text = AnpCustomResource.m_linkExplodeEntity;

            // The second intersect item reuses m_mnuModelsIntersect, the same caption as
            // m_mnuModelsIntersect above.
            m_mnuIntersectModels2.Text = AnpCustomResource.m_mnuModelsIntersect;
            // The items suffixed 2 take captions from resources without that suffix.
            m_mnuCalcolaSuperficieTriangoli2.Text = AnpCustomResource.m_mnuCalcolaSuperficieTriangoli;
            m_mnuEstrudiPolylines2.Text = AnpCustomResource.m_mnuEstrudiPolylines;
            m_mnuDivideModel.Text = AnpCustomResource.m_mnuDivideModel;
            m_mnuCreaBandeTriangles.Text = AnpCustomResource.m_mnuCreaBandeTriangles;
            m_mnuTransfFaceInMesh.Text = AnpCustomResource.m_mnuTransfFaceInMesh;
            m_mnuTransfSolidInMesh.Text = AnpCustomResource.m_mnuTransfSolidInMesh;
            m_mnuExportObjFile.Text = AnpCustomResource.m_mnuExportObjFile;
            m_mnuTransferPolyProj.Text = AnpCustomResource.m_mnuTransferPolyProj;

            //Menu Tavole
            m_mnuDrawProfileTable.Text = AnpCustomResource.m_mnuDrawProfileTable;
            // m_mnuVolumeSuCurve shows the msgStrCalcVolumes message text rather than a menu-named
            // resource.
            m_mnuVolumeSuCurve.Text = AnpCustomResource.msgStrCalcVolumes;
            m_mnuExportParametratura.Text = AnpCustomResource.m_mnuExportParametratura;
        }

        #endregion
    }
}
