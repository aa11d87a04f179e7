/*
 * Colors the 3D faces of a triangulated terrain by elevation or slope bands, and stores a
 * surface's settings as XData on AutoCAD blocks. CreateSurfaceColor reads the faces from a layer
 * and gets their value range from GetQuotaMinMax or GetPendenzaMinMax. It splits that range into
 * equal bands and gives each face the gradient color of its band, optionally adding a 2D hatch.
 * The SaveSurface variants create the surface block and group and record keys such as name, group
 * handle, model, layer, flags and border handles; SaveSurfaceTr does the same through
 * transaction-based helpers. IntensifyTriangles rebuilds a surface with the barycenters of its
 * current triangles as extra points, and the CreateSurfaceWithBorders wrappers forward to
 * overloads that take extra points.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Properties;
using System.Drawing;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {

        /// <summary>
        /// Colors every 3D face on csLayerTriangoli by the band its elevation (or slope, when
        /// bIsPend is set) falls in. The range between the smallest and largest value is cut into
        /// numCamp equal bands, and band k takes cColorsGradient[k]. When bDraw2d is set, a hatch
        /// of the same color is also drawn on csLayerName + "_COLORI" and added to cEntitiesList.
        /// </summary>
        public void CreateSurfaceColor(ObjectId cGroupId, string csLayerName, string csLayerTriangoli,
            int numCamp, List<Color> cColorsGradient, bool bIsPend, bool bDraw2d,
            ref List<AcadEntity> cEntitiesList)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            // The lock spans layer creation, group clearing and the whole transaction, since the
            // drawing is changed here from code that may run outside a command.
            using(DocumentLock lock1 = doc.LockDocument())
            {
                ObjectId layerId;
                // layerId is overwritten by the next call and not read afterwards; both calls only
                // ensure the layers exist, and the "_COLORI" one receives the hatches.
                AnpLayerMng.Create(csLayerName, true, null, false, out layerId);
                AnpLayerMng.Create(csLayerName + "_COLORI", true, null, false, out layerId);
                // The group is emptied before any hatch is made, so a rerun starts from an empty
                // group.
                AnpGroupMng.ClearGroup(cGroupId);
                // The main bar has three steps: step 2 is set once the faces are read and step 3
                // at the end.
                Program.AnpProgressBar= new AnpProgressBar(AnpCustomResource.msgCreazSurface,
                    AnpCustomResource.msgCreazSurfaceInProgr, true, 3, 0);
                Program.AnpProgressBar.Show();
                List<AnpEntity> cFacesList;
                bool bRead = AnpLayerMng.GetFaces3DFromLayer(csLayerTriangoli, out cFacesList);
                
                // When the faces can't be read, the method returns before any range is computed or
                // any transaction is started.
                if (!bRead)
                {
                    return;
                }

                Program.AnpProgressBar.SetProgressBarPrincValue(2);
                Program.ProgressBarChanged(AnpCustomResource.msgCreazSurfaceInProgr, true, cFacesList.Count);
                double dQuotaMin;
                double dQuotaMax;
                // The range has to come from the same measure used per face below; otherwise
                // relative values would fall outside the bands.
                if (bIsPend)
                    GetPendenzaMinMax(cFacesList, out dQuotaMin, out dQuotaMax);
                else
                    GetQuotaMinMax(cFacesList, out dQuotaMin, out dQuotaMax);

                // Band width. Example: a range from 100 to 160 with numCamp 3 gives 20, so the
                // bands are 0–20, 20–40 and 40–60 above the minimum. If all faces share one value,
                // the width is 0 and every face lands in band 0.
                double dIntervallo = (dQuotaMax - dQuotaMin) / numCamp;
                int nIndexProg = 1;
                int nIndColor;
                Database acChDB = Program.AnpDocument.ActiveDatabase;

                //Blocks
                try
                {
                    // An exception anywhere in the loop is swallowed: the transaction is disposed
                    // without a commit, which undoes its changes, and the method goes on to close
                    // the progress bar.
                    using (Transaction acTrans = acChDB.TransactionManager.StartTransaction())
                    {
                        BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(acChDB.BlockTableId, OpenMode.ForRead);
                        // Model space is opened for write because the temporary polylines and
                        // hatches are added to it.
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        foreach (AnpEntity cEntity in cFacesList)
                        {
                            // On cancel the transaction is still committed, so the faces colored
                            // so far keep their colors and any hatches already made remain.
                            if (Program.AnpProgressBar.CancelExecute)
                            {
                                acTrans.Commit();
                                Program.AnpProgressBar.Close();
                                return;
                            }

                            List<Point3d> cPoliPts = cEntity.Points;
                            double dValoreFaccia = 0;
                            // In elevation mode a face is measured by its highest point, while the
                            // minimum is the lowest point over all faces, so dQuotaRel is never
                            // negative.
                            if (bIsPend)
                                dValoreFaccia = AnpFacesMng.GetPendenza(cPoliPts);
                            else
                                dValoreFaccia = AnpUtil.GetQuotaMax(cPoliPts);
                            double dQuotaRel = dValoreFaccia - dQuotaMin;
                            // Index 2 is kept when no band matches, for example when numCamp is 0
                            // or when rounding leaves the top value just above dIntervallo *
                            // numCamp; the gradient therefore needs at least three colors as well
                            // as numCamp.
                            nIndColor = 2;
                            double dPrecedente = 0;
                            // Bands are closed at both ends, and the first match wins. Example
                            // with width 20: dQuotaRel 35 fails band 1 (0–20), then matches band 2
                            // (20–40), giving index 1; a value of exactly 20 matches band 1 and
                            // gets index 0.
                            for (int nInd = 1; nInd <= numCamp; nInd++)
                            {
                                if (dQuotaRel >= dPrecedente && dQuotaRel <= dIntervallo * nInd)
                                {
                                    nIndColor = nInd - 1;
                                    break;
                                }
                                dPrecedente = dIntervallo * nInd;
                            }

                            Color cColor = cColorsGradient[nIndColor];

                            // A temporary polyline through the face points serves as the hatch
                            // boundary. It is deleted once the hatch exists, so only the hatch
                            // stays on the "_COLORI" layer.
                            if (bDraw2d)
                            {
                                ObjectId cPolyPrinc;
                                AnpPromptMng.InsertPolyline(cPoliPts, true, csLayerName, acChDB, acBlkTblRec, out cPolyPrinc);
                                AcadHatch cHatch = AnpPromptMng.DrawHatch(cPolyPrinc, csLayerName + "_COLORI", cColor, acBlkTblRec, acTrans);
                                cEntitiesList.Add((AcadEntity)cHatch);
                                AnpPromptMng.DeleteEntity(cPolyPrinc);
                            }

                            // The 3D face itself is recolored in both modes, inside the same
                            // transaction.
                            AnpPromptMng.SetColorEntity(cEntity.ObjectId, cColor, acTrans);
                            // nIndexProg counts from 1 up to the face count given to the bar
                            // before the loop.
                            Program.ProgressBarChanged(AnpCustomResource.msgCreazSurfaceInProgr, false, nIndexProg++);
                        }
                        acTrans.Commit();
                    }
                }
                catch
                {

                }

            }
            // This runs after the lock is released, on both the normal and the exception paths.
            Program.AnpProgressBar.SetProgressBarPrincValue(3);
            Program.AnpProgressBar.Close();
        }

        /// <summary>
        /// Scans every point of every face, taking the lowest and highest Z found through AnpUtil.
        /// The outputs start at 9999 and -9999, so with an empty list they come back unchanged,
        /// with the minimum above the maximum.
        /// </summary>
        private void GetQuotaMinMax(List<AnpEntity> cFacesList,
            out double dQuotaMin, out double dQuotaMax)
        {
            dQuotaMin = 9999;
            dQuotaMax = -9999;
            foreach (AnpEntity cEntity in cFacesList)
            {
                List<Point3d> cPoliPts = cEntity.Points;
                double dMin = AnpUtil.GetQuotaMin(cPoliPts);
                double dMax = AnpUtil.GetQuotaMax(cPoliPts);
                if (dQuotaMin > dMin)
                    dQuotaMin = dMin;
                if (dQuotaMax < dMax)
                    dQuotaMax = dMax;
                double nPend = AnpFacesMng.GetPendenza(cPoliPts);
            }
        }

        /// <summary>
        /// Returns the smallest and largest face slope given by AnpFacesMng.GetPendenza. The
        /// outputs start at 200 and -200, which an empty list leaves in place.
        /// </summary>
        private void GetPendenzaMinMax(List<AnpEntity> cFacesList,
            out double dPendMin, out double dPendMax)
        {
            dPendMin = 200;
            dPendMax = -200;
            foreach (AnpEntity cEntity in cFacesList)
            {
                double nPend = AnpFacesMng.GetPendenza(cEntity.Points);
                if (dPendMin > nPend)
                    dPendMin = nPend;
                if (dPendMax < nPend)
                    dPendMax = nPend;
            }
        }


        /// <summary>
        /// Creates a new surface block and an empty group, then writes the surface description to
        /// the block as XData under AnpCommon.AppXDataName. Booleans are stored as "1" or "0" and
        /// handles as decimal strings.
        /// </summary>
        public static void SaveSurface(string csSurfName, string csLayerName, long cModelHandle,
           short nColorIndex, AnpBorder cBorderExt, bool bNoPeel)
        {
            // Create the internal block
            // Block Id
            Random cRandom = new Random();
            // The random suffix, from 0 to 9,999,999, separates block names when the same surface
            // name is saved more than once; it does not guarantee that they are unique.
            int nRd = cRandom.Next(10000000);

            ObjectId blkId = ObjectId.Null;
            long lHandle;
            // The block name uses the upper-cased surface name, whereas the group name below keeps
            // the name as given.
            AnpBlockMng.CreateBlock("ANP_SUPERFICIE_" + csSurfName.ToUpper() + "_" + nRd.ToString(), out blkId, out lHandle);
            ObjectId cSurfId = blkId;

            // Create the group
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            // The group is created from an empty list, so it starts with no members.
            AcadGroup cGroup = AnpGroupMng.CreateGroup("ANP_SUPERFICIE_" + csSurfName, cEntitiesList);
            // The COM group's ObjectID is turned into a managed ObjectId so that its handle can be
            // read and stored.
            ObjectId idGroup = new ObjectId(new IntPtr(cGroup.ObjectID));

            // Write XData
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", csSurfName);
            string csGroupHanlde = idGroup.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", csGroupHanlde);
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MODEL", cModelHandle.ToString());
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayerName);
            // The type is always recorded as TRIANGOLI here.
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());

            if (bNoPeel)
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PEEL", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PEEL", "0");
            }

            // The outer-border keys are written only when a border is given, so a surface without
            // one has neither BORDOEX nor ISBORDO2D.
            if (cBorderExt != null)
            {
                long lHandleBordo;
                AnpPromptMng.GetHandleByObjectId(cBorderExt.PolyId, out lHandleBordo);
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_BORDOEX", lHandleBordo.ToString());
                if (cBorderExt.IsPoly2D)
                {
                    Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISBORDO2D", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISBORDO2D", "0");
                }

            }

        }

        /// <summary>
        /// Writes the full surface description, creating the main block first when cSurfaceId is
        /// erased, invalid or null; the new id goes back to the caller through the ref. With nIndex
        /// other than -1, the keys go to a new internal block derived from the main one; with -1,
        /// they go to the main block itself.
        /// </summary>
        public void SaveSurface(ref ObjectId cSurfaceId, string csSurfName, int nIndex, string csLayerName,
            List<AcadEntity> cEntitiesList, long cModelHandle, short nColorIndex, string
            csRptName, double dMaxLato, bool bEsclTriangles, bool bVerifyIntersects, AnpBorder cBorderExt,
            List<AnpBorder> cBordersHide, bool bIsProj, bool bCreatePolyFace, bool bNoPeel = true)
        {
            // Create the internal block
            // Block Id

            if (cSurfaceId.IsErased || !cSurfaceId.IsValid || cSurfaceId.IsNull)
            {
                // Create the Main Block
                Random cRandom = new Random();
                // Same random-suffix naming as the static SaveSurface; only the main block gets
                // this suffix.
                int nRd = cRandom.Next(10000000);

                ObjectId blkId = ObjectId.Null;
                long lHandle;
                AnpBlockMng.CreateBlock("ANP_SUPERFICIE_" + csSurfName.ToUpper() + "_" + nRd.ToString(), out blkId, out lHandle);
                cSurfaceId = blkId;
            }

            ObjectId cSurfId;
            if (nIndex != -1)
            {
                // Get Main Block Name
                AcadBlock cBlock;
                AnpBlockMng.GetBlockById(cSurfaceId, out cBlock);

                // Create the internal Block
                ObjectId blkIdInt = ObjectId.Null;
                long lHandleInt;
                // The internal name wraps the main block name. Example: main
                // "ANP_SUPERFICIE_TERRA_42" and index 3 give
                // "ANP_SUPERFICIE_ANP_SUPERFICIE_TERRA_42_3".
                AnpBlockMng.CreateBlock("ANP_SUPERFICIE_" + cBlock.Name + "_" + nIndex.ToString(), out blkIdInt, out lHandleInt);
                cSurfId = blkIdInt;
            }
            else
            {
                cSurfId = cSurfaceId;
            }

            // Create the group
            cEntitiesList = new List<AcadEntity>();
            // The parameter was just replaced by a fresh list, so the group is created empty and
            // the caller's list is neither used nor changed.
            AcadGroup cGroup = AnpGroupMng.CreateGroup("ANP_SUPERFICIE_" + csSurfName, cEntitiesList);
            ObjectId idGroup = new ObjectId(new IntPtr(cGroup.ObjectID));

            // Write XData
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", csSurfName);
            string csGroupHanlde = idGroup.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", csGroupHanlde);
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MODEL", cModelHandle.ToString());
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MAXLATO", dMaxLato.ToString());
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayerName);
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_RPTFILENAME", csRptName);
            if (bEsclTriangles)
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ESCLTRIANGLES", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ESCLTRIANGLES", "0");
            }

            if (bVerifyIntersects)
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_VERIFIVINCLEX", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_VERIFIVINCLEX", "0");
            }

            if (bIsProj)
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PROGETTO", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PROGETTO", "0");
            }

            if (bCreatePolyFace)
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_POLYFACEMESH", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_POLYFACEMESH", "0");
            }


            if (bNoPeel)
            {
                // PEEL is written to the main block even when the other keys go to an internal
                // block, so one main block holds a single PEEL value for all its parts.
                Program.AnpDocument.Database.SetXData(cSurfaceId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PEEL", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cSurfaceId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PEEL", "0");
            }

            if (cBorderExt != null)
            {
                long lHandleBordo;
                AnpPromptMng.GetHandleByObjectId(cBorderExt.PolyId, out lHandleBordo);
                Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_BORDOEX", lHandleBordo.ToString());
                if (cBorderExt.IsPoly2D)
                {
                    Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISBORDO2D", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISBORDO2D", "0");
                }
            }

            // Hidden-border handles are joined with ":". Example: handles 420 and 431 give
            // "420:431".
            string csBordoErs = "";
            if (cBordersHide != null)
            {
                foreach (AnpBorder cBord in cBordersHide)
                {
                    long lHandle;
                    AnpPromptMng.GetHandleByObjectId(cBord.PolyId, out lHandle);
                    if (string.IsNullOrEmpty(csBordoErs))
                    {
                        csBordoErs = lHandle.ToString();
                    }
                    else
                    {
                        csBordoErs += ":" + lHandle.ToString();
                    }
                }
            }
            // The key is written even when there are no hidden borders, holding "" in that case,
            // so readers always find it.
            Program.AnpDocument.Database.SetXData(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_BORDOERSHIDE", csBordoErs);

        }

        /// <summary>
        /// Mirrors SaveSurface key for key, but through the transaction-based helpers
        /// (CreateBlockTr, GetBlockByIdTransaction, CreateGroupTransaction, SetXDataTransaction,
        /// GetHandleByObjectIdTr). A change to the keys or their values belongs in both methods.
        /// </summary>
        public void SaveSurfaceTr(ref ObjectId cSurfaceId, string csSurfName, int nIndex, string csLayerName,
            List<AcadEntity> cEntitiesList, long cModelHandle, short nColorIndex, string
            csRptName, double dMaxLato, bool bEsclTriangles, bool bVerifyIntersects, AnpBorder cBorderExt,
            List<AnpBorder> cBordersHide, bool bIsProj, bool bCreatePolyFace, bool bNoPeel = true)
        {
            // Create the internal block
            // Block Id

            if (cSurfaceId.IsErased || !cSurfaceId.IsValid || cSurfaceId.IsNull)
            {
                // Create the Main Block
                Random cRandom = new Random();
                int nRd = cRandom.Next(10000000);

                ObjectId blkId = ObjectId.Null;
                long lHandle;
                AnpBlockMng.CreateBlockTr("ANP_SUPERFICIE_" + csSurfName.ToUpper() + "_" + nRd.ToString(), out blkId, out lHandle);
                cSurfaceId = blkId;
            }

            ObjectId cSurfId;
            if (nIndex != -1)
            {
                // Get Main Block Name
                BlockReference cBlock;
                // The main block is read here as a BlockReference, and its Name feeds the internal
                // block name as in SaveSurface.
                AnpBlockMng.GetBlockByIdTransaction(cSurfaceId, out cBlock);

                // Create the internal Block
                ObjectId blkIdInt = ObjectId.Null;
                long lHandleInt;
                AnpBlockMng.CreateBlockTr("ANP_SUPERFICIE_" + cBlock.Name + "_" + nIndex.ToString(), out blkIdInt, out lHandleInt);
                cSurfId = blkIdInt;
            }
            else
            {
                cSurfId = cSurfaceId;
            }

            // Create the group
            cEntitiesList = new List<AcadEntity>();
            AcadGroup cGroup = AnpGroupMng.CreateGroupTransaction("ANP_SUPERFICIE_" + csSurfName, cEntitiesList);
            ObjectId idGroup = new ObjectId(new IntPtr(cGroup.ObjectID));

            // Write XData
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", csSurfName);
            string csGroupHanlde = idGroup.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", csGroupHanlde);
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MODEL", cModelHandle.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MAXLATO", dMaxLato.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayerName);
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_RPTFILENAME", csRptName);
            if (bEsclTriangles)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ESCLTRIANGLES", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ESCLTRIANGLES", "0");
            }

            if (bVerifyIntersects)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_VERIFIVINCLEX", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_VERIFIVINCLEX", "0");
            }

            if (bIsProj)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PROGETTO", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PROGETTO", "0");
            }

            if (bCreatePolyFace)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_POLYFACEMESH", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_POLYFACEMESH", "0");
            }


            if (bNoPeel)
            {
                // As in SaveSurface, PEEL targets the main block rather than the internal one.
                Program.AnpDocument.Database.SetXDataTransaction(cSurfaceId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PEEL", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cSurfaceId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_PEEL", "0");
            }

            if (cBorderExt != null)
            {
                long lHandleBordo;
                AnpPromptMng.GetHandleByObjectIdTr(cBorderExt.PolyId, out lHandleBordo);
                Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_BORDOEX", lHandleBordo.ToString());
                if (cBorderExt.IsPoly2D)
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISBORDO2D", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISBORDO2D", "0");
                }
            }

            string csBordoErs = "";
            if (cBordersHide != null)
            {
                foreach (AnpBorder cBord in cBordersHide)
                {
                    long lHandle;
                    AnpPromptMng.GetHandleByObjectIdTr(cBord.PolyId, out lHandle);
                    if (string.IsNullOrEmpty(csBordoErs))
                    {
                        csBordoErs = lHandle.ToString();
                    }
                    else
                    {
                        csBordoErs += ":" + lHandle.ToString();
                    }
                }
            }
            // Written even when empty, so the key exists for every saved part.
            Program.AnpDocument.Database.SetXDataTransaction(cSurfId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_BORDOERSHIDE", csBordoErs);

        }



        /// <summary>
        /// Rebuilds a surface with denser triangles. The barycenter of each current triangle,
        /// lifted to the face's elevation at that point, becomes an extra point; the layer is
        /// cleared and the surface is built again from its model, borders and settings plus these
        /// points.
        /// </summary>
        public void IntensifyTriangles(AnpSurface cSurface)
        {
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreaTriangles,
                    AnpCustomResource.msgCreaTrianglesProgr, true, 2, 0);
            Program.AnpProgressBar.Show(Program.MainPalette);

            List<AnpEntity> cTriangList;
            // The faces are collected before the layer is cleared below, since the barycenters
            // come from them.
            AnpLayerMng.GetFaces3DFromLayer(cSurface.LayerName, out cTriangList);

            List<Point3d> cNewPoints = new List<Point3d>();
            foreach (AnpEntity cEntityTri in cTriangList)
            {
                Point3d cBarTri = AnpUtil.GetBaricentro(cEntityTri.Points);
                double dQuot = AnpFacesMng.FindElevation(cEntityTri.Points, cBarTri);
                // A barycenter is kept only when FindElevation returns something other than -9999.
                if (dQuot != -9999)
                {
                    cBarTri = new Point3d(cBarTri.X, cBarTri.Y, dQuot);
                    cNewPoints.Add(cBarTri);
                }
            }

            // The old triangles are removed first, so the rebuild does not leave the previous
            // faces next to the new ones.
            AnpLayerMng.Clear(cSurface.LayerName, true);

            List<AcadEntity> cEntitiesList = new List<AcadEntity>();

            AnpModel cModel;
            Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out cModel);
            double dMaxLato = cSurface.MaxLato;
            // When triangles are not being excluded, the side limit is raised to 10000 for the
            // rebuild instead of the stored MaxLato.
            if (!cSurface.ExcludeTriangles)
                dMaxLato = 10000;
            // This overload takes the extra points; filter 0 and bNoPeel false are passed
            // explicitly.
            CreateSurfaceWithBorders(cSurface.LayerName, cSurface.ColorIndex,
                cModel, cSurface.GroupId,
                cSurface.BorderExtern,
                cSurface.Borders,
                dMaxLato, cSurface.VerifyVincles,
                ref cEntitiesList, cSurface.FileReportName, cNewPoints, 0, false);

            // The regen shows the rebuilt faces before the progress bar closes.
            AnpPromptMng.Regen();
            Program.AnpProgressBar.Close();
        }

        public bool CreateSurfaceWithBorders(string csLayerName,
            short nColorIndex, AnpModel cModel,
            ObjectId cGroupId, AnpBorder cBorder,
            List<AnpBorder> cBordersHide, double dMaxLato, bool bVerifyIntersect,
            ref List<AcadEntity> cEntitiesList, string csFileRptName,
            int nFilter = 0, bool bNoPeel = false)
        {
            // Forwards with an empty list of extra points, so the surface is built only from the
            // model and borders.
            return CreateSurfaceWithBorders(csLayerName, nColorIndex, cModel,
                                            cGroupId, cBorder, cBordersHide,
                                            dMaxLato, bVerifyIntersect, ref cEntitiesList,
                                            csFileRptName, new List<Point3d>(), nFilter, bNoPeel);

        }

        /// <summary>
        /// Wraps the surface build in a transaction owned by AnpTransactionMng. It returns true
        /// whenever the inner call doesn't throw; on an exception it rolls back and returns false.
        /// </summary>
        public bool CreateSurfaceWithBordersTr(string csLayerName,
            short nColorIndex, AnpModel cModel,
            ObjectId cGroupId, AnpBorder cBorder,
            List<AnpBorder> cBordersHide, double dMaxLato, bool bVerifyIntersect,
            ref List<AcadEntity> cEntitiesList, string csFileRptName,
            int nFilter = 0, bool bNoPeel = false)
        {
            try
            {
                AnpTransactionMng.StartTransaction();
                // This resolves to the overload that takes the extra-points list, here always
                // empty, not to this method itself.
                CreateSurfaceWithBordersTr(csLayerName, nColorIndex, cModel,
                                                cGroupId, cBorder, cBordersHide,
                                                dMaxLato, bVerifyIntersect, ref cEntitiesList,
                                                csFileRptName, new List<Point3d>(), nFilter, bNoPeel);
                return true;
            }
            catch (Exception)
            {
                // The rollback happens before the finally block, so StopTransaction runs after it
                // on the failure path too.
                AnpTransactionMng.RollbackTransaction();
                return false;
            }
            finally
            {
                // The finally clause runs after either return, so every started transaction is
                // stopped.
                AnpTransactionMng.StopTransaction();
            }

        }

        /// <summary>
        /// Runs the same build as CreateSurfaceWithBordersTr but never starts, rolls back or stops
        /// a transaction itself; any work done before an exception stays as the surrounding code
        /// left it.
        /// </summary>
        public bool CreateSurfaceWithBordersExTr(string csLayerName,
            short nColorIndex, AnpModel cModel,
            ObjectId cGroupId, AnpBorder cBorder,
            List<AnpBorder> cBordersHide, double dMaxLato,
            bool bVerifyIntersect, ref List<AcadEntity> cEntitiesList,
            string csFileRptName, int nFilter = 0,
            bool bNoPeel = false)
        {
            try
            {
                CreateSurfaceWithBordersTr(csLayerName, nColorIndex, cModel,
                                                cGroupId, cBorder, cBordersHide,
                                                dMaxLato, bVerifyIntersect, ref cEntitiesList,
                                                csFileRptName, new List<Point3d>(), nFilter, bNoPeel);
                return true;
            }
            catch (Exception)
            {
                // Every exception is turned into false, with no rollback here.
                return false;
            }

        }

    }
}
