/*
 * Reads and writes extended entity data (XData) on objects in the active AutoCAD drawing. Each
 * value is stored as a group-1000 string of the form "key|value", after a group-1001 header that
 * names the application. SetXData and both GetXData overloads first check the destroyed flag on
 * Program.AnDocument and the ObjectId, then lock the active document and open a transaction. They
 * leave the buffer scanning to the private RB_ helpers, and SetXData either appends a new string
 * or rewrites one through RB_ReplaceData. SETXDATAIT prompts for a point and creates a tagged
 * circle in model space.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Gestione delle funzioni di database di AutoCAD
    /// </summary>
    class AnDatabase
    {
        /// <summary>
        /// Asks for a point and adds a circle of radius 5 tagged with fixed XData. If the prompt is
        /// cancelled, nothing is created.
        /// </summary>
        public void SETXDATAIT()
        {
            // The flag on Program.AnDocument is checked before ActiveDocument is touched, so
            // nothing runs once the document has been marked destroyed.
            if (Program.AnDocument.DocumentDestroyed) return;//Chiude tutto se il documento è stato distrutto
            // The lock is held across both the prompt and the transaction, and the using block
            // releases it on every return path.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Editor ed = Program.AnDocument.ActiveEditor;
                PromptPointOptions pOpt = new PromptPointOptions("\nEnter circle Center Point:");
                PromptPointResult pRes = ed.GetPoint(pOpt);
                // Any prompt status other than OK, such as a cancel, ends the method before the
                // database is opened.
                if (pRes.Status != PromptStatus.OK) return;


                Database db = Program.AnDocument.ActiveDatabase;
                ObjectId btrId = db.BlockTableId;
                try
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // The block table is only read to find the model space record, which is
                        // then opened for write so the circle can be appended to it.
                        ObjectId id = (tr.GetObject(btrId, OpenMode.ForRead) as BlockTable)[BlockTableRecord.ModelSpace];
                        BlockTableRecord bt = tr.GetObject(id, OpenMode.ForWrite) as BlockTableRecord;

                        Circle c = new Circle();
                        c.Center = pRes.Value;
                        c.Radius = 5;
                        bt.AppendEntity(c);
                        // The new circle is registered with the transaction after AppendEntity, so
                        // it is committed or discarded together with the transaction.
                        tr.AddNewlyCreatedDBObject(c, true);

                        // Adding an already registered name throws, so the name is added only when
                        // missing; any error caught below leaves the transaction uncommitted.
                        RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);
                        if (!rat.Has("MyApp"))
                        {
                            RegAppTableRecord ratr = new RegAppTableRecord();
                            ratr.Name = "MyApp";
                            rat.Add(ratr);
                            tr.AddNewlyCreatedDBObject(ratr, true);
                        }

                        // Group 1001 names the application and group 1000 carries the string that
                        // belongs to it.
                        c.XData = new ResultBuffer(new TypedValue(1001, "MYAPP"), new TypedValue(1000, "MYSTRING1"));
                        tr.Commit();
                    }
                }
                catch (Exception)
                {
                    // The error is swallowed, and disposing the uncommitted transaction discards
                    // both the circle and any new application record.
                    return;
                }
            }
        }
        /// <summary>
        /// Esiste l'applicazione Melbelix nell'XData
        /// </summary>
        /// <param name="rb"></param>
        /// <returns>Esiste o meno</returns>
        private bool RB_ExistApp(ResultBuffer rb, string csApp)
        {
            // Scans every entry and returns true on the first 1001 header whose text equals csApp
            // exactly. TypeCode is a short, so its string form is compared with "1001".
            IEnumerator ie = rb.GetEnumerator();
            while (ie.MoveNext())
            {
                TypedValue tv = (TypedValue)ie.Current;
                string csType = tv.TypeCode.ToString();
                string csValue = tv.Value.ToString();
                if (csType == "1001")
                {
                    if (csValue == csApp) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rende il valore della chiave di Melbelix
        /// </summary>
        /// <param name="rb"></param>
        /// <returns>Esiste o meno</returns>
        private bool RB_ExistData(ResultBuffer rb, string csKey, out string csValue)
        {
            // Only group-1000 strings are matched, and the text before the first bar is compared
            // with csKey. For "Color|Red|X" the key is "Color" and csValue becomes "Red", the text
            // between the first and second bars. The scan covers the whole buffer across all
            // application headers and stops at the first match.
            IEnumerator ie = rb.GetEnumerator();
            while (ie.MoveNext())
            {
                TypedValue tv = (TypedValue)ie.Current;
                string csType = tv.TypeCode.ToString();
                string csVal = tv.Value.ToString();
                string csCurrKey = csVal.Split(new Char[] { '|' })[0];
                if (csType == "1000")
                {
                    if (csCurrKey == csKey)
                    {
                        csValue = csVal.Split(new Char[] { '|' })[1];
                        return true;
                    }
                }
            }
            csValue = "";
            return false;
        }
        /// <summary>
        /// Rende il primo valore dati di Melbelix
        /// </summary>
        /// <param name="rb"></param>
        /// <param name="csValue">Valore</param>
        /// <returns>Esiste o meno</returns>
        private bool RB_ExistData(ResultBuffer rb, out string csValue)
        {
            // Returns the value part of the first group-1000 string that contains a bar, whatever
            // its key, so "Name|A" yields "A". Strings without a bar are skipped.
            IEnumerator ie = rb.GetEnumerator();
            while (ie.MoveNext())
            {
                TypedValue tv = (TypedValue)ie.Current;
                string csType = tv.TypeCode.ToString();
                string csVal = tv.Value.ToString();
                if (csType == "1000" && csVal.IndexOf('|') >= 0)
                {
                    csValue = csVal.Split(new Char[] { '|' })[1];
                    return true;
                }
            }
            csValue = "";
            return false;
        }
        /// <summary>
        /// Aggiunge un dato nel ResultBuffer
        /// </summary>
        /// <param name="rb"></param>
        /// <param name="csKey"></param>
        /// <returns></returns>
        private bool RB_AddData(ResultBuffer rb, string csKey, string csValue)
        {
            // Appends to the end of the buffer in the same "key|value" form that the lookups
            // split. The caller must assign the buffer back to XData for the change to reach the
            // object, as SetXData does.
            rb.Add(new TypedValue(1000, csKey + "|" + csValue));
            return true;
        }
        /// <summary>
        /// Rimpiazza un dato nel ResultBuffer
        /// </summary>
        /// <param name="cRb">ResultBuffer in uso</param>
        /// <param name="csKey">Key data</param>
        /// <param name="csValue">ValoreData</param>
        /// <returns>Ok o non ok</returns>
        private bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, string csKey, string csValue)
        {
            
            // Works on an ArrayList copy of the entries and replaces only the first group-1000
            // string whose key matches. It then rebuilds a buffer with every entry in its original
            // order and assigns it to cEntity.XData. When no key matches, the object is untouched
            // and false is returned.
            ArrayList rbout = new ArrayList();
            TypedValue[] tvs = rb.AsArray();          
            rbout.AddRange(tvs);
            int iMax = rbout.Count;
            for (var i = 0; i < iMax; i++)
            {
                TypedValue tv = (TypedValue)rbout[i];
                string csType = tv.TypeCode.ToString();
                string csCurrKey = tv.Value.ToString().Split(new Char[] { '|' })[0];
                if (csType == "1000")
                {
                    if (csCurrKey == csKey)
                    {
                        rbout[i] = new TypedValue(1000, csKey + "|" + csValue);
                        rb.Dispose();
                        // rb is passed by value, so the rebuilt buffer reaches the object only
                        // through the cEntity.XData assignment below, never through the caller's
                        // variable.
                        rb = new ResultBuffer();
                        // Reusing i does not disturb the outer loop, because the method returns
                        // right after the rebuild.
                        i = 0;
                        for (i = 0; i < iMax; i++)
                        {
                            TypedValue tv1 = (TypedValue)rbout[i];
                            rb.Add(tv1);
                        }
                        cEntity.XData = rb;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Scrive l'XData nella Polyline
        /// </summary>
        /// <param name="cObj">Oggetto AutoCAD</param>
        /// <param name="csApp">Applicazione AutoCAD</param>
        /// <param name="csKey">Chiave</param>
        /// <param name="csData">Dato</param>
        /// <returns>Ok o non Ok</returns>
        public bool SetXData(ObjectId cObj, string csApp, string csKey, string csData)
        {
            // Returns false with no change when the document is flagged as destroyed or the id is
            // invalid or erased.
            if (Program.AnDocument.DocumentDestroyed) return false;//Chiude tutto se il documento è stato distrutto
            if (!cObj.IsValid || cObj.IsErased) return false;
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database tDB = Program.AnDocument.ActiveDatabase;
                using (Transaction tr = tDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The target is opened for write, because every successful branch below
                        // assigns XData on it.
                        DBObject dbObj = tr.GetObject(cObj, OpenMode.ForWrite);
                        RegAppTable rat = (RegAppTable)tr.GetObject(tDB.RegAppTableId, OpenMode.ForWrite, false);
                        // The application name is registered in the RegAppTable before any XData
                        // refers to it, because AutoCAD rejects XData under an unregistered name.
                        if (!rat.Has(csApp))
                        {
                            RegAppTableRecord ratr = new RegAppTableRecord();
                            ratr.Name = csApp;
                            rat.Add(ratr);
                            tr.AddNewlyCreatedDBObject(ratr, true);
                        }
                        // An object with no XData gets a fresh two-entry buffer: the csApp header,
                        // then "key|data".
                        if (dbObj.XData == null)
                        {
                            ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                            dbObj.XData = rb;
                        }
                        else
                        {
                            // XData whose text form is exactly this header followed by two empty
                            // strings is overwritten as a whole, so that group is removed rather
                            // than kept beside the new one.
                            if (dbObj.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
                            {
                                ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                                dbObj.XData = rb;
                            }
                            else
                            {
                                // New entries are appended after all existing groups; a header for
                                // this application is added first when it has none.
                                ResultBuffer rb = dbObj.XData;
                                string csV;
                                // Example: with XData ((1001,X)(1000,K|1)), setting key K to 2
                                // under any csApp goes through RB_ReplaceData and gives
                                // ((1001,X)(1000,K|2)), because the key search ignores headers.
                                if (!RB_ExistData(rb, csKey, out csV))
                                {
                                    if (!RB_ExistApp(rb, csApp)) rb.Add(new TypedValue(1001, csApp));
                                    RB_AddData(rb, csKey, csData);
                                    dbObj.XData = rb;
                                }
                                else
                                {
                                    RB_ReplaceData(dbObj, rb, csKey, csData);
                                }
                            }
                        }
                        // Commit is reached only after a branch has assigned XData. An exception
                        // skips it, so disposing the transaction aborts it and nothing is written.
                        tr.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // Errors are shown both in a message box and on the command line, and the
                        // caller only sees false.
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Legge l'XData nella Polyline
        /// </summary>
        /// <param name="cObj">Oggetto AutoCAD</param>
        /// <param name="csApp">Applicazione AutoCad</param>
        /// <param name="csData">Dato</param>
        /// <param name="csKey">Chiave</param>
        /// <returns>Ok o non Ok</returns>
        public bool GetXData(ObjectId cObj, string csApp, string csKey, out string csData)
        {
            // csData is cleared before any early return, so the out parameter is always assigned.
            csData = "";
            if (Program.AnDocument.DocumentDestroyed) return false;//Chiude tutto se il documento è stato distrutto
            if (!cObj.IsValid || cObj.IsErased) return false;
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database tDB = Program.AnDocument.ActiveDatabase;
                using (Transaction tr = tDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The object is opened only for reading. On the early returns below the
                        // transaction is never committed, and the using block aborts it, which
                        // loses nothing.
                        DBObject dbObj = tr.GetObject(cObj, OpenMode.ForRead);
                        ResultBuffer rb = dbObj.XData;
                        if ((rb != null))
                        {
                            IEnumerator ie = rb.GetEnumerator();
                            while (ie.MoveNext())
                            {
                                TypedValue tv = (TypedValue)ie.Current;
                                string csType = tv.TypeCode.ToString();
                                csData = tv.Value.ToString();
                                // The loop only looks for the csApp header. Once it is found,
                                // RB_ExistData resolves the key over the whole buffer, so a
                                // matching key under another application's header is returned too.
                                if (csType == "1001")
                                {
                                    if (csData == csApp)
                                    {
                                        if (RB_ExistData(rb, csKey, out csData))
                                        {
                                            return true;
                                        }
                                        return false;
                                    }
                                }
                            }
                        }
                        tr.Commit();
                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Runs the same checks as the keyed overload, but once the csApp header is found it
        /// returns the value of the first "key|value" string in that application's data, whatever
        /// its key.
        /// </summary>
        public bool GetXData(ObjectId cObj, string csApp, out string csData)
        {
            csData = "";
            if (Program.AnDocument.DocumentDestroyed) return false;//Chiude tutto se il documento è stato distrutto
            if (!cObj.IsValid || cObj.IsErased) return false;
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database tDB = Program.AnDocument.ActiveDatabase;
                using (Transaction tr = tDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject dbObj = tr.GetObject(cObj, OpenMode.ForRead);
                        ResultBuffer rb = dbObj.XData;
                        if ((rb != null))
                        {
                            IEnumerator ie = rb.GetEnumerator();
                            while (ie.MoveNext())
                            {
                                TypedValue tv = (TypedValue)ie.Current;
                                string csType = tv.TypeCode.ToString();
                                csData = tv.Value.ToString();
                                if (csType == "1001")
                                {
                                    if (csData == csApp)
                                    {
                                        // GetXDataForApplication narrows the buffer to the csApp
                                        // group, so, unlike the keyed overload, strings under
                                        // other applications are not considered.
                                        if (RB_ExistData(dbObj.GetXDataForApplication(csApp), out csData))
                                        {
                                            return true;
                                        }
                                        return false;
                                    }
                                }
                            }
                        }
                        tr.Commit();
                        return false;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }
    }
}
