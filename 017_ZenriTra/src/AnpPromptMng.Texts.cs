using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

using System.Drawing;

using Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.GraphicsInterface;

using Autodesk.AutoCAD.Windows;

using System;
using System.Windows.Media.Effects;

using IAcadEntity = Autodesk.AutoCAD.Interop.Common.AcadEntity;
using IAcadText = Autodesk.AutoCAD.Interop.Common.AcadText;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Creates a single-line text in model space of the active document in its own lock and
        /// transaction, and returns the COM wrapper of the new entity. Returns null when the
        /// document is gone or any step throws; the error text goes to the command line.
        /// </summary>
        public static AcadText DrawText(string csText, Point3d cPoint1, double dHeight, string csCurLayer)
        {
            // Checked first so that no lock or transaction is opened on a document that has been
            // closed.
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                ObjectId acText = ObjectId.Null;
                AcadText cAcText = null;

                Document acDoc = Program.AnpDocument.ActiveDocument;

                using (DocumentLock docLock = acDoc.LockDocument())
                {
                    /* AIRULES:
                     * in caso di comando transparente se manco il doc lock non  possibile creare il testo
                     */
                    Database acCurDb = acDoc.Database;

                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        using (BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable)
                        {
                            // Open the Block table record Model space for write
                            using (BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                            {
                                // Create a new text object
                                using (DBText acText2 = new DBText())
                                {
                                    // Set the text string and insertion point
                                    acText2.Position = cPoint1;
                                    // An empty or null layer leaves the text on the layer the new
                                    // DBText starts with.
                                    if (!string.IsNullOrEmpty(csCurLayer))
                                        acText2.Layer = csCurLayer;
                                    acText2.Height = dHeight;
                                    acText2.TextString = csText;

                                    // Add the new object to the block table record and the transaction
                                    acBlkTblRec.AppendEntity(acText2);
                                    acTrans.AddNewlyCreatedDBObject(acText2, true);
                                    // The COM wrapper is read while the DBText is still open in
                                    // the transaction, before the using block disposes the managed
                                    // object.
                                    cAcText = acText2.AcadObject as AcadText;
                                }
                            }
                        }

                        // Save the new entity to the database
                        acTrans.Commit();
                    }
                }

                // Null here means either the add failed or AcadObject did not yield an AcadText.
                return cAcText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }

        /// <summary>
        /// come il precedente ma usa il database e la transazione aperti dal chiamante
        /// </summary>
        public static AcadText DrawTextOneTr(Database acCurDb, Transaction acTrans, string csText, Point3d cPoint1, double dHeight, string csCurLayer, double dRot = 0)
        {
            // Neither locks the document nor commits: the caller owns the transaction and must
            // commit it for the text to persist, or dispose it to drop the text.
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                ObjectId acText = ObjectId.Null;
                AcadText cAcText = null;

                // Open the Block table for read
                using (BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable)
                {
                    // Open the Block table record Model space for write
                    using (BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                    {
                        // Create a new text object
                        using (DBText acText2 = new DBText())
                        {
                            // Set the text string and insertion point
                            acText2.Position = cPoint1;
                            if (!string.IsNullOrEmpty(csCurLayer))
                                acText2.Layer = csCurLayer;
                            acText2.Height = dHeight;
                            acText2.TextString = csText;
                            // Rotation is in radians, measured counterclockwise; the default 0
                            // gives horizontal text.
                            acText2.Rotation = dRot;

                            // Add the new object to the block table record and the transaction
                            acBlkTblRec.AppendEntity(acText2);
                            acTrans.AddNewlyCreatedDBObject(acText2, true);
                            cAcText = acText2.AcadObject as AcadText;
                        }
                    }
                }
                // The text is only pending in the caller's transaction at this point.
                return cAcText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }

        /// <summary>
        /// Sets a new insertion point on the given text inside a locked, committed transaction.
        /// Returns true only when the commit is reached, false if the document is gone or anything
        /// throws.
        /// </summary>
        public static bool MoveText(Autodesk.AutoCAD.DatabaseServices.DBText acText, Autodesk.AutoCAD.Geometry.Point3d cNewPosition)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                Document acDoc = Program.AnpDocument.ActiveDocument;

                // The text must belong to the active document's database, since its ObjectId is
                // opened through that document's transaction.
                using (DocumentLock docLock = acDoc.LockDocument())
                {
                    /* AIRULES:
                     * in caso di comando transparente se manco il doc lock non  possibile creare il testo
                     */
                    Database acCurDb = acDoc.Database;

                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        using (BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable)
                        {
                            // Open the Block table record Model space for write
                            using (BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                            {
                                // Open the text for write
                                Entity acEnt = acTrans.GetObject(acText.ObjectId, OpenMode.ForWrite) as Entity;

                                // Set the insertion point
                                ((DBText)acEnt).Position = cNewPosition;
                            }
                        }

                        // Save the changes to the database
                        acTrans.Commit();
                    }
                }
                return true;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Formats a number and adds it as text through COM, in model space of the active database.
        /// Unlike the DBText overloads, an exception here is not caught and reaches the caller.
        /// </summary>
        public static AcadText DrawText(System.Double dValue, Point3d cPoint1, System.Double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            using (DocumentLock docLock = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // The value is always rounded to 3 decimals first, then padded or cut to the
                // configured count. For example, 1234.5678 with 3 decimals becomes 1234.568, and
                // "1234.568" with the "F" format.
                double dRound = System.Math.Round(dValue, 3);
                // The "F" format writes no group separators, so large values stay one unbroken
                // number, such as 1234567.000 instead of 1,234,567.000, and the decimal mark is
                // kept.
                var csText = dRound.ToString("F" + Properties.Settings.Default.g_nNumCifre.ToString());  // quelli di interfaccia per ora sempre a 3
                // AddText takes the insertion point as a three-element array of X, Y and Z.
                AcadText cText = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);

                if (!string.IsNullOrEmpty(csCurLayer))
                    cText.Layer = csCurLayer;

                return cText;
            }
        }

        /// <summary>
        /// Adds text through COM with an explicit color. The index is cast straight to ACAD_COLOR,
        /// so every value, including -1, is applied.
        /// </summary>
        public static AcadText DrawText(System.String csText, Point3d cPoint1, System.Double dHeight, string csCurLayer, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            using (DocumentLock docLock = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                AcadText cText = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);

                if (!string.IsNullOrEmpty(csCurLayer))
                    cText.Layer = csCurLayer;

                cText.color = (ACAD_COLOR)nColorIndex;
                return cText;
            }
        }

        /// <summary>
        /// Formats a number like the COM overload and places it rotated a quarter turn, reading
        /// upward, in its own transaction.
        /// </summary>
        public static AcadText DrawVertText(System.Double dValue, Point3d cPoint1, System.Double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                ObjectId acText = ObjectId.Null;
                AcadText cAcText = null;

                Document acDoc = Program.AnpDocument.ActiveDocument;

                using (DocumentLock docLock = acDoc.LockDocument())
                {
                    /* AIRULES:
                     * in caso di comando transparente se manco il doc lock non  possibile creare il testo
                     */
                    Database acCurDb = acDoc.Database;

                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        using (BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable)
                        {
                            // Open the Block table record Model space for write
                            using (BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                            {
                                // Create a new text object
                                using (DBText acText2 = new DBText())
                                {
                                    // Same formatting as the COM overload: round to 3 decimals,
                                    // format with the configured count, no group separators.
                                    var nRoundDig = Properties.Settings.Default.g_nNumCifre;  // qui per ora a 3 quelli di interfaccia
                                    double dRound = System.Math.Round(dValue, 3);
                                    string csText = dRound.ToString("F" + nRoundDig.ToString());
                                    // Set the text string and insertion point
                                    acText2.TextString = csText;

                                    acText2.Position = cPoint1;

                                    // Despite the name, this holds degrees; the next line converts
                                    // 90° to π/2 ≈ 1.5708 rad.
                                    const double Deg2Rad = 90;
                                    double Rotationrad = Deg2Rad * (Math.PI / 180); //radianti; 
                                    acText2.Rotation = Rotationrad;

                                    if (!string.IsNullOrEmpty(csCurLayer))
                                        acText2.Layer = csCurLayer;
                                    acText2.Height = dHeight;

                                    // Add the new object to the block table record and the transaction
                                    acBlkTblRec.AppendEntity(acText2);
                                    acTrans.AddNewlyCreatedDBObject(acText2, true);
                                    cAcText = acText2.AcadObject as AcadText;
                                }
                            }
                        }

                        // Save the new entity to the database
                        acTrans.Commit();
                    }
                }

                return cAcText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }

        /// <summary>
        /// Vertical numeric text added to the caller's open transaction; no lock and no commit
        /// here, so both stay with the caller.
        /// </summary>
        public static AcadText DrawVertTextOneTr(Database acCurDb, Transaction acTrans, double dValue, Point3d cPoint1, double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                ObjectId acText = ObjectId.Null;
                AcadText cAcText = null;

                // Open the Block table for read
                using (BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable)
                {
                    // Open the Block table record Model space for write
                    using (BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                    {
                        // Create a new text object
                        using (DBText acText2 = new DBText())
                        {
                            var nRoundDig = Properties.Settings.Default.g_nNumCifre;  // qui per ora a 3 quelli di interfaccia
                            double dRound = System.Math.Round(dValue, 3);
                            string csText = dRound.ToString("F" + nRoundDig.ToString());
                            // Set the text string and insertion point
                            acText2.TextString = csText;

                            acText2.Position = cPoint1;

                            const double Deg2Rad = 90;
                            double Rotationrad = Deg2Rad * (Math.PI / 180); //radianti; 
                            acText2.Rotation = Rotationrad;

                            if (!string.IsNullOrEmpty(csCurLayer))
                                acText2.Layer = csCurLayer;
                            acText2.Height = dHeight;

                            // Add the new object to the block table record and the transaction
                            acBlkTblRec.AppendEntity(acText2);
                            acTrans.AddNewlyCreatedDBObject(acText2, true);
                            cAcText = acText2.AcadObject as AcadText;
                        }
                    }
                }
                return cAcText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }

        /// <summary>
        /// Adds a formatted number at any angle, optionally framed by a rectangle, and returns the
        /// text's ObjectId. ObjectId.Null signals a closed document or a failure. On failure the
        /// transaction is disposed without commit, so neither the text nor the frame is kept.
        /// </summary>
        public static ObjectId DrawVertTextEx(System.Double dValue, double dAngle, Point3d cPoint1, System.Double dHeight, string csCurLayer, short nColorIndex, bool bDrawRect = true, double dBorder = 0.1)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return ObjectId.Null;

            var nRoundDig = Properties.Settings.Default.g_nNumCifre;  // qui per ora a 3 quelli di interfaccia
            double dRound = System.Math.Round(dValue, 3);
            string csText = dRound.ToString("F" + nRoundDig.ToString());

            Document acDoc = Program.AnpDocument.ActiveDocument;
            Database acCurDb = acDoc.Database;
            // The frame is built in the current UCS, read from the editor before the lock is
            // taken.
            CoordinateSystem3d UCS = acDoc.Editor.CurrentUserCoordinateSystem.CoordinateSystem3d;

            using (DocumentLock docLock = acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        DBText acText2 = new DBText();
                        // Applies the database's current defaults, so properties not set below
                        // come from the drawing rather than from a bare object.
                        acText2.SetDatabaseDefaults();
                        // -1 means no explicit color, so the default color set just above is kept.
                        if (nColorIndex != -1)
                            acText2.ColorIndex = nColorIndex;

                        acText2.Position = cPoint1;
                        acText2.Height = dHeight;
                        acText2.TextString = csText;
                        if (!string.IsNullOrEmpty(csCurLayer))
                            acText2.Layer = csCurLayer;
                        // dAngle is in radians, not degrees.
                        acText2.Rotation = dAngle;

                        acBlkTblRec.AppendEntity(acText2);
                        acTrans.AddNewlyCreatedDBObject(acText2, true);

                        // Bounds are read only after the text is appended to the database; the
                        // frame is skipped entirely when no extents are available.
                        if (bDrawRect)
                        {
                            if (acText2.Bounds.HasValue)
                            {
                                Point3dCollection cBounds = ExtractBounds(acText2, dBorder);
                                // dBorder pads the text extents, and the quarter text height is
                                // passed to the rectangle builder. With a height of 2.0, that
                                // value is 0.5.
                                Entity cRectangle = RectangleFromPointsEx(cBounds, UCS, dHeight / 4);
                                if (cRectangle != null)
                                {
                                    if (!string.IsNullOrEmpty(csCurLayer))
                                        cRectangle.Layer = csCurLayer;

                                    acBlkTblRec.AppendEntity(cRectangle);
                                    acTrans.AddNewlyCreatedDBObject(cRectangle, true);
                                    // The frame is tagged with the application's XData so it can
                                    // later be identified as belonging to this label.
                                    Program.AnpDocument.Database.SetXData(cRectangle.ObjectId, AnpCommon.AppXDataName, "ANP_PROGRESSIVE", "");
                                }
                                cBounds.Clear();
                            }
                        }
                        // Save the new object to the database
                        acTrans.Commit();

                        // The id stays valid after commit even though the managed DBText is not
                        // disposed here.
                        return acText2.ObjectId;
                    }
                    catch (System.Exception Exp)
                    {
                        EditorWriteMessage(Exp.Message);
                        return ObjectId.Null;
                    }
                }
            }
        }

        /// <summary>
        /// COM variant of vertical numeric text: the text is added horizontally, then rotated by
        /// π/2 about its own insertion point, so the point stays fixed.
        /// </summary>
        public static AcadText DrawVertText(System.Double dValue, Point3d cPoint1, System.Double dHeight, string csCurLayer, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            var nRoundDig = Properties.Settings.Default.g_nNumCifre;  // qui per ora a 3 quelli di interfaccia
            double dRound = System.Math.Round(dValue, 3);
            string csText = dRound.ToString("F" + nRoundDig.ToString());

            using (DocumentLock docLock = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    // Exceptions inside the lock are caught here and turned into a null return
                    // after the message is written.
                    AcadText cText = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);

                    const double Deg2Rad = 90;
                    double Rotationrad = Deg2Rad * (Math.PI / 180); //radianti;
                    cText.Rotate(new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, Rotationrad);

                    if (!string.IsNullOrEmpty(csCurLayer))
                        cText.Layer = csCurLayer;

                    // -1 leaves the color COM assigns to new text; any other index is cast to
                    // ACAD_COLOR and applied.
                    if (nColorIndex != -1)
                        cText.color = (ACAD_COLOR)nColorIndex;

                    return cText;
                }
                catch (System.Exception Exp)
                {
                    EditorWriteMessage(Exp.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Vertical text from a string, built as a DBText in its own transaction. Only indexes
        /// above 0 set a true color; 0 and negatives keep the default.
        /// </summary>
        public static AcadText DrawVertText(System.String csText, Point3d cPoint1, System.Double dHeight, string csCurLayer, short nColorIndex) // this is another way to do it using transactions
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                ObjectId acText = ObjectId.Null;
                AcadText cAcText = null;

                Document acDoc = Program.AnpDocument.ActiveDocument;

                using (DocumentLock docLock = acDoc.LockDocument())
                {
                    /* AIRULES:
                     * in caso di comando transparente se manco il doc lock non  possibile creare il testo
                     */
                    Database acCurDb = acDoc.Database;

                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        // Open the Block table record Model space for write
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        // Create a new text object
                        using (DBText acText2 = new DBText())
                        {
                            const double Deg2Rad = 90;
                            double Rotationrad = Deg2Rad * (Math.PI / 180); //radianti; 
                            acText2.Position = cPoint1;
                            acText2.Rotation = Rotationrad;
                            // The color is set explicitly ByColor, so it overrides the layer's
                            // color.
                            if (nColorIndex > 0)
                                acText2.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, nColorIndex);
                            if (!string.IsNullOrEmpty(csCurLayer))
                                acText2.Layer = csCurLayer;
                            // Set the text string and insertion point
                            acText2.Height = dHeight;
                            acText2.TextString = csText;

                            // Add the new object to the block table record and the transaction
                            acBlkTblRec.AppendEntity(acText2);
                            acTrans.AddNewlyCreatedDBObject(acText2, true);
                            cAcText = acText2.AcadObject as AcadText;
                        }

                        // Save the new entity to the database
                        acTrans.Commit();
                    }
                }

                return cAcText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }

        /// <summary>
        /// Same as the string overload but inside the caller's transaction: nothing is locked or
        /// committed here.
        /// </summary>
        public static AcadText DrawVertTextOneTr(Database acCurDb, Transaction acTrans, String csText, Point3d cPoint1, System.Double dHeight, string csCurLayer, short nColorIndex) // this is another way to do it using transactions
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                ObjectId acText = ObjectId.Null;
                AcadText cAcText = null;

                // Open the Block table for read
                BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Create a new text object
                using (DBText acText2 = new DBText())
                {
                    const double Deg2Rad = 90;
                    double Rotationrad = Deg2Rad * (Math.PI / 180); //radianti; 
                    acText2.Position = cPoint1;
                    acText2.Rotation = Rotationrad;
                    if (nColorIndex > 0)
                        acText2.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, nColorIndex);
                    if (!string.IsNullOrEmpty(csCurLayer))
                        acText2.Layer = csCurLayer;
                    // Set the text string and insertion point
                    acText2.Height = dHeight;
                    acText2.TextString = csText;

                    // Add the new object to the block table record and the transaction
                    acBlkTblRec.AppendEntity(acText2);
                    acTrans.AddNewlyCreatedDBObject(acText2, true);
                    cAcText = acText2.AcadObject as AcadText;
                }

                return cAcText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }

        /// <summary>
        /// COM overload taking the point as a raw array, which must hold X, Y and Z. No try/catch:
        /// failures reach the caller.
        /// </summary>
        public static AcadText DrawText(System.String csText, double[] cPoint1, System.Double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            using (DocumentLock docLock = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                AcadText cText = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, cPoint1, dHeight);
                if (!string.IsNullOrEmpty(csCurLayer))
                    cText.Layer = csCurLayer;

                return cText;
            }
        }

        /// <summary>
        /// Maps 1 to "A" (or "a"), 2 to "B" and 26 to "Z". Values outside 1 to 26 give the
        /// neighbouring non-letter characters rather than an error.
        /// </summary>
        public static System.String Number2String(System.Int32 number, System.Boolean isCaps)
        {
            Char c = (Char)((isCaps ? 'A' : 'a') + (number - 1));
            return c.ToString();
        }

        /// <summary>
        /// Builds a DBText without adding it to any database. The caller must append it to a block
        /// table record, or dispose of it.
        /// </summary>
        public static Entity AddText(string csText, Point3d cPoint1, double dHeight, double dAngle, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                DBText acText = new DBText();
                // Defaults come from the working database, so they must be set before the entity
                // is appended elsewhere.
                acText.SetDatabaseDefaults();
                acText.Position = cPoint1;
                acText.Rotation = dAngle;
                if (!string.IsNullOrEmpty(csLayer))
                    acText.Layer = csLayer;
                acText.Height = dHeight;
                acText.TextString = csText;

                return acText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }

        /// <summary>
        /// Adds text at a given angle in radians through a transaction, then returns its COM
        /// wrapper found by searching model space.
        /// </summary>
        public static AcadText DrawText(System.String csText, Point3d cPoint1, System.Double dHeight, System.Double dAngle, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                ObjectId acText = ObjectId.Null;
                AcadText cAcText = null;

                Document acDoc = Program.AnpDocument.ActiveDocument;

                using (DocumentLock docLock = acDoc.LockDocument())
                {
                    /* AIRULES:
                     * in caso di comando transparente se manco il doc lock non  possibile creare il testo
                     */
                    Database acCurDb = acDoc.Database;

                    // Start a transaction
                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        // Open the Block table for read
                        BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        // Open the Block table record Model space for write
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        // Create a new text object
                        using (DBText acText2 = new DBText())
                        {
                            acText2.SetDatabaseDefaults();
                            // Set the text string and insertion point
                            acText2.Position = cPoint1;
                            acText2.Rotation = dAngle;
                            if (!string.IsNullOrEmpty(csLayer))
                                acText2.Layer = csLayer;
                            acText2.Height = dHeight;
                            acText2.TextString = csText;

                            // Add the new object to the block table record and the transaction
                            acText = acBlkTblRec.AppendEntity(acText2);
                            acTrans.AddNewlyCreatedDBObject(acText2, true);
                        }

                        // Save the new entity to the database
                        acTrans.Commit();
                    }
                }

                // Runs after the commit and outside the lock, so the new text is already in model
                // space. Each model space entity is visited until a match is found, which makes
                // the cost grow with the drawing size.
                foreach (IAcadEntity Obj in ((AcadDocument)Autodesk.AutoCAD.ApplicationServices.DocumentExtension.GetAcadDocument(acDoc)).ModelSpace)
                {
                    if (Obj is IAcadText)
                    {
                        AcadText txtTemp = Obj as AcadText;
                        // Ids are matched by their string form, comparing the managed OldId with
                        // the COM ObjectID.
                        if (acText.OldId.ToString() == txtTemp.ObjectID.ToString())
                            return txtTemp;
                    }
                }
                // Reached only when no model space text matched; null, since cAcText is never
                // assigned in this method.
                return cAcText;
            }
            catch (System.Exception Exp)
            {
                EditorWriteMessage(Exp.Message);
                return null;
            }
        }
    }
}
