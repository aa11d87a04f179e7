/*
 * Creates AutoCAD entities (rectangles, arcs and circles), moves or edits existing text, point,
 * circle and line entities, and builds DBText and DBPoint entities that are not yet in the
 * database into caller-owned lists. Some methods work through the ActiveX model space of the
 * active document under a document lock. The methods whose names end in "Tr" or "Transaction" rely
 * on the shared AnpTransactionMng transaction and database, which the caller must have started.
 * DrawIRCircleErasedEvent attaches IREntity_Erased to a new circle. When that circle is erased,
 * the handler follows xdata handles to delete the linked text and hatch and to reset the matching
 * grid rectangle's xdata.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.LayoutManager;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using System;
using System.Collections.Generic;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Builds a rectangle with one side from cPointOrig to cPointDest and the opposite side
        /// offset by dWidth in the XY plane. It adds the rectangle to the drawing through
        /// DrawPolyline and returns null when the document is destroyed.
        /// </summary>
        public static AcadPolyline DrawRect(Point3d cPointOrig, Point3d cPointDest, double dWidth, String csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                var line12 = new LineSegment3d(cPointOrig, cPointDest);

                // For a straight segment, GetTrimmedOffset returns the parallel segment first, so
                // element 0 is the far side of the rectangle. Its StartPoint lies across from
                // cPointOrig and its EndPoint across from cPointDest.
                var line34 = line12.GetTrimmedOffset(dWidth, Vector3d.ZAxis, OffsetCurveExtensionType.OffsetExtensionTypeCornerArcExtendEnds)[0] as LineSegment3d;

                // The corners are ordered orig, dest, far end, far start so the outline goes round
                // the rectangle without crossing. For example, orig (0,0), dest (10,0) and width 2
                // give corners at (0,0) and (10,0), then the two offset corners at x=10 and x=0.
                List<Point3d> l4Points = [cPointOrig, cPointDest, line34.EndPoint, line34.StartPoint];
                AcadPolyline poly = DrawPolyline(l4Points, csLayer, false);
                // Closing the polyline adds the fourth side from the far start back to cPointOrig,
                // which the four-point list does not contain.
                poly.Closed = true;

                return poly;

            }
        }

        /// <summary>
        /// Computes the same four corners as DrawRect but returns a closed Polyline3d held in
        /// memory. It is not appended to any database and no lock is taken, so the caller must add
        /// it to a block table record or dispose it.
        /// </summary>
        public static Polyline3d DrawRectAsPolyline(Point3d cPointOrig, Point3d cPointDest, double dWidth, String csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            {
                var line12 = new LineSegment3d(cPointOrig, cPointDest);

                var line34 = line12.GetTrimmedOffset(dWidth, Vector3d.ZAxis, OffsetCurveExtensionType.OffsetExtensionTypeCornerArcExtendEnds)[0] as LineSegment3d;

                Point3dCollection l4Point3d = [];
                l4Point3d.Add(cPointOrig);
                l4Point3d.Add(cPointDest);
                l4Point3d.Add(line34.EndPoint);
                l4Point3d.Add(line34.StartPoint);

                // The final argument true makes the polyline closed, giving the fourth side.
                Polyline3d pl3d = new Polyline3d(Poly3dType.SimplePoly, l4Point3d, true);
                pl3d.Layer = csLayer;

                return pl3d;
            }
        }

        /// <summary>
        /// Adds an arc to the active ActiveX model space from a center, a radius and start and end
        /// angles in radians. AddArc runs counterclockwise from the start angle to the end angle.
        /// When csLayer is null or empty, the arc keeps whatever layer the database assigns by
        /// default.
        /// </summary>
        public static AcadArc DrawArc(Point3d cPointCenter, double dRadius, double dStartAngle, double dEndAngle, String csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                AcadArc cArc = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddArc((double[])[cPointCenter.X, cPointCenter.Y, cPointCenter.Z], dRadius, dStartAngle, dEndAngle);
                if (!string.IsNullOrEmpty(csLayer)) cArc.Layer = csLayer;

                return cArc;
            }
        }

        /// <summary>
        /// Builds a temporary CircularArc3d through three points, lets the CircularArc3d overload
        /// turn it into angles, and disposes the temporary geometry once the ActiveX arc exists.
        /// </summary>
        public static AcadArc DrawArc(Point3d cStart, Point3d cPoint, Point3d cEnd, String csLayer)
        {
            CircularArc3d arc = new CircularArc3d(cStart, cPoint, cEnd);
            AcadArc arcToReturn = DrawArc(arc, csLayer);
            arc.Dispose();
            return arcToReturn;
        }

        /// <summary>
        /// Converts a geometric arc into ActiveX start and end angles. CircularArc3d angles are
        /// measured from its ReferenceVector around its normal, so the reference's world XY angle
        /// is added, or the angles are subtracted from it when the normal points down.
        /// Example: a reference at π/2 with a start of 0 gives π/2.
        /// </summary>
        public static AcadArc DrawArc(CircularArc3d cCArc, String csLayer)
        {
            Point3d center = cCArc.Center;
            Vector3d normal = cCArc.Normal;
            Vector3d refVector = cCArc.ReferenceVector;

            // Only the X and Y of the reference vector are used, so the conversion treats the arc
            // as lying in a plane parallel to XY.
            double refAngleOnPlane = Math.Atan2(refVector.Y, refVector.X);

            double radius = cCArc.Radius;
            double startOnPlane = cCArc.StartAngle;
            double endOnPlane = cCArc.EndAngle;

            // A downward normal means the arc runs clockwise as seen from above. Negating the
            // angles and swapping start and end gives the same points counterclockwise. Example:
            // reference 0, start 0, end π/2 gives AddArc from -π/2 to 0.
            if (normal.Z < 0)
                return DrawArc(center, radius, refAngleOnPlane - endOnPlane, refAngleOnPlane - startOnPlane, csLayer);

            return DrawArc(center, radius, startOnPlane + refAngleOnPlane, endOnPlane + refAngleOnPlane, csLayer);
        }

        /// <summary>
        /// Adds a circle to the active model space under a document lock and leaves its layer at
        /// the database default.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius)
        {
            if (Program.AnpDocument.DocumentDestroyed) return null;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                AcadCircle cCircle = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddCircle((double[])[cPointCenter.X, cPointCenter.Y, cPointCenter.Z], dRafius);

                return cCircle;
            }
        }

        /// <summary>
        /// Unlike DrawCircle, this does not check DocumentDestroyed or take a lock. It always adds
        /// to the ActiveX model space of Program.AnpDocument rather than to cDoc.
        /// </summary>
        public static AcadCircle DrawCircleLock(Autodesk.AutoCAD.ApplicationServices.Document cDoc, Point3d cPointCenter, double dRafius, String csLayer)
        {
            AcadCircle cCircle = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddCircle((double[])[cPointCenter.X, cPointCenter.Y, cPointCenter.Z], dRafius);
            if (!string.IsNullOrEmpty(csLayer)) cCircle.Layer = csLayer;

            return cCircle;
        }

        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius, String csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed) return null;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                AcadCircle cCircle = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddCircle((double[])[cPointCenter.X, cPointCenter.Y, cPointCenter.Z], dRafius);
                if (!string.IsNullOrEmpty(csLayer)) cCircle.Layer = csLayer;

                return cCircle;
            }
        }

        /// <summary>
        /// Appends a Circle to model space inside the shared AnpTransactionMng transaction. The
        /// caller must have started that transaction and is responsible for committing it. cObjId
        /// stays ObjectId.Null if the document is destroyed or any step throws.
        /// </summary>
        public static void DrawCircleTransaction(Point3d cPointCenter, double dRafius, String csLayer, out ObjectId cObjId)
        {
            cObjId = ObjectId.Null;

            if (Program.AnpDocument.DocumentDestroyed) return;

            try
            {
                // The block table is only read. Model space is opened for write because
                // AppendEntity changes it.
                BlockTable m_curBlockTbl = AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord m_curBTRecord = AnpTransactionMng.m_ta.GetObject(m_curBlockTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;


                using (Circle cCirclee = new Circle())
                {
                    // SetDatabaseDefaults is called before setting the properties, so defaults
                    // such as color and linetype do not overwrite the explicit center, radius and
                    // layer.
                    cCirclee.SetDatabaseDefaults();
                    cCirclee.Center = cPointCenter;
                    cCirclee.Radius = dRafius;
                    if (!string.IsNullOrEmpty(csLayer))
                        cCirclee.Layer = csLayer;

                    m_curBTRecord.AppendEntity(cCirclee);
                    // AddNewlyCreatedDBObject hands the new circle to the transaction, so a commit
                    // keeps it and an abort removes it.
                    AnpTransactionMng.m_ta.AddNewlyCreatedDBObject(cCirclee, true);

                    // The id is read inside the using block, after the append has given the circle
                    // a database id.
                    cObjId = cCirclee.ObjectId;
                }
            }
            catch (System.Exception exc)
            {
                // Errors are only shown on the command line. Callers detect failure through cObjId
                // being Null.
                EditorWriteMessage(exc.Message);
            }
        }

        /// <summary>
        /// Draws a circle through ActiveX like DrawCircle, then subscribes IREntity_Erased to its
        /// database object. Erasing the circle later triggers cleanup of the entities linked to it.
        /// The subscription exists only for the current session.
        /// </summary>
        public static AcadCircle DrawIRCircleErasedEvent(Point3d cPointCenter, double dRadius, String csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed) return null;

            Document document = Program.AnpDocument.ActiveDocument;
            AcadCircle cCircle = null;

            using (document.LockDocument())
            {
                cCircle = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddCircle((double[])[cPointCenter.X, cPointCenter.Y, cPointCenter.Z], dRadius);

                if (!string.IsNullOrEmpty(csLayer)) cCircle.Layer = csLayer;
            }

            if (cCircle != null)
            {
                using (OpenCloseTransaction otr = new OpenCloseTransaction())
                {
                    // The ActiveX ObjectID is converted to a managed ObjectId so that
                    // OpenCloseTransaction can open the same entity.
                    ObjectId nEntId = GetObjectId(cCircle.ObjectID);
                    DBObject obj = otr.GetObject(nEntId, OpenMode.ForRead);

                    // Only the event is attached, so opening the object for read is enough and
                    // nothing needs committing.
                    if (!obj.IsErased)
                        obj.Erased += IREntity_Erased;
                }
            }


            return cCircle;
        }

        /// <summary>
        /// Runs when a circle made by DrawIRCircleErasedEvent is erased. It finds the grid
        /// rectangle whose handle the circle stores, deletes the average text, hotspot text and
        /// hatch recorded in xdata, and then rewrites the rectangle's INFRAPRO xdata so that only
        /// row, column and zone remain.
        /// </summary>
        private static void IREntity_Erased(object sender, EventArgs e)
        {
            Circle cirle = sender as Circle;
            if (cirle == null) return;

            ObjectId[] ObjIdc;
            // Candidates are POLYLINE entities on the ANP_IR_GRID layer. If they cannot be listed,
            // the failure is stored in LastError and nothing is deleted.
            if (!GetEntitiesIdByType("POLYLINE", nameof(Layers.Layers.ANP_IR_GRID), out ObjIdc))
            {
                LastError = "Error on Get Entities Rectangle";
                return;
            }
            String Hotspot = String.Empty, sRow = String.Empty, sCol = String.Empty;

            string sValue = string.Empty;
            long hotspotCircleHandle;
            ObjectId circle = ObjectId.Null;
            // The erased circle stores the handle of its grid rectangle under
            // AUTO_REFLECTANCE_HOTSPOT_CIRCLE.
            Program.AnpDocument.Database.GetXDataEX(cirle.ObjectId, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT_CIRCLE", out sValue);
            foreach (ObjectId v in ObjIdc)
            {
                GetHandleByObjectId(v, out hotspotCircleHandle);
                // Handles are compared as decimal strings from long.ToString, so the stored value
                // must be in that form. A handle of 1234 matches only "1234". The loop stops at
                // the first match.
                if (hotspotCircleHandle.ToString() == sValue)
                {
                    circle = v;
                    break;
                }
            }
            string sHandle;
            Program.AnpDocument.Database.GetXData(circle, "INFRAPRO", "Zone", out Hotspot);
            Program.AnpDocument.Database.GetXData(circle, "INFRAPRO", "AUTO_REFLECTANCE_ROW", out sRow);
            Program.AnpDocument.Database.GetXData(circle, "INFRAPRO", "AUTO_REFLECTANCE_COL", out sCol);
            // The row, column and zone are read before anything is deleted because RemoveXData
            // below clears them and they are written back afterwards.
            Program.AnpDocument.Database.GetXDataEX(circle, "INFRAPRO", "AUTO_REFLECTANCE_AVG_TEXT", out sHandle);

            long avgTextHandle;
            // TryParse leaves avgTextHandle at 0 when the stored text is missing or not a number.
            long.TryParse(sHandle, out avgTextHandle);
            DeleteEntity(GetObjectId(avgTextHandle));

            long hotspotHandleText;

            long hotspotHandleHatch;
            // The hotspot text handle is read from the erased circle, while the average text and
            // the hatch handles are read from the rectangle.
            Program.AnpDocument.Database.GetXDataEX(cirle.ObjectId, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT_TEXT", out sHandle);
            long.TryParse(sHandle, out hotspotHandleText);
            DeleteEntity(GetObjectId(hotspotHandleText));

            Program.AnpDocument.Database.GetXDataEX(circle, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT_HATCH", out sHandle);
            long.TryParse(sHandle, out hotspotHandleHatch);
            DeleteEntity(GetObjectId(hotspotHandleHatch));


            // RemoveXData wipes every INFRAPRO entry on the rectangle, including the links just
            // used. Only row, column and zone are written back, which leaves the rectangle with no
            // hotspot links.
            Program.AnpDocument.Database.RemoveXData(circle, "INFRAPRO");
            Program.AnpDocument.Database.SetXData(circle, "INFRAPRO", "AUTO_REFLECTANCE_ROW", sRow);
            Program.AnpDocument.Database.SetXData(circle, "INFRAPRO", "AUTO_REFLECTANCE_COL", sCol);
            // The zone is written under IrRectArrayMngr.ZoneName; it was read under the literal
            // "Zone".
            Program.AnpDocument.Database.SetXData(circle, "INFRAPRO", ZenriTra.Class.AnpManagement.IrRectArrayMngr.ZoneName, Hotspot);
        }

        /// <summary>
        /// Same as the layer overload of DrawCircle, and also sets the color from an AutoCAD Color
        /// Index number, where 1 is red.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius, String csLayer, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed) return null;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                AcadCircle cCircle = Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddCircle((double[])[cPointCenter.X, cPointCenter.Y, cPointCenter.Z], dRafius);
                if (!string.IsNullOrEmpty(csLayer)) cCircle.Layer = csLayer;

                // The short is cast straight to ACAD_COLOR, so any index outside the ACI range is
                // passed on unchecked.
                cCircle.color = (ACAD_COLOR)nColorIndex;

                return cCircle;
            }
        }

        /// <summary>
        /// Moves single-line text by setting the InsertionPoint of its ActiveX object. It returns
        /// false for an invalid or erased id, a lookup failure, an entity that is not AcadText, or
        /// any exception.
        /// </summary>
        public static bool SetTextPosition(ObjectId cTextId, Point3d cPointPosition)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased || !GetEntityById(cTextId, out DBObject cText))
                        return false;

                    // Only AcadText passes this test. Other entity types, such as MText, return
                    // false without being changed.
                    if (!(cText.AcadObject is AcadText cAcadText))
                        return false;
                    cAcadText.InsertionPoint = (double[])[cPointPosition.X, cPointPosition.Y, cPointPosition.Z];

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same as SetTextPosition but takes no document lock and looks the entity up through
        /// GetEntityByIdTr.
        /// </summary>
        public static bool SetTextPositionTr(ObjectId cTextId, Point3d cPointPosition)
        {
            try
            {
                if (!cTextId.IsValid || cTextId.IsErased || !GetEntityByIdTr(cTextId, out DBObject cText))
                    return false;

                if (!(cText.AcadObject is AcadText cAcadText))
                    return false;
                cAcadText.InsertionPoint = (double[])[cPointPosition.X, cPointPosition.Y, cPointPosition.Z];

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves a circle's center and keeps its radius. The id parameter is named cTextId, but the
        /// entity must be an AcadCircle or the method returns false.
        /// </summary>
        public static bool SetCirclePosition(ObjectId cTextId, Point3d cPointPosition)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased || !GetEntityById(cTextId, out DBObject cText))
                        return false;

                    if (!(cText.AcadObject is AcadCircle cCircle))
                        return false;
                    cCircle.Center = (double[])[cPointPosition.X, cPointPosition.Y, cPointPosition.Z];

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets both endpoints of an AcadLine under a lock. If setting EndPoint throws after
        /// StartPoint was set, the method returns false with the start already moved.
        /// </summary>
        public static bool SetLinePosition(ObjectId cTextId, Point3d cPointStart, Point3d cPointEnd)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased || !GetEntityById(cTextId, out DBObject cText))
                        return false;

                    if (!(cText.AcadObject is AcadLine cLine))
                        return false;
                    cLine.StartPoint = (double[])[cPointStart.X, cPointStart.Y, cPointStart.Z];
                    cLine.EndPoint = (double[])[cPointEnd.X, cPointEnd.Y, cPointEnd.Z];

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Lock-free counterpart of SetLinePosition that uses GetEntityByIdTr for the lookup.
        /// </summary>
        public static bool SetLinePositionTr(ObjectId cTextId, Point3d cPointStart, Point3d cPointEnd)
        {
            try
            {
                if (!cTextId.IsValid || cTextId.IsErased || !GetEntityByIdTr(cTextId, out DBObject cText))
                    return false;

                if (!(cText.AcadObject is AcadLine cLine))
                    return false;
                cLine.StartPoint = (double[])[cPointStart.X, cPointStart.Y, cPointStart.Z];
                cLine.EndPoint = (double[])[cPointEnd.X, cPointEnd.Y, cPointEnd.Z];

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the string of single-line text. Unlike SetTextPosition, it also rejects
        /// ObjectId.Null explicitly before the validity checks.
        /// </summary>
        public static bool SetTextValue(ObjectId cTextId, String cText)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (cTextId == ObjectId.Null || !cTextId.IsValid || cTextId.IsErased || !GetEntityById(cTextId, out DBObject csText))
                        return false;

                    if (!(csText.AcadObject is AcadText cAcadText))
                        return false;
                    cAcadText.TextString = cText;

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets the height of single-line text under a lock and returns false for a null, invalid,
        /// erased or non-AcadText id.
        /// </summary>
        public static bool SetTextHeight(ObjectId cTextId, double dH)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (cTextId == ObjectId.Null || !cTextId.IsValid || cTextId.IsErased || !GetEntityById(cTextId, out DBObject csText))
                        return false;

                    if (!(csText.AcadObject is AcadText cAcadText))
                        return false;
                    cAcadText.Height = dH;

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Height is assigned before the string. If the height assignment throws, the text is left
        /// unchanged and the method returns false.
        /// </summary>
        public static bool SetTextValue(ObjectId cTextId, String cText, double dHeight)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased || !GetEntityById(cTextId, out DBObject csText))
                        return false;

                    if (!(csText.AcadObject is AcadText cAcadText))
                        return false;
                    cAcadText.Height = dHeight;
                    cAcadText.TextString = cText;

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Moves an AcadPoint by replacing its Coordinates array under a document lock.
        /// </summary>
        public static bool SetPointPosition(ObjectId cPointId, Point3d cPosition)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (cPointId.IsNull || !cPointId.IsValid || cPointId.IsErased || !GetEntityById(cPointId, out DBObject csPoint))
                        return false;

                    if (!(csPoint.AcadObject is AcadPoint cAcadPoint))
                        return false;
                    cAcadPoint.Coordinates = (double[])[cPosition.X, cPosition.Y, cPosition.Z];

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Moves a DBPoint through a managed transaction on the active document's database instead
        /// of through ActiveX.
        /// </summary>
        public static bool SetPointPositionEX(ObjectId cObjectId, Point3d cNewPosition)
        {
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document document = Program.AnpDocument.ActiveDocument;
            using (document.LockDocument())
            {
                Database database = document.Database;
                try
                {
                    using (Transaction transaction = database.TransactionManager.StartTransaction())
                    {
                        // The object is opened for write before its type is known. On a mismatch
                        // the transaction is still committed, and since nothing was modified the
                        // commit only ends it.
                        if (!(transaction.GetObject(cObjectId, OpenMode.ForWrite) is DBPoint dbObj))
                        {
                            transaction.Commit();
                            return false;
                        }

                        dbObj.Position = cNewPosition;

                        transaction.Commit();
                        return true;
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {


                    return false;
                }
            }
        }

        /// <summary>
        /// Moves a DBText by setting Position inside its own committed transaction. Any exception
        /// gives false.
        /// </summary>
        public static bool SetTextPositionEX(ObjectId cObjectId, Point3d cNewPosition)
        {
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document document = Program.AnpDocument.ActiveDocument;
            using (document.LockDocument())
            {
                Database database = document.Database;
                try
                {
                    using (Transaction transaction = database.TransactionManager.StartTransaction())
                    {
                        if (!(transaction.GetObject(cObjectId, OpenMode.ForWrite) is DBText dbObj))
                        {
                            transaction.Commit();
                            return false;
                        }

                        dbObj.Position = cNewPosition;

                        transaction.Commit();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Creates a DBText that is not added to any database and appends it to cEntitiesList. The
        /// caller must later add it to a database or dispose it.
        /// </summary>
        public static void AddText(String csText, Point3d cPosition, double dHeight, String csLayer, ref List<Entity> cEntitiesList)
        {
            DBText text = new DBText();
            // With no argument, SetDatabaseDefaults takes its defaults from the current working
            // database.
            text.SetDatabaseDefaults();
            text.TextString = csText;
            text.Height = dHeight;
            text.Position = cPosition;

            if (!string.IsNullOrEmpty(csLayer))
                text.Layer = csLayer;

            cEntitiesList.Add(text);
        }

        /// <summary>
        /// Creates a DBPoint that is not in any database and appends it to the caller's list. It
        /// sets the layer only when csLayer is non-empty.
        /// </summary>
        public static void AddPoint(Point3d cPosition, String csLayer, ref List<Entity> cEntitiesList)
        {
            DBPoint point = new DBPoint();
            point.SetDatabaseDefaults();
            point.Position = cPosition;

            if (!string.IsNullOrEmpty(csLayer))
                point.Layer = csLayer;

            cEntitiesList.Add(point);
        }

        public static void AddVerticalText(String csTextValue, Point3d cPosition, double dHeight, String csLayer,
                                           ref List<Entity> cEntitiesList)
        {
            DBText text = new DBText();
            text.SetDatabaseDefaults();
            text.TextString = csTextValue;
            text.Height = dHeight;
            text.Position = cPosition;

            if (!string.IsNullOrEmpty(csLayer))
                text.Layer = csLayer;

            // A rotation of π/2 radians (90° counterclockwise) makes the text read from bottom to
            // top.
            double dAngle = Math.PI / 2.0;
            text.Rotation = dAngle;

            cEntitiesList.Add(text);
        }

        public static void AddVerticalText(double dValue, Point3d cPosition, double dHeight, String csLayer,
                                           ref List<Entity> cEntitiesList)
        {
            // The number of decimals shown comes from the g_nNumCifre setting.
            int nCifre = Settings.Default.g_nNumCifre;

            // The value is rounded to 3 decimals before formatting. 1234.56789 with 2 digits
            // becomes 1234.568 and then "1,234.57" with the current culture's separators. With 5
            // digits it becomes "1,234.56800".
            AddVerticalText(Math.Round(dValue, 3).ToString("n" + nCifre), cPosition, dHeight, csLayer, ref cEntitiesList);
        }

        /// <summary>
        /// Forwards to DrawTextOneTr using the shared AnpTransactionMng database and transaction,
        /// so those must already be open. Rotation defaults to 0.
        /// </summary>
        public static AcadText DrawTextTr(string csText, Point3d cPoint1, double dHeight, string csCurLayer, double dRot = 0.0)
        {
            return DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, csText, cPoint1, dHeight, csCurLayer, dRot);
        }
    }
}
