/*
 * Draws points into the AutoCAD drawing in one of two ways: as loose DBPoint entities with DBText
 * labels for elevation, name/coordinates and comment, or as a block reference whose attributes
 * carry the same labels. DrawPoints opens its own document lock and transaction on model space and
 * calls the per-point DrawPoint for each item. DrawPointsTransaction and DrawPointTransaction
 * instead take the document and block table record from the static AnpTransactionMng.m_cDoc and
 * m_btr, so an enclosing transaction must already be set up. Per point, name, code, comment,
 * attachment and label handles are stored as XData under AnpCommon.AppXDataName, and the new
 * ObjectIds are written back onto the AnpPoint. CreateGroupPoints registers a point group with a
 * marker block and an empty AcadGroup, and ReDrawPoints clears a group's four layers before
 * redrawing it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZenriTra
{
    partial class AnpPointsMng
    {
        /// <summary>
        /// Disegna un punto singolo
        /// </summary>
        /// <param name="cAnpPoint"></param>
        /// <param name="csLayer"></param>
        /// <param name="cEntitiesList"></param>
        /// <param name="bCreateBlock"></param>
        /// <param name="dHeightText"></param>
        /// <param name="bDrawQuote"></param>
        /// <param name="bDrawNomi"></param>
        /// <param name="bDrawComm"></param>
        /// <param name="bDrawCoord"></param>
        /// <param name="cDoc"></param>
        /// <param name="btr"></param>
        /// <param name="bSaveInfo"></param>
        static void DrawPoint(AnpPoint cAnpPoint, string csLayer, ref List<AcadEntity> cEntitiesList, bool bCreateBlock, double dHeightText, bool bDrawQuote, bool bDrawNomi,
            bool bDrawComm, bool bDrawCoord, Autodesk.AutoCAD.ApplicationServices.Document cDoc, BlockTableRecord btr, bool bSaveInfo)
        {
            // Stays null unless a block is built; in block mode it collects the geometry that
            // becomes the block definition.
            DBObjectCollection entSet = null;
            // Labels are gathered here as attributes only in block mode; in loose mode each label
            // is inserted immediately as DBText instead.
            List<AnpAttribute> cAnpAttributes = new List<AnpAttribute>();

            // The raster image for cAnpPoint.Attach is inserted at this position in both modes,
            // before any point or text is created.
            Autodesk.AutoCAD.Geometry.Point3d p3d = cAnpPoint.Point;

            /// Inserisco Raster
            AnpPromptMng.InsertRasterImageEx(cDoc, cAnpPoint.Attach, p3d, csLayer, 0.001, 0.001, 0, 0, AnpPromptMng.AnImageStyle.normal, true);

            /// Inserimento punto
            DBPoint dbPoint = null;
            // Loose mode: the DBPoint goes into the database first, because its ObjectId is the
            // target of every XData write made later for the label texts.
            if (!bCreateBlock)
            {
                // The point's color comes from the AnpPoint's ColorIndex, and the new ObjectId is
                // copied back so the caller can find the drawn entity later.
                AnpPromptMng.InsertPoint(p3d, csLayer, cDoc.Database, btr, out dbPoint, (int)cAnpPoint.ColorIndex);
                cEntitiesList.Add(dbPoint.AcadObject as AcadEntity);
                cAnpPoint.ObjectId = dbPoint.ObjectId;

                // Salvo info punto
                if (bSaveInfo)
                {
                    // Each XData key is written only when its value is non-empty, so absent fields
                    // leave no key on the entity.
                    if (!string.IsNullOrEmpty(cAnpPoint.Name))
                    {
                        Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_NAME", cAnpPoint.Name);
                    }
                    if (!string.IsNullOrEmpty(cAnpPoint.Codice))
                    {
                        Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_CODE", cAnpPoint.Codice);
                    }
                    if (!string.IsNullOrEmpty(cAnpPoint.Commento))
                    {
                        Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", cAnpPoint.Commento);
                    }
                    if (!string.IsNullOrEmpty(cAnpPoint.Attach))
                    {
                        Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_ATTACH", cAnpPoint.Attach);
                    }
                }
            }
            else
            {
                // Block mode: the point sits at the origin because block geometry is relative to
                // the insertion point given later. The point is never added to the database, and
                // the label XData writes below sit only in the loose-mode branches.
                entSet = new DBObjectCollection();
                dbPoint = new DBPoint(Autodesk.AutoCAD.Geometry.Point3d.Origin);
                entSet.Add(dbPoint);
            }

            if (bDrawQuote)
            {
                // The elevation is rounded to g_nNumCifre digits and uses the default ToString, so
                // trailing zeros disappear. With 2 digits, Z = 12.3456 gives "12.35" and Z = 12.0
                // gives "12".
                int nIntPrecision = Settings.Default.g_nNumCifre;
                string sQuota = Math.Round(p3d.Z, nIntPrecision).ToString();

                if (!bCreateBlock)
                {
                    DBText txt = new DBText();
                    txt.TextString = sQuota;
                    // The elevation sits one row below the point, moved right by 0.3 × height.
                    // With dHeightText = 2 the text starts at (X + 0.6, Y − 2.6).
                    txt.Position = new Point3d(p3d.X + (0.3 * dHeightText), p3d.Y - dHeightText - (0.3 * dHeightText), p3d.Z);
                    txt.Height = dHeightText;
                    txt.Layer = csLayer + "_QUOTE";

                    AnpPromptMng.InsertText(cDoc.Database, btr, ref txt);
                    cEntitiesList.Add(txt.AcadObject as AcadEntity);

                    // Stores the text's handle as a decimal string on the point's XData, which
                    // ties the label to its point.
                    Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTQUOTA", txt.Handle.Value.ToString());
                    cAnpPoint.QuotaObjectId = txt.ObjectId;
                }
                else
                {
                    string sAttName = "Quota";
                    
                    // Same offset as the loose-mode text, expressed relative to the block
                    // insertion point, so both modes place the label at the same spot.
                    Point3d offset = new Point3d((0.3 * dHeightText), -dHeightText - (0.3 * dHeightText), 0);
                    cAnpAttributes.Add(new AnpAttribute(offset, sAttName, sQuota, dHeightText));
                }
            }

            /// Inserimento nome
            if ((bDrawNomi && !string.IsNullOrEmpty(cAnpPoint.Name)) || bDrawCoord)
            {
                // The name row is drawn when a name is present and names are enabled, or whenever
                // coordinates are requested, even if the point has no name.
                int nIntPrecision = Settings.Default.g_nNumCifre;

                if (!bCreateBlock)
                {
                    string sTesto = "";
                    if (bDrawNomi && !string.IsNullOrEmpty(cAnpPoint.Name))
                    {
                        sTesto = cAnpPoint.Name;
                    }
                    if (bDrawCoord)
                    {
                        // The "f" format keeps a fixed number of decimals. With 2 digits, a point
                        // named "P1" at X = 5, Y = 7 gives "P1 (5.00; 7.00)". With no name the
                        // text starts with a space: " (5.00; 7.00)".
                        sTesto = sTesto + " (" + p3d.X.ToString("f" + nIntPrecision.ToString()) + "; " + p3d.Y.ToString("f" + nIntPrecision.ToString()) + ")";
                    }

                    DBText txt = new DBText();
                    txt.TextString = sTesto;
                    // The name sits above and to the right of the point: with dHeightText = 2 it
                    // starts at (X + 0.6, Y + 0.6).
                    txt.Position = new Point3d(p3d.X + (0.3 * dHeightText), p3d.Y + (0.3 * dHeightText), p3d.Z);
                    txt.Height = dHeightText;
                    txt.Layer = csLayer + "_NOMI";

                    AnpPromptMng.InsertText(cDoc.Database, btr, ref txt);
                    cEntitiesList.Add(txt.AcadObject as AcadEntity);

                    Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTNOME", txt.Handle.Value.ToString());
                    cAnpPoint.NomeObjectId = txt.ObjectId;
                }
                else
                {
                    // In block mode the name is used as-is even when bDrawNomi is false, because
                    // this branch is also entered for coordinates alone. A null name simply drops
                    // out of the concatenation.
                    string sTesto = cAnpPoint.Name;
                    if (bDrawCoord)
                    {
                        sTesto = sTesto + " (" + p3d.X.ToString("f" + nIntPrecision.ToString()) + "; " + p3d.Y.ToString("f" + nIntPrecision.ToString()) + ")";
                    }

                    string sAttName = "Nome";

                    Point3d offset = new Point3d((0.3 * dHeightText), (0.3 * dHeightText), 0);
                    cAnpAttributes.Add(new AnpAttribute(offset, sAttName, sTesto, dHeightText));
                }
            }

            /// Inserimento commento 
            if (bDrawComm)
            {
                // The comment row is drawn when either the comment or the code is non-empty.
                if (!string.IsNullOrEmpty(cAnpPoint.Commento) || !string.IsNullOrEmpty(cAnpPoint.Codice))
                {
                    if (!bCreateBlock)
                    {
                        DBText txt = new DBText();
                        txt.TextString = cAnpPoint.Commento;
                        // When the comment is empty, the text falls back to the point code.
                        if (string.IsNullOrEmpty(txt.TextString))
                        {
                            txt.TextString = cAnpPoint.Codice;
                        }
                        // Two rows below the point. With dHeightText = 2: Y − (2 + 0.6) × 2 − 0.6
                        // = Y − 5.8, which leaves the elevation row at Y − 2.6 between it and the
                        // point.
                        txt.Position = new Point3d(p3d.X + (0.3 * dHeightText), p3d.Y - ((dHeightText + (0.3 * dHeightText)) * 2) - (0.3 * dHeightText), p3d.Z);
                        txt.Height = dHeightText;
                        txt.Layer = csLayer + "_COD";

                        AnpPromptMng.InsertText(cDoc.Database, btr, ref txt);
                        cEntitiesList.Add(txt.AcadObject as AcadEntity);

                        // The XData stores Commento, not the displayed text, so when the code was
                        // shown instead, the value written here is the empty comment.
                        Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", cAnpPoint.Commento);
                        cAnpPoint.CodeObjectId = txt.ObjectId;                        
                    }
                    else
                    {
                        string sAttName = "Commento";

                        Point3d offset = new Point3d((0.3 * dHeightText), -((dHeightText + (0.3 * dHeightText)) * 2) - (0.3 * dHeightText), 0);
                        // The attribute value is Commento, with no fallback to the code as in
                        // loose mode.
                        cAnpAttributes.Add(new AnpAttribute(offset, sAttName, cAnpPoint.Commento, dHeightText));
                    }
                }
            }

            /// Creazione blocco
            if (bCreateBlock)
            {
                // The block is named group name, underscore, point name, and is inserted at the
                // real point position. The collected attributes and the origin point become its
                // content.
                BlockReference      blkRef  = AnpBlockMng.CreateBlockReference(cAnpPoint.GroupName + "_" + cAnpPoint.Name, cAnpPoint.Point, csLayer, cAnpAttributes, entSet);
                if (blkRef == null)
                {
                    // On failure the block manager's last error is shown and the method returns
                    // before anything is added to cEntitiesList or written as XData.
                    AnpPromptMng.WriteMessage(AnpBlockMng.LastError);
                    return;
                }

                cEntitiesList.Add(blkRef.AcadObject as AcadEntity);

                // In block mode the name, code and comment XData go on the block reference itself.
                // The attachment key is not written on this path.
                if (!string.IsNullOrEmpty(cAnpPoint.Name))
                {
                    Program.AnpDocument.Database.SetXData(blkRef.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_NAME", cAnpPoint.Name);
                }
                if (!string.IsNullOrEmpty(cAnpPoint.Codice))
                {
                    Program.AnpDocument.Database.SetXData(blkRef.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_CODE", cAnpPoint.Codice);
                }
                if (!string.IsNullOrEmpty(cAnpPoint.Commento))
                {
                    Program.AnpDocument.Database.SetXData(blkRef.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", cAnpPoint.Commento);
                }
            }
        }

        /// <summary>
        /// Same layout rules as DrawPoint, but the point comes from InsertPointTransaction and
        /// texts go to AnpTransactionMng.m_cDoc and m_btr. It inserts no raster image and writes no
        /// attachment XData, and the comment row depends on Commento alone.
        /// </summary>
        static void DrawPointTransaction(AnpPoint cAnpPoint, string csLayer, ref List<AcadEntity> cEntitiesList, bool bCreateBlock, double dHeightText, bool bDrawQuote, bool bDrawNomi, 
            bool bDrawComm, bool bDrawCoord, bool bSaveInfo)
        {
            DBObjectCollection entSet = null;
            List<AnpAttribute> cAnpAttributes = new List<AnpAttribute>();

            Autodesk.AutoCAD.Geometry.Point3d p3d = cAnpPoint.Point;

            /// Inserimento punto
            DBPoint dbPoint = null;
            if (!bCreateBlock)
            {
                // Unlike InsertPoint, no database or block table record is passed; the target
                // comes from the transaction helper.
                AnpPromptMng.InsertPointTransaction(p3d, csLayer, out dbPoint, (int)cAnpPoint.ColorIndex);
                cEntitiesList.Add(dbPoint.AcadObject as AcadEntity);
                cAnpPoint.ObjectId = dbPoint.ObjectId;

                // Salvo info punto
                if (bSaveInfo)
                {
                    if (!string.IsNullOrEmpty(cAnpPoint.Name))
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_NAME", cAnpPoint.Name);
                    }
                    if (!string.IsNullOrEmpty(cAnpPoint.Codice))
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_CODE", cAnpPoint.Codice);
                    }
                    if (!string.IsNullOrEmpty(cAnpPoint.Commento))
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", cAnpPoint.Commento);
                    }
                }
            }
            else
            {
                entSet = new DBObjectCollection();
                dbPoint = new DBPoint(Autodesk.AutoCAD.Geometry.Point3d.Origin);
                entSet.Add(dbPoint);
            }

            if (bDrawQuote)
            {
                int nIntPrecision = Settings.Default.g_nNumCifre;
                string sQuota = Math.Round(p3d.Z, nIntPrecision).ToString();

                if (!bCreateBlock)
                {
                    DBText txt = new DBText();
                    txt.TextString = sQuota;
                    txt.Position = new Point3d(p3d.X + (0.3 * dHeightText), p3d.Y - dHeightText - (0.3 * dHeightText), p3d.Z);
                    txt.Height = dHeightText;
                    txt.Layer = csLayer + "_QUOTE";

                    // AnpTransactionMng.m_cDoc and m_btr must already refer to an open document
                    // and a writable block table record, or this insert has nowhere to go.
                    AnpPromptMng.InsertText(AnpTransactionMng.m_cDoc.Database, AnpTransactionMng.m_btr, ref txt);
                    cEntitiesList.Add(txt.AcadObject as AcadEntity);

                    Program.AnpDocument.Database.SetXDataTransaction(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTQUOTA", txt.Handle.Value.ToString());
                    cAnpPoint.QuotaObjectId = txt.ObjectId;
                }
                else
                {
                    string sAttName = "Quota";

                    Point3d offset = new Point3d((0.3 * dHeightText), -dHeightText - (0.3 * dHeightText), 0);
                    cAnpAttributes.Add(new AnpAttribute(offset, sAttName, sQuota, dHeightText));
                }
            }

            /// Inserimento nome
            if ((bDrawNomi && !string.IsNullOrEmpty(cAnpPoint.Name)) || bDrawCoord)
            {
                int nIntPrecision = Settings.Default.g_nNumCifre;

                if (!bCreateBlock)
                {
                    string sTesto = "";
                    if (bDrawNomi && !string.IsNullOrEmpty(cAnpPoint.Name))
                    {
                        sTesto = cAnpPoint.Name;
                    }
                    if (bDrawCoord)
                    {
                        sTesto = sTesto + " (" + p3d.X.ToString("f" + nIntPrecision.ToString()) + "; " + p3d.Y.ToString("f" + nIntPrecision.ToString()) + ")";
                    }

                    DBText txt = new DBText();
                    txt.TextString = sTesto;
                    txt.Position = new Point3d(p3d.X + (0.3 * dHeightText), p3d.Y + (0.3 * dHeightText), p3d.Z);
                    txt.Height = dHeightText;
                    txt.Layer = csLayer + "_NOMI";

                    AnpPromptMng.InsertText(AnpTransactionMng.m_cDoc.Database, AnpTransactionMng.m_btr, ref txt);
                    cEntitiesList.Add(txt.AcadObject as AcadEntity);

                    Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTNOME", txt.Handle.Value.ToString());
                    cAnpPoint.NomeObjectId = txt.ObjectId;
                }
                else
                {
                    string sTesto = cAnpPoint.Name;
                    if (bDrawCoord)
                    {
                        sTesto = sTesto + " (" + p3d.X.ToString("f" + nIntPrecision.ToString()) + "; " + p3d.Y.ToString("f" + nIntPrecision.ToString()) + ")";
                    }

                    string sAttName = "Nome";

                    Point3d offset = new Point3d((0.3 * dHeightText), (0.3 * dHeightText), 0);
                    cAnpAttributes.Add(new AnpAttribute(offset, sAttName, sTesto, dHeightText));
                }
            }

            /// Inserimento commento 
            if (bDrawComm)
            {
                // Only a non-empty comment triggers this row; a code alone is not shown here.
                if (!string.IsNullOrEmpty(cAnpPoint.Commento))
                {
                    if (!bCreateBlock)
                    {
                        DBText txt = new DBText();
                        txt.TextString = cAnpPoint.Commento;
                        txt.Position = new Point3d(p3d.X + (0.3 * dHeightText), p3d.Y - ((dHeightText + (0.3 * dHeightText)) * 2) - (0.3 * dHeightText), p3d.Z);
                        txt.Height = dHeightText;
                        txt.Layer = csLayer + "_COD";

                        AnpPromptMng.InsertText(AnpTransactionMng.m_cDoc.Database, AnpTransactionMng.m_btr, ref txt);
                        cEntitiesList.Add(txt.AcadObject as AcadEntity);

                        Program.AnpDocument.Database.SetXData(dbPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", cAnpPoint.Commento);
                        cAnpPoint.CodeObjectId = txt.ObjectId;
                    }
                    else
                    {
                        string sAttName = "Commento";

                        Point3d offset = new Point3d((0.3 * dHeightText), -((dHeightText + (0.3 * dHeightText)) * 2) - (0.3 * dHeightText), 0);
                        cAnpAttributes.Add(new AnpAttribute(offset, sAttName, cAnpPoint.Commento, dHeightText));
                    }
                }
            }

            /// Creazione blocco
            if (bCreateBlock)
            {
                // Same naming and attribute handling as the block step of DrawPoint.
                BlockReference blkRef = AnpBlockMng.CreateBlockReference(cAnpPoint.GroupName + "_" + cAnpPoint.Name, cAnpPoint.Point, csLayer, cAnpAttributes, entSet);
                if (blkRef == null)
                {
                    AnpPromptMng.WriteMessage(AnpBlockMng.LastError);
                    return;
                }

                cEntitiesList.Add(blkRef.AcadObject as AcadEntity);

                if (!string.IsNullOrEmpty(cAnpPoint.Name))
                {
                    Program.AnpDocument.Database.SetXData(blkRef.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_NAME", cAnpPoint.Name);
                }
                if (!string.IsNullOrEmpty(cAnpPoint.Codice))
                {
                    Program.AnpDocument.Database.SetXData(blkRef.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_CODE", cAnpPoint.Codice);
                }
                if (!string.IsNullOrEmpty(cAnpPoint.Commento))
                {
                    Program.AnpDocument.Database.SetXData(blkRef.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", cAnpPoint.Commento);
                }
            }
        }

        /// <summary>
        /// Wraps bare coordinates as unnamed MODELPOINT AnpPoints so they can go through the full
        /// per-point path with every label disabled.
        /// </summary>
        public static bool DrawPoints(List<Point3d> cPoints3d, string csLayer, Autodesk.AutoCAD.Geometry.Matrix3d cMatDir)
        {
            List<AnpPoint> cPoints = new List<AnpPoint>();
            
            foreach (Point3d p3d in cPoints3d)
            {
                // Each coordinate is mapped through cMatDir before drawing, so the caller supplies
                // points in whatever frame the matrix converts from.
                AnpPoint cAnpPoint = new AnpPoint("", p3d.TransformBy(cMatDir), AnpPointType.MODELPOINT);
                cPoints.Add(cAnpPoint);
            }

            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            // Arguments disable elevation, names, comments, blocks and coordinates, with text
            // height 1. The collected entity list is not returned to the caller.
            return DrawPoints(cPoints, csLayer, false, false, false, false, false, 1, ref cEntitiesList);
        }

        /// <summary>
        /// Same conversion as DrawPoints, but drawing goes through DrawPointsTransaction, so the
        /// AnpTransactionMng document and block table record must be set before calling.
        /// </summary>
        public static bool DrawPointsTr(List<Point3d> cPoints3d, string csLayer, Autodesk.AutoCAD.Geometry.Matrix3d cMatDir)
        {
            List<AnpPoint> cPoints = new List<AnpPoint>();

            foreach (Point3d p3d in cPoints3d)
            {
                AnpPoint cAnpPoint = new AnpPoint("", p3d.TransformBy(cMatDir), AnpPointType.MODELPOINT);
                cPoints.Add(cAnpPoint);
            }

            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            return DrawPointsTransaction(cPoints, csLayer, false, false, false, false, false, 1, ref cEntitiesList);
        }

        /// <summary>
        /// Disegna punto con transazione (no acadDoc)
        /// </summary>
        /// <param name="cPnt"></param>
        /// <param name="csLayer"></param>
        /// <param name="nColorIndex"></param>
        public static Entity DrawPointTr(Point3d cPnt, string csLayer, int nColorIndex)
        {
            // Only builds the DBPoint in memory; the caller must append it to a block table record
            // and register it with a transaction.
            DBPoint dbPoint = new DBPoint(cPnt);

            if (!string.IsNullOrEmpty(csLayer))
            {
                dbPoint.Layer = csLayer;
            }

            // A zero color index leaves the entity's default color untouched, and an empty layer
            // name leaves the default layer.
            if (nColorIndex != 0)
            {
                dbPoint.ColorIndex = nColorIndex;
            }

            return dbPoint; 
        }

        /// <summary>
        /// Disegna punto con transazione
        /// </summary>
        /// <param name="cPnt"></param>
        /// <param name="csLayer"></param>
        /// <param name="nColorIndex"></param>
        public static void DrawPoint(string csLayer, Point3d cPnt, int nColorIndex)
        {
            // Locks the active document and runs its own transaction, so a single point can be
            // added from outside any command transaction.
            Autodesk.AutoCAD.ApplicationServices.Document curDoc = Program.AnpDocument.ActiveDocument;

            using (DocumentLock docLock = curDoc.LockDocument())
            using (Transaction acTrans = curDoc.Database.TransactionManager.StartTransaction())
            using (BlockTable blockTable = (BlockTable)acTrans.GetObject(curDoc.Database.BlockTableId, OpenMode.ForWrite))
            using (BlockTableRecord blockTableRecord = (BlockTableRecord)acTrans.
                       GetObject(blockTable[BlockTableRecord.ModelSpace],
                                       OpenMode.ForWrite))
            {
                // new point at the given position
                using (DBPoint dbPoint = new DBPoint(cPnt))
                {
                    // set layer and color
                    if (!string.IsNullOrEmpty(csLayer))
                    {
                        dbPoint.Layer = csLayer;
                    }

                    if (nColorIndex != 0)
                    {
                        dbPoint.ColorIndex = nColorIndex;
                    }

                    // add point to model space
                    blockTableRecord.AppendEntity(dbPoint);
                    // Registering the new point with the transaction is needed for the commit
                    // below to keep it in the database.
                    acTrans.AddNewlyCreatedDBObject(dbPoint, true);
                }

                // Save new objects to the database
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Draws every point of the list inside one transaction on model space, so the whole batch
        /// is committed together or not at all.
        /// </summary>
        public static bool DrawPoints(List<AnpPoint> cPoints, string csLayer, bool bDrawQuote, bool bDrawNomi, bool bDrawComm,
            bool bCreateBlock, bool bDrawCoord, double dHeightText, ref List<AcadEntity> cEntitiesList)
        {
            Autodesk.AutoCAD.ApplicationServices.Document curDoc = Program.AnpDocument.ActiveDocument;

            using (DocumentLock acLckDoc = curDoc.LockDocument())
            using (Transaction acTrans = curDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    using (BlockTable blockTable = (BlockTable)acTrans.GetObject(curDoc.Database.BlockTableId, OpenMode.ForWrite))
                    using (BlockTableRecord blockTableRecord = (BlockTableRecord)acTrans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite))
                    {
                        /// Se meno di 100000 punti salvo info su AnpPoint e quote e nomi su XData di punto.
                        /// Se più di 100000 punti evito di salvare XData
                        /// 
                        bool bSaveInfo = true;
                        // Above 100000 points, per-point name, code, comment and attachment XData
                        // is skipped to keep large imports light. Exactly 100000 points still
                        // saves it, and 100001 does not. Label-handle XData and text-comment XData
                        // are written regardless.
                        if (cPoints.Count > 100000)
                        {
                            bSaveInfo=false;
                        }

                        /// Disegno punti
                        /// 
                        int nStep = 0;
                        // The progress bar is refreshed every 100 points with nStep / 100. For 250
                        // points it updates at steps 0, 100 and 200 with values 0, 1 and 2.
                        int nTotStep = cPoints.Count;
                        foreach (AnpPoint cAnpPoint in cPoints)
                        {
                            /// Controllo se ho premuto ESC
                            ///
                            if (Program.AnpProgressBar.CancelExecute)
                            {
                                // Returning before Commit disposes the transaction uncommitted, so
                                // points drawn earlier in this call are discarded.
                                Program.AnpProgressBar.Close();
                                return false;
                            }

                            /// per prima cosa incremento lo step 
                            /// perchè se faccio un Continue non viene
                            /// incrementato negli step successivi
                            /// 
                            if (nStep % (100) == 0)
                            {
                                ///
                                /// Progress Bar
                                ///
                                Program.ProgressBarChanged2(ZenriTra.Properties.AnpCustomResource.msgDisPunto + nStep.ToString() + ZenriTra.Properties.AnpCustomResource.lblOf + nTotStep.ToString(), false, nStep / (100));
                            }
                            nStep += 1;

                            // Model space opened here is passed as the target block table record
                            // for every point.
                            DrawPoint(cAnpPoint, csLayer, ref cEntitiesList, bCreateBlock, dHeightText, bDrawQuote, bDrawNomi, bDrawComm, bDrawCoord, curDoc, blockTableRecord, bSaveInfo);
                        }

                        // Save new objects to the database
                        acTrans.Commit();
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception shows only the stack trace and returns false. The transaction
                    // is left uncommitted, so nothing from this batch remains.
                    AnpCommon.AnpMessageError(e.StackTrace);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same loop as DrawPoints, but it opens no lock or transaction and never commits. It
        /// relies on the document and block table record held by AnpTransactionMng.
        /// </summary>
        public static bool DrawPointsTransaction(List<AnpPoint> cPoints, string csLayer, bool bDrawQuote, bool bDrawNomi, bool bDrawComm,
            bool bCreateBlock, bool bDrawCoord, double dHeightText, ref List<AcadEntity> cEntitiesList)
        {
            try
            {
                /// Se meno di 100000 punti salvo info su AnpPoint e quote e nomi su XData di punto.
                /// Se più di 100000 punti evito di salvare XData
                /// 
                bool bSaveInfo = true;
                if (cPoints.Count > 100000)
                {
                    bSaveInfo = false;
                }

                /// Disegno punti
                /// 
                int nStep = 0;
                int nTotStep = cPoints.Count;
                foreach (AnpPoint cAnpPoint in cPoints)
                {
                    /// Controllo se ho premuto ESC
                    ///
                    if (Program.AnpProgressBar.CancelExecute)
                    {
                        // A cancel returns false here, but points already drawn stay in the
                        // caller's open transaction, because this method has none of its own to
                        // abort.
                        Program.AnpProgressBar.Close();
                        return false;
                    }

                    /// per prima cosa incremento lo step 
                    /// perchè se faccio un Continue non viene
                    /// incrementato negli step successivi
                    /// 
                    if (nStep % (100) == 0)
                    {
                        ///
                        /// Progress Bar
                        ///
                        Program.ProgressBarChanged2(ZenriTra.Properties.AnpCustomResource.msgDisPunto + nStep.ToString() + ZenriTra.Properties.AnpCustomResource.lblOf + nTotStep.ToString(), false, nStep / (100));
                    }
                    nStep += 1;

                    // Calls DrawPoint, not DrawPointTransaction, passing the shared
                    // transaction-manager document and block table record.
                    DrawPoint(cAnpPoint, csLayer, ref cEntitiesList, bCreateBlock, dHeightText, bDrawQuote, bDrawNomi, bDrawComm, bDrawCoord, AnpTransactionMng.m_cDoc, AnpTransactionMng.m_btr, bSaveInfo);
                }
            }
            catch (System.Exception e)
            {
                AnpCommon.AnpMessageError(e.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Crea un gruppo di punti con una serie di punti.
        /// </summary>
        /// <param name="cPoints"></param>
        public static void CreateGroupPoints(string csGroupName, List<AnpPoint> cPoints, bool bCreateModel, string csLayer)
        {
            // Optionally prepares a layer and a model named after the group. The model is created
            // only if none with that name exists, and it receives the layer as its only entry.
            if (bCreateModel)
            {
                ObjectId layId;

                /// Creo il layer se non c'è
                ///
                AnpLayerMng.Create(csLayer, true, null, false, out layId);

                /// creo un model nuovo con lo stesso nome del gruppo punti
                /// 
                string sModelName = csGroupName;
                if (!AnpModelMng.ExistModel(sModelName))
                {
                    ///
                    /// Creazione layer
                    /// 
                    AnpLayer cAnpLayer = new AnpLayer(csLayer, layId);
                    List<AnpLayer> cAnpLayers = new List<AnpLayer>();
                    cAnpLayers.Add(cAnpLayer);

                    AnpModelMng.CreateModel(sModelName, cAnpLayers);
                }
            }

            /// creo il blocco che rappresenta il gruppo punti e creo un gruppo vuoto
            /// 
            Random random = new Random();
            // A random suffix from 0 to 999 is added to the block name, so repeated groups with
            // the same name usually get distinct block names. If CreateBlock fails, nothing below
            // runs and the group is not registered.
            int nRnd = random.Next(1000);

            ObjectId blockId;
            if (AnpBlockMng.CreateBlock ("ANP_GROUPPOINTS_" + csGroupName.ToUpper() + "_" + nRnd.ToString(), out blockId))
            {
                // The block carries the group name in XData, so the group can be identified from
                // the drawing.
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_NAME", csGroupName);

                AcadGroup acGrp = AnpGroupMng.CreateGroup ("ANP_POINTS_" + csGroupName, new List<AcadEntity>());
                // The COM group's ObjectID is turned into a managed ObjectId so that its handle
                // can be read.
                ObjectId grpId = new ObjectId ((IntPtr)acGrp.ObjectID);
                // The group's handle is stored as a decimal string under ANP_GROUPPOINTS_GPID,
                // linking the marker block to the AcadGroup.
                string sGpId = grpId.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXData(blockId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", sGpId);

                AnpGroupPoints cGrPoints = new AnpGroupPoints(blockId, csGroupName);
                cGrPoints.Points = cPoints;
                // The group is registered in the document's GroupPointsList with the point list as
                // given, so later calls such as ReDrawPoints can find it by its block.
                Program.AnpDocument.Database.GroupPointsList.Add(cGrPoints);
            }
        }

        /// <summary>
        /// Rebuilds a group's drawing from its stored settings: erases its four layers, then
        /// redraws cPointsList with the group's text, color and label options.
        /// </summary>
        public static void ReDrawPoints(AnpGroupPoints cGrPoints, List<AnpPoint> cPointsList)
        {
            ///
            /// Ogni gruppo di punti ha:
            /// 4 layer -> uno per i punti, uno per le quote, uno per i nomi, uno per i commenti
            /// 
            string csLayerPoints = AnpCommon.LayerPunti + "_" + cGrPoints.Name.ToUpper();
            // The suffixes match the ones DrawPoint appends to the point layer. For a group named
            // "Rilievo" the layers are the point layer plus "_RILIEVO", with "_QUOTE", "_NOMI" and
            // "_COD" added for the labels.
            string csLayerQuote = csLayerPoints + "_QUOTE";
            string csLayerNomi = csLayerPoints + "_NOMI";
            string csLayerComm = csLayerPoints + "_COD";

            /// Pulizia del disegno dai punti e delle quote se presenti
            ///
            AnpLayerMng.Clear(csLayerPoints, true);
            // All four layers are cleared before drawing, so labels from a previous draw do not
            // pile up with the new ones. The regen makes the emptied layers visible right away.
            AnpLayerMng.Clear(csLayerQuote, true);
            AnpLayerMng.Clear(csLayerNomi, true);
            AnpLayerMng.Clear(csLayerComm, true);
            AnpPromptMng.Regen();

            /// Disegno
            ///
            ObjectId blockId = cGrPoints.ObjectId;
            ObjectId gruppoId = cGrPoints.GroupId;
            string sGruppo = cGrPoints.Name;
            // Height and scale are read from the group. The scale is multiplied by 1000 to undo
            // the dialog's divisor, so a stored 0.5 becomes 500.
            double dHeightText = (double)cGrPoints.HeightText;

            /// lo moltiplico per 1000 perchè nel dialog ho messo divisore 1000
            double dScaleText = (double)cGrPoints.ScaleText * 1000;    

            bool bDrawQuote = cGrPoints.DrawQuote;
            bool bDrawNomi = cGrPoints.DrawNomi;
            bool bDrawComm = cGrPoints.DrawCommenti;
            bool bDrawCoord = cGrPoints.DrawCoord;
            short nColor = cGrPoints.ColorIndex;
            // The group's block and group ids go to the drawing overload together with the point
            // layer, so new entities are tied to this group. Whether the block point is used comes
            // from the group's DrawBlockPoint setting.
            DrawPoints(blockId, gruppoId, cPointsList, csLayerPoints, sGruppo,
                        dHeightText, dScaleText, bDrawQuote, bDrawNomi, bDrawComm, false, nColor, cGrPoints.DrawBlockPoint, bDrawCoord);

            /// Regen per visualizzare il punto
            ///
            AnpPromptMng.Regen();
        }
    }
}
