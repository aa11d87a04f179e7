/*
 * Static helpers that route the add-in's drawing work through the active AutoCAD document held by
 * Program.AnpDocument. They prompt the user for entities, points, numbers and text, look objects
 * up by ObjectId or handle, create and edit entities, zoom the view and attach raster images.
 * Entities are created either through COM, by adding Acad* objects to ModelSpace, or through
 * managed transactions. Many methods first test Program.AnpDocument.DocumentDestroyed and then do
 * their work inside doc.LockDocument(), which lets modeless UI such as the palette call them.
 * Methods that take a Transaction or BlockTableRecord leave opening, committing and disposing to
 * the caller; the others start and commit their own transaction. Prompt methods return 0 on
 * success, 1 on error and 2 on cancel, and the point and corner prompts return 3 for an empty
 * reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using System.Reflection;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using System.Globalization;

using Oref = System.Reflection.BindingFlags;
using Sys = System.Reflection.Assembly;
using App = MasterMap.Properties.Settings;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;

namespace MasterMap
{
    /// <summary>
    /// Holds no state. Every member is static except one SelectPoint overload, which needs an
    /// instance to be called.
    /// </summary>
    public class AnpPromptMng
    {
        /// <summary>
        /// Win32 focus call. SetFocusToActiveDocument uses it to give keyboard focus to the AutoCAD
        /// main window before a prompt, so the user can type an answer without first clicking into
        /// the drawing.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SetFocus(IntPtr hwnd);

        /// <summary>
        /// Host export of the hatch pattern palette, bound by its mangled C++ name. It returns true
        /// when the user confirms a pattern and hands the chosen name back through newpattern as a
        /// pointer to a native wide string, which ShowHatchDialog converts with
        /// Marshal.PtrToStringAuto.
        /// </summary>
        [DllImport("acad.exe", EntryPoint = "?acedHatchPalletteDialog@@YA_NPB_W_NAAPA_W@Z", CharSet = CharSet.Auto)]
        protected static extern bool acedHatchPalletteDialog(string currentPattern, bool showcustom, out IntPtr newpattern);

        /// <summary>
        /// The same export and signature, bound from a different executable. ShowHatchDialog tries
        /// this binding first and falls back to the acad.exe binding when the call throws, for
        /// instance with DllNotFoundException or EntryPointNotFoundException.
        /// </summary>
        [DllImport("anls.exe", EntryPoint = "?acedHatchPalletteDialog@@YA_NPB_W_NAAPA_W@Z", CharSet = CharSet.Auto)]
        protected static extern bool acedHatchPalletteAnlsDialog(string currentPattern, bool showcustom, out IntPtr newpattern);


        /// <summary>
        /// Reports whether the tracked document is still usable. It returns false once
        /// DocumentDestroyed is set and true otherwise; nothing is opened.
        /// </summary>
        public static bool OpenDocument()
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            double[] coordArr = new double[3];

            var acApp = Acap.AcadApplication as AcadApplication;
            return true;
        }

        /// <summary>
        /// Creates a new drawing from the template at csFilePath through the COM document's New
        /// method, while holding the lock on the active document. Returns true when the COM call
        /// completes. Any exception is shown in a message box and gives false; a destroyed document
        /// gives false before any COM call is made.
        /// </summary>
        public static bool LoadDwt(string csFilePath)
        {
            if (Program.AnpDocument.DocumentDestroyed)
            {
                return false;
            }

            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;

                using (doc.LockDocument())
                {
                    // GetAcadDocument exposes the COM object behind the managed Document, and the
                    // cast makes the COM New method reachable.
                    var objDoc = Program.AnpDocument.ActiveDocument.GetAcadDocument()as AcadDocument;
                    objDoc.New(csFilePath);
                    return true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Opens a drawing through COM. A fresh document is added, Open is called on it with the
        /// requested path, and then the blank document is closed without saving.
        /// </summary>
        public static bool OpenDwg(string csFilePath)
        {
            if (Program.AnpDocument.DocumentDestroyed)
            {
                return false;
            }

            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;

                using (doc.LockDocument())
                {
                    var acApp = Acap.AcadApplication as AcadApplication;
                    AcadDocument objDoc = (AcadDocument)acApp.Documents.Add(null);//This parameter can define the template to be loaded.
                    objDoc.Open(csFilePath, null);
                    objDoc.Close(false, null);
                    return true;
                }
            }
            catch (Exception e)
            {
                // A failure in Add, Open or Close is shown to the user and reported as false. When
                // Open throws, Close is not reached, so the document added through COM stays open.
                MessageBox.Show(e.Message);
            }

            return false;
        }

        /// <summary>
        /// Writes the given hatches and entities into a brand-new, separate Database and saves it
        /// as a DWG at csPath, leaving the active drawing untouched. Each AnpHatch contributes its
        /// Polyline as the boundary, plus a Hatch built from its colour index and pattern, and the
        /// boundary is then erased. Every object passed in must not already belong to a database,
        /// because AppendEntity takes ownership of it. The method returns true on every path that
        /// reaches the end; exceptions propagate to the caller.
        /// </summary>
        public static bool SaveDwg(List<Entity> cEntitiesList, List<AnpHatch> cHatchsList, string csPath)
        {

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                // The current working database is remembered here so it can be put back after the
                // new file has been written.
                Database previousWorkingDatabase = HostApplicationServices.WorkingDatabase;

                // Make the new database the HostApplicationServices.WorkingDatabase so that
                // any entity's we create or any database resolution we do is done using
                // the drawing being viewed (and not limited to the DWG file holder).
                //
                Database db = new Database();
                HostApplicationServices.WorkingDatabase = db;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // Model space of the new, empty database receives every hatch, boundary and
                    // entity below.
                    BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    foreach (AnpHatch cAnpHatch in cHatchsList)
                    {
                        btr.AppendEntity(cAnpHatch.Polyline);
                        trans.AddNewlyCreatedDBObject(cAnpHatch.Polyline, true);

                        // The hatch is built only after its boundary polyline has been appended
                        // and registered, because AppendLoop needs the polyline's ObjectId, and an
                        // id exists only once the polyline is in the database.
                        Hatch cHatch = new Hatch();
                        // A +Z normal at elevation 0 places the hatch in the WCS XY plane, the
                        // same plane a flat boundary polyline normally lies in.
                        Autodesk.AutoCAD.Geometry.Vector3d vNormal = new Vector3d(0.0, 0.0, 1);
                        cHatch.Normal = vNormal;

                        cHatch.Elevation = 0.0;
                        cHatch.ColorIndex = cAnpHatch.ColorIndex;

                        //Set the hatch pattern
                        cHatch.SetHatchPattern(cAnpHatch.PatternType, cAnpHatch.PatternName);

                        // The loop holds just this one polyline, so the hatched area is whatever
                        // that single closed boundary encloses.
                        ObjectIdCollection polylineIDS = new ObjectIdCollection();
                        polylineIDS.Add(cAnpHatch.Polyline.ObjectId);
                        cHatch.AppendLoop(HatchLoopTypes.Default, polylineIDS);

                        // Add the new object to the block table record and the transaction
                        btr.AppendEntity(cHatch);
                        trans.AddNewlyCreatedDBObject(cHatch, true);

                        // Erasing the boundary after the loop is built leaves only the hatch in
                        // the saved file for each AnpHatch.
                        cAnpHatch.Polyline.Erase();
                    }

                    // Plain entities are appended after all hatches, so in model space they come
                    // after the hatches in creation order.
                    foreach (Entity cEntity in cEntitiesList)
                    {
                        btr.AppendEntity(cEntity);
                        trans.AddNewlyCreatedDBObject(cEntity, true);
                    }

                    bt.Dispose();
                    btr.Dispose();

                    // Commit the changes and dispose of the transaction
                    //
                    trans.Commit();
                }
                // The save runs after Commit, so all appended objects are persisted. It uses the
                // DwgVersion.AC1015 format and the active drawing's security parameters.
                db.SaveAs(csPath, false, DwgVersion.AC1015, doc.Database.SecurityParameters);

                // Dispose of the database
                //
                db.Dispose();

                // Set the HostApplicationServices.WorkingDatabase back to the original database
                //
                HostApplicationServices.WorkingDatabase = previousWorkingDatabase;
            }             

            return true;
        }

        /// <summary>
        /// Native handle of the AutoCAD main frame window, used as the target of SetFocus.
        /// </summary>
        public static IntPtr GetAutocadWinHandle()
        {
            return Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle;
        }

        public static void SetFocusToActiveDocument()
        {
            SetFocus(GetAutocadWinHandle());
        }

        /// <summary>
        /// Extracts the preview image stored inside a DWG by reading the file's bytes directly,
        /// without opening it as a drawing. It follows an offset near the start of the file to a
        /// preview section, compares that section's first 16 bytes with a fixed sentinel, and walks
        /// its record table to find the type-2 record. That record's bytes are then wrapped in a
        /// BMP file header so System.Drawing can decode them. Returns null when the file is
        /// missing, the sentinel differs, no type-2 record exists, or a read throws; exceptions are
        /// echoed to the command line.
        /// </summary>
        public static Bitmap GetImageFromDwg(string csFilePath)
        {
            Bitmap cImage = null;
            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                try
                {
                    if (File.Exists(csFilePath))
                    {
                        String cFile = @csFilePath;
                        // FileShare.ReadWrite lets the file be read even while AutoCAD or another
                        // process has it open for writing.
                        FileStream fs = new FileStream(cFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        BinaryReader reader = new BinaryReader(fs);
                        // A little-endian 32-bit value stored at byte 13 is read as the absolute
                        // offset of the preview section.
                        reader.BaseStream.Seek(13, SeekOrigin.Begin);
                        int bmpOffset = reader.ReadInt32();

                        reader.BaseStream.Seek(bmpOffset, SeekOrigin.Begin);

                        // Fixed 16-byte sentinel that must open the preview section. On a mismatch
                        // the thumbnail is not extracted and the method returns null.
                        Byte[] headerStart = { 0x1F, 0x25, 0x6D, 0x07, 0xD4, 0x36, 0x28, 0x28, 0x9D, 0x57, 0xCA, 0x3F, 0x9D, 0x44, 0x10, 0x2B };
                        Byte[] headerStart2 = new Byte[16];
                        headerStart2 = reader.ReadBytes(16);
                        if (System.Linq.Enumerable.SequenceEqual(headerStart, headerStart2))
                        {
                            // Read here to step past these four bytes, so that the next byte read
                            // is the record count.
                            UInt32 endDataOffset = reader.ReadUInt32();
                            // Record count. Each record is one type byte followed by a 32-bit
                            // offset and a 32-bit size, so a table of three records spans 27
                            // bytes.
                            byte numHeaderRecords = reader.ReadByte();

                            int headerOffset = 0;
                            int headerSize = 0;

                            int thumbOffset = 0;
                            int thumbSize = 0;
                            Boolean exists = false;

                            int metafileOffset = 0;
                            int metafileSize = 0;

                            // There are usually at least 3 types of header info in the table - read each in turn
                            for (int n = 1; n <= numHeaderRecords; n++)
                            {
                                // Types 1 and 3 have their offset and size read so the reader
                                // moves past them; only type 2 sets exists and keeps an offset and
                                // size that are used afterwards.
                                byte recordType = reader.ReadByte();
                                switch (recordType)
                                {
                                    case 1:
                                        headerOffset = reader.ReadInt32();
                                        headerSize = reader.ReadInt32();
                                        break;
                                    case 2: // thumbnail info
                                        thumbOffset = reader.ReadInt32();
                                        thumbSize = reader.ReadInt32();
                                        exists = true;
                                        break;
                                    case 3:
                                        metafileOffset = reader.ReadInt32();
                                        metafileSize = reader.ReadInt32();
                                        break;
                                }
                            }

                            if (exists == true)
                            {
                                // Create a new memory stream to pass to new Image object.
                                reader.BaseStream.Seek(thumbOffset, SeekOrigin.Begin);

                                //Modify the BMP Header info. First 2 bytes are BM. 11-14 or the 10th-13th are 54 04 00 for the Microstation 128 Metafile 
                                byte[] bmpdata = new byte[thumbSize + 14];
                                bmpdata[0] = 0x42;//B
                                bmpdata[1] = 0x4D;//M
                                // Bytes 10 to 13 of a BMP file header hold the offset of the pixel
                                // data. Setting only bytes 10 and 11 gives the little-endian value
                                // 0x0436, which is 1078 counted from the start of the buffer.
                                bmpdata[10] = 0x36; //54
                                bmpdata[11] = 0x04; //04
                                // The record bytes are copied to offset 14, straight after the
                                // header fields set above. For example, a 2,000-byte record gives
                                // a 2,014-byte buffer. Bytes 2 to 9 stay zero, so the header's
                                // file-size field is left at zero.
                                byte[] data = new byte[thumbSize];
                                data = reader.ReadBytes(thumbSize);
                                data.CopyTo(bmpdata, 14);
                                // The MemoryStream is not disposed here; GDI+ needs the stream
                                // that a Bitmap was created from to stay alive for as long as the
                                // bitmap is used.
                                MemoryStream stream = new MemoryStream(bmpdata);
                                cImage = new Bitmap(stream);
                            }

                        }

                        fs.Close();
                    }
                }
                catch (Exception Ex)
                {
                    // Exceptions, such as a short file making ReadBytes return fewer bytes than
                    // expected or Bitmap rejecting the data, are printed to the command line, and
                    // cImage stays null.
                    EditorWriteMessage(Ex.Message);
                }
            }
            return cImage;
        }

        /// <summary>
        /// Returns the DXF class name, for example LWPOLYLINE or CIRCLE, from the id's runtime
        /// class without opening the object. An id that is null or stale fails on ObjectClass.
        /// </summary>
        public static string GetObjectTypeById(ObjectId cObjectId)
        {
            string csObjectClass = cObjectId.ObjectClass.DxfName;
            return csObjectClass;
        }

        /// <summary>
        /// Rebuilds an ObjectId from an integer holding the native pointer value of an id, then
        /// delegates. The value only has meaning in the session that produced it, because an
        /// ObjectId wraps an in-memory pointer; for storage across sessions use handles instead.
        /// </summary>
        public static bool GetEntityById(int cObjectId, out DBObject cEntity)
        {
            ObjectId nObjectId = new ObjectId(new IntPtr(cObjectId));
            return GetEntityById(nObjectId, out cEntity);
        }
        /// <summary>
        /// 64-bit form of the pointer-value overload above, with the same single-session limit.
        /// </summary>
        public static bool GetEntityById(long cObjectId, out DBObject cEntity)
        {
            ObjectId nObjectId = new ObjectId(new IntPtr(cObjectId));
            return GetEntityById(nObjectId, out cEntity);
        }

        /// <summary>
        /// Opens the object read-only in a short transaction of its own and hands it back through
        /// cEntity. Returns false for a destroyed document, for a null, invalid or erased id, and
        /// for any exception from GetObject, with cEntity then null. The transaction is committed
        /// and disposed before the method returns, so the object handed back is no longer open in
        /// any transaction.
        /// </summary>
        public static bool GetEntityById(ObjectId cObjectId, out DBObject cEntity)
        {
            cEntity = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Database cDatabase = Program.AnpDocument.ActiveDatabase;
                try
                {
                    using (Transaction trans = cDatabase.TransactionManager.StartTransaction())
                    {
                        cEntity = trans.GetObject(cObjectId, OpenMode.ForRead);
                        trans.Commit();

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
        /// Variant that uses the caller's transaction, so the returned object stays open for read
        /// until ta ends. It neither commits nor disposes ta; the document lock is taken only
        /// around the GetObject call.
        /// </summary>
        public static bool GetEntityById(ObjectId cObjectId, Transaction ta, out DBObject cEntity)
        {
            cEntity = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                try
                {
                   cEntity = ta.GetObject(cObjectId, OpenMode.ForRead);
                   return true;
                }
                catch
                {
                    return false;
                }
            }
        }        

        /// <summary>
        /// Uses the editor's SelectLast, which yields the last created entity that is still
        /// visible, and then fetches it through GetEntityById. Returns true whenever exactly one id
        /// comes back, even if the follow-up lookup fails and cEntity stays null. It has no
        /// destroyed-document check of its own.
        /// </summary>
        public static bool GetLastEntity(out DBObject cEntity)
        {
            cEntity = null;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptSelectionResult AcSSPrompt = cEditor.SelectLast();
                if (AcSSPrompt.Value != null && AcSSPrompt.Value.Count == 1)
                {
                    ObjectId nObjectId = AcSSPrompt.Value[0].ObjectId;
                    GetEntityById(nObjectId, out cEntity);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Converts an RGB System.Drawing.Color into an AutoCAD true colour and writes it in a
        /// committed transaction of its own. Returns false for a destroyed document, a null,
        /// invalid or erased id, or any exception. An id of an object that is not an Entity makes
        /// the cast null, the property write then throws, and the catch returns false.
        /// </summary>
        public static bool SetColorEntity(ObjectId cObjectId, System.Drawing.Color cColor)
        {
            DBObject cEntity = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Database cDatabase = Program.AnpDocument.ActiveDatabase;
                try
                {
                    using (Transaction trans = cDatabase.TransactionManager.StartTransaction())
                    {
                        cEntity = trans.GetObject(cObjectId, OpenMode.ForWrite);
                        Entity entity = cEntity as Entity;
                        entity.Color = Autodesk.AutoCAD.Colors.Color.FromColor(cColor);
                        trans.Commit();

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
        /// Performs the same conversion inside the caller's transaction. Nothing is caught here, so
        /// a failure reaches the caller as an exception, and the new colour persists only if the
        /// caller commits ta.
        /// </summary>
        public static bool SetColorEntity(ObjectId cObjectId, System.Drawing.Color cColor, Transaction ta)
        {
            DBObject cEntity = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            cEntity = ta.GetObject(cObjectId, OpenMode.ForWrite);
            Entity entity = cEntity as Entity;
            entity.Color = Autodesk.AutoCAD.Colors.Color.FromColor(cColor);
            return true;
            
        }

        /// <summary>
        /// Multiplies a raster image's X and Y size by applying a diagonal scale matrix about the
        /// WCS origin. Math.Abs drops the signs, so a factor of -2 acts like 2 and the image is
        /// never mirrored. Example: factors 2 and 0.5 double the width, halve the height, and move
        /// a corner at (10,10) to (20,5), since the scaling is about the origin rather than the
        /// image's own insertion point. Objects that are not raster images are left as they are,
        /// exceptions are swallowed, and true is returned for any id that passes the first check.
        /// </summary>
        public static bool SetImageScale(ObjectId cObjectId, double dScaleX, double dScaleY)
        {
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Database cDatabase = Program.AnpDocument.ActiveDatabase;
                try
                {
                    using (Transaction trans = cDatabase.TransactionManager.StartTransaction())
                    {
                        DBObject cEntity = trans.GetObject(cObjectId, OpenMode.ForWrite);
                        RasterImage cRasterImage = cEntity as RasterImage;
                        if (cRasterImage != null)
                        {
                            // Row-major 4x4 matrix: the diagonal carries the X and Y factors, Z
                            // keeps factor 1, and the last column is zero, so no translation is
                            // added.
                            double[] cArray = new double[16] { Math.Abs(dScaleX),0,0,0,
                                                              0,Math.Abs(dScaleY),0,0,
                                                              0,0,1,0,
                                                              0,0,0,1};
                            Matrix3d Mt = new Matrix3d(cArray);
                            cRasterImage.TransformBy(Mt);
                        }

                        trans.Commit();
                    }
                }
                catch
                {


                } // try
            }
            return true;
        } // SetImageScale

        /// <summary>
        /// Assigns a layer by name inside the caller's transaction. The layer must already exist in
        /// the drawing: assigning an unknown name throws, and the exception is printed on the
        /// command line and reported as false, as are a destroyed document and a bad id.
        /// </summary>
        public static bool SetLayerEntity(ObjectId cObjectId, string csLayer, Transaction ta)
        {
            try
            {
                DBObject cEntity = null;

                if (Program.AnpDocument.DocumentDestroyed)
                    return false;

                if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                    return false;

                cEntity = ta.GetObject(cObjectId, OpenMode.ForWrite);
                // Objects that GetObject hands back without write access are left unchanged and
                // reported as false.
                if (!cEntity.IsWriteEnabled)
                    return false;

                Entity entity = cEntity as Entity;
                entity.Layer = csLayer;
                return true;
            }
            catch (Exception e)
            {
                EditorWriteMessage("\n" + e.Message);
                return false;
            }

        }

        /// <summary>
        /// Performs the same checks and assignment in a transaction of its own. The Commit in
        /// finally runs on every exit path, including the early false returns and the caught
        /// exception, so the transaction is always committed rather than aborted.
        /// </summary>
        public static bool SetLayerEntity(ObjectId cObjectId, string csLayer)
        {
            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Database cDatabase = Program.AnpDocument.ActiveDatabase;
                using (Transaction trans = cDatabase.TransactionManager.StartTransaction()) 
                {
                    try
                    {
                        DBObject cEntity = null;

                        if (Program.AnpDocument.DocumentDestroyed)
                            return false;

                        if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                            return false;

                        cEntity = trans.GetObject(cObjectId, OpenMode.ForWrite);
                        if (!cEntity.IsWriteEnabled)
                            return false;

                        Entity entity = cEntity as Entity;
                        entity.Layer = csLayer;
                        return true;
                    }
                    catch (Exception e)
                    {
                        EditorWriteMessage("\n" + e.Message);
                        return false;
                    }
                    finally
                    {
                        trans.Commit();
                    }
                }
            }

        }

        /// <summary>
        /// Sets an AutoCAD Color Index inside the caller's transaction; index 256 means ByLayer and
        /// 0 means ByBlock. Exceptions are printed and reported as false, and the change lasts only
        /// if the caller commits ta.
        /// </summary>
        public static bool SetColorEntity(ObjectId cObjectId, int nIndex, Transaction ta)
        {
            try
            {
                DBObject cEntity = null;

                if (Program.AnpDocument.DocumentDestroyed)
                    return false;

                if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                    return false;

                cEntity = ta.GetObject(cObjectId, OpenMode.ForWrite);
                if (!cEntity.IsWriteEnabled)
                    return false;

                Entity entity = cEntity as Entity;
                entity.ColorIndex = nIndex;
                return true;
            }
            catch (Exception e)
            {
                EditorWriteMessage("\n" + e.Message);
                return false;
            }

        }

        /// <summary>
        /// Resolves a numeric handle in the active database with GetObjectId(false, h, 0), where
        /// false asks that no id be created for a handle that is not present. The object is then
        /// opened read-only in a transaction of its own. Returns false when no object carries the
        /// handle or when anything throws.
        /// </summary>
        public static bool GetEntityByHandle(long val, out DBObject cEntity)
        {
            cEntity = null;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                try
                {
                    Database cDatabase = Program.AnpDocument.ActiveDatabase;
                    Handle h = new Handle(val);
                    ObjectId nObjId = cDatabase.GetObjectId(false, h, 0);
                    if (nObjId == ObjectId.Null) return false;
                    using (Transaction trans = cDatabase.TransactionManager.StartTransaction())
                    {
                        cEntity = trans.GetObject(nObjId, OpenMode.ForRead);
                        trans.Commit();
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
        /// Turns the handle text into an id through GetObjectIdByHandle, which tries decimal first
        /// and then hexadecimal, and then opens the object with GetEntityById.
        /// </summary>
        public static bool GetEntityByHandle(string val, out DBObject cEntity)
        {
            cEntity = null;
            ObjectId nObjectId;
            bool bFind = GetObjectIdByHandle(val, out nObjectId);
            if (bFind)
            {
                bFind = GetEntityById(nObjectId, out cEntity);
                return bFind;
            }
            else
                return false;
        }

        /// <summary>
        /// Resolves a numeric handle to an ObjectId without opening the object. Returns false for
        /// an unknown, invalid or erased handle and for any exception. When false comes from the
        /// erased check, cObjectId still holds the id that was found.
        /// </summary>
        public static bool GetObjectIdByHandle(long val, out ObjectId cObjectId)
        {
            cObjectId = ObjectId.Null;
            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                try
                {
                    Database cDatabase = Program.AnpDocument.ActiveDatabase;
                    Handle h = new Handle(val);
                    cObjectId = cDatabase.GetObjectId(false, h, 0);
                    if (cObjectId == ObjectId.Null) return false;
                    if (!cObjectId.IsValid || cObjectId.IsErased)
                        return false;
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the text as a decimal number first and, only if that does not resolve to a live
        /// object, as hexadecimal. Example: "1A3" fails decimal parsing and is read as 0x1A3 = 419.
        /// "100" is tried first as handle 100 and, if nothing lives there, as 0x100 = 256.
        /// AllowHexSpecifier does not accept a 0x prefix, so text like "0x1A3" fails both parses
        /// and gives false.
        /// </summary>
        public static bool GetObjectIdByHandle(string csVal, out ObjectId cObjectId)
        {
            cObjectId = ObjectId.Null;
            {
                long val = 0;
                bool bFind = Int64.TryParse(csVal, out val);
                if (bFind)
                {
                    bFind = GetObjectIdByHandle(val, out cObjectId);
                    if (bFind) return true;
                }
            }

            {
                long val;
                bool bFind = Int64.TryParse(csVal, System.Globalization.
                NumberStyles.AllowHexSpecifier, System.Globalization.
                CultureInfo.CurrentCulture, out val);
                if (bFind)
                {
                    bFind = GetObjectIdByHandle(val, out cObjectId);
                    if (bFind) return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Opens the object through GetEntityById and returns its handle's numeric value. Unlike an
        /// ObjectId, a handle is saved with the drawing and stays the same across sessions, so the
        /// long can be stored and later resolved with GetObjectIdByHandle.
        /// </summary>
        public static bool GetHandleByObjectId(ObjectId cId, out long nHandle)
        {
            nHandle = 0;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            DBObject cEnt = null;
            bool bFind = GetEntityById(cId, out cEnt);
            if (!bFind)
                return false;

            nHandle = cEnt.Handle.Value;
            return true;
        }

        /// <summary>
        /// Same as above for an id given as a 64-bit native pointer value, which is only meaningful
        /// within the current session.
        /// </summary>
        public static bool GetHandleByObjectId(long cId, out long nHandle)
        {
            nHandle = 0;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            ObjectId nObjId = new ObjectId(new IntPtr(cId));
            DBObject cEnt = null;
            bool bFind = GetEntityById(nObjId, out cEnt);
            if (!bFind)
                return false;

            nHandle = cEnt.Handle.Value;
            return true;
        }


        /// <summary>
        /// Same as above for an id given as a 32-bit pointer value; it goes through the int
        /// overload of GetEntityById.
        /// </summary>
        public static bool GetHandleByObjectId(int cId, out long nHandle)
        {
            nHandle = 0;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            DBObject cEnt = null;
            bool bFind = GetEntityById(cId, out cEnt);
            if (!bFind)
                return false;

            nHandle = cEnt.Handle.Value;
            return true;
        }


        /// <summary>
        /// Collects every entity whose DXF name matches csEntType, using a non-interactive
        /// SelectAll with a DxfCode.Start filter. The filter text may list several names separated
        /// by commas, such as "LWPOLYLINE,POLYLINE". Returns false with an empty array when nothing
        /// matches. Exceptions are shown both in a message box and on the command line, and give
        /// false.
        /// </summary>
        public static bool GetEntitiesIdByType(string csEntType, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Editor cEditor = Program.AnpDocument.ActiveEditor;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    TypedValue[] fiterLayer = new TypedValue[1]{
                        new TypedValue((int)DxfCode.Start, csEntType),
                    };

                    SelectionFilter filter = new SelectionFilter(fiterLayer);

                    PromptSelectionResult selRes = cEditor.SelectAll(filter);
                    SelectionSet SS = selRes.Value;
                    if (SS == null)
                    {
                        return false;
                    }
                    objIdArray = SS.GetObjectIds();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Appends an entity that is not yet in any database to model space of the active drawing
        /// and commits. A null or empty csLayerName leaves the entity's layer as it is. On success
        /// cEntityId holds the new id. If AppendEntity or the layer assignment throws, the
        /// transaction is disposed without Commit, so nothing is added, and the result is false.
        /// </summary>
        public static bool AddEntityToDatabase(Entity cEntity, string csLayerName, out ObjectId cEntityId)
        {
            cEntityId = ObjectId.Null;
            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Database cCurDB = Program.AnpDocument.ActiveDatabase;

                using (Transaction tr = cCurDB.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(cCurDB.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace],
                                                                     OpenMode.ForWrite);
                    try
                    {
                        if (!String.IsNullOrEmpty(csLayerName))
                            cEntity.Layer = csLayerName;

                        btr.AppendEntity(cEntity);
                        // Registering through the database's TransactionManager adds the entity to
                        // the top transaction, which here is tr.
                        cCurDB.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                        cEntityId = cEntity.ObjectId;
                        tr.Commit();

                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Prompts for a single pick. Returns 0 on success with cEntity set, 1 on error, and 2 on
        /// cancel, empty selection or a closed document. csType is a DXF type filter; empty means
        /// any type.
        /// </summary>
        public static int SelectEntity(out Entity cEntity, string csType, string csPrompt)
        {
            cEntity = null;

            if (Program.AnpDocument.DocumentDestroyed)
                return 2;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                // Clears the pickfirst set and gives focus to the main window before prompting, so
                // the prompt starts with no highlighted objects and accepts keyboard input
                // straight away.
                ClearImpliedSelection();
                SetFocusToActiveDocument();

                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nSelect a single entity";
                else
                    csPrompt = "\n" + csPrompt;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptSelectionOptions cOptionSel = new PromptSelectionOptions();
                cOptionSel.MessageForAdding = csPrompt;
                // SingleOnly ends the prompt after one pick or one window instead of asking for
                // more. A window can still return several ids, and only the first is used below.
                cOptionSel.SingleOnly = true;

                PromptSelectionResult cSelectionRes;
                if (!string.IsNullOrEmpty(csType))
                {
                    // DxfCode.Start matches the entity's DXF name; a comma list such as
                    // "LWPOLYLINE,POLYLINE" accepts any of the names listed.
                    var filterlist = new TypedValue[1] { new TypedValue((int)DxfCode.Start, csType) };
                    SelectionFilter cFilter = new SelectionFilter(filterlist);
                    cSelectionRes = cEditor.GetSelection(cOptionSel, cFilter);
                }
                else
                {
                    cSelectionRes = cEditor.GetSelection(cOptionSel);
                }

                if (cSelectionRes.Status == PromptStatus.Error)
                    return 1; // error

                if (cSelectionRes.Status == PromptStatus.Cancel)
                    return 2; // cancel
                SelectionSet cSelection = cSelectionRes.Value;
                if (cSelection == null)
                    return 2;   //the selection is nothing                  

                Database cDatabase = Program.AnpDocument.ActiveDatabase;

                using (Transaction trans = cDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {

                        ObjectId[] idArray = cSelection.GetObjectIds();
                        foreach (ObjectId id in idArray)
                        {
                            // Returns inside the first pass of the loop, so only the first
                            // selected id is opened. The third argument opens the entity even if
                            // it is already erased. A failed open or cast lands in the catch and
                            // gives error 1.
                            cEntity = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                            trans.Commit();
                            return 0;
                        }
                    }
                    catch
                    {
                        return 1;
                    }
                }
            }
            // Reached only when the selection set holds no ids.
            return 2;
        } // bool SelectEntity(out Entity cEntity)

        /// <summary>
        /// Multi-object counterpart of SelectEntity that returns ids instead of opened entities.
        /// Unlike SelectEntity, it reports a destroyed document as 1 rather than 2. AllowDuplicates
        /// set to false drops repeated picks of the same object, so each id appears only once in
        /// cEntitiesId. A type filter works as in SelectEntity.
        /// </summary>
        public static int SelectEntities(string csType, string csPrompt, out ObjectId[] cEntitiesId)
        {
            cEntitiesId = new ObjectId[0];

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AnpUtil.AcSetFocus();

                ClearImpliedSelection();

                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nSelect a single entity";
                else
                    csPrompt = "\n" + csPrompt;

                PromptSelectionOptions cOptionSel = new PromptSelectionOptions();
                cOptionSel.MessageForAdding = csPrompt;
                cOptionSel.SingleOnly = false;
                cOptionSel.AllowDuplicates = false;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptSelectionResult cSelectionRes;
                if (!string.IsNullOrEmpty(csType))
                {
                    var filterlist = new TypedValue[1] { new TypedValue((int)DxfCode.Start, csType) };
                    SelectionFilter cFilter = new SelectionFilter(filterlist);
                    cSelectionRes = cEditor.GetSelection(cOptionSel, cFilter);
                }
                else
                {
                    cSelectionRes = cEditor.GetSelection(cOptionSel);
                }

                if (cSelectionRes.Status == PromptStatus.Error)
                {
                    return 1; // errore
                }

                if (cSelectionRes.Status == PromptStatus.Cancel)
                {
                    return 2; // cancel
                }

                SelectionSet cSelection = cSelectionRes.Value;
                if (cSelection == null)
                    return 2;   //The selection is nothing

                try
                {
                    cEntitiesId = cSelection.GetObjectIds();
                    return 0;
                }
                catch (Exception ex)
                {
                    Editor cErrorEditor = Program.AnpDocument.ActiveEditor;
                    cErrorEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return 1;
                }
            }
        } // SelectEntities

        /// <summary>
        /// Prompts for the opposite corner of a rubber-band rectangle anchored at cBasePoint. The
        /// point the editor returns is in current UCS coordinates. cPointEnd stays at the origin
        /// unless 0 is returned. Focus is set before the destroyed-document check, so it happens
        /// even when the method returns 1.
        /// </summary>
        public static int SelectCorner(string csPrompt, Autodesk.AutoCAD.Geometry.Point3d cBasePoint, out Autodesk.AutoCAD.Geometry.Point3d cPointEnd)
        {
            cPointEnd = Autodesk.AutoCAD.Geometry.Point3d.Origin;

            AnpUtil.AcSetFocus();

            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nA Punto: ";
            else
                csPrompt = "\n" + csPrompt;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptCornerOptions cPrPointOpt = new PromptCornerOptions(csPrompt, cBasePoint);
                PromptPointResult cRES = cEditor.GetCorner(cPrPointOpt);

                if (cRES.Status == PromptStatus.Error)
                    return 1;//error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2;//cancel

                if (cRES.Status == PromptStatus.None)
                    return 3;// none

                cPointEnd = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Free point pick without a rubber band. AllowNone makes a bare Enter come back as
        /// PromptStatus.None, reported as 3 and kept distinct from cancel (2). The point is in
        /// current UCS coordinates, not WCS. cPoint stays at the origin unless 0 is returned.
        /// </summary>
        public static int SelectPoint(out Point3d cPoint, string csPrompt)
        {
            AnpUtil.AcSetFocus();

            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nSelect a single point";
            else
                csPrompt = "\n" + csPrompt;

            cPoint = Point3d.Origin;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            SetFocusToActiveDocument();

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                PromptPointOptions cPrPointOpt = new PromptPointOptions(csPrompt);
                cPrPointOpt.AllowNone = true;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptPointResult cRES = cEditor.GetPoint(cPrPointOpt);

                if (cRES.Status == PromptStatus.Error)
                {
                    return 1; // error
                }
                if (cRES.Status == PromptStatus.Cancel)
                {
                    return 2;  //cancel
                }
                if (cRES.Status == PromptStatus.None)
                {
                    return 3;  //none
                }

                cPoint = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Instance overload. It has no destroyed-document check, and only when bUseBasePoint is
        /// true does it copy cBasePoint into the options, which draws a rubber-band line from that
        /// point. Its return codes match the static overloads; the default prompt text here is
        /// Italian.
        /// </summary>
        public int SelectPoint(string csPrompt, bool bUseBasePoint, Point3d cBasePoint, out Point3d cPoint)
        {
            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nSelezionare un Punto";
            else
                csPrompt = "\n" + csPrompt;

            cPoint = new Point3d(0, 0, 0);

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                SetFocusToActiveDocument();
                PromptPointOptions cPrPointOpt = new PromptPointOptions(csPrompt);
                cPrPointOpt.AllowNone = true;
                if (bUseBasePoint)
                {
                    cPrPointOpt.UseBasePoint = true;
                    cPrPointOpt.BasePoint = new Point3d(cBasePoint.X, cBasePoint.Y, cBasePoint.Z);
                }

                Editor cEditor = Program.AnpDocument.ActiveEditor;

                PromptPointResult cRES = cEditor.GetPoint(cPrPointOpt);
                if (cRES.Status == PromptStatus.Error) return 1;
                if (cRES.Status == PromptStatus.Cancel) return 2;
                if (cRES.Status == PromptStatus.None) return 3;

                cPoint = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Always draws a rubber-band line from cBasePoint to the cursor. Otherwise it behaves like
        /// the first static overload, focusing through AnpUtil.AcSetFocus only.
        /// </summary>
        public static int SelectPoint(out Point3d cPoint, Point3d cBasePoint, string csPrompt)
        {
            AnpUtil.AcSetFocus();

            if (string.IsNullOrEmpty(csPrompt))
                csPrompt = "\nSelect a single point";
            else
                csPrompt = "\n" + csPrompt;

            cPoint = Point3d.Origin;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                PromptPointOptions cPrPointOpt = new PromptPointOptions(csPrompt);
                cPrPointOpt.AllowNone = true;
                cPrPointOpt.BasePoint = cBasePoint;
                cPrPointOpt.UseBasePoint = true;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptPointResult cRES = cEditor.GetPoint(cPrPointOpt);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error
                if (cRES.Status == PromptStatus.Cancel)
                    return 2; //cancel
                if (cRES.Status == PromptStatus.None)
                    return 3; //none

                cPoint = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Prompts for a real number, offering dDefaultValue. Only Error (1) and Cancel (2) are
        /// treated as failures. Every other status, including None from an empty reply since
        /// AllowNone is true, returns 0 with cValue set from cRES.Value. Unlike the point prompts,
        /// a caller's prompt text gets no leading newline.
        /// </summary>
        public static int GetValue(double dDefaultValue, out double cValue, string csPrompt)
        {
            cValue = 0;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            AnpUtil.AcSetFocus();
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";

                PromptDoubleOptions cOption = new PromptDoubleOptions(csPrompt);
                cOption.DefaultValue = dDefaultValue;
                cOption.AllowNone = true;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptDoubleResult cRES = cEditor.GetDouble(cOption);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2; // cancel

                cValue = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Prompts for a string, with csDefault offered as default. AllowSpaces is not set, so a
        /// space ends the input just like Enter, and only the first word is returned. Statuses
        /// other than Error and Cancel return 0, with cText set from StringResult.
        /// </summary>
        public static int GetText(out string cText, string csPrompt, string csDefault)
        {
            cText = "";

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            AnpUtil.AcSetFocus();

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";

                PromptStringOptions cOption = new PromptStringOptions(csPrompt);
                cOption.DefaultValue = csDefault;

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptResult cRES = cEditor.GetString(cOption);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2; // cancel

                cText = cRES.StringResult;
                return 0;
            }
        }

        /// <summary>
        /// Uses the editor's angle prompt, which accepts a typed angle or two picked points. The
        /// value returned in cValue is in radians. Only Error and Cancel count as failures.
        /// </summary>
        public static int GetAngle(out double cValue, string csPrompt)
        {
            cValue = 0;

            if (Program.AnpDocument.DocumentDestroyed)
                return 1;

            AnpUtil.AcSetFocus();
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                if (string.IsNullOrEmpty(csPrompt))
                    csPrompt = "\nInsert a value";

                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptDoubleResult cRES = cEditor.GetAngle(csPrompt);

                if (cRES.Status == PromptStatus.Error)
                    return 1; // error

                if (cRES.Status == PromptStatus.Cancel)
                    return 2; // cancel

                cValue = cRES.Value;
                return 0;
            }
        }

        /// <summary>
        /// Keeps prompting for a 2D or 3D polyline, printing msgFindZero after each error, until
        /// the user picks one (true) or cancels (false). SelectEntity reports a destroyed document
        /// and an empty selection as 2, so those cases leave the loop with false instead of
        /// repeating.
        /// </summary>
        public static bool SelectPolyline(out Entity cPolyline)
        {
            while (true)
            {
                int nRc = SelectEntity(out cPolyline, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline);
                if (nRc == 1)
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero);
                else if (nRc == 2)
                    return false;
                else
                    break;
            }
            return true;
        }

        /// <summary>
        /// Seleziona un'entità
        /// </summary>
        /// <param name="cEntity">entità selezionata</param>
        /// <param name="csType">tipo di entità da selezionare</param>
        /// <param name="csDescrizione"> prompt con la descrizione dell'entità da selezionare</param>
        /// <returns>false se la selezione è stata annullata</returns>
        public static bool SelectEntityM(out Entity cEntity, string csType, string csDescrizione)
        {
            // Runs the same retry loop as SelectPolyline, but with a type filter and prompt chosen
            // by the caller; an empty csType accepts any entity.
            while (true)
            {
                int nRc = SelectEntity(out cEntity, csType, csDescrizione);
                if (nRc == 1)
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero);
                else if (nRc == 2)
                    return false;
                else
                    break;
            }
            return true;
        }

        /// <summary>
        /// Runs the same retry loop, with the filter limited to LWPOLYLINE. Old-style POLYLINE
        /// entities, which include 3D polylines, are not accepted.
        /// </summary>
        public static bool SelectPolyline2d(out Entity cPolyline)
        {
            while (true)
            {
                int nRc = SelectEntity(out cPolyline, "LWPOLYLINE", AnpCustomResource.msgSelPolyline);
                if (nRc == 1)
                    Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero);
                else if (nRc == 2)
                    return false;
                else
                    break;
            }
            return true;
        }

        /// <summary>
        /// Delegates to the three-argument overload and then sets Closed through COM.
        /// </summary>
        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden, bool bIsClosed)
        {
            Acad3DPolyline cLine = DrawPolyline3D(cPoints, csLayerName, bLayerIsHidden);
            cLine.Closed = bIsClosed;
            return cLine;
        }

        /// <summary>
        /// Returns null for fewer than two points. Otherwise each Point3d becomes a three-element
        /// double array, the shape that the ArrayList overload flattens. Document locks can be
        /// nested, so that overload locking again is fine.
        /// </summary>
        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden)
        {
            if (cPoints.Count < 2) return null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                ArrayList cPointsL = new ArrayList();
                foreach (Point3d cPoint in cPoints)
                {
                    double[] cP = new double[] { cPoint.X, cPoint.Y, cPoint.Z };
                    cPointsL.Add(cP);
                }
                return DrawPolyline3D(cPointsL, csLayerName, bLayerIsHidden);
            }
        }

        /// <summary>
        /// Same conversion as the overload above; it then sets the COM colour to the ACI index
        /// nColorIndex through the ACAD_COLOR cast.
        /// </summary>
        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayerName, bool bLayerIsHidden, short nColorIndex)
        {
            if (cPoints.Count < 2) return null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                ArrayList cPointsL = new ArrayList();
                foreach (Point3d cPoint in cPoints)
                {
                    double[] cP = new double[] { cPoint.X, cPoint.Y, cPoint.Z };
                    cPointsL.Add(cP);
                }
                Acad3DPolyline lineA = DrawPolyline3D(cPointsL, csLayerName, bLayerIsHidden);
                lineA.color = (ACAD_COLOR)nColorIndex;

                return lineA;
            }
        }

        /// <summary>
        /// Flattens the point arrays into one X,Y,Z,X,Y,Z,... array, the form Add3DPoly expects.
        /// The buffer is sized Count × 3, so every element must hold exactly three values. Example:
        /// {0,0,0} and {10,5,2} become {0,0,0,10,5,2}. Returns null for a destroyed document or
        /// fewer than two points.
        /// </summary>
        public static Acad3DPolyline DrawPolyline3D(ArrayList cPointsLine, string csLayerName, bool bLayerIsHidden)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                double[] points = new double[(cPointsLine.Count) * 3];
                int i = 0;
                foreach (double[] value in cPointsLine)
                {
                    foreach (double d in value)
                    {
                        points[i] = d;
                        i++;
                    }
                }

                // The polyline is created through COM model space, outside any managed
                // transaction, and returned as a live COM object.
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                Acad3DPolyline line = acDataBase.ModelSpace.Add3DPoly(points);

                if (!String.IsNullOrEmpty(csLayerName))
                    line.Layer = csLayerName;

                return line;
            }
        }

        /// <summary>
        /// Adds an old-style polyline through COM AddPolyline, which takes three numbers per
        /// vertex. The third slot is filled with 0. Example: (1,2) and (3,4) become {1,2,0,3,4,0}.
        /// Returns null for a destroyed document or fewer than two points.
        /// </summary>
        public static AcadPolyline DrawPolyline(List<Autodesk.AutoCAD.Geometry.Point2d> cPointsLine, string csLayerName)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;


            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                double[] points = new double[(cPointsLine.Count) * 3];
                int i = 0;
                foreach (Autodesk.AutoCAD.Geometry.Point2d v in cPointsLine)
                {
                    points[i] = v.X; i++;
                    points[i] = v.Y; i++;
                    points[i] = 0; i++;
                }

                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPolyline line = acDataBase.ModelSpace.AddPolyline(points);

                if (!String.IsNullOrEmpty(csLayerName))
                    line.Layer = csLayerName;

                return line;
            }
        }

        /// <summary>
        /// Same as above, except each caller array is copied as it is, so every array must hold
        /// exactly three numbers for the buffer to be filled without overrunning.
        /// </summary>
        public static AcadPolyline DrawPolyline(List<double[]> cPointsLine, string csLayerName)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;


            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                double[] points = new double[(cPointsLine.Count) * 3];
                int i = 0;
                foreach (double[] values in cPointsLine)
                {
                    foreach (double v in values)
                    {
                        points[i] = v;
                        i++;
                    }
                }

                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPolyline line = acDataBase.ModelSpace.AddPolyline(points);

                if (!String.IsNullOrEmpty(csLayerName))
                {
                    line.Layer = csLayerName;
                }

                return line;
            }
        }

        /// <summary>
        /// Sets Z of every point to dQuota and draws through the Point3d overload, then closes the
        /// result if asked. The caller's list is changed in place, so it still holds the levelled
        /// points after the call.
        /// </summary>
        public static AcadPolyline DrawPolylineAtQuota(List<Point3d> cPointsPoly, string csLayerName,double dQuota, bool bIsClosed)
        {
            for (int i = 0; i < cPointsPoly.Count; i++)
            {
                Point3d cPoint = cPointsPoly[i];
                cPointsPoly[i] = new Point3d(cPoint.X, cPoint.Y, dQuota);
            }

            AcadPolyline cLine = DrawPolyline(cPointsPoly, csLayerName);

            if (bIsClosed)
                cLine.Closed = true;

            return cLine;
        }

        /// <summary>
        /// Same COM AddPolyline path, with X, Y and Z of each point passed through unchanged.
        /// </summary>
        public static AcadPolyline DrawPolyline(List<Point3d> cPointsLine, string csLayerName)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                double[] points = new double[(cPointsLine.Count) * 3];
                int i = 0;
                foreach (Point3d v in cPointsLine)
                {
                    points[i] = v.X; i++;
                    points[i] = v.Y; i++;
                    points[i] = v.Z; i++;
                }

                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPolyline line = acDataBase.ModelSpace.AddPolyline(points);

                if (!String.IsNullOrEmpty(csLayerName))
                {
                    line.Layer = csLayerName;
                }

                return line;
            }
        }

        /// <summary>
        /// Managed-API counterpart of the COM draw helpers. It builds a simple Polyline3d, open or
        /// closed, and appends it to the caller's btr inside the caller's transaction through
        /// cCurDB's TransactionManager. The caller must have btr open for write and commit
        /// afterwards. cBlockRefId receives the new polyline's id. Failures are shown in a message
        /// box and on the command line and give false.
        /// </summary>
        public static bool InsertPolyline(List<Point3d> cPointsList, bool bClosed, string csLayer, Database cCurDB, BlockTableRecord btr, out ObjectId cBlockRefId)
        {
            cBlockRefId = ObjectId.Null;

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                Point3dCollection cPoint3dCollection = new Point3dCollection(cPointsList.ToArray());

                Polyline3d poly3d = new Polyline3d(Poly3dType.SimplePoly, cPoint3dCollection, bClosed);

                if (!String.IsNullOrEmpty(csLayer))
                    poly3d.Layer = csLayer;

                btr.AppendEntity(poly3d);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(poly3d, true);

                cBlockRefId = poly3d.ObjectId;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as the Point3d overload, plus an ACI colour index set through COM.
        /// </summary>
        public static AcadPolyline DrawPolyline(List<Point3d> cPointsLine, string csLayerName, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            if (cPointsLine.Count < 2)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                double[] points = new double[(cPointsLine.Count) * 3];
                int i = 0;
                foreach (Point3d v in cPointsLine)
                {
                    points[i] = v.X; i++;
                    points[i] = v.Y; i++;
                    points[i] = v.Z; i++;
                }

                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPolyline line = acDataBase.ModelSpace.AddPolyline(points);

                if (!String.IsNullOrEmpty(csLayerName))
                {
                    line.Layer = csLayerName;
                }
                line.color = (ACAD_COLOR)nColorIndex;
                return line;
            }
        }

        /// <summary>
        /// Adds a line through COM with its linetype set to ByLayer, so it follows the linetype of
        /// its layer. Exceptions are printed on the command line, and nothing is returned.
        /// </summary>
        public static void DrawLine(double[] cPoint1, double[] cPoint2)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;

            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(cPoint1, cPoint2);
                    line.Linetype = "ByLayer";
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Same as above but on an optional layer; it returns the COM line, or null on a destroyed
        /// document or any exception.
        /// </summary>
        public static AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd, string csLayerName)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                double[] start = new double[] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                double[] end = new double[] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };


                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(start, end);
                    line.Linetype = "ByLayer";
                    if (!String.IsNullOrEmpty(csLayerName))
                    {
                        line.Layer = csLayerName;
                    }

                    return line;
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns null without drawing while the current layer is locked. When a layer name is
        /// given, it calls AnpLayerMng.Create with that name before assigning it to the line, then
        /// applies the ACI colour. Exceptions are printed and give null.
        /// </summary>
        public static AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd, string csLayerName, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            if (AnpLayerMng.IsCurrentLayerLocked())
                return null;

            try
            {
                double[] start = new double[] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                double[] end = new double[] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };

                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(start, end);
                    line.Linetype = "ByLayer";
                    if (!String.IsNullOrEmpty(csLayerName))
                    {
                        ObjectId nId;
                        AnpLayerMng.Create(csLayerName, true, null, false, out nId);
                        line.Layer = csLayerName;
                    }

                    line.color = (ACAD_COLOR)nColorIndex;

                    return line;
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Adds a line through COM on an optional layer; errors are printed on the command line.
        /// </summary>
        public static void DrawLine(string csCurLayer, double[] cPoint1, double[] cPoint2)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;

            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadLine line = acDataBase.ModelSpace.AddLine(cPoint1, cPoint2);
                    line.Linetype = "ByLayer";
                    if (!String.IsNullOrEmpty(csCurLayer)) line.Layer = csCurLayer;
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Creates a COM table at cPointStart with the given numbers of rows and columns, nRowH as
        /// row height and nRowsW as column width, and returns it. A second block then appends a
        /// managed Table of the same dimensions at the WCS origin in its own transaction;
        /// exceptions in that block are swallowed.
        /// </summary>
        public static AcadTable DrawTable(Point3d cPointStart, string csLayerName, int numRows, int numCols, double nRowH, double nRowsW)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;

                using (doc.LockDocument())
                {
                    double[] start = new double[] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadTable tb = acDataBase.ModelSpace.AddTable(start, numRows, numCols, nRowH, nRowsW);

                    if (!String.IsNullOrEmpty(csLayerName))
                        tb.Layer = csLayerName;

                    Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application
                                                     .DocumentManager.MdiActiveDocument.Database;
                    using (Transaction tm = db.TransactionManager.StartTransaction())
                    {
                        BlockTable acBlkTbl = (BlockTable)tm.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)tm.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        try
                        {
                            Table acTbl = new Table();

                            acTbl.InsertColumns(0, nRowsW, numCols);
                            acTbl.InsertRows(0, nRowH, numRows);

                            acTbl.Position = Point3d.Origin;

                            acBlkTblRec.AppendEntity(acTbl);
                            db.TransactionManager.AddNewlyCreatedDBObject(acTbl, true);
                            tm.Commit();
                        }
                        catch
                        {
                        }
                    }

                    return tb;
                }
            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds a managed Table at cPointStart and appends it to the caller's btr inside the
        /// caller's transaction. InsertColumns and InsertRows at index 0 add numCols columns of
        /// width nRowsW and numRows rows of height nRowH. Exceptions are printed and give null.
        /// </summary>
        public static Table InsertTable(Point3d cPointStart, string csLayerName, int numRows, int numCols, double nRowH, double nRowsW, BlockTableRecord btr, Database cCurDB)
        {

            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            try
            {
                Table acTbl = new Table();
                acTbl.InsertColumns(0, nRowsW, numCols);
                acTbl.InsertRows(0, nRowH, numRows);

                acTbl.Position = cPointStart;
                if (!String.IsNullOrEmpty(csLayerName))
                    acTbl.Layer = csLayerName;

                btr.AppendEntity(acTbl);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(acTbl, true);
                return acTbl;

            }
            catch (Exception ex)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Adds a point entity through COM at the given coordinates; returns null for a destroyed
        /// document.
        /// </summary>
        public static AcadPoint DrawPoint(Point3d cPoint)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPoint oPoint = acDataBase.ModelSpace.AddPoint(new double[] { cPoint.X, cPoint.Y, cPoint.Z });
                return oPoint;
            }
        }

        /// <summary>
        /// Same as above, on an optional layer.
        /// </summary>
        public static AcadPoint DrawPoint(Point3d cPoint, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadPoint oPoint = acDataBase.ModelSpace.AddPoint(new double[] { cPoint.X, cPoint.Y, cPoint.Z });
                if (!String.IsNullOrEmpty(csLayer)) oPoint.Layer = csLayer;
                return oPoint;
            }
        }

        /// <summary>
        /// Appends a prepared Line to btr inside the caller's transaction. The caller opens btr for
        /// write and commits. Exceptions are printed and give false.
        /// </summary>
        public static bool InsertLine(ref Line cLine, string csLayer, Database cCurDB, BlockTableRecord btr)
        {

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                btr.AppendEntity(cLine);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(cLine, true);
            }
            catch (Exception ex)
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// The DBPoint is constructed before the destroyed-document check, so cPoint is always
        /// assigned, even when false is returned and nothing was appended. It lands in btr inside
        /// the caller's transaction.
        /// </summary>
        public static bool InsertPoint(Point3d cPointIn, string csLayer, Database cCurDB, BlockTableRecord btr, out DBPoint cPoint)
        {

            cPoint = new DBPoint(cPointIn);

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                if (!String.IsNullOrEmpty(csLayer)) cPoint.Layer = csLayer;
                btr.AppendEntity(cPoint);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(cPoint, true);
            }
            catch (Exception ex)
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends a prepared DBText to btr inside the caller's transaction; exceptions are printed
        /// and give false.
        /// </summary>
        public static bool InsertText(Database cCurDB, BlockTableRecord btr, ref DBText cText)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            try
            {
                btr.AppendEntity(cText);
                cCurDB.TransactionManager.AddNewlyCreatedDBObject(cText, true);
            }
            catch (Exception ex)
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws a closed rectangle running right and down from cPointOrig: width along +X, height
        /// along −Y. Example: origin (0,10), height 4 and width 6 give the corners (0,10), (6,10),
        /// (6,6) and (0,6). The three derived corners get Z = 0, while the first keeps
        /// cPointOrig.Z.
        /// </summary>
        public static AcadPolyline DrawRect(Point3d cPointOrig, double dHeight, double dWidth, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {

                Point3d cP2 = new Point3d(cPointOrig.X + dWidth, cPointOrig.Y, 0);
                Point3d cP3 = new Point3d(cPointOrig.X + dWidth, cPointOrig.Y - dHeight, 0);
                Point3d cP4 = new Point3d(cPointOrig.X, cPointOrig.Y - dHeight, 0);
                List<Point3d> cPoints = new List<Point3d>();
                cPoints.Add(cPointOrig);
                cPoints.Add(cP2);
                cPoints.Add(cP3);
                cPoints.Add(cP4);

                AcadPolyline oPolyline = DrawPolyline(cPoints, csLayer);
                oPolyline.Closed = true;
                return oPolyline;
            }
        }

        /// <summary>
        /// Adds an arc through COM. Angles are in radians, measured counterclockwise from the X
        /// axis, and the arc runs from dStartAngle to dEndAngle.
        /// </summary>
        public static AcadArc DrawArc(Point3d cPointCenter, double dRadius, double dStartAngle, double dEndAngle, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadArc oCircle = acDataBase.ModelSpace.AddArc(new double[] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRadius, dStartAngle, dEndAngle);

                if (!String.IsNullOrEmpty(csLayer)) oCircle.Layer = csLayer;

                return oCircle;
            }
        }

        /// <summary>
        /// Converts a geometric arc into the centre, radius and angles form above. CircularArc3d
        /// measures its start and end angles from its own ReferenceVector, so the reference
        /// vector's angle in the arc's plane is added to both. For an arc with a +Z normal that
        /// plane's X axis is the WCS X axis. Example: a reference vector along +Y (π/2), start 0
        /// and end π/2 give an arc from π/2 to π.
        /// </summary>
        public static AcadArc DrawArc(CircularArc3d cCArc, string csLayer)
        {
            Point3d cCenter = cCArc.Center;
            Vector3d cNormal = cCArc.Normal;
            Vector3d cReferenceVector = cCArc.ReferenceVector;

            Plane p = new Plane(cCenter, cNormal);

            double dAngle = cReferenceVector.AngleOnPlane(p);

            double dRadius = cCArc.Radius;
            double dStartAngle = cCArc.StartAngle;
            double dEndAngle = cCArc.EndAngle;

            return DrawArc(cCenter, dRadius, dStartAngle + dAngle, dEndAngle + dAngle, csLayer);
        }

        /// <summary>
        /// Adds a circle through COM on the default layer; returns null for a destroyed document.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadCircle oCircle = acDataBase.ModelSpace.AddCircle(new double[] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRafius);

                return oCircle;
            }
        }

        /// <summary>
        /// Same as above, on an optional layer.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRadius, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadCircle oCircle = acDataBase.ModelSpace.AddCircle(new double[] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRadius);


                if (!String.IsNullOrEmpty(csLayer)) oCircle.Layer = csLayer;

                return oCircle;
            }
        }

        /// <summary>
        /// Same as above, with an ACI colour applied through COM.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, double dRafius, string csLayer, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {

                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadCircle oCircle = acDataBase.ModelSpace.AddCircle(new double[] { cPointCenter.X, cPointCenter.Y, cPointCenter.Z }, dRafius);

                if (!String.IsNullOrEmpty(csLayer)) oCircle.Layer = csLayer;
                oCircle.color = (ACAD_COLOR)nColorIndex;
                return oCircle;
            }
        }

        /// <summary>
        /// Moves single-line text by rewriting its COM InsertionPoint. The object is found with
        /// GetEntityById and then edited through its AcadObject, so the change needs no managed
        /// transaction. Returns false for an invalid or erased id, an object that is not text, or
        /// any exception.
        /// </summary>
        public static bool SetTextPosition(ObjectId cTextId, Point3d cPointPosition)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased)
                        return false;

                    DBObject cObj;
                    bool bFind = GetEntityById(cTextId, out cObj);
                    if (!bFind)
                        return false;

                    AcadText cText = cObj.AcadObject as AcadText;
                    if (cText == null)
                        return false;

                    cText.InsertionPoint = new double[] { cPointPosition.X, cPointPosition.Y, cPointPosition.Z };
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same lookup-then-COM pattern, moving a circle's centre; returns false when the object is
        /// not a circle.
        /// </summary>
        public static bool SetCirclePosition(ObjectId cTextId, Point3d cPointPosition)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased)
                        return false;

                    DBObject cObj;
                    bool bFind = GetEntityById(cTextId, out cObj);
                    if (!bFind)
                        return false;

                    AcadCircle cCircle = cObj.AcadObject as AcadCircle;
                    if (cCircle == null)
                        return false;

                    cCircle.Center = new double[] { cPointPosition.X, cPointPosition.Y, cPointPosition.Z };
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same pattern, setting a circle's radius through COM.
        /// </summary>
        public static bool SetCircleRadius(ObjectId cTextId, double dRadius)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased)
                        return false;

                    DBObject cObj;
                    bool bFind = GetEntityById(cTextId, out cObj);
                    if (!bFind)
                        return false;

                    AcadCircle cCircle = cObj.AcadObject as AcadCircle;
                    if (cCircle == null)
                        return false;

                    cCircle.Radius = dRadius;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same pattern, moving both ends of a line through COM.
        /// </summary>
        public static bool SetLinePosition(ObjectId cTextId, Point3d cPointStart, Point3d cPointEnd)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased)
                        return false;

                    DBObject cObj;
                    bool bFind = GetEntityById(cTextId, out cObj);
                    if (!bFind)
                        return false;

                    AcadLine cCircle = cObj.AcadObject as AcadLine;
                    if (cCircle == null)
                        return false;

                    cCircle.StartPoint = new double[] { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    cCircle.EndPoint = new double[] { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Replaces the string of single-line text through COM. Unlike the height overload, it also
        /// rejects ObjectId.Null before the lookup.
        /// </summary>
        public static bool SetTextValue(ObjectId cTextId, string cText)
        {

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    if (cTextId == ObjectId.Null || !cTextId.IsValid || cTextId.IsErased)
                        return false;

                    DBObject cObj;
                    bool bFind = GetEntityById(cTextId, out cObj);
                    if (!bFind)
                        return false;

                    AcadText cTxt = cObj.AcadObject as AcadText;
                    if (cTxt == null)
                        return false;

                    cTxt.TextString = cText;

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets the text height, then the string; both go through COM.
        /// </summary>
        public static bool SetTextValue(ObjectId cTextId, string cText, double dHeight)
        {

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased)
                        return false;

                    DBObject cObj;
                    bool bFind = GetEntityById(cTextId, out cObj);
                    if (!bFind)
                        return false;

                    AcadText cTxt = cObj.AcadObject as AcadText;
                    if (cTxt == null)
                        return false;

                    cTxt.Height = dHeight;
                    cTxt.TextString = cText;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Moves a point entity through COM. There is no type check: for any object that is not a
        /// point, the cast gives null, the property write throws, and the catch returns false.
        /// </summary>
        public static bool SetPosition(ObjectId cPointId, Point3d cPosition)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    if (cPointId.IsNull || !cPointId.IsValid || cPointId.IsErased)
                        return false;

                    DBObject cObj;
                    bool bFind = GetEntityById(cPointId, out cObj);
                    if (!bFind)
                        return false;

                    AcadPoint cpoint = cObj.AcadObject as AcadPoint;
                    cpoint.Coordinates = new double[] { cPosition.X, cPosition.Y, cPosition.Z };
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Adds single-line text through COM at the given height, on an optional layer.
        /// </summary>
        public static AcadText DrawText(string csText, Point3d cPoint1, double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;

                AcadText text = acDataBase.ModelSpace.AddText(csText, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                if (!String.IsNullOrEmpty(csCurLayer)) text.Layer = csCurLayer;

                return text;
            }
        }

        /// <summary>
        /// Rounds to three decimals and formats with "n3", which uses the current culture's group
        /// and decimal separators. Example: 1234.5678 becomes "1,234.568" under en-US and
        /// "1.234,568" under it-IT.
        /// </summary>
        public static AcadText DrawText(double dValue, Point3d cPoint1, double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                string csValue = Math.Round(dValue, 3).ToString("n3");
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadText text = acDataBase.ModelSpace.AddText(csValue, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                if (!String.IsNullOrEmpty(csCurLayer)) text.Layer = csCurLayer;
                return text;
            }
        }

        public static AcadText DrawText(string csText, Point3d cPoint1, double dHeight, string csCurLayer, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;

                AcadText text = acDataBase.ModelSpace.AddText(csText, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                if (!String.IsNullOrEmpty(csCurLayer)) text.Layer = csCurLayer;
                text.color = (ACAD_COLOR)nColorIndex;
                return text;
            }
        }

        /// <summary>
        /// Writes the number with the same "n3" formatting, then rotates the text a quarter turn
        /// counterclockwise about its insertion point, so it reads from bottom to top. Exceptions
        /// are printed and give null.
        /// </summary>
        public static AcadText DrawVertText(double dValue, Point3d cPoint1, double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            int nPrecision = 3;
            string csValue = Math.Round(dValue, 3).ToString("n" + nPrecision.ToString());
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadText text = acDataBase.ModelSpace.AddText(csValue, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);

                    double dAngle = Math.PI / 2;
                    text.Rotate(new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dAngle);

                    if (!String.IsNullOrEmpty(csCurLayer)) text.Layer = csCurLayer;
                    return text;
                }
                catch (Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Same as above. A colour index of -1 leaves the colour unchanged; any other value is
        /// applied as an ACI index.
        /// </summary>
        public static AcadText DrawVertText(double dValue, Point3d cPoint1, double dHeight, string csCurLayer, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            int nPrecision = 3;
            string csValue = Math.Round(dValue, 3).ToString("n" + nPrecision.ToString());
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadText text = acDataBase.ModelSpace.AddText(csValue, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);

                    double dAngle = Math.PI / 2;
                    text.Rotate(new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dAngle);

                    if (!String.IsNullOrEmpty(csCurLayer)) text.Layer = csCurLayer;

                    if (nColorIndex != -1)
                        text.color = (ACAD_COLOR)nColorIndex;

                    return text;
                }
                catch (Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Same vertical placement for arbitrary text, with -1 again meaning "leave the colour".
        /// </summary>
        public static AcadText DrawVertText(string csText, Point3d cPoint1, double dHeight, string csCurLayer, short nColorIndex)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadText text = acDataBase.ModelSpace.AddText(csText, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);

                    double dAngle = Math.PI / 2;
                    text.Rotate(new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dAngle);

                    if (!String.IsNullOrEmpty(csCurLayer)) text.Layer = csCurLayer;

                    if (nColorIndex != -1)
                        text.color = (ACAD_COLOR)nColorIndex;

                    return text;
                }
                catch (Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Same as the Point3d text overload, with the insertion point given directly as the
        /// three-number array COM expects.
        /// </summary>
        public static AcadText DrawText(string csText, double[] cPoint1, double dHeight, string csCurLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadText text = acDataBase.ModelSpace.AddText(csText, cPoint1, dHeight);
                if (!String.IsNullOrEmpty(csCurLayer)) text.Layer = csCurLayer;
                return text;
            }
        }

        /// <summary>
        /// Adds text and rotates it by dAngle radians, counterclockwise, about its insertion point.
        /// Exceptions are printed and give null.
        /// </summary>
        public static AcadText DrawText(string csText, Point3d cPoint1, double dHeight, double dAngle, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                    AcadText text = acDataBase.ModelSpace.AddText(csText, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                    text.Rotate(new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dAngle);
                    if (!String.IsNullOrEmpty(csLayer)) text.Layer = csLayer;
                    return text;
                }
                catch (Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds a 3D face from four corners through COM. To get a triangle, pass the third corner
        /// again as the fourth.
        /// </summary>
        public static Acad3DFace DrawFace(string csCurLayer, double[] cPoint1, double[] cPoint2, double[] cPoint3, double[] cPoint4)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                Acad3DFace oface = acDataBase.ModelSpace.Add3DFace(cPoint1, cPoint2, cPoint3, cPoint4);
                if (!String.IsNullOrEmpty(csCurLayer)) oface.Layer = csCurLayer;
                return oface;
            }
        }

        /// <summary>
        /// Converts the points and delegates; the destroyed-document check happens in the array
        /// overload.
        /// </summary>
        public static Acad3DFace DrawFace(string csCurLayer, Autodesk.AutoCAD.Geometry.Point3d cP1, Autodesk.AutoCAD.Geometry.Point3d cP2, Autodesk.AutoCAD.Geometry.Point3d cP3, Autodesk.AutoCAD.Geometry.Point3d cP4)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                double[] cPoint1 = new double[] { cP1.X, cP1.Y, cP1.Z };
                double[] cPoint2 = new double[] { cP2.X, cP2.Y, cP2.Z };
                double[] cPoint3 = new double[] { cP3.X, cP3.Y, cP3.Z };
                double[] cPoint4 = new double[] { cP4.X, cP4.Y, cP4.Z };

                return DrawFace(csCurLayer, cPoint1, cPoint2, cPoint3, cPoint4);
            }
        }

        /// <summary>
        /// Converts the points, delegates, then applies nColorIndex through COM as an ACI index.
        /// </summary>
        public static Acad3DFace DrawFace(string csCurLayer, Autodesk.AutoCAD.Geometry.Point3d cP1, Autodesk.AutoCAD.Geometry.Point3d cP2, Autodesk.AutoCAD.Geometry.Point3d cP3, Autodesk.AutoCAD.Geometry.Point3d cP4, int nColorIndex)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                double[] cPoint1 = new double[] { cP1.X, cP1.Y, cP1.Z };
                double[] cPoint2 = new double[] { cP2.X, cP2.Y, cP2.Z };
                double[] cPoint3 = new double[] { cP3.X, cP3.Y, cP3.Z };
                double[] cPoint4 = new double[] { cP4.X, cP4.Y, cP4.Z };
                Acad3DFace newFace = DrawFace(csCurLayer, cPoint1, cPoint2, cPoint3, cPoint4);
                newFace.color = (ACAD_COLOR)nColorIndex;
                return newFace;
            }
        }

        /// <summary>
        /// Rotates an entity by dAngle radians about cPoint through the COM Rotate of its
        /// AcadObject, while the managed object is open for write in a transaction that is
        /// committed afterwards. Returns false for a destroyed document or an invalid or erased id.
        /// Other failures reach the caller as exceptions.
        /// </summary>
        public static bool RotateByEntityId(ObjectId cObjectId, Point3d cPoint, double dAngle)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                Database acDb = Program.AnpDocument.ActiveDatabase;

                Transaction acTrans = (acDb.TransactionManager.StartTransaction());

                using (acTrans)
                {
                    Entity acEnt = acTrans.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
                    AcadEntity acadEnt = acEnt.AcadObject as AcadEntity;
                    double[] base_pt = new double[] { cPoint.X, cPoint.Y, cPoint.Z };

                    acadEnt.Rotate(base_pt, dAngle);
                    acTrans.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Writes command-line output, and does nothing once the document is destroyed. The text is
        /// written exactly as given, so callers add their own leading newline.
        /// </summary>
        public static void EditorWriteMessage(string csText)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage(csText);
            }
        }

        /// <summary>
        /// Rebuilds the id from a native pointer value from this session and deletes the object.
        /// </summary>
        public static bool DeleteEntity(long cObjectId)
        {
            ObjectId nObjectId = new ObjectId(new IntPtr(cObjectId));
            return DeleteEntity(nObjectId);
        }

        /// <summary>
        /// Treats an invalid or already erased id as success and returns true. Otherwise it opens
        /// the object for write in a transaction of its own, erases it and commits. An object that
        /// is not an Entity gives false without a change. Exceptions are printed and give false.
        /// </summary>
        public static bool DeleteEntity(ObjectId cObjectId)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObjectId.IsValid || cObjectId.IsErased)
                return true;

            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Database ddatabase = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tmp = ddatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Entity cEntity = tmp.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
                        if (cEntity == null)
                            return false;

                        cEntity.Erase();
                        cEntity.Dispose();
                        tmp.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Editor cEditor = Program.AnpDocument.ActiveEditor;
                        cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Transaction-bound variant. It erases any DBObject, not only entities, and the erase
        /// becomes permanent only if the caller commits ta.
        /// </summary>
        public static bool DeleteEntity(ObjectId cObjectId, Transaction ta)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return true;

            try
            {
                DBObject cEntity = ta.GetObject(cObjectId, OpenMode.ForWrite);
                cEntity.Erase();
                cEntity.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Erases through the COM object instead of a transaction. A null object, or one whose id
        /// is invalid or erased, counts as already gone and returns true. An object without an
        /// AcadEntity is skipped, and true is still returned.
        /// </summary>
        public static bool DeleteEntity(DBObject cObj)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (cObj == null || !cObj.ObjectId.IsValid || cObj.ObjectId.IsErased)
                return true;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    AcadEntity cEntity = cObj.AcadObject as AcadEntity;
                    if (cEntity != null)
                        cEntity.Erase();
                    return true;
                }
                catch (Exception ex)
                {
                    Editor cEditor = Program.AnpDocument.ActiveEditor;
                    cEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false once the document is destroyed. When the current layer is locked, it calls
        /// AnpLayerMng.Create with the current layer's name and returns false only if that call
        /// throws. In every other case it returns true.
        /// </summary>
        public static bool IsCurrentLayerDrawable()
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (AnpLayerMng.IsCurrentLayerLocked())
            {
                try
                {
                    Autodesk.AutoCAD.DatabaseServices.ObjectId Val;
                    AnpLayerMng.Create(AnpLayerMng.GetCurrentLayer().Name, out Val);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reflects a copy of the entity across line and appends the copy to model space of db.
        /// When erase is true, the source is upgraded to write and erased, which turns the
        /// mirror-copy into a mirror-move. The lock taken is on MdiActiveDocument, so db is
        /// expected to be that document's database.
        /// </summary>
        public static void MirrorEntity(Autodesk.AutoCAD.DatabaseServices.Database db, ObjectId id, Line3d line, bool erase)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            Matrix3d mirrorMat = Autodesk.AutoCAD.Geometry.Matrix3d.Mirroring(line);

            using (doc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    // Clone produces an in-memory copy with no ObjectId, so it has to be appended
                    // and registered as newly created before the commit.
                    Entity clonedEnt = ent.Clone() as Entity;
                    clonedEnt.TransformBy(mirrorMat);

                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    btr.AppendEntity(clonedEnt);
                    tr.AddNewlyCreatedDBObject(clonedEnt, true);

                    if (erase)
                    {
                        ent.UpgradeOpen();
                        ent.Erase();
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Moves the entity by the vector from cPointFrom to cPointTo through COM Move. Example:
        /// from (1,1,0) to (4,5,0) shifts it by (3,4,0). Null, invalid or erased ids are ignored.
        /// </summary>
        public static void MoveByEntityId(ObjectId id, Point3d cPointFrom, Point3d cPointTo)
        {
            if (id.IsNull || !id.IsValid || id.IsErased)
                return;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                Database acDb = Program.AnpDocument.ActiveDatabase;
                Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    Entity acEnt = acTrans.GetObject(id, OpenMode.ForWrite) as Entity;
                    AcadEntity acadEnt = acEnt.AcadObject as AcadEntity;
                    double[] from = new double[] { cPointFrom.X, cPointFrom.Y, cPointFrom.Z };
                    double[] to = new double[] { cPointTo.X, cPointTo.Y, cPointTo.Z };
                    acadEnt.Move(from, to);
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Applies Matrix3d.Displacement(line) to the entity and commits. No id validation is done
        /// here.
        /// </summary>
        public static void MoveByEntityId(ObjectId id, Vector3d line)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Matrix3d mat = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(line);
            using (doc.LockDocument())
            {
                Database acDb = Program.AnpDocument.ActiveDatabase;
                Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    Entity acEnt = acTrans.GetObject(id, OpenMode.ForRead) as Entity;

                    acEnt.TransformBy(mat);

                    BlockTable bt = acTrans.GetObject(acDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = acTrans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Sends one entity to the back of model space's draw order. Model space is opened for
        /// write and downgraded to read before its DrawOrderTableId is read, and the DrawOrderTable
        /// itself is opened for write to reorder. The database used is
        /// HostApplicationServices.WorkingDatabase. Any exception is swallowed and the order stays
        /// as it was.
        /// </summary>
        public static void MoveToBottom(Autodesk.AutoCAD.DatabaseServices.ObjectId id)
        {
            Document doc = Program.AnpDocument.ActiveDocument;

            using (doc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockTable block = trans.GetObject(db.BlockTableId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord blockTableRecord = trans.GetObject(block[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                                                                                OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        blockTableRecord.DowngradeOpen();

                        Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idC = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
                        idC.Add(id);
                        Autodesk.AutoCAD.DatabaseServices.DrawOrderTable dot = trans.GetObject(blockTableRecord.DrawOrderTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as
                                                                         Autodesk.AutoCAD.DatabaseServices.DrawOrderTable;
                        dot.MoveToBottom(idC);

                        block.Dispose();
                        blockTableRecord.Dispose();
                        trans.Commit();
                    }
                    catch {}
                }
            }
        }

        /// <summary>
        /// Attaches a raster file through COM AddRaster at cPoint1, with one uniform scale factor
        /// and a rotation in radians, on an optional layer.
        /// </summary>
        public static AcadRasterImage InsertRasterImage(string csFileName, Point3d cPoint1, string csCurLayer, double dScaleFactor, double dRotation)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadDatabase acDataBase = Program.AnpDocument.ActiveAcadDatabase;
                AcadRasterImage image = acDataBase.ModelSpace.AddRaster(csFileName, new double[] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dScaleFactor, dRotation);
                if (!String.IsNullOrEmpty(csCurLayer)) image.Layer = csCurLayer;
                return image;
            }
        }

        /// <summary>
        /// Attaches an image file as a raster definition plus a RasterImage in model space, scaled
        /// separately in X and Y, with its top-left corner at cPosition, and sends it to the back
        /// of the draw order. Returns true with the new id. If anything throws, the transaction is
        /// disposed without Commit, so nothing is added, and false is returned.
        /// </summary>
        public static bool InsertRasterImage(string csFilePath, Point3d cPosition, string csLayer, double dScaleX, double dScaleY, out ObjectId nObjectId)
        {
            nObjectId = ObjectId.Null;
            try
            {
                string csFileName = Path.GetFileNameWithoutExtension(csFilePath);

                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;

                Document acDoc = Program.AnpDocument.ActiveDocument;

                using (acDoc.LockDocument())
                {
                    Transaction tr = doc.TransactionManager.StartTransaction();
                    using (tr)
                    {
                        // **** create the image definition
                        //     Get the raster image dictionary
                        ObjectId NOD = RasterImageDef.GetImageDictionary(db);
                        // The drawing's image dictionary is created the first time an image is
                        // attached; CreateImageDictionary returns its id.
                        if (NOD.IsNull)
                        {
                            NOD = RasterImageDef.CreateImageDictionary(db);
                        }
                        DBDictionary NODD = (DBDictionary)tr.GetObject(NOD, OpenMode.ForRead);

                        //     set the name of the image
                        int i = 0; string csRasterImageDictKey = csFileName;
                        // Chooses a free dictionary key: the file name itself, then name1, name2
                        // and so on. Example: with "plan" and "plan1" already present, the key
                        // becomes "plan2". Attaching the same file twice therefore creates two
                        // separate definitions.
                        while (NODD.Contains(csRasterImageDictKey))
                        {
                            i++;
                            csRasterImageDictKey = csFileName + i.ToString();
                        }

                        //     create the image definition object
                        RasterImageDef imageDef = new RasterImageDef();

                        imageDef.SourceFileName = csFilePath;
                        // Load reads the image from SourceFileName; a missing or unreadable file
                        // throws, and the method returns false.
                        imageDef.Load();

                        // Add it to the image dictionary
                        NODD.UpgradeOpen();
                        // SetAt needs the dictionary open for write, which is why UpgradeOpen is
                        // called just before it.
                        ObjectId idRasterDef = NODD.SetAt(csRasterImageDictKey, imageDef);
                        tr.AddNewlyCreatedDBObject(imageDef, true);
                        // **** Create the image
#region Create the image
                        RasterImage img = new RasterImage();

                        if (!String.IsNullOrEmpty(csLayer)) img.Layer = csLayer;
                        img.ImageDefId = idRasterDef;

                        // The image must be visible or it fails to appear
                        img.ShowImage = true;

                        // Same diagonal scale matrix as in SetImageScale; negative factors are
                        // made positive.
                        double[] cArray = new double[16] { Math.Abs(dScaleX),0,0,0, 
                                                        0, Math.Abs(dScaleY),0,0, 
                                                        0,0,1,0, 
                                                        0,0,0,1};

                        Matrix3d Mt = new Matrix3d(cArray);

                        img.TransformBy(Mt);

#region Fix Altezza

                        // Moves the origin down by the scaled image height, so the image's top
                        // edge sits at cPosition.Y. Example: cPosition (100,200,0) and a height of
                        // 50 put the lower-left origin at (100,150,0).
                        Point3d csStartPosition = (new Point3d(cPosition.X, cPosition.Y - img.Height, cPosition.Z));
                        img.Orientation = new CoordinateSystem3d(csStartPosition, img.Orientation.Xaxis, img.Orientation.Yaxis);
#endregion

                        // Add to the current space
                        Autodesk.AutoCAD.DatabaseServices.BlockTable bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                        btr.AppendEntity(img);
                        tr.AddNewlyCreatedDBObject(img, true);
#endregion
                        // **** Image def and Img now in sync
                        // **** Set up the image to be notified of reactor events
                        // **** We manage this ourself
                        RasterImage.EnableReactors(true);
                        // Links the image to its definition, after reactors have been switched on
                        // globally with EnableReactors.
                        img.AssociateRasterDef(imageDef);
                        //**** Clean up and save
                        nObjectId = img.ObjectId;
                        ObjectIdCollection imgIds = new ObjectIdCollection(new ObjectId[]{img.ObjectId});
                        // Model space is downgraded before the draw order table is opened for
                        // write. The new image is then moved to the bottom, so other entities in
                        // model space draw over it.
                        btr.DowngradeOpen();
                        DrawOrderTable acImgDrawOrderTab = tr.GetObject(btr.DrawOrderTableId,Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as DrawOrderTable;
                        acImgDrawOrderTab.MoveToBottom(imgIds);
                        tr.Commit();

                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Attach-and-place variant that also rotates. The X axis is scaled by dScaleX and the Y
        /// axis by dScaleY, both axes are turned by dDelta radians about Z, and the origin is then
        /// derived from start and the rotated Y axis. It takes no document lock, catches nothing
        /// and returns nothing, so failures reach the caller.
        /// </summary>
        public static void InsertRasterImage(string csFileName, Point3d start, string csLayer, double dScaleX, double dScaleY, double dDelta)
        {
            //====================================================
            // Name:    insertRasterImage
            // Purpose: To insert an external raster image
            // Context: Any open document
            //====================================================
            // Get the current document and database
            string csFileName2 = Path.GetFileNameWithoutExtension(csFileName);

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            Transaction tr = doc.TransactionManager.StartTransaction();
            using (tr)
            {
                // **** create the image definition
                //     Get the raster image dictionary
                ObjectId NOD = RasterImageDef.GetImageDictionary(db);
                if (NOD.IsNull)
                {
                    NOD = RasterImageDef.CreateImageDictionary(db);
                }

                DBDictionary NODD = (DBDictionary)tr.GetObject(NOD, OpenMode.ForRead);

                //     set the name of the image
                int i = 0; string csRasterImageDictKey = csFileName2 + i.ToString();

                // Unlike the overload above, the first key already carries the suffix 0, so keys
                // run name0, name1 and so on.
                while (NODD.Contains(csRasterImageDictKey))
                {
                    i++;
                    csRasterImageDictKey = csFileName2 + i.ToString();
                }

                //     create the image definition object
                RasterImageDef imageDef = new RasterImageDef();

                imageDef.SourceFileName = csFileName;
                imageDef.Load();

                // Add it to the image dictionary
                NODD.UpgradeOpen();
                ObjectId idRasterDef = NODD.SetAt(csRasterImageDictKey, imageDef);
                tr.AddNewlyCreatedDBObject(imageDef, true);

                // **** Create the image
                RasterImage img = new RasterImage();
                if (!String.IsNullOrEmpty(csLayer)) img.Layer = csLayer;
                img.ImageDefId = idRasterDef;
                // The image must be visible or it fails to appear
                img.ShowImage = true;

                // Starts from the new image's default axes. The lengths of the orientation axes
                // set the image's width and height in drawing units.
                Vector3d Xvector = img.Orientation.Xaxis;
                Vector3d Yvector = img.Orientation.Yaxis;
#region Scaling and rotation
                // Only the X part of the X axis and the Y part of the Y axis are scaled. This
                // equals an axis-aligned scale when the default axes have no other components.
                double dScaledXvectorX = Xvector.X * dScaleX;
                Xvector = new Vector3d(dScaledXvectorX, Xvector.Y, Xvector.Z);
                double dScaledYvectorY = Yvector.Y * dScaleY;
                Yvector = new Vector3d(Yvector.X, dScaledYvectorY, Yvector.Z);
                Point3d startAdjusted = new Point3d(start.X, start.Y - Yvector.Y, start.Z);

                // Standard 2D rotation by dDelta. For dDelta = π/2, an X axis of (a,0) becomes
                // (0,a), and a Y axis of (0,b) becomes (−b,0).
                double newX = Xvector.X * Math.Cos(dDelta) - Xvector.Y * Math.Sin(dDelta);
                double newY = Xvector.X * Math.Sin(dDelta) + Xvector.Y * Math.Cos(dDelta);

                Xvector = new Vector3d(newX, newY, Xvector.Z);

                double newXX = Yvector.X * Math.Cos(dDelta) - Yvector.Y * Math.Sin(dDelta);
                double newYY = Yvector.X * Math.Sin(dDelta) + Yvector.Y * Math.Cos(dDelta);

                Yvector = new Vector3d(newXX, newYY, Yvector.Z);

                startAdjusted = new Point3d(startAdjusted.X - Yvector.X, startAdjusted.Y - Yvector.Y - dScaledYvectorY, startAdjusted.Z);

                img.Orientation = new CoordinateSystem3d(startAdjusted, Xvector, Yvector);
#endregion

                // Add to the current space
                Autodesk.AutoCAD.DatabaseServices.BlockTable bt = (Autodesk.AutoCAD.DatabaseServices.BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(bt[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                btr.AppendEntity(img);
                tr.AddNewlyCreatedDBObject(img, true);

                // **** Image def and Img now in sync
                // **** Set up the image to be notified of reactor events
                // **** We manage this ourself
                RasterImage.EnableReactors(true);
                // Links the image to its definition, after reactors have been switched on
                // globally, the same as in the overload above.
                img.AssociateRasterDef(imageDef);

                tr.Commit();
            }
        }

        /// <summary>
        /// Memorizza in cDocument l'ultima selezione 
        /// </summary>
        /// <param name="cPointZoom1">primo angolo della finestra</param>
        /// <param name="cPointZoom2">secondo angolo della finestra</param>
        public static void SelectionSet(Autodesk.AutoCAD.Geometry.Point3d cPointZoom1, Autodesk.AutoCAD.Geometry.Point3d cPointZoom2)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                // Clears the pickfirst set, then takes every object lying completely inside the
                // window. On success those ids become the new pickfirst set. The view is zoomed to
                // the same window and regenerated whether or not anything was selected.
                cEditor.SetImpliedSelection(new ObjectId[] { });
                PromptSelectionResult cSelRes = cEditor.SelectWindow(cPointZoom1, cPointZoom2);
                if ((int)PromptStatus.OK == (int)cSelRes.Status)
                {
                    SelectionSet cSelFilter = cSelRes.Value;
                    cEditor.SetImpliedSelection(cSelFilter.GetObjectIds());
                }
                ZoomWindow(cPointZoom1, cPointZoom2);
                Regen();
            }
        }

        /// <summary>
        /// Empties the pickfirst set so that no objects stay preselected.
        /// </summary>
        public static void ClearImpliedSelection()
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.SetImpliedSelection(new ObjectId[] { });
            }
        }

        /// <summary>
        /// Reads the current pickfirst set; gives false and an empty array when nothing is
        /// preselected.
        /// </summary>
        public static bool GetImpliedSelection(out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                PromptSelectionResult selRes = cEditor.SelectImplied();
                SelectionSet SS = selRes.Value;
                if (SS == null)
                    return false;

                objIdArray = SS.GetObjectIds();
                return true;
            }
        }

        /// <summary>
        /// Replaces the pickfirst set with this single object, then regenerates. Null, invalid or
        /// erased ids are ignored.
        /// </summary>
        public static void SetImpliedSelection(ObjectId cId)
        {
            if (cId.IsNull || !cId.IsValid || cId.IsErased)
                return;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                cEditor.SetImpliedSelection(new ObjectId[] { cId });
                Regen();
            }
        }

        /// <summary>
        /// Queues the string on the document's command line. It runs once control returns to
        /// AutoCAD, not during this call, so include a trailing space or newline to submit it. The
        /// flags activate the document and turn off echo of the command.
        /// </summary>
        public static void SendToAcadCommand(string csCommand)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                doc.SendStringToExecute(csCommand, true, false, false);
            }
        }

        /// <summary>
        /// Uses 3 as the magnify value for the COM ZoomCenter.
        /// </summary>
        public static void ZoomToPoint(Point3d cPointZoom)
        {
            ZoomToPoint(cPointZoom, 3);
        }

        /// <summary>
        /// Centres the view on cPointZoom through COM ZoomCenter, with nZoom passed as the magnify
        /// value.
        /// </summary>
        public static void ZoomToPoint(Point3d cPointZoom, int nZoom)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                double[] center = new double[] { cPointZoom.X, cPointZoom.Y, cPointZoom.Z };
                AcadApplication cAcadApp = Program.AnpDocument.AcadApplication;
                cAcadApp.ZoomCenter(center, nZoom);
            }
        }

        /// <summary>
        /// Zooms exactly to the entity's bounding box, with no margin. GeometricExtents are in WCS,
        /// and they are transformed by the inverse of the current UCS matrix before the view window
        /// is built.
        /// </summary>
        public static void ZoomToEntity(ObjectId cId)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;

                Autodesk.AutoCAD.DatabaseServices.Extents3d bbox;
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    Entity ent = (Entity)tr.GetObject(cId, OpenMode.ForRead);
                    bbox = ent.GeometricExtents;
                    tr.Commit();
                }
                bbox.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());

                ZoomWindow(bbox.MinPoint.X, bbox.MinPoint.Y, bbox.MaxPoint.X, bbox.MaxPoint.Y);
            }
        }

        /// <summary>
        /// Same, but widens the box by nZoom drawing units on every side and zooms through COM.
        /// Example: extents (10,10)–(20,15) with nZoom 2 zoom to (8,8)–(22,17).
        /// </summary>
        public static void ZoomToEntity(ObjectId cObjectId, int nZoom)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;

                Autodesk.AutoCAD.DatabaseServices.Extents3d bbox;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Entity ent = (Entity)tr.GetObject(cObjectId, OpenMode.ForRead);
                    bbox = ent.GeometricExtents;
                    tr.Commit();
                }
                bbox.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());
                Point3d cPointZoom1 = new Point3d(bbox.MinPoint.X - nZoom, bbox.MinPoint.Y - nZoom, 0);
                Point3d cPointZoom2 = new Point3d(bbox.MaxPoint.X + nZoom, bbox.MaxPoint.Y + nZoom, 0);

                ZoomWindow(cPointZoom1, cPointZoom2);
            }
        }

        public static void ZoomExtents()
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                AcadApplication cAcadApp = Program.AnpDocument.AcadApplication;
                cAcadApp.ZoomExtents();
            }
        }

        /// <summary>
        /// Builds a view centred on the rectangle, with its width and height, and makes it current.
        /// Example: (0,0)–(100,50) gives centre (50,25), width 100 and height 50.
        /// </summary>
        public static void ZoomWindow(double dMinX, double dMinY, double dMaxX, double dMaxY)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Point2d minPt = new Point2d(dMinX, dMinY);
                    Point2d maxPt = new Point2d(dMaxX, dMaxY);

                    Autodesk.AutoCAD.DatabaseServices.ViewTableRecord view = new Autodesk.AutoCAD.DatabaseServices.ViewTableRecord();
                    view.CenterPoint = minPt + ((maxPt - minPt) / 2.0);
                    view.Height = maxPt.Y - minPt.Y;
                    view.Width = maxPt.X - minPt.X;
                    ed.SetCurrentView(view);
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Zooms through the COM ZoomWindow between the two corners, Z included.
        /// </summary>
        public static void ZoomWindow(Point3d cPointLeftBottom, Point3d cPointRightTop)
        {
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                double[] leftBottomDP = new double[] { cPointLeftBottom.X, cPointLeftBottom.Y, cPointLeftBottom.Z };
                double[] rightTopDP = new double[] { cPointRightTop.X, cPointRightTop.Y, cPointRightTop.Z };


                AcadApplication cAcadApp = Program.AnpDocument.AcadApplication;

                cAcadApp.ZoomWindow(leftBottomDP, rightTopDP);
            }
        }

        /// <summary>
        /// Returns the centre of the bounding box in X and Y, with Z taken from the bottom of the
        /// box. Example: extents (0,0,1)–(10,4,3) give (5,2,1).
        /// </summary>
        public static Point3d GetEntityPosition(Entity cEnt)
        {
            Point3d MaxPoint = cEnt.GeometricExtents.MaxPoint;
            Point3d MinPoint = cEnt.GeometricExtents.MinPoint;
            double x = MinPoint.X + (MaxPoint.X - MinPoint.X) / 2;
            double y = MinPoint.Y + (MaxPoint.Y - MinPoint.Y) / 2;
            double z = MinPoint.Z;
            return new Point3d(x, y, z);
        }

        /// <summary>
        /// Attaches cEntity_Modified to the object's Modified event; the subscription stays after
        /// the transaction ends. Returns false for a null, invalid or erased id or any exception.
        /// </summary>
        public static bool AddEventModifiedToEntiy(ObjectId cObjectId)
        {
            DBObject cEntity = null;

            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database cDatabase = Program.AnpDocument.ActiveDatabase;
                try
                {
                    using (Transaction trans = cDatabase.TransactionManager.StartTransaction())
                    {
                        cEntity = trans.GetObject(cObjectId, OpenMode.ForRead);
                        cEntity.Modified += new EventHandler(cEntity_Modified);
                        trans.Commit();

                        return true;
                    } // using
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reacts when a circle is changed: erased objects, changes during undo and anything that
        /// is not a circle are ignored. It loads the stored point pairs and finds the first pair
        /// whose PointTo.CircleId is this circle. That point entity moves to the circle's centre,
        /// its name text is offset by the m_dCircleRadius setting in X and Y, and the palette grid
        /// is refreshed. Example: centre (100,50) and a setting of 2 put the text at (102,52,0).
        /// </summary>
        public static void cEntity_Modified(Object senderObj, EventArgs evtArgs)
        {
            Entity cEntity = senderObj as Entity;

            if (cEntity == null)
                return;

            if (cEntity.IsErased || cEntity.IsUndoing)
                return;

            if (!(cEntity is Circle))
                return;

            Circle cCircle = cEntity as Circle;
            Point3d cCenter = cCircle.Center;

            List<AnpPairPoints> cPointsPairList;
            double dStartKm, dLenghtCableMt;

            Program.AnpDocument.Database.LoadEstrattoDataFromDb(out cPointsPairList, out dStartKm, out dLenghtCableMt);

            foreach (AnpPairPoints cPointsPair in cPointsPairList)
            {
                AnpPoint cPoint = cPointsPair.PointTo;
                if (cPoint.CircleId == cEntity.ObjectId)
                {
                    SetPosition(cPoint.ObjectId, cCenter);
                    double dHeight = MasterMap.Properties.Settings.Default.m_dCircleRadius;
                    SetTextPosition(cPoint.NameId, new Point3d(cCenter.X + dHeight, cCenter.Y + dHeight, 0));
                    Program.m_cMainPalette.InitGrigliaPoints();
                    break;
                }
            }
        }

        /// <summary>
        /// Regenerates the active document's display.
        /// </summary>
        public static void Regen()
        {
            Program.AnpDocument.ActiveDocument.Editor.Regen();
        }

        /// <summary>
        /// Adds a fixed spline to model space of the active document. It passes through (0,0,0),
        /// (5,5,0) and (10,0,0), with the same tangent (0.5,0.5,0) at both ends, order 4 and fit
        /// tolerance 0. No document lock is taken.
        /// </summary>
        public static void DrawSpline()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(
                bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)
                as BlockTableRecord;

                Point3dCollection fit = new Point3dCollection();
                fit.Add(new Point3d(0, 0, 0));
                fit.Add(new Point3d(5, 5, 0));
                fit.Add(new Point3d(10, 0, 0));

                Vector3d start = new Point3d(0.5, 0.5, 0).GetAsVector();

                Spline spl = new Spline(fit, start, start, 4, 0);
                spl.SetDatabaseDefaults();
                btr.AppendEntity(spl);
                tr.AddNewlyCreatedDBObject(spl, true);

                tr.Commit();
            }
        }

        /// <summary>
        /// Adds a fixed arc to model space. StartPoint (origin), EndPoint (6.25,9.125,0) and then
        /// Radius 6 are set, in that order, on a default Arc before database defaults are applied.
        /// No document lock is taken.
        /// </summary>
        public static void AddArc()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(
                bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)
                as BlockTableRecord;

                Arc arcTest = new Arc();

                arcTest.StartPoint = Point3d.Origin;
                arcTest.EndPoint = new Point3d(6.25, 9.125, 0);
                arcTest.Radius = 6;
                arcTest.SetDatabaseDefaults();
                btr.AppendEntity(arcTest);
                tr.AddNewlyCreatedDBObject(arcTest, true);

                tr.Commit();
            }
        }

        /// <summary>
        /// Opens the hatch pattern palette with sHatchType preselected and custom patterns shown.
        /// It tries acedHatchPalletteAnlsDialog first and uses the acad.exe binding if that call
        /// throws. If the dialog is confirmed with a non-empty name, that name is echoed on the
        /// command line and true is returned; otherwise the result is false.
        /// </summary>
        public static bool ShowHatchDialog(string sHatchType, out string sNewHatchType)
        {
            sNewHatchType = "";

            IntPtr n;
            bool status = false;
            try
            {
                status = acedHatchPalletteAnlsDialog(sHatchType, true, out n);
            }
            catch
            {
                status = acedHatchPalletteDialog(sHatchType, true, out n);
            }

            if (status)
            {
                // Copies the native string pointed to by n into a managed string.
                sNewHatchType = Marshal.PtrToStringAuto(n);
                if (sNewHatchType != null && sNewHatchType.Length > 0)
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application
                                                     .DocumentManager.MdiActiveDocument.Editor;
                    ed.WriteMessage("\nTipo di Tratteggio selezionato: " + sNewHatchType);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks for a .tif file, reads its world file (the same path with .tfw) and attaches the
        /// image with the six-argument InsertRasterImage. The world file's first and fourth values
        /// serve as X and Y scale and its fifth and sixth as the insertion point, with no rotation.
        /// A cancelled dialog or a missing world file ends the method early.
        /// </summary>
        public static void InserisciImmaginetif()
        {
            String cFilter = "Tif files|*.tif";
            OpenFileDialog fileInputDialog = new OpenFileDialog();
            fileInputDialog.Filter = cFilter;

            if (fileInputDialog.ShowDialog() == DialogResult.Cancel)
                return;

            string sFilename = fileInputDialog.FileName;
            string sImageSt = Path.GetFileNameWithoutExtension(sFilename);
            // The path is lower-cased before .tif is replaced with .tfw, so the lookup uses the
            // lower-case path; Windows paths are matched without regard to case.
            string sFileWorl = sFilename.ToLower();
            sFileWorl = sFileWorl.Replace(".tif", ".tfw");
            if (!File.Exists(sFileWorl))
            {
                MessageBox.Show("World file not found");
                return;
            }
            StreamReader cStreamReader = new StreamReader(sFileWorl);
            string csCurRow = cStreamReader.ReadLine();
            double dScaleXx = AnCommon.ConvertToDouble(csCurRow);//ScaleXx
            // The second and third values, the rotation terms, are read and discarded. In a
            // standard world file the fourth value, the Y pixel size, is usually negative.
            csCurRow = cStreamReader.ReadLine();//RotXSinusoid
            csCurRow = cStreamReader.ReadLine();//RotYSinusoid
            csCurRow = cStreamReader.ReadLine();//ScaleYy
            double dScaleYy = AnCommon.ConvertToDouble(csCurRow);//ScaleYy
            csCurRow = cStreamReader.ReadLine();//TranslationX
            double dTranslationX = AnCommon.ConvertToDouble(csCurRow);//TranslationX
            csCurRow = cStreamReader.ReadLine();//TranslationY
            double dTranslationY = AnCommon.ConvertToDouble(csCurRow);//TranslationY

            // Passes an empty layer name, so no layer is assigned, and a rotation of 0.
            InsertRasterImage(sFilename, new Point3d(dTranslationX, dTranslationY, 0), "", dScaleXx, dScaleYy, 0);
        }
    }
}
