/*
 * Creates single-line text, triangular 3D faces and associative hatches in the model space of the
 * active AutoCAD drawing, and measures the boundary loops of an existing hatch. The methods come
 * in two kinds. Those ending in Transaction or Tr, and the DrawHatch overload that takes a
 * transaction, work inside a transaction someone else already opened: the shared static fields of
 * AnpTransactionMng (m_ta, m_cCurDB, m_btr, m_cDoc) or the passed arguments. They never commit, so
 * the caller must. The rest lock the document, open their own transaction and commit it, and
 * several then find the COM wrapper of the new entity by matching its id against model space. Most
 * failures are caught and turned into null, 0 or Status.Error, with the message echoed to the
 * editor except in the hatch methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        #region TESTO

        /// <summary>
        /// Adds one text entity to model space through the shared transaction m_ta on m_cCurDB and
        /// returns its COM AcadText. Nothing here commits, so the caller's transaction decides
        /// whether the text is kept. Returns null when the document is destroyed, when any step
        /// throws (the message goes to the editor), or when no COM text matches the new id.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.Common.AcadText DrawTextTransaction(string csText, Point3d cPoint1,
            double dHeight, double dAngle, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;
            ObjectId cObjId = ObjectId.Null;
            Autodesk.AutoCAD.Interop.Common.AcadText cAcadText = null;
            try
            {
                Autodesk.AutoCAD.DatabaseServices.BlockTable cBlockTable;
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord cBlockTableRecord;

                // The block table is only read; model space is opened for write because the new
                // text is appended to it.
                cBlockTable = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId,
                                AnpTransactionMng.m_aOpenMode_Read) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                cBlockTableRecord = AnpTransactionMng.m_ta.GetObject(cBlockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                        AnpTransactionMng.m_aOpenMode_Write) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                // The using only disposes the managed wrapper when the block ends; by then
                // AddNewlyCreatedDBObject has handed the object to the transaction, so the text
                // stays in the drawing.
                using (Autodesk.AutoCAD.DatabaseServices.DBText cBText = new Autodesk.AutoCAD.DatabaseServices.DBText())
                {
                    // Defaults are applied first so that the position, rotation, layer and height
                    // set below override them and are not replaced by them. A null or empty layer
                    // keeps the default layer.
                    cBText.SetDatabaseDefaults();
                    cBText.Position = cPoint1;
                    cBText.Rotation = dAngle;
                    if (!string.IsNullOrEmpty(csLayer))
                        cBText.Layer = csLayer;
                    cBText.Height = dHeight;
                    cBText.TextString = csText;
                    cObjId = cBlockTableRecord.AppendEntity(cBText);
                    AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(cBText, true);
                }

                // Scans every entity in the COM model space, so the cost grows with drawing size.
                // A text matches when its COM ObjectID and the managed OldId print the same
                // digits: an OldId of 8796087 matches a COM text whose ObjectID is 8796087.
                foreach (Autodesk.AutoCAD.Interop.Common.AcadEntity cEnt in (Autodesk.AutoCAD.Interop.Common.IAcadModelSpace)(Autodesk.AutoCAD.ApplicationServices.DocumentExtension.GetAcadDocument(AnpTransactionMng.m_cDoc) as Autodesk.AutoCAD.Interop.AcadDocument).ModelSpace)
                {
                    if (cEnt is Autodesk.AutoCAD.Interop.Common.AcadText)
                    {
                        Autodesk.AutoCAD.Interop.Common.AcadText cTempText = cEnt as Autodesk.AutoCAD.Interop.Common.AcadText;
                        if (cObjId.OldId.ToString() == cTempText.ObjectID.ToString())
                        {
                            return cTempText;
                        }
                    }
                }

                // cAcadText is never assigned, so reaching this line means nothing matched and the
                // result is null.
                return cAcadText;
            }
            catch (System.Exception cEx)
            {
                EditorWriteMessage(cEx.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the same text as DrawTextTransaction inside the shared transaction, but hands
        /// back the managed ObjectId through the out parameter instead of a COM object. cObjId is
        /// reset to ObjectId.Null first, so both a destroyed document and a caught exception leave
        /// the caller holding Null.
        /// </summary>
        public static void DrawTextExTransaction(string csText, Point3d cPoint1,
            double dHeight, double dAngle, string csLayer, out ObjectId cObjId, bool bCentered = false)
        {
            cObjId = ObjectId.Null;
            if (Program.AnpDocument.DocumentDestroyed)
                return;

            try
            {
                ObjectId cObjTextId = ObjectId.Null;

                Autodesk.AutoCAD.DatabaseServices.BlockTable cBlockTable;
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord cBlockTableRecord;

                cBlockTable = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId,
                                AnpTransactionMng.m_aOpenMode_Read) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                cBlockTableRecord = AnpTransactionMng.m_ta.GetObject(cBlockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                        AnpTransactionMng.m_aOpenMode_Write) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                using (Autodesk.AutoCAD.DatabaseServices.DBText cBText = new Autodesk.AutoCAD.DatabaseServices.DBText())
                {
                    cBText.SetDatabaseDefaults();
                    cBText.Position = cPoint1;
                    cBText.Rotation = dAngle;
                    if (!string.IsNullOrEmpty(csLayer))
                        cBText.Layer = csLayer;
                    cBText.Height = dHeight;
                    cBText.TextString = csText;

                    // When justification is not left/baseline, AutoCAD places a DBText by its
                    // AlignmentPoint. Copying Position into it keeps the text centred on cPoint1,
                    // both horizontally and vertically.
                    if(bCentered)
                    {
                        cBText.HorizontalMode = TextHorizontalMode.TextCenter;
                        cBText.VerticalMode = TextVerticalMode.TextVerticalMid;
                        cBText.AlignmentPoint = cBText.Position;
                    }
                    cBlockTableRecord.AppendEntity(cBText);
                    AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(cBText, true);
                    // The id is read after AddNewlyCreatedDBObject, once the text has been added
                    // to the database and has an id.
                    cObjId = cBText.ObjectId;
                }
            }
            catch (System.Exception es)
            {
                EditorWriteMessage(es.Message);
            }
        }

        /// <summary>
        /// Self-contained version: locks the active document, opens and commits its own
        /// transaction, then looks up the COM AcadText. SetDatabaseDefaults is not called here.
        /// Only horizontal justification can be chosen; vertical justification keeps its default.
        /// Returns null if the document is destroyed, on any error, or when no COM text matches.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.Common.AcadText DrawText(string csText, Point3d cPoint1,
            double dHeight, double dAngle, TextHorizontalMode cTextHorizontalMode, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;
            ObjectId cObjId = ObjectId.Null;
            Autodesk.AutoCAD.Interop.Common.AcadText cAcadText = null;
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Program.AnpDocument.ActiveDocument;

                using (doc.LockDocument())
                {
                    Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction cTransaction = db.TransactionManager.StartTransaction())
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTable cBlockTable;
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord cBlockTableRecord;

                        cBlockTable = cTransaction.GetObject(db.BlockTableId,
                                        AnpTransactionMng.m_aOpenMode_Read) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                        cBlockTableRecord = cTransaction.GetObject(cBlockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                                AnpTransactionMng.m_aOpenMode_Write) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        Autodesk.AutoCAD.DatabaseServices.DBText cBText = new Autodesk.AutoCAD.DatabaseServices.DBText();
                        cBText.Position = cPoint1;
                        cBText.Rotation = dAngle;
                        if (!string.IsNullOrEmpty(csLayer))
                            cBText.Layer = csLayer;
                        cBText.Height = dHeight;
                        cBText.TextString = csText;
                        // Left justification is placed by Position alone. Any other mode also
                        // needs AlignmentPoint, and setting it to the same point makes cPoint1 the
                        // anchor for that mode; for example, TextCenter centres the string on
                        // cPoint1.
                        if (cTextHorizontalMode != TextHorizontalMode.TextLeft)
                        {
                            cBText.HorizontalMode = cTextHorizontalMode;
                            cBText.AlignmentPoint = cPoint1;
                        }
                        cObjId = cBlockTableRecord.AppendEntity(cBText);
                        cTransaction.AddNewlyCreatedDBObject(cBText, true);
                        // The commit happens before the COM scan below, which runs after the
                        // transaction and the document lock are released.
                        cTransaction.Commit();
                    }
                }

                foreach (Autodesk.AutoCAD.Interop.Common.AcadEntity cEnt in (Autodesk.AutoCAD.Interop.Common.IAcadModelSpace)(Autodesk.AutoCAD.ApplicationServices.DocumentExtension.GetAcadDocument(doc) as Autodesk.AutoCAD.Interop.AcadDocument).ModelSpace)
                {
                    if (cEnt is Autodesk.AutoCAD.Interop.Common.AcadText)
                    {
                        Autodesk.AutoCAD.Interop.Common.AcadText cTempText = cEnt as Autodesk.AutoCAD.Interop.Common.AcadText;
                        if (cObjId.OldId.ToString() == cTempText.ObjectID.ToString())
                        {
                            return cTempText;
                        }
                    }
                }

                return cAcadText;
            }
            catch (System.Exception es)
            {
                EditorWriteMessage(es.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the text exactly as DrawText does, in its own locked transaction, but returns
        /// the managed DBText instance after commit instead of the COM wrapper. Returns null if the
        /// document is destroyed or on any exception, with the message echoed to the editor.
        /// </summary>
        public static DBText DrawDbText(string csText, Point3d cPoint1, double dHeight, double dAngle, 
            TextHorizontalMode cTextHorizontalMode, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;
            ObjectId cObjId = ObjectId.Null;
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Program.AnpDocument.ActiveDocument;

                using (doc.LockDocument())
                {
                    Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction cTransaction = db.TransactionManager.StartTransaction())
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTable cBlockTable;
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord cBlockTableRecord;

                        cBlockTable = cTransaction.GetObject(db.BlockTableId,
                                        AnpTransactionMng.m_aOpenMode_Read) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                        cBlockTableRecord = cTransaction.GetObject(cBlockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                                AnpTransactionMng.m_aOpenMode_Write) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        Autodesk.AutoCAD.DatabaseServices.DBText cBText = new Autodesk.AutoCAD.DatabaseServices.DBText();
                        cBText.Position = cPoint1;
                        cBText.Rotation = dAngle;
                        if (!string.IsNullOrEmpty(csLayer))
                            cBText.Layer = csLayer;
                        cBText.Height = dHeight;
                        cBText.TextString = csText;
                        if (cTextHorizontalMode != TextHorizontalMode.TextLeft)
                        {
                            cBText.HorizontalMode = cTextHorizontalMode;
                            cBText.AlignmentPoint = cPoint1;
                        }
                        cBlockTableRecord.AppendEntity(cBText);
                        cTransaction.AddNewlyCreatedDBObject(cBText, true);
                        cTransaction.Commit();
                        // Returning from inside the using blocks still disposes the transaction
                        // and releases the lock, after Commit has already run.
                        return cBText;
                    }
                }
            }
            catch (System.Exception es)
            {
                EditorWriteMessage(es.Message);
                return null;
            }
        }

        #endregion

        #region FACES
        /// <summary>
        /// Adds one 3D face per inner point list to the model space of the MDI active document. All
        /// faces are created in one open-close transaction that is committed after the loop.
        /// Returns Status.Ok, or Status.Error after echoing the exception message.
        /// </summary>
        internal static AnpCommon.Status DrawFaces(string csCurLayer, List<List<Autodesk.AutoCAD.Geometry.Point3d>> cFaceList)
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                ObjectId cObjTempId = ObjectId.Null;

                using (doc.LockDocument())
                {
                    Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction cTransaction = db.TransactionManager.StartOpenCloseTransaction())
                    {
                        using (Autodesk.AutoCAD.DatabaseServices.BlockTable cBlockTable =
                                        cTransaction.GetObject(db.BlockTableId, AnpTransactionMng.m_aOpenMode_Read) as Autodesk.AutoCAD.DatabaseServices.BlockTable)
                        {
                            using (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord cBlockTableRecord = cTransaction.GetObject(
                                                    cBlockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                                    AnpTransactionMng.m_aOpenMode_Write) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)
                            {
                                // Each face uses only the first three points of its list, so
                                // longer lists still give a triangle. A list with fewer than three
                                // points makes the indexer throw; the catch returns Error, and
                                // since Commit is never reached, no face from this call is kept.
                                // An empty cFaceList commits nothing and returns Ok.
                                foreach (List<Autodesk.AutoCAD.Geometry.Point3d> cPointList in cFaceList)
                                {
                                    // The three-point Face constructor with all four flags set to
                                    // true makes every edge visible.
                                    using (Autodesk.AutoCAD.DatabaseServices.Face cFace =
                                        new Autodesk.AutoCAD.DatabaseServices.Face(cPointList[0], cPointList[1], cPointList[2], true, true, true, true))
                                    {
                                        if (!string.IsNullOrEmpty(csCurLayer))
                                            cFace.Layer = csCurLayer;
                                        cBlockTableRecord.AppendEntity(cFace);
                                        cTransaction.AddNewlyCreatedDBObject(cFace, true);
                                    }
                                }
                                cTransaction.Commit();
                            }
                        }
                    }
                }
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception cEx)
            {
                EditorWriteMessage(cEx.Message);
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Variant of DrawFaces that appends to the shared model space record m_btr under the
        /// shared transaction m_ta and never commits. If a short list throws, the faces already
        /// appended stay in the shared transaction and Error is returned, so the caller decides
        /// whether to commit or abort them.
        /// </summary>
        internal static AnpCommon.Status DrawFacesTr(string csCurLayer, List<List<Autodesk.AutoCAD.Geometry.Point3d>> cFaceList)
        {
            try
            {
                ObjectId cObjTempId = ObjectId.Null;
                foreach (List<Autodesk.AutoCAD.Geometry.Point3d> cPointList in cFaceList)
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Face cFace =
                                new Autodesk.AutoCAD.DatabaseServices.Face(cPointList[0], cPointList[1], cPointList[2], true, true, true, true))
                    {
                        if (!string.IsNullOrEmpty(csCurLayer))
                            cFace.Layer = csCurLayer;
                        AnpTransactionMng.m_btr.AppendEntity(cFace);
                        AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(cFace, true);
                    }
                }
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception cEx)
            {
                EditorWriteMessage(cEx.Message);
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Creates one triangular 3D face from cP1, cP2 and cP3 in its own locked open-close
        /// transaction, then returns the matching COM Acad3DFace. Returns null on error or when no
        /// match is found.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.Common.Acad3DFace DrawFace(string csCurLayer,
                Autodesk.AutoCAD.Geometry.Point3d cP1, Autodesk.AutoCAD.Geometry.Point3d cP2,
                Autodesk.AutoCAD.Geometry.Point3d cP3, Autodesk.AutoCAD.Geometry.Point3d cP4)
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                ObjectId cObjId = ObjectId.Null;

                using (doc.LockDocument())
                {
                    Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction cTransaction = db.TransactionManager.StartOpenCloseTransaction())
                    {
                        using (Autodesk.AutoCAD.DatabaseServices.BlockTable cBlockTable =
                                        cTransaction.GetObject(db.BlockTableId, AnpTransactionMng.m_aOpenMode_Read) as Autodesk.AutoCAD.DatabaseServices.BlockTable)
                        {
                            using (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord cBlockTableRecord = cTransaction.GetObject(
                                                    cBlockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                                    AnpTransactionMng.m_aOpenMode_Write) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)
                            {
                                using (Autodesk.AutoCAD.DatabaseServices.Face cFace =
                                            new Autodesk.AutoCAD.DatabaseServices.Face(cP1, cP2, cP3, true, true, true, true))
                                {
                                    if (!string.IsNullOrEmpty(csCurLayer))
                                        cFace.Layer = csCurLayer;
                                    // The id is kept because it is the only link to the COM object
                                    // that is searched for after the commit.
                                    cObjId = cBlockTableRecord.AppendEntity(cFace);
                                    cTransaction.AddNewlyCreatedDBObject(cFace, true);
                                }
                            }
                        }
                        cTransaction.Commit();
                    }
                }

                // Uses the same id matching as the text methods, limited to Acad3DFace entities.
                foreach (Autodesk.AutoCAD.Interop.Common.AcadEntity cEnt in (Autodesk.AutoCAD.Interop.Common.IAcadModelSpace)(Autodesk.AutoCAD.ApplicationServices.DocumentExtension.GetAcadDocument(doc) as Autodesk.AutoCAD.Interop.AcadDocument).ModelSpace)
                {
                    if (cEnt is Autodesk.AutoCAD.Interop.Common.Acad3DFace)
                    {
                        Autodesk.AutoCAD.Interop.Common.Acad3DFace cTempFace = cEnt as Autodesk.AutoCAD.Interop.Common.Acad3DFace;
                        if (cObjId.OldId.ToString() == cTempFace.ObjectID.ToString())
                        {
                            return cTempFace;
                        }
                    }
                }

                return null;
            }
            catch (System.Exception cEx)
            {
                EditorWriteMessage(cEx.Message);
                return null;
            }
        }
        #endregion

        #region HATCH

        /// <summary>
        /// Fills a closed boundary entity with an associative hatch in its own locked transaction
        /// and returns the COM AcadHatch. An erased or invalid boundary id returns null before
        /// anything is locked. Any exception inside the transaction returns null without a message;
        /// because Commit is not reached, the hatch is discarded.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.Common.AcadHatch DrawHatch(ObjectId pPolyId, AnpHatch cAnpHatch, string csLayer)
        {
            if (pPolyId.IsErased || !pPolyId.IsValid)
                return null;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database pDatabase = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction cTransaction = pDatabase.TransactionManager.StartTransaction())
                {
                    Document pDocument = AcAp.DocumentManager.MdiActiveDocument;
                    Autodesk.AutoCAD.EditorInput.Editor pEditor = pDocument.Editor;

                    try
                    {
                        BlockTable pBlockTable = (BlockTable)cTransaction.GetObject(pDatabase.BlockTableId, AnpTransactionMng.m_aOpenMode_Write);
                        BlockTableRecord pBlockTableRecord = (BlockTableRecord)cTransaction.GetObject(pBlockTable[BlockTableRecord.ModelSpace], AnpTransactionMng.m_aOpenMode_Write);

                        Point2d pTextPoint = new Point2d(0d, 0d);
                        ObjectIdCollection pObjectIDs = new ObjectIdCollection();
                        pObjectIDs.Add(pPolyId);

                        Hatch pHatch = new Hatch();
                        Autodesk.AutoCAD.Geometry.Vector3d pVector = new Autodesk.AutoCAD.Geometry.Vector3d(0.0, 0.0, 1.0);
                        pHatch.Normal = pVector;
                        pHatch.Elevation = 0.0;
                        // The pattern scale always comes from the g_TrattAreeScale setting; only
                        // the pattern type, name and color come from cAnpHatch. A ColorIndex of -1
                        // leaves the hatch color as created.
                        pHatch.PatternScale = (double)Settings.Default.g_TrattAreeScale;
                        pHatch.SetHatchPattern(cAnpHatch.PatternType, cAnpHatch.PatternName);
                        if (cAnpHatch.ColorIndex != -1)
                            pHatch.ColorIndex = cAnpHatch.ColorIndex;
                        // The hatch is appended and registered with the transaction before
                        // Associative and AppendLoop are set, because an associative loop built
                        // from object ids needs a hatch that already lives in the database to link
                        // to its boundary.
                        pBlockTableRecord.AppendEntity(pHatch);
                        cTransaction.AddNewlyCreatedDBObject(pHatch, true);
                        pHatch.Associative = true;

                        pHatch.AppendLoop(HatchLoopTypes.Default, pObjectIDs);
                        // EvaluateHatch computes the fill geometry from the loop just appended, so
                        // it must come after AppendLoop.
                        pHatch.EvaluateHatch(true);

                        // From here on model space is only read, so its open mode is lowered
                        // before the draw order table is opened for write.
                        pBlockTableRecord.DowngradeOpen();
                        // pObjectIDs now holds both the boundary and the hatch, so MoveToBottom
                        // sends both beneath the other model space entities.
                        pObjectIDs.Add(pHatch.ObjectId);
                        DrawOrderTable pDrawOrderTab = (DrawOrderTable)cTransaction.GetObject(pBlockTableRecord.DrawOrderTableId, AnpTransactionMng.m_aOpenMode_Write);
                        pDrawOrderTab.MoveToBottom(pObjectIDs);

                        cTransaction.Commit();
                        // The layer is set on the COM wrapper after the commit, so unlike the
                        // other properties it is applied outside the transaction.
                        Autodesk.AutoCAD.Interop.Common.AcadHatch cAcadhatch = pHatch.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadHatch;
                        if (!string.IsNullOrEmpty(csLayer))
                            cAcadhatch.Layer = csLayer;
                        return cAcadhatch;
                    }
                    catch (System.Exception Ex)
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the same hatch as DrawHatch, but inside the shared transaction m_ta on m_cCurDB,
        /// with no document lock and no commit; both are left to the caller. Returns null for an
        /// erased or invalid boundary or on any exception. After an exception, anything already
        /// appended stays in the shared transaction.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.Common.AcadHatch DrawHatchTr(ObjectId pPolyId, AnpHatch cAnpHatch, string csLayer)
        {
            if (pPolyId.IsErased || !pPolyId.IsValid)
                return null;
            {
                Document pDocument = AcAp.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor pEditor = pDocument.Editor;

                try
                {
                    BlockTable pBlockTable = (BlockTable)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId, AnpTransactionMng.m_aOpenMode_Write);
                    BlockTableRecord pBlockTableRecord = (BlockTableRecord)AnpTransactionMng.m_ta.GetObject(pBlockTable[BlockTableRecord.ModelSpace], AnpTransactionMng.m_aOpenMode_Write);

                    Point2d pTextPoint = new Point2d(0d, 0d);
                    ObjectIdCollection pObjectIDs = new ObjectIdCollection();
                    pObjectIDs.Add(pPolyId);

                    Hatch pHatch = new Hatch();
                    Autodesk.AutoCAD.Geometry.Vector3d pVector = new Autodesk.AutoCAD.Geometry.Vector3d(0.0, 0.0, 1.0);
                    pHatch.Normal = pVector;
                    pHatch.Elevation = 0.0;
                    pHatch.PatternScale = (double)Settings.Default.g_TrattAreeScale;
                    pHatch.SetHatchPattern(cAnpHatch.PatternType, cAnpHatch.PatternName);
                    if (cAnpHatch.ColorIndex != -1)
                        pHatch.ColorIndex = cAnpHatch.ColorIndex;
                    pBlockTableRecord.AppendEntity(pHatch);
                    AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(pHatch, true);
                    pHatch.Associative = true;

                    pHatch.AppendLoop(HatchLoopTypes.Default, pObjectIDs);
                    pHatch.EvaluateHatch(true);

                    pBlockTableRecord.DowngradeOpen();
                    pObjectIDs.Add(pHatch.ObjectId);
                    DrawOrderTable pDrawOrderTab = (DrawOrderTable)AnpTransactionMng.m_ta.GetObject(pBlockTableRecord.DrawOrderTableId, AnpTransactionMng.m_aOpenMode_Write);
                    pDrawOrderTab.MoveToBottom(pObjectIDs);

                    // The COM wrapper is read while the shared transaction is still open, and the
                    // layer is set through it.
                    Autodesk.AutoCAD.Interop.Common.AcadHatch cAcadhatch = pHatch.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadHatch;
                    if (!string.IsNullOrEmpty(csLayer))
                        cAcadhatch.Layer = csLayer;
                    return cAcadhatch;
                }
                catch (System.Exception Ex)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// For each polyline loop of the hatch, builds a new polyline and passes it to
        /// AddEntityToDatabase with cCtx.Layer2D, then returns the greatest length found. A
        /// polyline loop counts with its whole length, while a loop made of separate curves counts
        /// only its longest single edge. A null hatch returns 0, and any exception returns 0.0,
        /// even if some polylines were already added.
        /// </summary>
        public static double HatchToPolyline(Autodesk.AutoCAD.DatabaseServices.Hatch cHatch, CAnHatch2PolyContext cCtx)
        {
            if (cHatch == null)
                return 0;

            double dMaxLen = 0.0;

            try
            {
                int nLoops = cHatch.NumberOfLoops;
                for (int li = 0; li < nLoops; li++)
                {
                    var loop = cHatch.GetLoopAt(li);

                    if (loop.IsPolyline)
                    {
                        double dHatchLen = 0;

                        var poly = loop.Polyline;
                        // The polyline is filled vertex by vertex in loop order, keeping each
                        // bulge so that arc segments survive; start and end widths are 0.
                        Autodesk.AutoCAD.DatabaseServices.Polyline p2d = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                        int k = 0;
                        foreach (BulgeVertex bv in poly)
                        {
                            p2d.AddVertexAt(k++, bv.Vertex, bv.Bulge, 0, 0);
                        }
                        ObjectId polyId;
                        AddEntityToDatabase(p2d, cCtx.Layer2D, out polyId);
                        Extents3d extents = p2d.GeometricExtents;
                        double curveWidth = extents.MaxPoint.X - extents.MinPoint.X;
                        double curveHeight = extents.MaxPoint.Y - extents.MinPoint.Y;
                        // A zero width or height would divide by zero in the ratios below, so
                        // loops that are straight lines along an axis skip the extrusion step.
                        if (curveWidth != 0 && curveHeight != 0)
                        {
                            // relDim is the short side divided by the long side, so it lies
                            // between 0 and 1. Example: width 0.5 and height 2 give relWidth 0.25,
                            // relHeight 4 and relDim 0.25. With an area of 1, both tests pass, and
                            // if ExtrudeLen is non-zero the polyline is extruded on Layer3D. A 2
                            // by 2 square gives relDim 1 and is skipped.
                            double relWidth = curveWidth / curveHeight;
                            double relHeight = curveHeight / curveWidth;
                            double relDim = Math.Min(relWidth, relHeight);
                            double dArea = p2d.Area;
                                
                            if (relDim < 0.4 && dArea < 5)
                            {
                                var o2d = p2d.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadEntity;
                                if (cCtx.ExtrudeLen != 0)
                                    ExtrudePolylineToSolid(o2d, cCtx.Layer3D, cCtx.ExtrudeLen);
                            }
                        }

                        // The length is read before Dispose, and only a loop longer than every
                        // loop and edge seen so far raises dMaxLen.
                        dHatchLen = p2d.Length;
                        p2d.Dispose();
                        if (dHatchLen > dMaxLen)
                            dMaxLen = dHatchLen;
                    } 
                    else 
                    {
                        // Loops made of separate curves create no polyline and are never extruded;
                        // each edge is measured and compared on its own.
                        foreach (Autodesk.AutoCAD.Geometry.Curve2d edge in loop.Curves)
                        {
                            Autodesk.AutoCAD.Geometry.Point2d start = edge.StartPoint;
                            Autodesk.AutoCAD.Geometry.Point2d end = edge.EndPoint;

                            double dLen = 0.0;
                            Autodesk.AutoCAD.Geometry.Point2d startPt = edge.StartPoint;
                            Autodesk.AutoCAD.Geometry.Point2d endPt = edge.EndPoint;

                            // The parameters of the edge's own start and end points span the whole
                            // edge, so the measured length covers all of it.
                            double startParam = edge.GetParameterOf(startPt);
                            double endParam = edge.GetParameterOf(endPt);

                            // Ottieni la lunghezza tra questi parametri
                            dLen = edge.GetLength(endParam, startParam);
                            if (dLen > dMaxLen)
                                dMaxLen = dLen;
                        }
                    }
                }
                return dMaxLen;
            }
            catch
            {
                return 0.0;
            }
        }


        /// <summary>
        /// Hatches a boundary inside a transaction and block table record supplied by the caller,
        /// and the record must be open for write. Nothing is committed, the draw order is not
        /// changed and the boundary id is not checked. bIsPatternDefault selects SOLID at scale 1;
        /// otherwise the pattern name and scale come from the g_TrattAree and g_TrattAreeScale
        /// settings.
        /// </summary>
        public static Autodesk.AutoCAD.Interop.Common.AcadHatch DrawHatch(ObjectId pPolyId, string csLayer, bool bIsPatternDefault, Autodesk.AutoCAD.DatabaseServices.Transaction trans, Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr)
        {
            Point2d pTextPoint = new Point2d(0d, 0d);
            ObjectIdCollection pObjectIDs = new ObjectIdCollection();
            pObjectIDs.Add(pPolyId);

            Hatch pHatch = new Hatch();
            Autodesk.AutoCAD.Geometry.Vector3d pVector = new Autodesk.AutoCAD.Geometry.Vector3d(0.0, 0.0, 1.0);
            pHatch.Normal = pVector;
            pHatch.Elevation = 0.0;
            if (bIsPatternDefault)              // SOLID
            {
                pHatch.PatternScale = 1.0;
                pHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            }
            else           
            {
                pHatch.PatternScale = (double)Settings.Default.g_TrattAreeScale;
                pHatch.SetHatchPattern(HatchPatternType.PreDefined, Settings.Default.g_TrattAree);
            }
            // Unlike the other overloads, the layer is set on the hatch itself before it is
            // appended.
            if (!string.IsNullOrEmpty(csLayer))
                pHatch.Layer = csLayer;
            btr.AppendEntity(pHatch);
            trans.AddNewlyCreatedDBObject(pHatch, true);
            // As in DrawHatch, Associative and AppendLoop come after AppendEntity and
            // AddNewlyCreatedDBObject so that the loop can link to the boundary object.
            pHatch.Associative = true;

            pHatch.AppendLoop(HatchLoopTypes.Default, pObjectIDs);
            pHatch.EvaluateHatch(true);

            // The COM wrapper is returned while trans is still open; committing is left to the
            // caller.
            return pHatch.AcadObject as Autodesk.AutoCAD.Interop.Common.AcadHatch;
        }

        #endregion
    }
}
