/*
 * Wraps the active AutoCAD drawing behind one manager object that stores "key|value" strings as
 * extended data under a registered application name, and keeps lists of values in
 * extension-dictionary records. It also creates circles, text, points, lines, faces, polylines,
 * hatches, blocks and raster images in model space, and changes the view. It prompts the user for
 * points, numbers, text and selections, and moves or recolours existing entities. Most public
 * methods lock the document, open a transaction, do their work and commit. Entities cross the
 * public interface as a long built from the object's pointer, which GetObjectId turns back into an
 * ObjectId. Failures mostly come back as false or a numeric status code instead of exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;


namespace Norrimex
{
    partial class AnPromptMng : IAnPromptMng 
    {
        #region Win32 API

        /// <summary>
        /// Win32 call that gives keyboard focus to a window handle. SetFocusToActiveDocument passes
        /// it the AutoCAD main window handle so that typed input reaches AutoCAD after a prompt is
        /// raised.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SetFocus(IntPtr hwnd); 

        #endregion

        #region Properties

        /// <summary>
        /// Read again on every access, so it follows whichever drawing is active at the moment of
        /// the call. When no drawing is open this is null, and ActiveEditor and ActiveDatabase then
        /// throw NullReferenceException.
        /// </summary>
        public Document ActiveDocument
        {
            get
            {
                return Application.DocumentManager.MdiActiveDocument;
            }
        }

        public Editor ActiveEditor
        {
            get
            {
                return ActiveDocument.Editor;
            }
        }

        public Database ActiveDatabase
        {
            get
            {
                return ActiveDocument.Database;
            }
        } 
        #endregion

        /// <summary>
        /// Loads the two linetypes into the working database as soon as the manager is built.
        /// LoadLineTypeFile swallows its own errors, so a missing linetype file never makes
        /// construction fail.
        /// </summary>
        public AnPromptMng()
        {
            LoadLineTypeFile();
        }

        #region General

        /// <summary>
        /// This is the handle of AutoCAD's main frame window, not the handle of a single drawing
        /// window.
        /// </summary>
        public IntPtr GetAutocadWinHandle()
        {
            return Application.MainWindow.Handle;
        }

        /// <summary>
        /// Porta il Fuoco nell'Autocad.
        /// </summary>
        public void SetFocusToActiveDocument()
        {
            SetFocus(GetAutocadWinHandle());
        } 
        #endregion

        #region Press-X-Data

        /// <summary>
        /// controlla se l'applicazione è già esistente
        /// </summary>
        /// <param name="rb"></param>
        /// <param name="csApp"></param>
        /// <returns></returns>
        private bool RB_ExistApp(ResultBuffer rb, string csApp)
        {
            // TypeCode is a short, so its string form is its decimal digits; 1001 is the group
            // code that opens a registered-application section. The scan stops at the first match,
            // and an empty buffer returns false.
            foreach (TypedValue rbItem in rb)
            {
                if (rbItem.TypeCode.ToString() == "1001" && rbItem.Value.ToString() == csApp)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// restituisce se esiste la chiave, e il valore associato alla chiave
        /// </summary>
        /// <param name="rb"></param>
        /// <param name="csKey"></param>
        /// <param name="csValue"></param>
        /// <returns></returns>
        private bool RB_ExistData(ResultBuffer rb, string csKey, out string csValue)
        {
            string[] values;
            // Searches every 1000 string entry in the buffer, under all applications, not only one
            // group. Each entry is split on '|', the first part is compared with the key and the
            // second part is returned. For example, "COLOR|red" with key COLOR gives "red", and
            // "a|b|c" with key a gives "b", because anything after a second bar is dropped. A
            // missing key returns false with an empty value.
            foreach (TypedValue rbItem in rb)
            {
                if (rbItem.TypeCode.ToString() == "1000")
                {
                    values = rbItem.Value.ToString().Split(new char[] { '|' });
                    if (values[0] == csKey)
                    {
                        csValue = values[1];
                        return true;
                    }
                }
            }
            csValue = "";
            return false;
        }

        /// <summary>
        /// This overload takes no key. It returns the value part of the first "key|value" 1000
        /// entry in the buffer, whatever its key is.
        /// </summary>
        private bool RB_ExistData(ResultBuffer rb, out string csValue)
        {
            string[] values;
            foreach (TypedValue rbItem in rb)
            {
                // Entries without a bar are skipped here rather than split, so the value returned
                // always comes from a real "key|value" pair. For example, [1000 "x", 1000 "k|5"]
                // returns "5".
                if (rbItem.TypeCode.ToString() == "1000" && rbItem.Value.ToString().IndexOf('|') >= 0)
                {
                    values = rbItem.Value.ToString().Split(new char[] { '|' });
                    csValue = values[1];
                    return true;
                }
            }
            csValue = "";
            return false;
        }

        /// <summary>
        /// aggiunge chiave|valore a quelli gia esistenti
        /// </summary>
        /// <param name="rb"></param>
        /// <param name="csKey"></param>
        /// <param name="csValue"></param>
        /// <returns></returns>
        private bool RB_AddData(ResultBuffer rb, string csKey, string csValue)
        {
            // The pair goes to the end of the buffer, after whatever application group is last.
            // SetXData first appends the 1001 application entry when it is missing, so a new key
            // for a new application lands under it. Duplicate keys are not checked here; callers
            // rule them out with RB_ExistData first. The method always returns true.
            rb.Add(new TypedValue(1000, csKey + "|" + csValue));
            return true;
        }

        /// <summary>
        /// aggiorna valore di una chiave
        /// </summary>
        /// <param name="cEntity"></param>
        /// <param name="rb"></param>
        /// <param name="csKey"></param>
        /// <param name="csValue"></param>
        /// <returns></returns>
        private bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, string csKey, string csValue)
        {
            // The buffer is copied into an ArrayList so that one entry can be swapped by index,
            // and the whole buffer is then rebuilt from the list. Only the first 1000 entry whose
            // key matches is changed. If no key matches, the method returns false and leaves the
            // entity's xdata as it was.
            ArrayList arrl = new ArrayList();
            arrl.AddRange(rb.AsArray());
            int tot = arrl.Count;
            string[] values;
            for (int i = 0; i < tot; i++)
            {
                TypedValue rbItem = (TypedValue)arrl[i];
                if (rbItem.TypeCode.ToString() == "1000")
                {
                    values = rbItem.Value.ToString().Split(new char[] { '|' });
                    if (values[0] == csKey)
                    {
                        // The matching entry gets its new value in place, so the key keeps its
                        // position and its application: for [1001 app, 1000 a|1, 1000 b|2],
                        // replacing a gives [app, a|9, b|2]. The count tot stays the same, so the
                        // rebuild loop below copies every entry.
                        arrl[i] = new TypedValue(1000, csKey + "|" + csValue);
                        // The old buffer is disposed and a fresh one is filled from the list.
                        // Assigning XData then writes the complete set back onto the object, which
                        // must be open for write; both SetXData overloads open it ForWrite.
                        // Returning right after the rebuild keeps the outer loop from running on
                        // with the reused index.
                        rb.Dispose();
                        rb = new ResultBuffer();
                        for (i = 0; i < tot; i++)
                        {
                            TypedValue tt = (TypedValue)arrl[i];
                            rb.Add(tt);
                        }
                        cEntity.XData = rb;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// setta Xdata
        /// </summary>
        /// <param name="id"></param>
        /// <param name="csApp"></param>
        /// <param name="csKey"></param>
        /// <param name="csData"></param>
        /// <param name="db"></param>
        /// <param name="ta"></param>
        /// <returns></returns>
        public bool SetXData(ObjectId cObj, String csApp, String csKey, String csData, Database db, Transaction ta)
        {
            // This overload works inside a transaction and database supplied by the caller and
            // takes no document lock itself. Its finally block commits the caller's transaction on
            // both the success path and the error path, so the caller gets the transaction back
            // already committed. An invalid or erased id returns false before the transaction is
            // touched.
            if (!cObj.IsValid || cObj.IsErased)
            {
                return false;
            }
            try
            {
                DBObject en = ta.GetObject(cObj, OpenMode.ForWrite);
                RegAppTable sym_regApp;
                // AutoCAD accepts xdata only when its 1001 application name is a record in the
                // RegAppTable. The name is therefore added on first use, and later calls find it
                // with Has.
                sym_regApp = (RegAppTable)ta.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);
                if (!sym_regApp.Has(csApp))
                {
                    RegAppTableRecord regApp = new RegAppTableRecord();
                    regApp.Name = csApp;
                    sym_regApp.Add(regApp);
                    ta.AddNewlyCreatedDBObject(regApp, true);
                }
                // An object without xdata gets a new buffer holding just this application and the
                // single "key|value" entry.
                if (en.XData == null)
                {
                    ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                    en.XData = rb;
                }
                else
                {
                    // The text form of the whole existing buffer is compared with one fixed
                    // string. When it matches exactly, the old xdata is dropped and replaced by
                    // this application and key alone. Any other content is merged instead of
                    // replaced.
                    if (en.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
                    {
                        ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                        en.XData = rb;
                    }
                    else
                    {
                        // Merge path. If the key already exists anywhere in the buffer, its value
                        // is replaced in place. Otherwise the application entry is added when it
                        // is absent and the pair is appended. For example, [1001 OTHER, 1000 x|1]
                        // with application NEW and key k becomes [OTHER, x|1, NEW, k|v].
                        ResultBuffer rb = en.XData;
                        string csV;
                        if (!RB_ExistData(rb, csKey, out csV))
                        {
                            if (!RB_ExistApp(rb, csApp))
                                rb.Add(new TypedValue(1001, csApp));
                            RB_AddData(rb, csKey, csData);
                            en.XData = rb;
                        }
                        else
                        {
                            RB_ReplaceData(en, rb, csKey, csData);
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Errors are shown in a message box and echoed on the command line, and the method
                // then returns false. The finally block still runs before that return, so anything
                // written before the exception is committed.
                Program.MessageBox(ex.ToString());
                Editor ed = this.ActiveEditor;
                ed.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
            finally
            {
                ta.Commit();
            }
            return true;
        }

        public bool SetXData(long cId, String csApp, String csKey, String csData)
        {
            // The long must be a value made by GetObjectIdValue in this session. It is the
            // object's in-memory pointer, so it cannot identify the object after the drawing is
            // reopened.
            IntPtr ptr = new IntPtr(cId);
            ObjectId cObj = new ObjectId(ptr);
            return SetXData(cObj, csApp, csKey, csData);
        }

        /// <summary>
        /// setta XData di ObjectId
        /// </summary>
        /// <param name="id"></param>
        /// <param name="csApp"></param>
        /// <param name="csKey"></param>
        /// <param name="csData"></param>
        /// <returns></returns>
        public bool SetXData(ObjectId cObj, String csApp, String csKey, String csData)
        {
            // Same logic as the overload that takes a transaction, but this one locks the active
            // document and runs in its own transaction. The lock lets the write go through when
            // the call does not come from a running command. The transaction is committed in
            // finally whether or not the write succeeded.
            if (!cObj.IsValid || cObj.IsErased)
            {
                return false;
            }
            Document doc = Program.PromptMng.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Program.PromptMng.ActiveDatabase;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject en = ta.GetObject(cObj, OpenMode.ForWrite);
                        RegAppTable sym_regApp;
                        sym_regApp = (RegAppTable)ta.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);
                        if (!sym_regApp.Has(csApp))
                        {
                            RegAppTableRecord regApp = new RegAppTableRecord();
                            regApp.Name = csApp;
                            sym_regApp.Add(regApp);
                            ta.AddNewlyCreatedDBObject(regApp, true);
                        }
                        if (en.XData == null)
                        {
                            ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                            en.XData = rb;
                        }
                        else
                        {
                            if (en.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
                            {
                                ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                                en.XData = rb;
                            }
                            else
                            {
                                ResultBuffer rb = en.XData;
                                string csV;
                                if (!RB_ExistData(rb, csKey, out csV))
                                {
                                    if (!RB_ExistApp(rb, csApp))
                                        rb.Add(new TypedValue(1001, csApp));
                                    RB_AddData(rb, csKey, csData);
                                    en.XData = rb;
                                }
                                else
                                {
                                    RB_ReplaceData(en, rb, csKey, csData);
                                }
                            }
                        }

                    }
                    catch (System.Exception ex)
                    {
                        Program.MessageBox(ex.ToString());
                        Editor ed = this.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                    finally
                    {
                        ta.Commit();
                    }
                }
            }
            return true;
        }

        public bool GetXData(long nId, string csApp, string csKey, out string csData)
        {
            IntPtr ptr = new IntPtr(nId);
            ObjectId cObj = new ObjectId(ptr);
            return GetXData(cObj, csApp, csKey, out csData);
        }

        public bool GetXData(ObjectId cObj, string csApp, string csKey, out string csData)
        {
            // The out value starts empty so that an invalid id returns false with "" as the value.
            csData = "";
            if (!cObj.IsValid || cObj.IsErased)
            {
                return false;
            }
            Document doc = Program.PromptMng.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Program.PromptMng.ActiveDatabase;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject en = ta.GetObject(cObj, OpenMode.ForRead);
                        ResultBuffer rb = en.XData;
                        if (rb != null)
                        {
                            // Each entry's value text is stored in csData while the loop looks for
                            // the application's 1001 entry. If the application is never found,
                            // false is returned and csData holds the text of the last entry
                            // scanned rather than "". For example, with [1001 A, 1000 k|5]:
                            // application A and key k give true and "5", while application B gives
                            // false and "k|5".
                            foreach (TypedValue rbItem in rb)
                            {
                                string csAppExists = rbItem.TypeCode.ToString();
                                csData = rbItem.Value.ToString();
                                if (csAppExists == "1001" && csData == csApp)
                                {
                                    // The application only gates the lookup. RB_ExistData then
                                    // searches the whole buffer, so a key written under another
                                    // application in the same object is also found.
                                    if (RB_ExistData(rb, csKey, out csData))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                }
                            }
                        }
                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        Program.MessageBox(ex.ToString());
                        Editor ed = this.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                    finally
                    {
                        // The transaction only read data. Committing it simply ends it.
                        ta.Commit();
                    }
                }
            }
        }

     
        /// <summary>
        /// Reads the XData of the object passed in as it stands, without opening a transaction of
        /// its own. The database fetched below is not used afterwards. The search rules, and the
        /// out value left on a false result, are the same as in the ObjectId overload.
        /// </summary>
        public bool GetXData(DBObject cEntity, string csApp, string csKey, out string csData)
        {
            csData = "";
            ObjectId cObj = cEntity.ObjectId;
            if (!cObj.IsValid || cEntity.ObjectId.IsErased)
            {
                return false;
            }
            Document doc = Program.PromptMng.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Program.PromptMng.ActiveDatabase;

                try
                {
                    ResultBuffer rb = cEntity.XData;
                    if (rb != null)
                    {
                        foreach (TypedValue rbItem in rb)
                        {
                            string csAppExists = rbItem.TypeCode.ToString();
                            csData = rbItem.Value.ToString();
                            if (csAppExists == "1001" && csData == csApp)
                            {
                                if (RB_ExistData(rb, csKey, out csData))
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    return false;
                }
                catch (System.Exception ex)
                {
                    Program.MessageBox(ex.ToString());
                    Editor ed = this.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Overload without a key. It returns the first pair stored under the application, whatever
        /// that pair's key is.
        /// </summary>
        public bool GetXData(ObjectId cObj, string csApp, out string csData)
        {
            csData = "";
            if (!cObj.IsValid || cObj.IsErased)
            {
                return false;
            }
            Document doc = Program.PromptMng.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Program.PromptMng.ActiveDatabase;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject en = ta.GetObject(cObj, OpenMode.ForRead);
                        ResultBuffer rb = en.XData;
                        if (rb != null)
                        {
                            foreach (TypedValue rbItem in rb)
                            {
                                string csAppExists = rbItem.TypeCode.ToString();
                                csData = rbItem.Value.ToString();
                                if (csAppExists == "1001" && csData == csApp)
                                {
                                    // Returns the value of the first "key|value" entry of this
                                    // application, whatever its key is.
                                    if (RB_ExistData(en.GetXDataForApplication(csApp), out csData))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                }
                            }
                        }
                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        Program.MessageBox(ex.ToString());
                        Editor ed = this.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                    finally
                    {
                        ta.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Stores the values as an Xrecord under key in the entity's extension dictionary, and
        /// creates that dictionary when needed. DBDictionary.SetAt replaces any record already
        /// stored under the same key. An id that is not an Entity writes nothing, yet the
        /// transaction is still committed.
        /// </summary>
        public void SetXrecord(ObjectId id, string key, TypedValue[] cValues)
        {
            Document doc = Program.PromptMng.ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                ResultBuffer rb = new ResultBuffer(cValues);
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    Entity cEntity = ta.GetObject(id, OpenMode.ForRead) as Entity;
                    if (cEntity != null)
                    {
                        // The entity is opened for read and upgraded only once it is known to be
                        // an Entity, because creating its extension dictionary needs write access.
                        cEntity.UpgradeOpen();
                        cEntity.CreateExtensionDictionary();
                        DBDictionary dict = (DBDictionary)ta.GetObject(cEntity.ExtensionDictionary, OpenMode.ForWrite);
                        Xrecord xrec = new Xrecord();
                        xrec.Data = rb;
                        dict.SetAt(key, xrec);
                        ta.AddNewlyCreatedDBObject(xrec, true);
                    }
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the Data of the Xrecord stored under key. It returns null when the id is not an
        /// Entity, and also when the entity has no extension dictionary or the key is missing,
        /// since both make the lookups throw and the catch turns that into null. No document lock
        /// is taken, and the transaction is disposed without commit, which ends a read-only
        /// transaction.
        /// </summary>
        public ResultBuffer GetXrecord(ObjectId id, string key)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            ResultBuffer outRb = new ResultBuffer();
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                Xrecord xrec = new Xrecord();
                Entity cEntity = ta.GetObject(id, OpenMode.ForRead, false) as Entity;
                if (cEntity != null)
                {
                    try
                    {
                        DBDictionary dict = (DBDictionary)ta.GetObject(cEntity.ExtensionDictionary, OpenMode.ForRead, false);
                        xrec = (Xrecord)ta.GetObject(dict.GetAt(key), OpenMode.ForRead, false);
                        return xrec.Data;
                    }
                    catch
                    {
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Regenerates the display while holding the document lock, then gives keyboard focus back
        /// to the AutoCAD window.
        /// </summary>
        public void Regen()
        {
            Document doc = this.ActiveDocument;
            using (doc.LockDocument())
            {
                this.ActiveEditor.Regen();
                /// porta il fuoco nella finestra di Autocad.
                SetFocusToActiveDocument();
            }
        }

        public void SendCommand(string csCommand)
        {
            Document doc = this.ActiveDocument;
            using (doc.LockDocument())
            {
                // The arguments are: activate the document, do not wrap up an inactive document,
                // and do not echo the command. The string is queued and runs when AutoCAD is next
                // idle, not before this method returns.
                doc.SendStringToExecute(csCommand, true, false, false);
            }

        }

        public void EscCommand()
        {
            // The pick-first selection is cleared first. ASCII 27, the Escape character, is then
            // queued as input to cancel whatever command is running.
            ClearImpliedSelection();
            char ch = (char)27;
            SendCommand(ch.ToString());
            /// porta il fuoco nella finestra di Autocad.
            SetFocusToActiveDocument();
        }

        public string GetApplicationName()
        {
            // The main window's title bar text. LoadLineTypeFile uses its prefix to choose the
            // linetype file.
            return Application.MainWindow.Text;
        }

        /// <summary>
        /// Loads a module through AutoCAD's dynamic linker. Any load failure is swallowed, so the
        /// caller cannot tell whether the module was loaded.
        /// </summary>
        public void LoadArx(string csFileArx)
        {
            try
            {
                SystemObjects.DynamicLinker.LoadModule(csFileArx, true, true);
            }
            catch
            {
            }
        }

        public bool DeleteEntity(long nObjectId)
        {
            // Turns the long id back into an ObjectId, in the pointer form produced by
            // GetObjectIdValue.
            ObjectId objectId = GetObjectId(nObjectId);
            return DeleteEntity(objectId);
        }

        /// <summary>
        /// cancella una entita data il suo ObjectId
        /// </summary>
        /// <param name="cObjectId">ObjectId</param>
        /// <returns>true oppure false</returns>
        private bool DeleteEntity(ObjectId cObjectId)
        {
            // An id that is invalid or already erased counts as a success, because the object is
            // already gone. Objects that are not entities return false. Any exception leaves the
            // transaction uncommitted, so the erase is discarded and false is returned.
            if (!cObjectId.IsValid || cObjectId.IsErased)
            {
                return true;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var cEntity = ta.GetObject(cObjectId, OpenMode.ForWrite) as Entity;
                        if (cEntity == null)
                        {
                            return false;
                        }
                        cEntity.UpgradeOpen();
                        cEntity.Erase();
                        cEntity.Dispose();
                        ta.Commit();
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
        /// Set the Viewport's height and center to include the extents of the database already in the database
        /// </summary> 
        /// <param name="db"></param>
        /// <returns></returns>
        public void SetViewportToExtents(Database db, ViewportTableRecord viewportTableRec)
        {
             // Fits the viewport record to the drawing extents while keeping the viewport's aspect
             // ratio. UpdateExt(true) recomputes Extmin and Extmax first. The view matrix is built
             // from the view direction, target and twist and then inverted, which turns world
             // coordinates into display coordinates. The extents box is moved into that space
             // before its size and centre are measured. Any exception is swallowed and can leave
             // the record partly changed. The ratio needs a non-zero viewport height.
             Document doc = ActiveDocument;
             using (DocumentLock docLock = doc.LockDocument())
             {
                 try
                 {
                     db.UpdateExt(true);

                     //  Work out the new aspect ratio & the view matrix
                     double ratio = viewportTableRec.Width / viewportTableRec.Height;
                     Matrix3d matWCStoDCS = Matrix3d.PlaneToWorld(viewportTableRec.ViewDirection);
                     matWCStoDCS = Matrix3d.Displacement(viewportTableRec.Target - Point3d.Origin) * matWCStoDCS;
                     matWCStoDCS = Matrix3d.Rotation(-viewportTableRec.ViewTwist, viewportTableRec.ViewDirection, viewportTableRec.Target) * matWCStoDCS;
                     matWCStoDCS = matWCStoDCS.Inverse();

                     //  Now work out the extents
                     Extents3d extents = new Extents3d(db.Extmin, db.Extmax);
                     extents.TransformBy(matWCStoDCS);

                     double width = extents.MaxPoint.X - extents.MinPoint.X;
                     double height = extents.MaxPoint.Y - extents.MinPoint.Y;
                     Point2d center = new Point2d((extents.MaxPoint.X + extents.MinPoint.X) * 0.5, (extents.MaxPoint.Y + extents.MinPoint.Y) * 0.5);

                     // Whichever dimension limits the fit wins. With ratio 2 (width/height),
                     // extents 100 wide and 20 high give 100 > 40, so the height becomes 50 and
                     // the width 100. Extents 40 wide and 50 high give 40 > 100 false, so the
                     // height stays 50 and the width becomes 100.
                     if (width > height * ratio)
                     {
                         height = width / ratio;
                     }

                     viewportTableRec.Height = height;
                     viewportTableRec.Width = height * ratio;
                     viewportTableRec.CenterPoint = center;
                 }
                 catch { }
             }
        }
 
        /// <summary>
        /// zoom
        /// </summary>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="nZoom"></param>
        public void ZoomCenter(double dX, double dY, int nZoom)
        {
            // Centres the active tiled viewport on (dX, dY). UpdateTiledViewportsInDatabase copies
            // the on-screen view into the viewport record before it is edited, and
            // UpdateTiledViewportsFromDatabase pushes the edited record back to the screen. Both
            // steps are needed for the change to show. Height and width both take nZoom, so 100
            // asks for a 100 by 100 drawing-unit window.
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                //  Get the current database and start a transaction
                Database db = doc.Database;
                Editor ed = doc.Editor;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    ed.UpdateTiledViewportsInDatabase();
                    //  Get the current viewport table record
                    ViewportTableRecord vptr = ta.GetObject(ed.ActiveViewportId, OpenMode.ForWrite)
                    
                                                                       as ViewportTableRecord;
                    //  Change the values as desired
                    Point2d ptNew = new Point2d(dX, dY);
                    vptr.Height = nZoom;
                    vptr.Width = nZoom;
                    vptr.CenterPoint = ptNew;

                    ed.UpdateTiledViewportsFromDatabase();
                    //  Commit any changes
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// zoom all
        /// </summary>
        /// <param name="database"></param>
        public void ZoomExtents(Database database)
        {
            // Uses the stored Extmin and Extmax as they stand, without recomputing them, and works
            // in world coordinates. For min (0,0) and max (10,4) the view is centred at (5,2), 10
            // wide and 4 high. No document lock is taken here.
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            ViewTableRecord view = new ViewTableRecord();

            Point3d min = database.Extmin;
            Point3d max = database.Extmax;
            Point3d extrema = min + (max - min) / 2;
            view.CenterPoint = new Point2d(extrema.X, extrema.Y);
            view.Height = database.Extmax.Y - database.Extmin.Y;
            view.Width = database.Extmax.X - database.Extmin.X;

            ed.SetCurrentView(view);
        }

        /// <summary>
        /// Uses the same viewport read, edit and write-back order as ZoomCenter, with
        /// SetViewportToExtents doing the fit in between.
        /// </summary>
        public void ZoomExtents()
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                //  Get the current database and start a transaction
                Database db = doc.Database;
                Editor ed = doc.Editor;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    ed.UpdateTiledViewportsInDatabase();
                    //  Get the current viewport table record
                    ViewportTableRecord vptr = ta.GetObject(ed.ActiveViewportId, OpenMode.ForWrite)
                                                                                as ViewportTableRecord;
                    SetViewportToExtents(db, vptr);
                    ed.UpdateTiledViewportsFromDatabase();
                    //  Commit any changes
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// Asks the user to pick one entity; any status other than OK returns without zooming. The
        /// entity's extents are read in world coordinates, moved through the inverse of the current
        /// UCS, and their corners are passed to ZoomWin.
        /// </summary>
        public void ZoomToEntity()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;
                PromptEntityOptions peo = new PromptEntityOptions("\nSelect an entity:");

                PromptEntityResult per = ed.GetEntity(peo);

                if (per.Status != PromptStatus.OK)
                    return;

                Extents3d ext;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    Entity ent = (Entity)ta.GetObject(per.ObjectId, OpenMode.ForRead);
                    ext = ent.GeometricExtents;
                    ta.Commit();
                }
                ext.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());
                ZoomWin(ext.MinPoint.X, ext.MinPoint.Y, ext.MaxPoint.X, ext.MaxPoint.Y);  
            }    
        }

        /// <summary>
        /// Expects the lower-left corner first. For (0,0) and (20,10) the view is centred at
        /// (10,5), 20 wide and 10 high. Passing the corners in swapped order gives a negative width
        /// and height.
        /// </summary>
        public void ZoomWin(double dMinX, double dMinY, double dMaxX, double dMaxY)
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = doc.Database;
                Editor ed = doc.Editor;
                /// deve essere il transazione perchè 
                /// si riferisce ad oggetto di Autocad
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    Point2d cA = new Point2d(dMinX, dMinY);
                    Point2d cB = new Point2d(dMaxX, dMaxY);
                    ViewTableRecord view = new ViewTableRecord();
                    view.CenterPoint = cA + ((cB - cA) / 2.0);
                    view.Height = cB.Y - cA.Y;
                    view.Width = cB.X - cA.X;
                    ed.SetCurrentView(view);
                    ta.Commit();
                }
            }
        }

        public long GetObjectIdValue(ObjectId cId)
        {            
            // Produces the long id used across this class's public methods; GetObjectId turns it
            // back into an ObjectId. ObjectId.Null maps to 0, so a creation that failed reports id
            // 0.
            return cId.OldIdPtr.ToInt64();
        }

        public Autodesk.AutoCAD.Colors.Color GetColorFromIndex(short nColorIndex)
        {
            // Builds an AutoCAD Color from an ACI index, using the ByAci colour method.
            Autodesk.AutoCAD.Colors.Color color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, nColorIndex);
            return color;
        }

        /// <summary>
        /// Every Add method funnels through here. The entity is appended to model space and
        /// registered with the transaction, and its ObjectId becomes available once it is appended.
        /// A layer is assigned only when a name is given. A name that is not in the layer table
        /// makes the assignment throw, which returns false with nothing added and cEntityId left
        /// Null.
        /// </summary>
        public bool AddEntityToDatabase(Entity cEntity, string csLayerName, out  ObjectId cEntityId)
        {
            cEntityId = ObjectId.Null;
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = ActiveDatabase;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord record = (BlockTableRecord)ta.GetObject(
                        table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    try
                    {
                        if (!String.IsNullOrEmpty(csLayerName))
                        {
                            cEntity.Layer = csLayerName;
                        }
                        record.AppendEntity(cEntity);
                        db.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                        cEntityId = cEntity.ObjectId;
                        ta.Commit();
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
        /// The circle is built in memory and only reaches the drawing through AddEntityToDatabase,
        /// which commits its own nested transaction. nId is the long form of the new circle's id.
        /// </summary>
        public bool AddCircle(double dX, double dY, double dZ, double dRadius, string csLayer, out long nId)
        {
            nId = 0;
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    Circle cc = new Circle();
                    cc.Radius = dRadius;
                    cc.Center = new Point3d(dX, dY, dZ);
                    ObjectId id;
                    // On failure the id is Null, nId becomes 0 and false is returned.
                    bool bRc = AddEntityToDatabase(cc, csLayer, out id);
                    nId = GetObjectIdValue(id);
                    return bRc;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds single-line text at the given insertion position and height, then adds it to
        /// model space. Any exception sets nId to 0 and returns false.
        /// </summary>
        public bool AddText(string csText, double dPosX, double dPosY, double dPosZ, double dHeight, string csLayer,out long nId)
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    DBText text = new DBText();
                    text.TextString = csText;
                    text.Height = dHeight;
                    text.Position = new Point3d(dPosX, dPosY, dPosZ);
                    ObjectId id;
                    bool bRc = AddEntityToDatabase(text, csLayer, out id);
                    nId = GetObjectIdValue(id);
                    return bRc;
                }
                catch
                {
                    nId = 0;
                    return false;
                }
            }
        }

        /// <summary>
        /// A point entity at the given position. The id is handled exactly as in AddCircle.
        /// </summary>
        public bool AddPoint(double dPosX, double dPosY, double dPosZ, string csLayer, out long nId)
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    DBPoint point = new DBPoint(new Point3d(dPosX, dPosY, dPosZ));
                    ObjectId id;
                    bool bRc = AddEntityToDatabase(point, csLayer, out id);
                    nId = GetObjectIdValue(id);
                    return bRc;
                }
                catch
                {
                    nId = 0;
                    return false;
                }
            }
        }

        public void Test(int n = 0)
        {
        }

        /// <summary>
        /// The colour index is applied directly. The linetype is applied only when GetLineTypeId
        /// finds that name in the linetype table; otherwise the line keeps its default linetype and
        /// is still added.
        /// </summary>
        public bool AddLine(double dPointX, double dPointY, double dPointZ,
            double dPointX2, double dPointY2, double dPointZ2,
            string csLayer, int nColorIndex, string csLineType, out long nId)
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    Point3d pointStart = new Point3d(dPointX, dPointY, dPointZ);
                    Point3d pointEnd = new Point3d(dPointX2, dPointY2, dPointZ2);
                    Line lineNew = new Line(pointStart, pointEnd);
                    lineNew.ColorIndex = nColorIndex;
                    ObjectId idLinetype;
                    if (GetLineTypeId(csLineType, out idLinetype))
                    {
                        lineNew.LinetypeId = idLinetype;
                    }
                    ObjectId id;
                    bool bRc = AddEntityToDatabase(lineNew, csLayer, out id);
                    nId = GetObjectIdValue(id);
                    return bRc;
                }
                catch
                {
                    nId = 0;
                    return false;
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but without colour or linetype, so the line keeps the entity
        /// defaults.
        /// </summary>
        public bool AddLine(double dPointX, double dPointY, double dPointZ,
           double dPointX2, double dPointY2, double dPointZ2,
           string csLayer, out long nId)
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    Point3d pointStart = new Point3d(dPointX, dPointY, dPointZ);
                    Point3d pointEnd = new Point3d(dPointX2, dPointY2, dPointZ2);
                    Line lineNew = new Line(pointStart, pointEnd);
                    ObjectId id;
                    bool bRc = AddEntityToDatabase(lineNew, csLayer, out id);
                    nId = GetObjectIdValue(id);
                    return bRc;
                }
                catch
                {
                    nId = 0;
                    return false;
                }
            }
        }

        /// <summary>
        /// Looks the name up in the working database's linetype table. A name that is missing, or
        /// any exception, returns false with the id left as ObjectId.Null.
        /// </summary>
        public bool GetLineTypeId(string csLineType, out ObjectId id)
        {
            id = ObjectId.Null;

            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = HostApplicationServices.WorkingDatabase;

                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LinetypeTable ltt = (LinetypeTable)ta.GetObject(db.LinetypeTableId, OpenMode.ForRead);
                        if (ltt.Has(csLineType))
                        {
                            id = ltt[csLineType];
                            ta.Commit();
                            return true;
                        }
                        else
                        {
                            ta.Commit();
                            return false;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the two named linetypes from acad.lin, or from a second file when the main window
        /// title starts with a fixed prefix. Loading a linetype throws if it is already present or
        /// cannot be found. Because one catch covers both loads, an exception from the first load
        /// also skips the second.
        /// </summary>
        public void LoadLineTypeFile()
        {
            /// tutte le volte devo caricare il file linea
            try
            {
                string csFIleName = "acad.lin";
                if (this.GetApplicationName().StartsWith("Analist"))
                {
                    csFIleName = "anls.lin";
                }
                string csName = "TRATTEGGIATA";
                HostApplicationServices.WorkingDatabase.LoadLineTypeFile(csName, csFIleName);
                csName = "PUNTO";
                HostApplicationServices.WorkingDatabase.LoadLineTypeFile(csName, csFIleName);
            }
            catch
            {                
            }
        }

        /// <summary>
        /// Returns the line's angle in radians as computed by AutoCAD's Line.Angle, measured from
        /// the X axis. For (0,0,0) to (0,1,0) the result is π/2. The line is never added to the
        /// drawing.
        /// </summary>
        public double GetLineAngle(AnJobs.AnPoint3d cPointS, AnJobs.AnPoint3d cPointE)
        {
            Point3d pointStart = new Point3d(cPointS.X, cPointS.Y, cPointS.Z);
            Point3d pointEnd = new Point3d(cPointE.X, cPointE.Y, cPointE.Z);
            Line lineNew = new Line(pointStart, pointEnd);
            double dA = lineNew.Angle;            
            return dA;
        }

        /// <summary>
        /// Each array must hold exactly three coordinates, or the Point3d constructor throws and
        /// the method returns false. The four flags make all edges of the three-point face visible.
        /// </summary>
        public bool AddFace(double[] cPoint1, double[] cPoint2, double[] cPoint3, string csLayer, out long nId)
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    Point3d point1 = new Point3d(cPoint1);
                    Point3d point2 = new Point3d(cPoint2);
                    Point3d point3 = new Point3d(cPoint3);
                    Face face = new Face(point1, point2, point3, true, true, true, true);
                    ObjectId id;
                    bool bRc = AddEntityToDatabase(face, csLayer, out id);
                    nId = GetObjectIdValue(id);
                    return bRc;
                }
                catch
                {
                    nId = 0;
                    return false;
                }
            }
        }

        public bool AddPolyline(List<AnJobs.AnPoint3d> cPolyPoints, string csLayerName, bool bIsClosed, out double dArea, out long dObjectId)
        {
            // Shorthand for an unfilled polyline; -1 as the colour index means the colour is left
            // unchanged.
            return AddPolyline(cPolyPoints, csLayerName, bIsClosed, false, -1, out dArea, out dObjectId);
        }

        public bool AddPolyline(List<AnJobs.AnPoint3d> cPolyPoints, string csLayerName, bool bIsClosed, bool bIsFilled, short nColorIndex, out double dArea, out long dObjectId)
        {
            dArea = 0;
            dObjectId = 0;
            // Fewer than two points cannot form a segment, so the method returns false with area
            // and id both 0.
            if (cPolyPoints.Count < 2)
            {
                return false;
            }
            Autodesk.AutoCAD.Geometry.Vector3d vec = new Autodesk.AutoCAD.Geometry.Vector3d(0.0, 0.0, 1.0);
            Autodesk.AutoCAD.Geometry.Plane plane = new Autodesk.AutoCAD.Geometry.Plane(new Point3d(0, 0, 0), vec);
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Autodesk.AutoCAD.Geometry.Point2d cPoint;
                Polyline cPolyline = new Polyline(cPolyPoints.Count);
                // Only X and Y are kept; each point's Z is dropped. Zero bulge and zero start and
                // end widths make every segment straight and thin.
                for (int i = 0; i < cPolyPoints.Count; i++)
                {
                    AnJobs.AnPoint3d cPt = cPolyPoints[i];
                    double px = cPt.X;
                    double py = cPt.Y;
                    cPoint = new Autodesk.AutoCAD.Geometry.Point2d(px, py);
                    cPolyline.AddVertexAt(i, cPoint, 0, 0, 0);
                }
                cPolyline.Closed = bIsClosed;
                
                if (nColorIndex != -1)
                {
                    cPolyline.ColorIndex = nColorIndex;
                }
                ObjectId IdRetVar;
                bool bRc= AddEntityToDatabase(cPolyline, csLayerName, out IdRetVar);
                // The area is read only after a successful add. The id comes from the polyline
                // itself, so it is 0 when the add failed.
                if (bRc)
                {
                    dArea = cPolyline.Area;
                }                
                dObjectId = GetObjectIdValue(cPolyline.ObjectId);
                return bRc;
            }
        }

        /// <summary>
        /// Unlike AddPolyline, this keeps each point's Z by building a simple 3D polyline. Fewer
        /// than two points return false, and the closed flag joins the last vertex back to the
        /// first.
        /// </summary>
        public bool AddPolyline3d(List<AnJobs.AnPoint3d> cPolyPoints, string csLayerName, bool bIsClosed, out long dObjectId)
        {
            dObjectId = 0;
            if (cPolyPoints.Count < 2)
            {
                return false;
            }
            Autodesk.AutoCAD.Geometry.Vector3d vec = new Autodesk.AutoCAD.Geometry.Vector3d(0.0, 0.0, 1.0);
            Autodesk.AutoCAD.Geometry.Plane plane = new Autodesk.AutoCAD.Geometry.Plane(new Point3d(0, 0, 0), vec);
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {   
                /// crea punti
                Point3dCollection cPointsCollection = new Point3dCollection();                
                foreach (AnJobs.AnPoint3d cPt in cPolyPoints)
                {
                    cPointsCollection.Add(new Point3d(cPt.X, cPt.Y, cPt.Z));
                }
                /// crea la figura
                Polyline3d cPolyline = new Polyline3d(Autodesk.AutoCAD.DatabaseServices.Poly3dType.SimplePoly, cPointsCollection, false);
                cPolyline.Closed = bIsClosed;
                /// aggiunge al database di Autocad
                ObjectId IdRetVar;
                bool bRc = AddEntityToDatabase(cPolyline, csLayerName, out IdRetVar);                
                dObjectId = GetObjectIdValue(cPolyline.ObjectId);
                return bRc;
            }
        }

        /// <summary>
        /// Hatches the closed boundary whose long id is passed in, with a predefined pattern and
        /// scale, and can send the hatch to the bottom of the draw order. An erased or invalid
        /// boundary id returns false at once. Any exception returns false before Commit, so nothing
        /// is kept.
        /// </summary>
        public bool AddHatch(long nPolyId, string csLayer, double dPatternScale, string csPatternName, short nColorIndex, bool bDrawOrderBottom, out long nObjectId)
        {
            nObjectId = 0;
            ObjectId id = GetObjectId(nPolyId);
            if (id.IsErased || !id.IsValid)
            {
                return false;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = HostApplicationServices.WorkingDatabase;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    Editor ed = ActiveEditor;
                    try
                    {
                        BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForWrite);
                        BlockTableRecord record = (BlockTableRecord)ta.GetObject(
                            table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        Point2d point = new Point2d(0, 0);
                        ObjectIdCollection objIDs = new ObjectIdCollection();
                        objIDs.Add(id);
                        Hatch hatch = new Hatch();
                        /// Set the normal of the polyline
                        Vector3d normal = new Vector3d(0.0, 0.0, 1.0);
                        hatch.Normal = normal;
                        /// Set the elevation of the polyline
                        hatch.Elevation = 0.0;
                        /// Set the pattern scale of the hatch
                        hatch.PatternScale = dPatternScale;
                        /// Set the hatch pattern type and pattern
                        hatch.SetHatchPattern(HatchPatternType.PreDefined, csPatternName);
                        /// colore
                        if (nColorIndex != -1)
                        {
                            // The colour is set only when the index is not -1.
                            hatch.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, nColorIndex);
                        }
                        /// layer
                        if (!String.IsNullOrEmpty(csLayer))
                        {
                            hatch.Layer = csLayer;
                        }
                        // The hatch is appended and registered with the transaction before
                        // Associative and AppendLoop are set. Associativity ties it to the
                        // boundary object by id, and that needs the hatch to be resident in the
                        // database.
                        record.AppendEntity(hatch);
                        ta.AddNewlyCreatedDBObject(hatch, true);
                        hatch.Associative = true;
                        /// Append the outer boundary                        
                        hatch.AppendLoop(HatchLoopTypes.External, objIDs);
                        ///Evaluate the hatch
                        hatch.EvaluateHatch(true);
                        nObjectId = GetObjectIdValue(hatch.ObjectId);
                        objIDs.Dispose();

                        // Model space is downgraded to read before its draw order table is opened
                        // for write, and the new hatch is moved beneath everything else in model
                        // space.
                        if (bDrawOrderBottom)
                        {
                            ObjectIdCollection cObjectIdCollection = new ObjectIdCollection();
                            cObjectIdCollection.Add(hatch.ObjectId);
                            record.DowngradeOpen();
                            DrawOrderTable drawOrderTable = (DrawOrderTable)ta.GetObject(record.DrawOrderTableId, OpenMode.ForWrite);
                            drawOrderTable.MoveToBottom(cObjectIdCollection);
                        }
                        record.Dispose();
                        table.Dispose();
                        ta.Commit();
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
        /// Despite the method's name, true moves the entity to the top of the draw order and false
        /// to the bottom. The transaction is committed in finally, including after a swallowed
        /// exception.
        /// </summary>
        public void MoveToBottom(long nId, bool bIsTop)
        {
            ObjectId cObjectIdSel = GetObjectId(nId);
            if (cObjectIdSel == ObjectId.Null || !cObjectIdSel.IsValid || cObjectIdSel.IsErased)
            {
                return;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = HostApplicationServices.WorkingDatabase;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForWrite);
                        BlockTableRecord record = (BlockTableRecord)ta.GetObject(
                            table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        Entity obj = ta.GetObject(cObjectIdSel, OpenMode.ForWrite) as Entity;
                        ObjectIdCollection cObjectIdCollection = new ObjectIdCollection();
                        cObjectIdCollection.Add(cObjectIdSel);
                        record.DowngradeOpen();
                        DrawOrderTable drawOrderTable = (DrawOrderTable)ta.GetObject(record.DrawOrderTableId, OpenMode.ForWrite, false);
                        if (bIsTop)
                        {
                            drawOrderTable.MoveToTop(cObjectIdCollection);
                        }
                        else
                        {
                            drawOrderTable.MoveToBottom(cObjectIdCollection);
                        }
                        record.Dispose();
                        table.Dispose();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        ta.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Offsets the polyline by the distance on both sides and keeps the curve with the smaller
        /// area as the inner one. For a 10 by 10 square offset by 1, the two curves enclose 64 and
        /// 144, so the 8 by 8 curve is added. If either offset yields no polyline, the method
        /// returns false. The result goes onto the default layer, and its id is 0 when the add
        /// fails.
        /// </summary>
        public bool DrawPolyOffsetInside(long nPolyId, double dOffset, out long nPolyOffsetId)
        {
            nPolyOffsetId = 0;
            DBObject cEntity;
            bool bRc = GetEntityById(nPolyId, out cEntity);
            if (bRc == false)
            {
                return false;
            }
            Polyline cPolyline = cEntity as Polyline;
            if (cPolyline == null)
            {
                return false;
            }
            Polyline cPolyline1 = null; //OffsetCurves
            Polyline cPolyline2 = null; //OffsetCurves
            DBObjectCollection cObjCollection = cPolyline.GetOffsetCurves(-dOffset);
            if (cObjCollection.Count > 0)
            {
                cPolyline1 = cObjCollection[0] as Polyline;
            }
            cObjCollection = cPolyline.GetOffsetCurves(dOffset);
            if (cObjCollection.Count > 0)
            {
                cPolyline2 = cObjCollection[0] as Polyline;
            }
            if (cPolyline1 == null || cPolyline2 == null)
            {
                return false;
            }
            Polyline cPolylinePlot1;
            if (cPolyline1.Area > cPolyline2.Area)
            {
                cPolylinePlot1 = cPolyline2;
            }
            else 
            {
                cPolylinePlot1 = cPolyline1;
            }
            ObjectId outObjId;
            AddEntityToDatabase(cPolylinePlot1, "", out outObjId);
            nPolyOffsetId = this.GetObjectIdValue(outObjId);  
            return true;
        }

        /// <summary>
        /// prima della INSERIMENTO DEL BLOCK DEVE ESSERE CREATA
        /// IL SUO DEFINITION
        /// </summary>
        /// <param name="database"></param>
        /// <param name="BlkName"></param>
        /// <returns></returns>
        public bool CreateBlock(string csBlockName, out long nBlockId)
        {
            nBlockId = 0;
            try
            {
                Document doc = ActiveDocument;
                using (DocumentLock docLock = doc.LockDocument())
                {
                    Database db = doc.Database;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord record = null;
                        ObjectId idBlockReference;
                        if (!table.Has(csBlockName))
                        {
                            record = new BlockTableRecord();
                            record.Name = csBlockName;
                            table.UpgradeOpen();
                            idBlockReference = table.Add(record);
                            ta.AddNewlyCreatedDBObject(record, true);
                            //Add new block reference
                            BlockTableRecord block_space = (BlockTableRecord)ta.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                            BlockReference block_reference = new BlockReference(new Point3d(0, 0, 0), idBlockReference);
                            block_space.AppendEntity(block_reference);
                            ta.AddNewlyCreatedDBObject(block_reference, true);                                                        
                        }
                        else
                        {
                            record = (BlockTableRecord)ta.GetObject(table[csBlockName], OpenMode.ForWrite);
                            idBlockReference = record.Id;
                        }
                        nBlockId = GetObjectIdValue(idBlockReference);
                        ta.Commit();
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
        /// inserisce blocco, correttamente, il blocco deve prima essere creato con Createblock
        /// </summary>
        /// <param name="database"></param>
        /// <param name="BlkName"></param>
        /// <returns></returns>
        public bool AddBlockReference(string csBlockName, AnJobs.AnPoint3d cPosition, string csLayer, List<long> cEntsId, out long nBlockId)
        {
            nBlockId = 0;
            try
            {
                Document doc = ActiveDocument;
                using (DocumentLock docLock = doc.LockDocument())
                {
                    Database db = doc.Database;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord record = null;
                        ObjectId idBlockReference;
                        if (!table.Has(csBlockName))
                        {
                            record = new BlockTableRecord();
                            record.Name = csBlockName;
                            table.UpgradeOpen();
                            idBlockReference = table.Add(record);
                            ta.AddNewlyCreatedDBObject(record, true);
                        }
                        else
                        {
                            // An existing definition is opened for write so that further clones
                            // can be appended to it.
                            record = (BlockTableRecord)ta.GetObject(table[csBlockName], OpenMode.ForWrite);
                            idBlockReference = record.Id;
                        }
                        /// aggiungo entita' a BlockTableRecord
                        if (cEntsId != null)
                        {
                            foreach (long cId in cEntsId)
                            {
                                DBObject cEnt;
                                // A copy of each entity is appended to the definition; the
                                // original stays where it is.
                                GetEntityById(cId, out cEnt);
                                Entity cCopy = (cEnt as Entity).Clone() as Entity;
                                record.AppendEntity(cCopy);
                                ta.AddNewlyCreatedDBObject(cCopy, true);
                            }
                        }
                        //Add new block reference
                        BlockTableRecord block_space = (BlockTableRecord)ta.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        BlockReference block_reference = new BlockReference(new Point3d(cPosition.X, cPosition.Y, cPosition.Z), idBlockReference);
                        block_space.AppendEntity(block_reference);
                        ta.AddNewlyCreatedDBObject(block_reference, true);
                        if (!String.IsNullOrEmpty(csLayer))
                        {
                            block_reference.Layer = csLayer;
                        }
                        ta.Commit();
                        nBlockId = GetObjectIdValue(block_reference.ObjectId);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void ClearImpliedSelection()
        {
            // Passing an empty id array clears the pick-first selection.
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Editor ed = ActiveEditor;
                ed.SetImpliedSelection(new ObjectId[0]);
            }
        }

        /// <summary>
        /// Status codes: 0 means a point was picked, 1 is an error, 2 is cancelled and 3 is Enter
        /// with no point, which AllowNone permits. On any non-zero code cPoint stays at (0,0,0). A
        /// base point makes AutoCAD draw a rubber-band line from it while the user picks.
        /// </summary>
        public int SelectPoint(string csPrompt, bool bUseBasePoint, AnJobs.AnPoint3d cBasePoint, out AnJobs.AnPoint3d cPoint)
        {
            if (String.IsNullOrEmpty(csPrompt))
            {
                csPrompt = "\nSelezionare un Punto";
            }
            else
            {
                csPrompt = "\n" + csPrompt;
            }
            cPoint = new AnJobs.AnPoint3d(0, 0, 0);
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                SetFocusToActiveDocument();
                PromptPointOptions ppr = new PromptPointOptions(csPrompt);
                ppr.AllowNone = true;

                if (bUseBasePoint)
                {
                    ppr.UseBasePoint = true;
                    ppr.BasePoint = new Point3d(cBasePoint.X, cBasePoint.Y, cBasePoint.Z);
                }

                Editor ed = ActiveEditor;
                PromptPointResult prr = ed.GetPoint(ppr);
                if (prr.Status == PromptStatus.Error)
                {
                    return 1;
                }
                else if (prr.Status == PromptStatus.Cancel)
                {
                    return 2;
                }
                else if (prr.Status == PromptStatus.None)
                {
                    return 3;
                }
                cPoint = new AnJobs.AnPoint3d(prr.Value.X, prr.Value.Y, prr.Value.Z);                                
                return 0;
            }
        }

        public int SelectPolyline(out List<AnJobs.AnPoint3d> cPolyPoints)
        {
            cPolyPoints = new List<AnJobs.AnPoint3d>();
            DBObject cEntity;
            // The filter lists both lightweight and old-style polyline DXF names, separated by a
            // comma. Selection codes pass through unchanged, and 1 is returned when the vertices
            // cannot be read.
            int nRetVal = SelectEntity("LWPOLYLINE,POLYLINE", "Selezionare una polilinea", out cEntity);
            if (nRetVal > 0)
            {
                return nRetVal;
            }
            if (!AnPolylineMng.GetPoints3DFromPolylineId(cEntity.ObjectId, out cPolyPoints))
            {
                return 1;
            }
            return 0;
        }

        public int SelectEntity(string csType, string csPrompt, out long cEntityId)
        {
            cEntityId = 0;
            DBObject cEntity;
            int nRetVal = SelectEntity(csType, csPrompt, out cEntity);
            if (nRetVal > 0)
            {
                return nRetVal;
            }
            // Produces the same pointer-based long as GetObjectIdValue.
            cEntityId = cEntity.ObjectId.OldIdPtr.ToInt64();
            return 0;
        }

        /// <summary>
        /// Returns 0 and the first picked object, 1 on error, or 2 on cancel or when nothing was
        /// selected. SingleOnly ends the selection after one pick. A non-empty type goes in as a
        /// DXF group 0 filter, whose value may list several comma-separated names such as
        /// "LINE,CIRCLE".
        /// </summary>
        private int SelectEntity(string csType, string csPrompt, out DBObject cEntity)
        {
            cEntity = null;
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                SetFocusToActiveDocument();
                ClearImpliedSelection();
                if (String.IsNullOrEmpty(csPrompt))
                {
                    csPrompt = "\nSelect a single entity";
                }
                else
                {
                    csPrompt = "\n" + csPrompt;
                }
                Editor ed = ActiveEditor;
                PromptSelectionOptions selOpts = new PromptSelectionOptions();
                selOpts.MessageForAdding = csPrompt;
                selOpts.SingleOnly = true;
                PromptSelectionResult selRes;
                if (!String.IsNullOrEmpty(csType))
                {
                    TypedValue[] values = new TypedValue[1];
                    object valueToBeSelect = csType;
                    values[0] = new TypedValue(0, valueToBeSelect);
                    SelectionFilter fil = new SelectionFilter(values);
                    selRes = ed.GetSelection(selOpts, fil);
                }
                else
                {
                    selRes = ed.GetSelection(selOpts);
                }
                if (selRes.Status == PromptStatus.Error)
                {
                    return 1;
                }
                else if (selRes.Status == PromptStatus.Cancel)
                {
                    return 2;
                }
                SelectionSet selSet = selRes.Value;
                if (selSet == null)
                {
                    return 2;
                }
                try
                {
                    ObjectId[] objectIdsInSelectionSet = selSet.GetObjectIds();
                    if (objectIdsInSelectionSet.Length > 0)
                    {
                        GetEntityById(objectIdsInSelectionSet[0], out cEntity);
                        return 0;
                    }
                }
                catch
                {
                    return 1;
                }
                return 2;
            }
        }

        /// <summary>
        /// The inverse of GetObjectIdValue: 0 gives ObjectId.Null, which every caller rejects.
        /// </summary>
        public ObjectId GetObjectId(long nId)
        {
            /// FARE ATTENZIONE ALL'ID NEGATIVo
            return new ObjectId(new IntPtr(nId));
        }

        private bool GetEntityById(long nId, out DBObject cEntity)
        {
            ObjectId cObjectId = GetObjectId(nId);
            return GetEntityById(cObjectId, out cEntity);
        }

        /// <summary>
        /// Rejects Null, invalid or erased ids, then fetches the object for read and commits the
        /// transaction before returning it. Any exception returns false with cEntity null.
        /// </summary>
        public bool GetEntityById(ObjectId cObjectId, out DBObject cEntity)
        {
            cEntity = null;
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
            {
                return false;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = ActiveDatabase;
                try
                {
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        cEntity = ta.GetObject(cObjectId, OpenMode.ForRead) as DBObject;
                        ta.Commit();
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
        /// Returns "" both when the id does not resolve and when the object is not single-line
        /// text.
        /// </summary>
        public string GetTextFromId(long nId)
        {
            DBObject cEntity;
            bool bRc = GetEntityById(nId, out cEntity);
            if (!bRc)
            {
                return "";
            }
            if (cEntity is DBText)
            {
                return ((cEntity as DBText).TextString);
            }
            return "";
        }

        /// <summary>
        /// Returns 1 on error and 2 on cancel. Any other status, including Enter under AllowNone,
        /// returns 0 with pr.Value. A prompt that is given is used as it is, with no leading
        /// newline added.
        /// </summary>
        public int GetValue(double dDefaultValue, out double cValue, string csPrompt)
        {
            cValue = 0;
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                if (String.IsNullOrEmpty(csPrompt))
                {
                    csPrompt = "\nInsert a value";
                }
                PromptDoubleOptions opts = new PromptDoubleOptions(csPrompt);
                opts.DefaultValue = dDefaultValue;
                opts.AllowNone = true;
                Editor ed = ActiveEditor;
                PromptDoubleResult pr = ed.GetDouble(opts);
                if (pr.Status == PromptStatus.Error)
                {
                    return 1;
                }
                else if (pr.Status == PromptStatus.Cancel)
                {
                    return 2;
                }
                cValue = pr.Value;
                return 0;
            }
        }

        /// <summary>
        /// Same status pattern as GetValue; csDefault is offered as the default answer.
        /// </summary>
        public int GetText(out string cText, string csPrompt, string csDefault)
        {
            cText = "";
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                if (String.IsNullOrEmpty(csPrompt))
                {
                    csPrompt = "\nInsert a value";
                }
                PromptStringOptions opts = new PromptStringOptions(csPrompt);
                opts.DefaultValue = csDefault;
                Editor ed = ActiveEditor;
                PromptResult r = ed.GetString(opts);
                if (r.Status == PromptStatus.Error)
                {
                    return 1;
                }
                else if (r.Status == PromptStatus.Cancel)
                {
                    return 2;
                }
                cText = r.StringResult;
                return 0;
            }
        }

        /// <summary>
        /// Subscribes cEntity_Modified to the object's Modified event. Each call adds one more
        /// subscription, so registering the same id twice runs the handler twice for every change.
        /// </summary>
        public bool AddEventModifiedToEntiy(long nEntId)
        {
            DBObject cEntity = null;
            ObjectId cId = GetObjectId(nEntId);
            if (cId == ObjectId.Null || !cId.IsValid || cId.IsErased)
            {
                return false;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = ActiveDatabase;
                try
                {
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        cEntity = ta.GetObject(cId, OpenMode.ForRead);
                        cEntity.Modified += new EventHandler(cEntity_Modified);
                        ta.Commit();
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
        /// Reacts to changes of watched entities. Erased entities and undo operations are ignored.
        /// Objects whose xdata has the fiducial key are ignored, and only objects with the
        /// point-name key go on. That key's value and the new position are passed to the engine. A
        /// changed circle is deleted before the call; a changed point is left in place.
        /// </summary>
        public void cEntity_Modified(object senderObj, EventArgs evtArgs)
        {
            Entity cEnt = senderObj as Entity;
            if (cEnt == null)
            {
                return;
            }
            if (cEnt.IsErased || cEnt.IsUndoing)
            {
                return;
            }            
            long nId = GetObjectIdValue(cEnt.ObjectId);            

            /// AN_FIDUCIALE_NAME
            string cs;
            bool bRc = Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_FIDUCIALE_NAME", out cs);
            if (bRc)
            {
                return;
            }

            /// AN_POINT_NAME
            bRc = Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_POINT_NAME", out cs);
            if (!bRc)
            {
                return;
            }

            /// redo da file
            if (senderObj is Circle)
            {
                Circle cPoint = senderObj as Circle;
                Point3d cPtNew = cPoint.Center;
                DeleteEntity(nId);
                Program.EngineMng.MovePointToCoord(cs, cPtNew.X, cPtNew.Y, cPtNew.Z);
            }
            else if (senderObj is DBPoint)
            {
                DBPoint cPoint = senderObj as DBPoint;
                Point3d cPtNew = cPoint.Position;
                Program.EngineMng.MovePointToCoord(cs, cPtNew.X, cPtNew.Y, cPtNew.Z);
            }
        }

        /// <summary>
        /// Converts the long id and hands the work to AnPolylineMng, which also returns the area.
        /// </summary>
        public bool GetPoints3DFromPolylineId(long cPolyId, out List<AnJobs.AnPoint3d> cAnPolyPoints, out double dArea)
        {
            ObjectId cId = GetObjectId(cPolyId);
            return AnPolylineMng.GetPoints3DFromPolylineId(cId, out cAnPolyPoints, out dArea);
        }

        /// <summary>
        /// inserisce immagine raster, al momento non utilizzata
        /// </summary>
        /// <param name="csFileName"></param>
        /// <param name="cPosition"></param>
        /// <param name="csLayer"></param>
        /// <param name="dScaleX"></param>
        /// <param name="dScaleY"></param>
        /// <param name="nObjectId"></param>
        /// <returns></returns>
        public bool InsertRasterImage(string csFileName, AnJobs.AnPoint3d cPosition, string csLayer, double dScaleX, double dScaleY, out long nObjectId)
        {
            nObjectId = 0;
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                Document d = this.ActiveDocument;
                using (DocumentLock docLock = d.LockDocument())
                {
                    using (Transaction transObj = doc.TransactionManager.StartTransaction())
                    {
                        ObjectId imageDictId = RasterImageDef.GetImageDictionary(db);
                        if (imageDictId.IsNull)
                        {
                            imageDictId = RasterImageDef.CreateImageDictionary(db);
                        }
                        DBDictionary imageDict = (DBDictionary)transObj.GetObject(imageDictId, OpenMode.ForRead);

                        int i = 0;
                        string imageDefKey = "AN_QR" + i.ToString();
                        // Picks the first unused key: if AN_QR0 and AN_QR1 already exist, the new
                        // definition is stored under AN_QR2.
                        while (imageDict.Contains(imageDefKey))
                        {
                            i++;
                            imageDefKey = "AN_QR" + i.ToString();
                        }

                        RasterImageDef imageDef = new RasterImageDef();
                        imageDef.SourceFileName = csFileName;
                        imageDef.Load();
                        /// Add it to the Image dictionary
                        imageDict.UpgradeOpen();
                        ObjectId imageDefId = imageDict.SetAt(imageDefKey, imageDef);
                        transObj.AddNewlyCreatedDBObject(imageDef, true);

                        /// Create and setup the raster image
                        RasterImage rasImage = new RasterImage();
                        if (!String.IsNullOrEmpty(csLayer))
                        {
                            rasImage.Layer = csLayer;
                        }
                        
                        rasImage.ImageDefId = imageDefId;
                        rasImage.ShowImage = true;

                        /// SCALA
                        double[] rb = {dScaleX, 0.0, 0.00, 0.00,  
					      0.0, dScaleY, 0.00, 0.00,
					     0.0,  0.00, 1.00, 0.00,
					     0.0,  0.00, 0.00, 1.00};
                        // The sixteen values form a scale matrix, with dScaleX and dScaleY on the
                        // diagonal and 1 for Z, applied before the image is positioned.
                        Matrix3d matrix = new Matrix3d(rb);
                        rasImage.TransformBy(matrix);

                        /// ORIENTAMENTO
                        Point3d position = new Point3d(cPosition.X, cPosition.Y - rasImage.Height, cPosition.Z);
                        rasImage.Orientation = new CoordinateSystem3d(position,
                                    rasImage.Orientation.Xaxis,
                                    rasImage.Orientation.Yaxis);
                        /// Add it to modelspace
                        BlockTable bt = (BlockTable)transObj.GetObject(db.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord btr = (BlockTableRecord)transObj.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        btr.AppendEntity(rasImage);
                        transObj.AddNewlyCreatedDBObject(rasImage, true);

                        /// Must enable reactors, 
                        RasterImage.EnableReactors(true);
                        /// Hook up a reactor to the RasterImageDef
                        rasImage.AssociateRasterDef(imageDef);

                        nObjectId = GetObjectIdValue(rasImage.ObjectId);

                        /// porta in basso l'immagine.
                        ObjectIdCollection objIds = new ObjectIdCollection(new ObjectId[1] { rasImage.ObjectId });
                        btr.DowngradeOpen();
                        DrawOrderTable drawOrderTable = (DrawOrderTable)transObj.GetObject(btr.DrawOrderTableId, OpenMode.ForWrite);
                        drawOrderTable.MoveToBottom(objIds);

                        /// fine
                        transObj.Commit();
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
        /// seleziona il poligono più piccolo che contiene il punto passato
        /// </summary>
        /// <param name="cPoint"></param>
        /// <param name="csLayeName"></param>
        public void SelectionSinglePoly(AnJobs.AnPoint3d cPoint, string csLayeName, bool bOnlyParticella)
        {
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Editor ed = ActiveEditor;
                ed.SetImpliedSelection(new ObjectId[0]);
                /// prendo da layer     
                ObjectId[] cPolyIds;
                Program.LayerMng.GetEntIdArrayFromLayer(csLayeName, "POLYLINE,LWPOLYLINE", out cPolyIds);
                // Start value that any real area is below. For example, if the point lies inside
                // polygons of area 500 and 120, the one with 120 is selected.
                double dMinArea = 9.999999999999e+12;
                ObjectId cSelectedId = ObjectId.Null;
                foreach (ObjectId cPolyId in cPolyIds)
                {
                    long nId = GetObjectIdValue(cPolyId);
                    string cs;
                    bool bRc = Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_PROPOSTA_TYPE", out cs);
                    if (!bRc)
                    {
                        continue;
                    }
                    if (bOnlyParticella && cs == "FABBRICATO_ANNESSO")
                    {
                        continue;
                    }
                    List<AnJobs.AnPoint3d> cPolyPoints;
                    AnPolylineMng.GetPoints3DFromPolylineId(cPolyId, out cPolyPoints);
                    if (AnUtility.IsPointInPolygon(cPoint, cPolyPoints))
                    {
                        double dArea = GetArea2d(cPolyPoints);
                        if (dArea < dMinArea)
                        {
                            dMinArea = dArea;
                            cSelectedId = cPolyId;
                        }
                    }
                }
                if (cSelectedId != ObjectId.Null)
                {
                    ed.SetImpliedSelection(new ObjectId[] { cSelectedId });
                }
                Regen();
            }
        }

        /// <summary>
        /// seleziona entità
        /// </summary>
        /// <param name="cPointsList"></param>
        /// <param name="csType"></param>
        public void SelectionSet(List<AnJobs.AnPoint3d> cPointsList, string csType)
        {
            Point3dCollection cList = new Point3dCollection();
            foreach (AnJobs.AnPoint3d cPt in cPointsList)
            {
                cList.Add(new Point3d(cPt.X, cPt.Y, cPt.Z));
            }

            TypedValue[] values = new TypedValue[1];
            values[0] = new TypedValue(0, csType);
            SelectionFilter filter = new SelectionFilter(values);

            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Editor ed = ActiveEditor;
                ed.SetImpliedSelection(new ObjectId[0]);
                PromptSelectionResult result = ed.SelectCrossingPolygon(cList, filter);

                if (PromptStatus.OK == result.Status)
                {
                    SelectionSet selectionSet = result.Value;
                    ed.SetImpliedSelection(selectionSet.GetObjectIds());
                }
                Regen();
            }
        }

        /// <summary>
        /// seleziona entita comprese fra questi due punti
        /// </summary>
        /// <param name="cP1"></param>
        /// <param name="cP2"></param>
        public void SelectionSet(AnJobs.AnPoint3d cP1, AnJobs.AnPoint3d cP2)
        {
            Point3d cPointLB = new Point3d(cP1.X, cP1.Y, cP1.Z);
            Point3d cPointRT = new Point3d(cP2.X, cP2.Y, cP2.Z);
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Editor ed = ActiveEditor;
                ed.SetImpliedSelection(new ObjectId[0]);
                PromptSelectionResult result = ed.SelectWindow(cPointLB, cPointRT);
                if (PromptStatus.OK == result.Status)
                {
                    SelectionSet selectionSet = result.Value;
                    ed.SetImpliedSelection(selectionSet.GetObjectIds());
                }
                Regen();
            }
        }

        /// <summary>
        /// Makes the single entity the pick-first selection. A Null, invalid or erased id returns
        /// without changing the selection.
        /// </summary>
        public void SetImpliedSelection(long nId)
        {
            ObjectId cId = GetObjectId(nId);
            if (cId.IsNull || !cId.IsValid || cId.IsErased)
            {
                return;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Editor ed = ActiveEditor;
                ed.SetImpliedSelection(new ObjectId[] { cId });
                Regen();
            }
        }

        /// <summary>
        /// Objects that are not entities throw on the cast result, which returns false and commits
        /// nothing. The colour is built with the ByLayer method and the given index.
        /// </summary>
        public bool SetEntityColor(long nObjectId, short nColorIndex)
        {
            ObjectId cId = GetObjectId(nObjectId);
            if (cId == ObjectId.Null || !cId.IsValid || cId.IsErased)
            {
                return false;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = ActiveDatabase;
                try
                {
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        DBObject cEntity = ta.GetObject(cId, OpenMode.ForWrite);
                        Entity cPt = cEntity as Entity;
                        cPt.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, nColorIndex);
                        ta.Commit();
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
        /// Only point entities can be moved here; any other object throws on the null cast result
        /// and returns false with nothing committed. SetTextPosition and SetCirclePosition follow
        /// the same pattern for text and circles.
        /// </summary>
        public bool SetPointPosition(long nObjectId, double dX, double dY, double dZ)
        {
            ObjectId cId = GetObjectId(nObjectId);
            if (cId == ObjectId.Null || !cId.IsValid || cId.IsErased)
            {
                return false;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = ActiveDatabase;
                try
                {
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        DBObject cEntity = ta.GetObject(cId, OpenMode.ForWrite);
                        DBPoint cPt = cEntity as DBPoint;
                        cPt.Position = new Point3d(dX, dY, dZ);                        
                        ta.Commit();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool SetTextPosition(long nObjectId, double dX, double dY, double dZ)
        {
            ObjectId cId = GetObjectId(nObjectId);
            if (cId == ObjectId.Null || !cId.IsValid || cId.IsErased)
            {
                return false;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = ActiveDatabase;
                try
                {
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        DBObject cEntity = ta.GetObject(cId, OpenMode.ForWrite);
                        DBText cPt = cEntity as DBText;
                        cPt.Position = new Point3d(dX, dY, dZ);
                        ta.Commit();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool SetCirclePosition(long nObjectId, double dX, double dY, double dZ)
        {
            ObjectId cId = GetObjectId(nObjectId);
            if (cId == ObjectId.Null || !cId.IsValid || cId.IsErased)
            {
                return false;
            }
            Document doc = ActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = ActiveDatabase;
                try
                {
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        DBObject cEntity = ta.GetObject(cId, OpenMode.ForWrite);
                        Circle cPt = cEntity as Circle;
                        cPt.Center = new Point3d(dX, dY, dZ);
                        ta.Commit();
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
        /// Builds a polyline in memory from each point's X and Y, reads its Area, and disposes it
        /// without adding it to the drawing. Z values are ignored.
        /// </summary>
        public double GetArea2d(List<AnJobs.AnPoint3d> cPolyPoints)
        {
            Polyline cPolyline = new Polyline(cPolyPoints.Count);
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Autodesk.AutoCAD.Geometry.Point2d cPoint = new Autodesk.AutoCAD.Geometry.Point2d(cPolyPoints[i].X, cPolyPoints[i].Y);
                cPolyline.AddVertexAt(i, cPoint, 0, 0, 0);
            }
            double dArea = cPolyline.Area;
            cPolyline.Dispose();
            return dArea;
        }    

		/// <summary>
		/// Same computation, reading X and Y from each point's Position.
		/// </summary>
		public double GetArea2d(List<AnGlobalPoint> cPolyPoints)
        {
            Polyline cPolyline = new Polyline(cPolyPoints.Count);
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Autodesk.AutoCAD.Geometry.Point2d cPoint = new Autodesk.AutoCAD.Geometry.Point2d(cPolyPoints[i].Position.X, cPolyPoints[i].Position.Y);
                cPolyline.AddVertexAt(i, cPoint, 0, 0, 0);
            }
            double dArea = cPolyline.Area;
            cPolyline.Dispose();
            return dArea;
        }
 
        /// <summary>
        /// restituisce colore corrispondente a quell'indice
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public System.Drawing.Color GetColor(short nIndex)
        {
            // Turns an ACI index into the RGB value AutoCAD holds for it.
            var aColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.None, nIndex);
            return aColor.ColorValue;
        }

        /// <summary>
        /// restiusce impostazione colore corrispondente a quell'indice
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public short GetColorIndex(System.Drawing.Color cColor)
        {
            // Builds an AutoCAD colour from the red, green and blue channels, ignoring alpha, and
            // returns the index AutoCAD reports for it.
            var aColor = Autodesk.AutoCAD.Colors.Color.FromRgb(cColor.R, cColor.G,cColor.B); 
            return aColor.ColorIndex;
        }

        /// <summary>
        /// scrive in autocad
        /// </summary>
        /// <param name="csText"></param>
        public void EditorWriteMessage(string csText)
        {
            // The text is written as given; a line break appears only where the caller includes
            // one.
            this.ActiveEditor.WriteMessage(csText);
        }

        internal void Redraw()
        {
        }
        #endregion
    }
}
