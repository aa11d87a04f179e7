/*
 * Static helpers for the active AutoCAD drawing, reached through Program.AnDocument: they look up
 * objects by ObjectId or handle, add and draw entities in model space, prompt the user for
 * entities, points, numbers, text and angles, edit, move, mirror or erase entities, insert raster
 * images, send command strings and read GPS coordinates from a JPEG. Many methods first return
 * early when the document is destroyed, then lock the active document and work either through a
 * database transaction or through the COM model space of ActiveAcadDatabase. The prompt methods
 * return int codes: 0 for success, 1 for cancel, a destroyed document or a caught failure, 2 for
 * an error or empty selection, and 3 from SelectPoint only, when Enter is pressed without a point.
 * Wrappers such as SelectPoints and SelectPolyline read these codes from SelectEntity and
 * SelectPoint, and each colour overload of a drawing method sets the colour after drawing the
 * entity on its layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using DOTNETARX;
using Acad = Autodesk.AutoCAD.Interop.Common;

namespace Analist
{
    /// <summary>
    /// Every method is static; the only instance member is the layer manager field below.
    /// </summary>
    class AnPromptMng
    {
        /// <summary>
        /// Created with each instance; the static helpers that need a layer manager (the coloured
        /// DrawLine, IsCurrentLayerDrawable) build their own local AnLayerMngr instead.
        /// </summary>
        AnLayerMngr cLyrMng = new AnLayerMngr();

        #region GetEntity

        /// <summary>
        /// Takes the integer ObjectID that COM wrappers expose (DrawProgressiva passes
        /// circle.ObjectID the same way), turns it into a managed ObjectId and resolves it through
        /// the ObjectId overload.
        /// </summary>
        public static bool GetEntityById(int cObjectId, out DBObject cEntity)
        {
            // The int is read as the native object pointer; a value that does not name a live
            // object is rejected by the validity tests of the overload.
            ObjectId objId = new ObjectId(new IntPtr(cObjectId));
            return GetEntityById(objId, out cEntity);
        }

        /// <summary>
        /// Gets the entity with the given ObjectId, if it exists.
        /// </summary>
        /// <param name="cObjectId">ObjectId to find</param>
        /// <param name="cEntity">Entity found.</param>
        /// <returns>True if entity is found, otherwise False.</returns>
        public static bool GetEntityById(ObjectId cObjectId, out DBObject cEntity)
        {
            //Initial value
            cEntity = null;

            // Checked before LockDocument, so a destroyed document is never locked and the out
            // value stays null.
            if (Program.AnDocument.DocumentDestroyed)
                return false;

            //Test validity of input data
            if (cObjectId == ObjectId.Null || cObjectId.IsValid == false || cObjectId.IsErased == true)
                return false;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                // The lookup runs against the active drawing's database.
                Database cDb = Program.AnDocument.ActiveDatabase;
                // Any exception from opening the object is swallowed here and reported only as a
                // false return.
                try
                {
                    using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                    {
                        // The object is handed back after the transaction ends; callers in this
                        // class only read from it (Handle, AcadObject) rather than writing to it
                        // through this reference.
                        cEntity = cTrans.GetObject(cObjectId, OpenMode.ForRead);
                        // Committing ends the read-only transaction normally; disposing without a
                        // commit would abort it instead.
                        cTrans.Commit();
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
        /// Resolves a 64-bit handle value, such as one produced by GetHandleByObjectId, to an
        /// ObjectId in the active database and opens that object for read.
        /// </summary>
        public static bool GetEntityByHandle(Int64 val, out DBObject cEntity)
        {
            cEntity = null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                try
                {
                    Database cDb = Program.AnDocument.ActiveDatabase;
                    // The Int64 becomes a Handle, the persistent per-drawing identifier, unlike an
                    // ObjectId.
                    Handle cHandle = new Handle(val);
                    // createIfNotFound is false, so an unknown handle never creates a new id;
                    // whether the call throws or returns Null, both paths end in a false return.
                    ObjectId cObjectId = cDb.GetObjectId(false, cHandle, 0);
                    if (cObjectId == ObjectId.Null)
                        return false;

                    //With the given ObjectId start a transaction
                    using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                    {
                        // Same read-only open as GetEntityById, with the object returned after the
                        // transaction closes.
                        cEntity = cTrans.GetObject(cObjectId, OpenMode.ForRead);
                        cTrans.Commit();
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
        /// Like GetEntityByHandle but stops after resolving the ObjectId, without opening the
        /// object.
        /// </summary>
        public static bool GetObjectIdByHandle(Int64 val, out ObjectId cObjectId)
        {
            cObjectId = ObjectId.Null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                try
                { 
                    Database cDb = Program.AnDocument.ActiveDatabase;
                    Handle cHandle = new Handle(val);
                    // The out value is written before the Null test, so on this false path the
                    // caller still receives ObjectId.Null.
                    cObjectId = cDb.GetObjectId(false, cHandle, 0);
                    if (cObjectId == ObjectId.Null)
                        return false;

                    return true;

                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The handle value is written to nHandle whenever the entity is found, and true is
        /// returned.
        /// </summary>
        public static bool GetHandleByObjectId(ObjectId cId, out Int64 nHandle)
        {
            // Reset first so that every false return leaves 0 in nHandle.
            nHandle = 0;

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            DBObject cEntity;
            // GetEntityById also rejects null, invalid and erased ids, so each of those cases ends
            // here with false.
            if (!GetEntityById(cId, out cEntity))
                return false;

            // Handle.Value is the number GetEntityByHandle accepts; for example a handle shown as
            // hex 2A3 gives 675, and GetEntityByHandle(675, ...) opens the same object again.
            nHandle = cEntity.Handle.Value;

            return true;
        }

        /// <summary>
        /// Same as the ObjectId overload, but the id arrives as a COM ObjectID integer and is
        /// resolved through GetEntityById(int).
        /// </summary>
        public static bool GetHandleByObjectId(int cId, out Int64 nHandle)
        {
            nHandle = 0;

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            DBObject cEntity;
            if (!GetEntityById(cId, out cEntity))
                return false;

            nHandle = cEntity.Handle.Value;

            return true;
        }

        /// <summary>
        /// Collects every entity of the given DXF type from the drawing through Editor.SelectAll,
        /// so no user input is needed; csType may be a comma list such as "LWPOLYLINE,POLYLINE".
        /// </summary>
        public static bool GetEntitiesIdByType(string csEntType, out ObjectId[] objIdArray)
        {


            // An empty array rather than null, so callers can loop over the result even after a
            // false return.
            objIdArray = new ObjectId[] { };

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            Editor cEditor = Program.AnDocument.ActiveEditor;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                //Create type value to filter only entities of the given type
                TypedValue type = new TypedValue((int)DxfCode.Start, csEntType);
                // DxfCode.Start is group code 0, the entity type name, so only entities whose type
                // matches csType pass the filter.
                SelectionFilter filter = new SelectionFilter(new TypedValue[] { type });

                try
                {
                    //Find all entity type in the Model
                    SelectionSet objSelSet = cEditor.SelectAll(filter).Value;

                    // A selection result that holds no set gives a null Value; that case returns
                    // false with the empty array.
                    if (objSelSet == null)
                        return false;

                    //Get the array of ObjectId
                    objIdArray = objSelSet.GetObjectIds();

                }
                catch (Exception ex)
                {
                    // The error is shown twice: a modal message box that blocks until dismissed,
                    // then the same text on the command line.
                    MessageBox.Show(ex.ToString());
                    cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }

                // Reached only when a selection set was obtained and its ids copied.
                return true;
            }
        }

        #endregion

        #region AddEntityToDatabase
        /// <summary>
        /// Appends a newly built, not yet database-resident entity to model space of the active
        /// database on layer csLayerName and returns its new ObjectId.
        /// </summary>
        public static bool AddEntityToDatabase(Entity cEntity, string csLayerName, out ObjectId cEntityId)
        {
            // Stays Null on any failure, so callers can test the id as well as the return value.
            cEntityId = ObjectId.Null;

            Database cDb = Program.AnDocument.ActiveDatabase;


            // Every change below happens inside this transaction, so a failure before Commit
            // leaves the drawing unchanged.
            using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
            {
                BlockTable cBlkTbl;
                BlockTableRecord cBlkTblRec;

                cBlkTbl = (BlockTable)cTrans.GetObject(cDb.BlockTableId, OpenMode.ForRead);

                // Model space is opened for write because AppendEntity changes it; the block table
                // itself is only read.
                cBlkTblRec = (BlockTableRecord)(cTrans.GetObject(cBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite));


                // Setting the layer is inside the try, so a layer name the database does not
                // accept ends in false with nothing added.
                try
                {
                    //Set Layer
                    cEntity.Layer = csLayerName;

                    //Add entity to database
                    cBlkTblRec.AppendEntity(cEntity);

                    // Must follow AppendEntity; it puts the new entity under the transaction so
                    // that Commit keeps it and an abort removes it.
                    cDb.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);

                    //Return ObjectId 
                    cEntityId = cEntity.ObjectId;

                    // Commit makes the entity permanent; on the catch path the transaction is
                    // disposed uncommitted and the append is rolled back.
                    cTrans.Commit();
                    return true;
                }
                catch
                {
                    // The out id may already have been set before the failure; the false return is
                    // the signal to trust.
                    return false;
                }

            }

        }
        #endregion

        #region Select Entity and Point3d methods

        /// <summary>
        /// Prompts for one entity, optionally limited to DXF type names in csType (comma list
        /// allowed), and returns 0 with the entity, 1 on cancel, destroyed document or failure, and
        /// 2 on error or empty selection.
        /// </summary>
        public static int SelectEntity(out Entity cEntity, string csType, string csPrompt)
        {
            cEntity = null;

            // Code 1 is shared with user cancel, so callers like SelectPolyline simply stop.
            if (Program.AnDocument.DocumentDestroyed)
                return 1;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                // A leading newline starts the prompt on a fresh command line; an empty prompt
                // gets a default text.
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nSelect a single entity";
                else
                    csPrompt = "\n" + csPrompt;

                Editor cEditor = Program.AnDocument.ActiveEditor;

                PromptSelectionOptions option = new PromptSelectionOptions();
                option.MessageForAdding = csPrompt;
                // SingleOnly ends the selection after the first pick or window instead of asking
                // for more objects.
                option.SingleOnly = true;
                PromptSelectionResult objSel;
                // An empty csType selects without a filter, so any entity type is accepted.
                if (!string.IsNullOrEmpty(csType))
                {
                    // Group code 0 matches the entity type name, e.g. "LWPOLYLINE".
                    TypedValue[] tvs = new TypedValue[1] { new TypedValue((int)DxfCode.Start, (object)(csType)) };
                    SelectionFilter filter = new SelectionFilter(tvs);
                    objSel = cEditor.GetSelection(option, filter);
                }
                else
                {
                    objSel = cEditor.GetSelection(option);
                }

                //Test if User clicked on the ESC button
                if (objSel.Status == PromptStatus.Cancel)
                    return 1;

                //Test if User selected entities
                if (objSel.Status == PromptStatus.Error)
                    return 2;

                // A selection result without a set is treated like an empty selection and gives
                // code 2.
                SelectionSet objSelSet = objSel.Value;
                if (objSelSet == null)
                    return 2;

                // The transaction is only for opening the picked object; nothing is written.
                using (Transaction tr = Program.AnDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId[] arrObjId = objSelSet.GetObjectIds();
                        foreach (ObjectId id in arrObjId)
                        {
                            // The third argument opens the object even if erased; a non-Entity
                            // object fails the cast and the catch turns that into code 1.
                            cEntity = (Entity)tr.GetObject(id, OpenMode.ForRead, true);

                            //returns the initial selected entity, cancelling selections based on windows, crossings and others
                            tr.Commit();
                            // Returning inside the loop means only the first id is ever used.
                            return 0;
                        }


                    }
                    catch
                    {
                        // Any exception while opening or casting is reported as code 1, the same
                        // as a cancel.
                        return 1;
                    }
                }

                // Reached only when the selection set holds no ids.
                return 2;

            }
        }

        /// <summary>
        /// Multi-object counterpart of SelectEntity: same type filter and return codes, with all
        /// selected ids returned instead of one opened entity.
        /// </summary>
        public static int SelectEntities(string csType, string csPrompt, out ObjectId[] cEntitiesId)
        {
            // Empty, never null, for every non-zero return.
            cEntitiesId = new ObjectId[] { };

            if (Program.AnDocument.DocumentDestroyed)
                return 1;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {



                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nSelect a single entity";
                else
                    csPrompt = "\n" + csPrompt;


                PromptSelectionOptions option = new PromptSelectionOptions();
                option.MessageForAdding = csPrompt;
                // SingleOnly false lets the user add objects until Enter ends the selection.
                option.SingleOnly = false;
                // AllowDuplicates false keeps an object picked twice from appearing twice in the
                // result.
                option.AllowDuplicates = false;
                Editor cEditorApp = Program.AnDocument.ActiveEditor;
                PromptSelectionResult objSel;
                if (!string.IsNullOrEmpty(csType))
                {
                    TypedValue[] tvs = new TypedValue[1] { new TypedValue((int)DxfCode.Start, (object)(csType)) };
                    SelectionFilter filter = new SelectionFilter(tvs);
                    objSel = cEditorApp.GetSelection(option, filter);
                }
                else
                {
                    objSel = cEditorApp.GetSelection(option);
                }

                //Test if User clicked on the ESC button
                if (objSel.Status == PromptStatus.Cancel)
                    return 1;

                //Test if User selected entities
                if (objSel.Status == PromptStatus.Error)
                    return 2;


                // A result without a set is treated as an empty selection and returns 2.
                SelectionSet objSelSet = objSel.Value;


                if (objSelSet == null)
                    return 2;


                try
                {
                    cEntitiesId = objSelSet.GetObjectIds();
                    return 0;
                }
                catch (Exception ex)
                {
                    // Failures are written to the command line and reported as code 1, like a
                    // cancel.
                    Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return 1;
                }
            }
        }

        /// <summary>
        /// Asks for one point and returns 0 with the point, 1 on cancel or destroyed document, 2 on
        /// error and 3 when Enter is pressed without a point.
        /// </summary>
        public static int SelectPoint(out Point3d cPoint, string csPrompt)
        {
            // The prompt is built before the document check; a leading newline puts it on a fresh
            // command line.
            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nSelect a single point";
            else
                csPrompt = "\n" + csPrompt;

            // Origin is the out value for every non-zero code, including 3.
            cPoint = Point3d.Origin;

            if (Program.AnDocument.DocumentDestroyed)
                return 1;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                PromptPointOptions option = new PromptPointOptions(csPrompt);
                // AllowNone lets a bare Enter end the prompt with status None instead of
                // re-prompting, which is what produces code 3.
                option.AllowNone = true;

                PromptPointResult res = Program.AnDocument.ActiveEditor.GetPoint(option);
                if (res.Status == PromptStatus.Cancel)
                    return 1;

                if (res.Status == PromptStatus.Error)
                    return 2;

                // Lets callers tell "no more points" apart from a cancel.
                if (res.Status == PromptStatus.None)
                    return 3;

                cPoint = res.Value;
                return 0;
            }
        }

        /// <summary>
        /// Asks for a real number and returns 0 with the value, 1 on cancel or destroyed document,
        /// 2 on error.
        /// </summary>
        public static int GetValue(out double cValue, string csPrompt)
        {

            //Initial value
            cValue = 0.0;

            if (Program.AnDocument.DocumentDestroyed)
                return 1;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                // Unlike SelectPoint, no newline is added to a caller's prompt.
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";

                PromptDoubleOptions option = new PromptDoubleOptions(csPrompt);
                // AllowNone accepts a bare Enter; status None is not tested below, so it reaches
                // the success path and returns 0 with the result's Value.
                option.AllowNone = true;

                PromptDoubleResult res = Program.AnDocument.ActiveEditor.GetDouble(option);
                if (res.Status == PromptStatus.Cancel)
                    return 1;

                if (res.Status == PromptStatus.Error)
                    return 2;

                cValue = res.Value;

                return 0;
            }

        }


        /// <summary>
        /// Asks for a string with a default and returns 0 with the text, 1 on cancel or destroyed
        /// document, 2 on error.
        /// </summary>
        public static int GetText(out string cText, string csPrompt, string csDefault)
        {
            //Initial value
            cText = "";

            if (Program.AnDocument.DocumentDestroyed)
                return 1;

            // Default text only when the caller gives none; no newline is added.
            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nInsert a value";

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                PromptStringOptions option = new PromptStringOptions(csPrompt);
                // The default is offered in the prompt and returned when the user just presses
                // Enter.
                option.DefaultValue = csDefault;

                PromptResult res = Program.AnDocument.ActiveEditor.GetString(option);
                if (res.Status == PromptStatus.Cancel)
                    return 1;

                if (res.Status == PromptStatus.Error)
                    return 2;

                // StringResult holds the typed text or, after a bare Enter, the default value.
                cText = res.StringResult;

                return 0;
            }

        }

        /// <summary>
        /// Asks for an angle, typed or picked on screen, and returns 0 with the value, 1 on cancel
        /// or destroyed document, 2 on error.
        /// </summary>
        public static int GetAngle(out double cValue, string csPrompt)
        {

            //Initial value
            cValue = 0.0;

            if (Program.AnDocument.DocumentDestroyed)
                return 1;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";


                // Editor.GetAngle returns the angle in radians, the unit the Rotate helpers below
                // take.
                PromptDoubleResult res = Program.AnDocument.ActiveEditor.GetAngle(csPrompt);
                if (res.Status == PromptStatus.Cancel)
                    return 1;

                if (res.Status == PromptStatus.Error)
                    return 2;

                cValue = res.Value;
                return 0;
            }
        }
        #endregion

        #region SelPoints

        /// <summary>
        /// Collects numPoints points by calling SelectPoint once per point; a cancel or error on
        /// any prompt returns false, with the points gathered so far left in the list.
        /// </summary>
        public static bool SelectPoints(int numPoints, out List<Point3d> cPointsLine)
        {
            // SelectPoint overwrites this on each call, resetting it to Origin before any non-zero
            // return.
            Point3d cPoint = Point3d.Origin;

            cPointsLine = new List<Point3d>();

            // Counts from 1 so the prompt index reads naturally; numPoints 3 prompts with suffixes
            // 1, 2 and 3, and numPoints 0 or less returns true with an empty list.
            for (int i = 1; i <= numPoints; i++)
            {

                // The prompt is the resource message followed by the 1-based index, e.g. index 2
                // appends "2".
                int n = SelectPoint(out cPoint, AnCustomResource.msgSelPoint + i.ToString());
                if (n == 1)
                    return false;

                if (n == 2)
                    return false;

                // Code 3 (Enter with no point) is not tested above, so in that case
                // Point3d.Origin, which SelectPoint leaves in cPoint, is added.
                cPointsLine.Add(cPoint);

            }

            return true;

        }

        /// <summary>
        /// Code 2 repeats the prompt after printing the message. Only code 1 exits with false.
        /// </summary>
        public static bool SelectPolyline(out Entity cPolyline)
        {
            // Holds the last SelectEntity code; the loop re-prompts while it is 2.
            int Hr;
            do
            {
                // The filter accepts lightweight polylines as well as old-style POLYLINE entities.
                Hr = AnPromptMng.SelectEntity(out cPolyline, "LWPOLYLINE,POLYLINE", AnCustomResource.msgSelPolyline);
                // The message is printed before each repeat so the user sees why the prompt came
                // back.
                if (Hr == 2)
                    Program.AnDocument.ActiveEditor.WriteMessage(AnCustomResource.msgFindZero);
            }
            while (Hr == 2);

            // After the loop Hr is 0 or 1; only a cancel, a destroyed document or a caught failure
            // gives false.
            if (Hr == 1)
                return false;

            return true;
        }

        /// <summary>
        /// Same retry loop as SelectPolyline, but only lightweight polylines pass the filter.
        /// </summary>
        public static bool SelectPolyline2d(out Entity cPolyline)
        {
            int Hr;
            do
            {
                // Only "LWPOLYLINE" passes the filter, so old-style POLYLINE entities cannot be
                // picked here.
                Hr = AnPromptMng.SelectEntity(out cPolyline, "LWPOLYLINE", AnCustomResource.msgSelPolyline);
                if (Hr == 2)
                    Program.AnDocument.ActiveEditor.WriteMessage(AnCustomResource.msgFindZero);
            }
            while (Hr == 2);

            if (Hr == 1)
                return false;

            return true;
        }
        #endregion

        #region AutoCad Draw methods

        /// <summary>
        /// Converts each Point3d into an {X, Y, Z} array and draws through the ArrayList overload,
        /// which does the flattening and the COM call.
        /// </summary>
        public static Acad.Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden)
        {

            // A 3D polyline needs at least two vertices; fewer return null without touching the
            // document.
            if (cPoints.Count < 2)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                ArrayList points = new ArrayList();

                foreach (Point3d value in cPoints)
                {
                    double[] pt = { value.X, value.Y, value.Z };
                    points.Add(pt);
                }

                // The nested lock taken by the ArrayList overload runs inside this one.
                return DrawPolyline3D(points, csLayerName, bLayerIsHidden);
            }
        }

        /// <summary>
        /// Same as the overload above, then sets the colour index on the returned COM object.
        /// </summary>
        public static Acad.Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden, short nColorIndex)
        {

            if (cPoints.Count < 2)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                ArrayList points = new ArrayList();

                foreach (Point3d value in cPoints)
                {
                    double[] pt = { value.X, value.Y, value.Z };
                    points.Add(pt);
                }

                Acad.Acad3DPolyline cPoly3d = DrawPolyline3D(points, csLayerName, bLayerIsHidden);
                // The short is an AutoCAD Color Index value; for example 1 gives red.
                cPoly3d.color = (Acad.ACAD_COLOR)nColorIndex;

                return cPoly3d;
            }

        }

        /// <summary>
        /// Draws a 3D polyline through COM from an ArrayList whose items are double[] coordinate
        /// triples, optionally on a named layer.
        /// </summary>
        public static Acad.Acad3DPolyline DrawPolyline3D(ArrayList cPointsLine, string csLayerName, bool bLayerIsHidden)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                // Add3DPoly takes one flat array x1, y1, z1, x2, y2, z2, ..., hence three slots
                // per vertex.
                double[] points = new double[cPointsLine.Count * 3];

                int i = 0;
                // Points {0,0,0} and {10,5,0} become {0,0,0,10,5,0}; each item must hold exactly
                // three values, since a longer one runs past the array and a shorter one leaves
                // trailing zeros.
                foreach (double[] value in cPointsLine)
                {
                    foreach (double val in value)
                    {
                        points[i] = val;
                        i++;
                    }
                }

                // The COM call adds the entity to model space immediately, with no transaction to
                // commit.
                Acad.Acad3DPolyline cPoly3d = Program.AnDocument.ActiveAcadDatabase.ModelSpace.Add3DPoly(points);

                // An empty layer name leaves the entity on the layer it was created on.
                if (!string.IsNullOrEmpty(csLayerName))
                    cPoly3d.Layer = csLayerName;

                return cPoly3d;
            }
        }

        /// <summary>
        /// Draws an old-style polyline through COM from a list of coordinate arrays, flattened the
        /// same way as in DrawPolyline3D.
        /// </summary>
        public static Acad.AcadPolyline DrawPolyline(List<double[]> cPointsLine, string csLayerName)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                // AddPolyline also takes x, y, z triples, so the array holds three values per
                // vertex.
                double[] points = new double[cPointsLine.Count * 3];


                int i = 0;
                foreach (double[] value in cPointsLine)
                {
                    foreach (double val in value)
                    {
                        points[i] = val;
                        i++;
                    }
                }

                // The entity exists in the drawing as soon as this returns.
                Acad.AcadPolyline cPoly = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddPolyline(points);

                if (!string.IsNullOrEmpty(csLayerName))
                    cPoly.Layer = csLayerName;

                return cPoly;
            }
        }


        /// <summary>
        /// Same as the double[] overload, but the X, Y, Z of each Point3d are written directly.
        /// </summary>
        public static Acad.AcadPolyline DrawPolyline(List<Point3d> cPointsLine, string csLayerName)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                // Three slots per vertex: two points need six values.
                double[] points = new double[cPointsLine.Count * 3];


                int i = 0;
                // The index advances three times per point, so vertex k fills slots 3k to 3k+2.
                foreach (Point3d value in cPointsLine)
                {
                    points[i] = value.X;
                    i++;
                    points[i] = value.Y;
                    i++;
                    points[i] = value.Z;
                    i++;
                }

                Acad.AcadPolyline cPoly = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddPolyline(points);

                if (!string.IsNullOrEmpty(csLayerName))
                    cPoly.Layer = csLayerName;

                return cPoly;
            }
        }

        /// <summary>
        /// Same flattening and layer handling as the overload above, with a colour index set last.
        /// </summary>
        public static Acad.AcadPolyline DrawPolyline(List<Point3d> cPointsLine, string csLayerName, short nColorIndex)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                double[] points = new double[cPointsLine.Count * 3];


                int i = 0;
                foreach (Point3d value in cPointsLine)
                {
                    points[i] = value.X;
                    i++;
                    points[i] = value.Y;
                    i++;
                    points[i] = value.Z;
                    i++;
                }

                Acad.AcadPolyline cPoly = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddPolyline(points);

                if (!string.IsNullOrEmpty(csLayerName))
                    cPoly.Layer = csLayerName;

                // Colour index cast to the COM colour enum; 1 is red.
                cPoly.color = (Acad.ACAD_COLOR)nColorIndex;

                return cPoly;
            }
        }

        /// <summary>
        /// Draws a line from two {X, Y, Z} arrays on the current layer; failures are written to the
        /// command line and nothing is returned.
        /// </summary>
        public static void DrawLine(double[] cPoint1, double[] cPoint2)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return;


            try
            {

                //Lock current document.
                using (Program.AnDocument.ActiveDocument.LockDocument())
                {
                    //Add a line to modelspace
                    Acad.AcadLine cLine = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddLine(cPoint1, cPoint2);
                    // ByLayer makes the line take the linetype of whatever layer it is on.
                    cLine.Linetype = "ByLayer";
                }

            }
            catch (System.Exception e)
            {
                Program.AnDocument.ActiveEditor.WriteMessage(e.Message);
            }

        }

        /// <summary>
        /// Draws a line between two points on an optional layer and returns its COM object, or null
        /// on a destroyed document or any failure.
        /// </summary>
        public static Acad.AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd, string csLayerName)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;

            try
            {

                //Lock current document.
                using (Program.AnDocument.ActiveDocument.LockDocument())
                {

                    // The COM AddLine takes coordinate arrays rather than Point3d values.
                    double[] start = new double[3] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    double[] end = new double[3] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };

                    //Add a line to modelspace
                    Acad.AcadLine cLine = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddLine(start, end);
                    cLine.Linetype = "ByLayer";

                    // An empty layer name keeps the line on the layer it was created on.
                    if (!string.IsNullOrEmpty(csLayerName))
                        cLine.Layer = csLayerName;

                    return cLine;
                }

            }
            catch (System.Exception e)
            {
                Program.AnDocument.ActiveEditor.WriteMessage(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Like the layered DrawLine, but checks the current layer first and sets a colour index.
        /// </summary>
        public static Acad.AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd, string csLayerName, short nColorIndex)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;

            AnLayerMngr menager = new AnLayerMngr();
            // A locked current layer returns null before anything is drawn.
            if (menager.IsCurrentLayerLocked())
                return null;

            try
            {
                //Lock current document.
                using (Program.AnDocument.ActiveDocument.LockDocument())
                {

                    double[] start = new double[3] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    double[] end = new double[3] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };

                    //Add a line to modelspace
                    Acad.AcadLine cLine = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddLine(start, end);
                    cLine.Linetype = "ByLayer";

                    if (!string.IsNullOrEmpty(csLayerName))
                    {
                        ObjectId id;
                        // The layer manager's Create is called with the name before the Layer
                        // property is set; its id output is discarded.
                        menager.Create(csLayerName, true, null, false, out id);
                        cLine.Layer = csLayerName;
                    }

                    // The colour is set after the layer, as an AutoCAD Color Index such as 1 for
                    // red.
                    cLine.color = (Acad.ACAD_COLOR)nColorIndex;

                    return cLine;
                }

            }
            catch (System.Exception e)
            {
                Program.AnDocument.ActiveEditor.WriteMessage(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Same as the two-array DrawLine, with a target layer passed first.
        /// </summary>
        public static void DrawLine(string csCurLayer, double[] cPoint1, double[] cPoint2)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return;

            try
            {

                //Lock current document.
                using (Program.AnDocument.ActiveDocument.LockDocument())
                {
                    //Add a line to modelspace
                    Acad.AcadLine cLine = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddLine(cPoint1, cPoint2);
                    cLine.Linetype = "ByLayer";

                    // An empty name keeps the line on the layer it was created on.
                    if (!string.IsNullOrEmpty(csCurLayer))
                        cLine.Layer = csCurLayer;
                }

            }
            catch (System.Exception e)
            {
                Program.AnDocument.ActiveEditor.WriteMessage(e.Message);
            }
        }

        /// <summary>
        /// Adds a point entity on the current layer and returns its COM object.
        /// </summary>
        public static Acad.AcadPoint DrawPoint(Point3d cPoint)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                // The Point3d is converted to the {X, Y, Z} array the COM call needs.
                return Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddPoint(new double[] { cPoint.X, cPoint.Y, cPoint.Z });
            }

        }

        /// <summary>
        /// Same as DrawPoint, with an optional layer assignment.
        /// </summary>
        public static Acad.AcadPoint DrawPoint(Point3d cPoint, string csLayer)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Acad.AcadPoint cAcadPoint = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddPoint(new double[] { cPoint.X, cPoint.Y, cPoint.Z });
                if (!string.IsNullOrEmpty(csLayer))
                    cAcadPoint.Layer = csLayer;

                return cAcadPoint;
            }

        }

        /// <summary>
        /// Draws a closed four-vertex rectangle whose first corner is cPointOrig, extending right
        /// by dWidth and down by dHeight.
        /// </summary>
        public static Acad.AcadPolyline DrawRect(Point3d cPointOrig, double dHeight, double dWidth, string csLayer)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                // The three new corners get Z = 0 whatever the Z of cPointOrig is.
                Point3d cPoint02 = new Point3d(cPointOrig.X + dWidth, cPointOrig.Y, 0);
                Point3d cPoint03 = new Point3d(cPointOrig.X + dWidth, cPointOrig.Y - dHeight, 0);
                Point3d cPoint04 = new Point3d(cPointOrig.X, cPointOrig.Y - dHeight, 0);

                // Origin (0,10), width 4, height 3 gives the corners (0,10), (4,10), (4,7), (0,7).
                List<Point3d> cPointsLine = new List<Point3d>() { cPointOrig, cPoint02, cPoint03, cPoint04 };

                Acad.AcadPolyline cPoly = DrawPolyline(cPointsLine, csLayer);
                // Closed adds the fourth edge from the last corner back to the origin.
                cPoly.Closed = true;
                return cPoly;

            }
        }

        /// <summary>
        /// Adds a circle of radius dRafius at cPointCenter on the current layer.
        /// </summary>
        public static Acad.AcadCircle DrawCircle(Point3d cPointCenter, double dRafius)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            //Setup  center of circles
            double[] cDblCenter = { cPointCenter.X, cPointCenter.Y, cPointCenter.Z };

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                //Add a circle to modelspace
                return Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddCircle(cDblCenter, dRafius);
            }
        }

        /// <summary>
        /// Same as DrawCircle, with an optional layer.
        /// </summary>
        public static Acad.AcadCircle DrawCircle(Point3d cPointCenter, double dRafius, string csLayer)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            //Setup  center of circles
            double[] cDblCenter = { cPointCenter.X, cPointCenter.Y, cPointCenter.Z };

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                Acad.AcadCircle cCircle = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddCircle(cDblCenter, dRafius);
                if (!string.IsNullOrEmpty(csLayer))
                    cCircle.Layer = csLayer;

                return cCircle;
            }
        }

        /// <summary>
        /// Same as the layered DrawCircle, then sets a colour index; DrawProgressiva uses it with
        /// index 1 (red).
        /// </summary>
        public static Acad.AcadCircle DrawCircle(Point3d cPointCenter, double dRafius, string csLayer, short nColorIndex)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return null;

            //Setup  center of circles
            double[] cDblCenter = { cPointCenter.X, cPointCenter.Y, cPointCenter.Z };

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                Acad.AcadCircle cCircle = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddCircle(cDblCenter, dRafius);

                if (!string.IsNullOrEmpty(csLayer))
                    cCircle.Layer = csLayer;

                // The short index is cast to the COM colour enum.
                cCircle.color = (Acad.ACAD_COLOR)nColorIndex;

                return cCircle;
            }
        }

        /// <summary>
        /// Moves an existing single-line text to a new insertion point through its COM wrapper;
        /// returns false for a bad id, a non-text object or any exception.
        /// </summary>
        public static bool SetTextPosition(ObjectId cTextId, Point3d cPointPosition)
        {

            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (cTextId.IsValid == false || cTextId.IsErased == true)
                        return false;



                    DBObject cEntity;
                    // GetEntityById opens the object in its own short transaction; the edit below
                    // goes through COM instead.
                    if (!GetEntityById(cTextId, out cEntity))
                        return false;

                    // A DBObject that is not single-line text gives null here and the method
                    // returns false.
                    Acad.AcadText cAcadText = cEntity.AcadObject as Acad.AcadText;
                    if (cAcadText == null)
                        return false;

                    // The COM property takes a three-value coordinate array.
                    cAcadText.InsertionPoint = new double[3] { cPointPosition.X, cPointPosition.Y, cPointPosition.Z };

                    return true;
                }
                catch
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Sets both end points of an existing line through its COM wrapper; the id must refer to a
        /// line.
        /// </summary>
        public static bool SetLinePosition(ObjectId cTextId, Point3d cPointStart, Point3d cPointEnd)
        {
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (cTextId.IsValid == false || cTextId.IsErased == true)
                        return false;



                    DBObject cEntity;
                    if (!GetEntityById(cTextId, out cEntity))
                        return false;

                    // Any object that is not a line fails this cast and returns false.
                    Acad.AcadLine cAcadLine = cEntity.AcadObject as Acad.AcadLine;
                    if (cAcadLine == null)
                        return false;

                    // Start and end are set one after the other through COM, each as a three-value
                    // array.
                    cAcadLine.StartPoint = new double[3] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    cAcadLine.EndPoint = new double[3] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };

                    return true;
                }
                catch
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Replaces the string of an existing single-line text through its COM wrapper.
        /// </summary>
        public static bool SetTextValue(ObjectId cTextId, string cText)
        {
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    if (cTextId.IsValid == false || cTextId.IsErased == true)
                        return false;


                    DBObject cEntity;
                    if (!GetEntityById(cTextId, out cEntity))
                        return false;

                    // Only single-line text passes this cast; other types return false.
                    Acad.AcadText cAcadText = cEntity.AcadObject as Acad.AcadText;
                    if (cAcadText == null)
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
        /// Adds horizontal single-line text of height dHeight at cPoint1 and returns its COM
        /// object.
        /// </summary>
        public static Acad.AcadText DrawText(string csText, Point3d cPoint1, double dHeight, string csCurLayer)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            // Converted before locking; the COM AddText needs an array, not a Point3d.
            double[] start = new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z };

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Acad.AcadText cText = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, start, dHeight);

                if (!string.IsNullOrEmpty(csCurLayer))
                    cText.Layer = csCurLayer;

                return cText;
            }
        }

        /// <summary>
        /// Same as the layered DrawText, with a colour index set last.
        /// </summary>
        public static Acad.AcadText DrawText(string csText, Point3d cPoint1, double dHeight, string csCurLayer, short nColorIndex)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            double[] start = new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z };

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Acad.AcadText cText = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, start, dHeight);

                if (!string.IsNullOrEmpty(csCurLayer))
                    cText.Layer = csCurLayer;

                // The colour index is cast to the COM enum; 1 is red.
                cText.color = (Acad.ACAD_COLOR)nColorIndex;

                return cText;
            }
        }


        /// <summary>
        /// Adds text and rotates it 90 degrees about its insertion point, so it reads from bottom
        /// to top.
        /// </summary>
        public static Acad.AcadText DrawVertText(string csText, Point3d cPoint1, double dHeight, string csCurLayer)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {


                //Create insertion point array
                double[] start = new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z };


                // Failures go to the command line through EditorWriteMessage and return null.
                try
                {
                    Acad.AcadText cText = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, start, dHeight);

                    // 90 * π / 180 = π/2 ≈ 1.5708, the radian value the COM Rotate expects.
                    double dAngle = 90 * Math.PI / 180.0;
                    // Rotating about the insertion point keeps the text anchored where it was
                    // placed.
                    cText.Rotate(start, dAngle);

                    if (!string.IsNullOrEmpty(csCurLayer))
                        cText.Layer = csCurLayer;

                    return cText;
                }
                catch (System.Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }

            }
        }

        /// <summary>
        /// Vertical text as above, with a colour index; DrawProgressiva uses this for its distance
        /// label.
        /// </summary>
        public static Acad.AcadText DrawVertText(string csText, Point3d cPoint1, double dHeight, string csCurLayer, short nColorIndex)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {


                //Create insertion point array
                double[] start = new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z };


                try
                {
                    Acad.AcadText cText = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, start, dHeight);

                    double dAngle = 90 * Math.PI / 180.0;
                    // Rotation by π/2 about the insertion point, as in the overload without
                    // colour.
                    cText.Rotate(start, dAngle);

                    if (!string.IsNullOrEmpty(csCurLayer))
                        cText.Layer = csCurLayer;

                    cText.color = (Acad.ACAD_COLOR)nColorIndex;

                    return cText;
                }
                catch (System.Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Same as the first DrawText but the insertion point is already a coordinate array.
        /// </summary>
        public static Acad.AcadText DrawText(string csText, double[] cPoint1, double dHeight, string csCurLayer)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                // cPoint1 is passed straight to COM, so it must hold three values.
                Acad.AcadText cText = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, cPoint1, dHeight);

                if (!string.IsNullOrEmpty(csCurLayer))
                    cText.Layer = csCurLayer;

                return cText;
            }
        }

        /// <summary>
        /// Adds text rotated by dAngle about its insertion point; dAngle is in radians, e.g.
        /// Math.PI / 4 for 45 degrees.
        /// </summary>
        public static Acad.AcadText DrawText(string csText, Point3d cPoint1, double dHeight, double dAngle, string csLayer)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {


                //Create insertion point array
                double[] start = new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z };


                try
                {
                    Acad.AcadText cText = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddText(csText, start, dHeight);
                    // The rotation is applied after creation, about the insertion point.
                    cText.Rotate(start, dAngle);

                    if (!string.IsNullOrEmpty(csLayer))
                        cText.Layer = csLayer;

                    return cText;
                }
                catch (System.Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }

            }
        }

        /// <summary>
        /// Adds a 3D face from four corner arrays; passing the same array as the third and fourth
        /// corner gives a triangle.
        /// </summary>
        public static Acad.Acad3DFace DrawFace(string csCurLayer, double[] cPoint1, double[] cPoint2, double[] cPoint3, double[] cPoint4)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                // Each corner must be a three-value array.
                Acad.Acad3DFace cFace = Program.AnDocument.ActiveAcadDatabase.ModelSpace.Add3DFace(cPoint1, cPoint2, cPoint3, cPoint4);

                if (!string.IsNullOrEmpty(csCurLayer))
                    cFace.Layer = csCurLayer;

                return cFace;
            }
        }
        /// <summary>
        /// Converts four Point3d corners to arrays and delegates; the destroyed-document check
        /// happens in the array overload, which then returns null.
        /// </summary>
        public static Acad.Acad3DFace DrawFace(string csCurLayer, Point3d cP1, Point3d cP2, Point3d cP3, Point3d cP4)
        {

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                double[] cPoint1 = new double[3] { cP1.X, cP1.Y, cP1.Z };
                double[] cPoint2 = new double[3] { cP2.X, cP2.Y, cP2.Z };
                double[] cPoint3 = new double[3] { cP3.X, cP3.Y, cP3.Z };
                double[] cPoint4 = new double[3] { cP4.X, cP4.Y, cP4.Z };


                // The nested lock in the array overload runs inside this one.
                return DrawFace(csCurLayer, cPoint1, cPoint2, cPoint3, cPoint4);
            }

        }
        /// <summary>
        /// Same as the Point3d overload, then applies a colour index.
        /// </summary>
        public static Acad.Acad3DFace DrawFace(string csCurLayer, Point3d cP1, Point3d cP2, Point3d cP3, Point3d cP4, int nColorIndex)
        {

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                double[] cPoint1 = new double[3] { cP1.X, cP1.Y, cP1.Z };
                double[] cPoint2 = new double[3] { cP2.X, cP2.Y, cP2.Z };
                double[] cPoint3 = new double[3] { cP3.X, cP3.Y, cP3.Z };
                double[] cPoint4 = new double[3] { cP4.X, cP4.Y, cP4.Z };


                Acad.Acad3DFace cFace = DrawFace(csCurLayer, cPoint1, cPoint2, cPoint3, cPoint4);
                // The int index is cast to the COM colour enum.
                cFace.color = (Acad.ACAD_COLOR)nColorIndex;

                return cFace;

            }
        }

        /// <summary>
        /// Fills the closed boundary pLineId with an associative SOLID hatch in model space of the
        /// working database and returns the hatch's COM object, or null on a bad id or any failure.
        /// </summary>
        public static Acad.AcadHatch DrawHatch(ObjectId pLineId, string csLayer)
        {
            // Test ObjectId of Polyline
            if (pLineId.IsErased || !pLineId.IsValid)
                return null;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database database = HostApplicationServices.WorkingDatabase;
                // The transaction is created without a using block; the finally below disposes it,
                // which rolls back any uncommitted changes on failure.
                Transaction trans = database.TransactionManager.StartTransaction();

                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                try
                {
                    // Get BlockTable and BlockTableRecord of database
                    BlockTable blkTbl = (BlockTable)trans.GetObject(database.BlockTableId, OpenMode.ForWrite);
                    // Model space is opened for write because the hatch is appended to it.
                    BlockTableRecord blkTblRec = (BlockTableRecord)trans.GetObject(blkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    Point2d ptReal = new Point2d(0, 0);

                    //Array for passed the border
                    ObjectIdCollection border = new ObjectIdCollection();

                    //Add the ObjectId of the Polyline to the border
                    border.Add(pLineId);

                    // Initialize the hatch, give its normal and elevation
                    Hatch cHatch = new Hatch();
                    // A +Z normal with zero elevation puts the hatch in the world XY plane.
                    Vector3d oNormal = new Vector3d(0.0, 0.0, 1.0);
                    cHatch.Normal = oNormal;
                    cHatch.Elevation = 0.0;

                    // Set the hatch pattern for "SOLID"
                    cHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");

                    // Set the layer
                    if (!string.IsNullOrEmpty(csLayer))
                        cHatch.Layer = csLayer;

                    // The hatch must be in the database before Associative and AppendLoop are set,
                    // since associativity links it to the resident boundary object.
                    blkTblRec.AppendEntity(cHatch);
                    trans.AddNewlyCreatedDBObject(cHatch, true);


                    // Associatively is True
                    cHatch.Associative = true;
                    // Add the hatch loop, connected with polyline
                    cHatch.AppendLoop((int)HatchLoopTypes.Default, border);

                    //Evaluate Hatch
                    cHatch.EvaluateHatch(true);

                    // Commit keeps the hatch and its link to the polyline boundary.
                    trans.Commit();

                    //Return item for draw in acad view
                    return cHatch.AcadObject as Acad.AcadHatch;
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage(ex.ToString());
                    // On the error path the transaction is disposed uncommitted, so no partial
                    // hatch stays in the drawing.
                    return null;
                }
                finally
                {
                    //Dispose transaction
                    trans.Dispose();
                }
            }
        }

        /// <summary>
        /// Checks the document and the id, then delegates the rotation about cPoint to
        /// DOTNETARX.Tools.Rotate; exceptions become a false return with a command-line message.
        /// </summary>
        public static bool RotateByEntityId(ObjectId cObjectId, Point3d cPoint, double dAngle)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            // An invalid or erased id returns false without calling the library.
            if (cObjectId.IsValid == false || cObjectId.IsErased == true)
                return false;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                try
                {
                    // The library does the actual transform; this wrapper only supplies the
                    // document lock and error handling.
                    DOTNETARX.Tools.Rotate(cObjectId, cPoint, dAngle);
                    return true;
                }
                catch (Exception ex)
                {
                    Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }

            }

        }

        /// <summary>
        /// Same pattern as RotateByEntityId, scaling by dScale about cPoint through
        /// DOTNETARX.Tools.Scale.
        /// </summary>
        public static bool ScaleByEntityId(ObjectId cObjectId, Point3d cPoint, double dScale)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            if (cObjectId.IsValid == false || cObjectId.IsErased == true)
                return false;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                try
                {
                    // For example dScale 2 doubles the entity's size about cPoint.
                    DOTNETARX.Tools.Scale(cObjectId, cPoint, dScale);
                    return true;
                }
                catch (Exception ex)
                {
                    Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }

            }

        }
        #endregion

        #region AutoCad Entities methods

        /// <summary>
        /// Writes text to the command line under a document lock; no newline is added, so callers
        /// include one when needed.
        /// </summary>
        public static void EditorWriteMessage(string csText)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                // Does nothing when the document is destroyed, so callers can use it from error
                // handlers without checking first.
                Program.AnDocument.ActiveEditor.WriteMessage(csText);
            }
        }

        /// <summary>
        /// Erases an entity by id in its own transaction; an id that is already invalid or erased
        /// counts as done and returns true.
        /// </summary>
        public static bool DeleteEntity(ObjectId cObjectId)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            // True here, not false: the goal of the call, no such entity, already holds.
            if (cObjectId.IsValid == false || cObjectId.IsErased == true)
                return true;

            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                // The transaction comes from the MDI active document's database, reached directly
                // rather than through Program.AnDocument.
                using (Transaction cTrans = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Non-Entity objects give null and Erase then throws, which the catch
                        // reports as false.
                        DBObject cObj = cTrans.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
                        cObj.Erase();
                        cTrans.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Erases an already opened object through its COM wrapper instead of a transaction.
        /// </summary>
        public static bool DeleteEntity(DBObject cObj)
        {
            if (Program.AnDocument.DocumentDestroyed)
                return false;

            // An invalid or erased object returns true, as in the ObjectId overload.
            if (cObj.ObjectId.IsValid == false || cObj.ObjectId.IsErased == true)
                return true;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    // Objects whose COM wrapper is not an AcadEntity are left untouched and the
                    // method still returns true.
                    Acad.AcadEntity entity = cObj.AcadObject as Acad.AcadEntity;
                    if (entity != null)
                        entity.Erase();

                    return true;
                }
                catch (Exception ex)
                {
                    Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false only for a destroyed document or when the layer manager call throws; an
        /// unlocked current layer returns true without any change.
        /// </summary>
        public static bool IsCurrentLayerDrawable()
        {

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            AnLayerMngr menager = new AnLayerMngr();

            //Check if not current Layer is locked
            if (menager.IsCurrentLayerLocked())
            {
                //Unlock Layer
                try
                {
                    ObjectId idLay;
                    // The current layer's own name is passed to Create; a throw here is the only
                    // failure this method reports.
                    menager.Create(menager.GetCurrentLayer().Name, out idLay);
                }
                catch
                {
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Draws a red distance marker at cPoint: a circle of radius 1, a vertical line from Y+1 to
        /// Y+5 and upright text of dDist rounded to two decimals at (X+1.5, Y+1), each tagged with
        /// XData so these objects can be found later.
        /// </summary>
        public static void DrawProgressiva(Point3d cPoint, double dDist, string csLayerProgr)
        {
            // Colour index 1 (red) is used for all three parts.
            Acad.AcadCircle circle = DrawCircle(cPoint, 1.0, csLayerProgr, (short)1);
            // The COM ObjectID is turned into a managed ObjectId the same way GetEntityById(int)
            // does, so XData can be written.
            ObjectId id = new ObjectId(new IntPtr(circle.ObjectID));
            // Each part gets the application's XData name with the value "ANP_PROGRESSIVE".
            Program.AnDocument.Database.SetXData(id, AnCommon.AppXDataName, "ANP_PROGRESSIVE", "");


            // The line and text use Z = 0 regardless of cPoint.Z; point (100,50) gives a line from
            // (100,51) to (100,55).
            Acad.AcadLine cLine = DrawLine(new Point3d(cPoint.X, cPoint.Y + 1.0, 0), new Point3d(cPoint.X, cPoint.Y + 5.0, 0), csLayerProgr, (short)1);
            // The coloured DrawLine returns null when the current layer is locked or drawing
            // fails, so the tag is written only for a line that exists.
            if (cLine != null)
            {
                id = new ObjectId(new IntPtr(cLine.ObjectID));
                Program.AnDocument.Database.SetXData(id, AnCommon.AppXDataName, "ANP_PROGRESSIVE", "");
            }

            // dDist 123.456 becomes "123.46"; ToString uses the current culture, so the decimal
            // separator follows system settings.
            Acad.AcadText text = DrawVertText(Math.Round(dDist, 2).ToString(), new Point3d(cPoint.X + 1.5, cPoint.Y + 1.0, 0), 1.0, csLayerProgr, (short)1);
            id = new ObjectId(new IntPtr(text.ObjectID));
            Program.AnDocument.Database.SetXData(id, AnCommon.AppXDataName, "ANP_PROGRESSIVE", "");
        }

        /// <summary>
        /// Copies the entity, mirrors the copy about line and appends it to model space of db; with
        /// erase set the original is removed, leaving only the mirrored copy.
        /// </summary>
        public static void MirrorEntity(Database db, ObjectId id, Line3d line, bool erase)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The mirroring matrix for the given line is built once and applied to the copy.
            Matrix3d mirrorMatrix = Matrix3d.Mirroring(line);

            //Lock current document.
            using (doc.LockDocument())
            {
                // db must be the database of the locked MDI document for the lock to cover these
                // changes.
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    Entity fdPolyline = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    // Clone gives a copy that is not yet in the database, so the original stays
                    // unchanged until the optional erase.
                    Entity polyline = fdPolyline.Clone() as Entity;
                    polyline.TransformBy(mirrorMatrix);

                    BlockTable blkTbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(blkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // The mirrored copy is appended and then registered with the transaction, in
                    // that order, so Commit keeps it.
                    btr.AppendEntity(polyline);
                    tr.AddNewlyCreatedDBObject(polyline, true);

                    if (erase)
                    {
                        // The original was opened for read; it must be upgraded to write before
                        // Erase can change it.
                        fdPolyline.UpgradeOpen();
                        fdPolyline.Erase();
                    }

                    // The new copy and the optional erase are committed together.
                    tr.Commit();
                }
            }

            return;

        }

        /// <summary>
        /// Moves an entity in place by the vector line; for example (10, 0, 0) shifts it 10 units
        /// along +X.
        /// </summary>
        public static void MoveEntity(ObjectId id, Vector3d line)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Displacement builds a pure translation matrix from the vector.
            Matrix3d mirrorMatrix = Matrix3d.Displacement(line);

            //Lock current document.
            using (doc.LockDocument())
            {
                Database db = Program.AnDocument.ActiveDatabase;
                Transaction trans = db.TransactionManager.StartTransaction();
                using (trans)
                {
                    // Opened for write because TransformBy changes the entity itself.
                    Entity fdPolyline = trans.GetObject(id, OpenMode.ForWrite) as Entity;
                    fdPolyline.TransformBy(mirrorMatrix);

                    BlockTable blkTbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(blkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // Commit keeps the moved geometry.
                    trans.Commit();
                }
            }

        }

        #endregion

        #region AutoCad Draw Images

        /// <summary>
        /// Inserts the image file csFileName into model space at cPoint1 with the given scale and
        /// rotation (radians, as the COM AddRaster takes) and returns its COM object.
        /// </summary>
        public static Acad.AcadRasterImage InsertRasterImage(string csFileName, Point3d cPoint1, string csCurLayer, double dScaleFactor, double dRotation)
        {

            if (Program.AnDocument.DocumentDestroyed)
                return null;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {

                //Add a raster image to modelspace
                Acad.AcadRasterImage cRaster = Program.AnDocument.ActiveAcadDatabase.ModelSpace.AddRaster(csFileName, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dScaleFactor, dRotation);

                // An empty layer name keeps the image on the layer it was created on.
                if (!string.IsNullOrEmpty(csCurLayer))
                    cRaster.Layer = csCurLayer;

                return cRaster;
            }

        }

        /// <summary>
        /// Copies name, path, size, insertion point and angle of a raster image entity into a new
        /// AnRasterImage; returns false for a destroyed document, a bad id or an object that is not
        /// a raster image.
        /// </summary>
        internal static bool GetRasteImageById(ObjectId cImageId, out AnRasterImage cRastImage)
        {
            // Created up front so the out value is an empty object, never null, on every false
            // return.
            cRastImage = new AnRasterImage();

            if (Program.AnDocument.DocumentDestroyed)
                return false;

            if (cImageId.IsValid == false || cImageId.IsErased == true)
                return false;


            //Lock current document.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                // The transaction is only for reading and is disposed without a commit.
                using (Transaction cTrans = Program.AnDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {

                    // The as-cast turns any non-raster object into null and the false branch.
                    RasterImage cRaster = cTrans.GetObject(cImageId, OpenMode.ForRead) as RasterImage;

                    if (cRaster != null)
                    {
                        cRastImage.Name = cRaster.Name;
                        // The RasterImage object itself is stored along with the copied values.
                        cRastImage.Image = cRaster;
                        cRastImage.Path = cRaster.Path;
                        cRastImage.Width = cRaster.Width;
                        cRastImage.Height = cRaster.Height;
                        // The insertion point is the origin of the image's orientation frame.
                        cRastImage.InsX = cRaster.Orientation.Origin.X;
                        cRastImage.InsY = cRaster.Orientation.Origin.Y;
                        // GetAngleTo gives an unsigned angle from 0 to π, so images rotated +30
                        // and -30 degrees both give about 0.5236.
                        cRastImage.Angle = cRaster.Orientation.Xaxis.GetAngleTo(new Vector3d(1, 0, 0));

                        return true;
                    }
                    else
                        return false;
                }


            }

        }
        #endregion

        #region Send Acad Command to document

        /// <summary>
        /// Sends a command string to the active document through its COM interface, as if typed at
        /// the command line.
        /// </summary>
        public static void SendToAcadCommand(string csCommand)
        {

            Document doc = Program.AnDocument.ActiveDocument;

            //Lock current document.
            using (doc.LockDocument())
            {
                // The managed document is cast to the COM AcadDocument because SendCommand is a
                // COM method.
                Autodesk.AutoCAD.Interop.AcadDocument cDoc = doc.GetAcadDocument() as Autodesk.AutoCAD.Interop.AcadDocument;
                // The string is executed as typed, so it needs a trailing space or newline to
                // actually run the command.
                cDoc.SendCommand(csCommand);
            }
        }

        #endregion

        /// <summary>
        /// Lets the user pick a JPEG and reads its EXIF GPS position; returns Ok with path and
        /// coordinates, Cancel when the dialog is dismissed, or Error with a message in csError.
        /// </summary>
        public static AnCommon.Status GetLatLongByImage(out string csPathImage, out double dLatitutde, out double dLongitude, out string csError)
        {
            // Defaults for every outcome; on Cancel and Error the coordinates stay 0 and the path
            // stays empty.
            dLatitutde = 0;
            dLongitude = 0;
            csError = "Success";
            csPathImage = string.Empty;

            try
            {
                // The filter only offers .jpg files.
                using (var openFileDialog = new OpenFileDialog() { Title = "Open Image", Filter = "jpeg files (*.jpg)|*.jpg" })
                {
                    // Anything other than OK (Cancel, closing the dialog) returns Status.Cancel.
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The file is decoded and then re-saved as JPEG into memory; the GPS tags
                        // are read from this re-encoded copy, not from the file on disk.
                        var image = Image.FromFile(openFileDialog.FileName);
                        var stream = new MemoryStream();
                        image.Save(stream, ImageFormat.Jpeg);

                        stream.Flush();
                        // The stream is rewound so the metadata reader starts at the first byte
                        // instead of the end the Save left it at.
                        stream.Position = 0;

                        // Only the first GPS directory in the metadata is used.
                        var gpsDirectory = MetadataExtractor.ImageMetadataReader
                            .ReadMetadata(stream)
                            .OfType<MetadataExtractor.Formats.Exif.GpsDirectory>()
                            .FirstOrDefault();

                        // With no GPS directory an exception is thrown, which the catch turns into
                        // Status.Error with that text in csError.
                        if (gpsDirectory != null)
                        {


                            // GetGeoLocation gives null when the GPS tags do not form a usable
                            // position.
                            var location = gpsDirectory.GetGeoLocation();

                            // A null location still returns Ok but with zero coordinates and an
                            // empty path, so callers can spot it by csPathImage.
                            if (location != null)
                            {
                                // The values are decimal degrees, positive for north and east.
                                dLongitude = location.Longitude;
                                dLatitutde = location.Latitude;
                                csPathImage = openFileDialog.FileName;
                            }

                        }
                        else
                            throw new Exception("This image not contain a GPS informations!");

                    }
                    else
                        return AnCommon.Status.Cancel;
                }


                return AnCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                // The caught message is prefixed so the caller can show it as is.
                csError = "Error on get latitude and longitude by image: " + ex.Message;
                return AnCommon.Status.Error;
            }
        }
    }
}
