using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using exception = System.Exception;

namespace InterTAF
{
    /// <summary>
    /// Reads and writes key/value tags as XData on drawing objects. Each tag is a 1000 string
    /// "key|value" placed after the 1001 application name, so one object carries many keys under
    /// one application.
    /// </summary>
    class GcDatabase
    {
        /// <summary>
        /// Funzione di servizio: crea un cerchio nel punto indicato e gli assegna un XData di prova.
        /// </summary>
        public void SETXDATAIT()
        {
            if (Program.AnpDocument.DocumentDestroyed) return;
            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.AnpDocument.ActiveDocument;
            using (DocumentLock cLockTask = cDoc.LockDocument())
            {
                // Get the current document editor
                Editor cEditor = Program.AnpDocument.ActiveEditor;

                PromptPointOptions cPtOptions = new PromptPointOptions("\nEnter circle Center Point:");

                // Ask the user to select a point
                PromptPointResult cPtRes = cEditor.GetPoint(cPtOptions);
                Database cCurDat = Program.AnpDocument.ActiveDatabase;

                // Start a transaction
                ObjectId cidBlock = cCurDat.BlockTableId;
                try
                {
                    using (Transaction cTrans = cCurDat.TransactionManager.StartTransaction())
                    {
                        BlockTable cBlock = (BlockTable)cTrans.GetObject(cidBlock, OpenMode.ForRead);

                        ObjectId cidSpaceObject = cBlock[BlockTableRecord.ModelSpace];
                        BlockTableRecord cSpaceObj = (BlockTableRecord)cTrans.GetObject(cidSpaceObject,
                                                        OpenMode.ForWrite);

                        // Add the new object to the model space
                        Circle cCircle = new Circle();
                        cCircle.Center = cPtRes.Value;
                        cCircle.Radius = 5.0;

                        cSpaceObj.AppendEntity(cCircle);

                        // Add the new object to the transaction
                        cTrans.AddNewlyCreatedDBObject(cCircle, true);

                        RegAppTable cType = (RegAppTable)cTrans.GetObject(cCurDat.RegAppTableId, OpenMode.ForWrite, false);

                        RegAppTableRecord ctypeinfo;
                        ctypeinfo = new RegAppTableRecord();
                        ctypeinfo.Name = "MyApp";
                        cType.Add(ctypeinfo);
                        cTrans.AddNewlyCreatedDBObject(ctypeinfo, true);

                        // Create the XData and set it on the object
                        cCircle.XData = new ResultBuffer(new TypedValue[]
                            {new TypedValue(1001, "MYAPP"), new TypedValue(1000, "MYSTRING1")});

                        // Save the new object to the database
                        cTrans.Commit();
                    }
                }
                catch (System.Exception ex)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Verifica che esista una applicazione.
        /// </summary>
        /// <param name="rb">Oggetto risultato dell'applicazione</param>
        /// <param name="csApp">Nome dell'applicazione</param>
        /// <returns></returns>
        private bool RB_ExistApp(ResultBuffer rb, string csApp)
        {
            // Scans every entry in the buffer, not only the first, so it matches the application
            // name wherever it appears.
            foreach (TypedValue cObj in rb)
            {
                string csCode = cObj.TypeCode.ToString();
                string csDato = cObj.Value.ToString();
                // Group code 1001 holds the registered application name; comparing the code as
                // text works because TypeCode prints as its number.
                if(csCode == "1001" && csDato==csApp) return true;
            }
            return false;
        }

        /// <summary>
        /// Verifica che esista la chiave nella ricerca
        /// </summary>
        /// <param name="rb">Oggetto risultato dell'applicazione</param>
        /// <param name="csKey">Chiave dell'oggetto</param>
        /// <param name="csValue">Valore dell'oggetto</param>
        /// <returns>true trovato/false non trovato</returns>
        private bool RB_ExistData(ResultBuffer rb, string csKey, out string csValue)
        {
            foreach (TypedValue cObj in rb)
            {
                string csCode = cObj.TypeCode.ToString();
                string csDato = cObj.Value.ToString();
                // Splitting on '|' gives the key as the part before the first bar; a value with no
                // bar yields the whole string as key.
                string csKeyR = csDato.Split('|')[0];
                // Matches the first 1000 string whose key equals csKey, regardless of which
                // application's 1001 group it sits under.
                if (csCode == "1000" & csKeyR == csKey)
                {
                    // Takes only the text between the first and second bar, so a value containing
                    // '|' comes back cut short. Example: "A|B|C" returns "B".
                    csValue = csDato.Split('|')[1];
                    return true;
                }
            }
            // On no match the out value is empty, never null, so callers can use it without a null
            // check.
            csValue = "";
            return false;
        }
        /// <summary>
        /// Verifica che esista la chiave nella ricerca
        /// </summary>
        /// <param name="rb">Oggetto risultato dell'applicazione</param>
        /// <param name="csValue">Valore dell'oggetto</param>
        /// <returns>true trovato/false non trovato</returns>
        private bool RB_ExistData(ResultBuffer rb,out string csValue)
        {
            foreach (TypedValue cObj in rb)
            {
                string csCode = cObj.TypeCode.ToString();
                string csDato = cObj.Value.ToString();
                string csKeyR = csDato.Split('|')[0];
                // Returns the value of the first "key|value" 1000 string of any key, which gives
                // the single tag when an object carries only one.
                if (csCode == "1000" && csDato.IndexOf('|') >= 0)
                {
                    csValue = csDato.Split('|')[1];
                    return true;
                }
            }
            csValue = "";
            return false;
        }

        /// <summary>
        /// Aggiunge in fondo alla lista un X-Data
        /// </summary>
        /// <param name="rb">Oggetto risultato dell'applicazione</param>
        /// <param name="csKey">Chiave dell'oggetto da aggiungere</param>
        /// <param name="csValue">Valore dell'oggetto da aggiungere</param>
        /// <returns>true sempre</returns>
        private bool RB_AddData(ResultBuffer rb, string csKey, string csValue)
        {
            // Appends at the end of the buffer, so the new tag falls under whichever 1001 group is
            // last in it.
            rb.Add(new TypedValue(1000, csKey + "|" + csValue));
            return true;
        }

        /// <summary>
        /// Rimpiazza all'interno di un blocco di XData un dato specifico
        /// </summary>
        /// <param name="cEntity">Oggetto da modificare</param>
        /// <param name="rb">Buffer X-Data ottenuto interrogando l'Entita</param>
        /// <param name="csKey">Chiave dell'oggetto da aggiungere</param>
        /// <param name="csValue">Valore dell'oggetto da aggiungere</param>
        /// <returns>true se il dato è stato trovato e sostituito</returns>
        private bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, string csKey, string csValue)
        {
            System.Collections.ArrayList array = new System.Collections.ArrayList();
            // Copies the entries into a list because the buffer itself cannot have an item removed
            // or replaced in place.
            array.AddRange(rb.AsArray());

            int iMax = array.Count;
            for (int i = 0; i < iMax; i++)
            {
                TypedValue cObj = (TypedValue)array[i];
                string csCode = cObj.TypeCode.ToString();
                string csDato = cObj.Value.ToString();

                string csKeyR = csDato.Split('|')[0];
                if (csCode == "1000" & csKeyR == csKey)
                {
                    // The matched tag is replaced in place, so the count stays iMax and the
                    // rebuild loop below covers every entry. The tag keeps its position, and so
                    // its application's group.
                    array[i] = new TypedValue(1000, csKey + "|" + csValue);
                    rb.Dispose();
                    rb = new ResultBuffer();
                    // Reusing i is safe only because the method returns right after this loop; the
                    // outer loop never continues.
                    for (i = 0; i < iMax; i++)
                    {
                        cObj = (TypedValue)array[i];
                        rb.Add(cObj);
                    }

                    // XData must be assigned back to the entity; changing the buffer alone does
                    // not update the stored object.
                    cEntity.XData = rb;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Assegna a un oggetto un nuovo XData
        /// </summary>
        /// <param name="cObj">Riferimento dell'oggetto</param>
        /// <param name="csApp">Applicazione dell'oggetto</param>
        /// <param name="csKey">Nome della chiave XData</param>
        /// <param name="csData">Dato XData</param>
        /// <returns>true : se è andato tutto ok/false : errore</returns>
        public bool SetXData(ObjectId cObj, string csApp, string csKey, string csData)
        {
            // Checks run before any lock or transaction so an invalid, erased or closed target
            // returns false without touching the document.
            if (Program.AnpDocument.DocumentDestroyed) return false;

            if (!cObj.IsValid) return false;
            if (cObj.IsErased) return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.AnpDocument.ActiveDocument;
            // The document lock is required because this can run from a modeless palette, outside
            // a command context.
            using (DocumentLock cLockTask = cDoc.LockDocument())
            {
                Database cCurDat = Program.AnpDocument.ActiveDatabase;
                using (Transaction cTrans = cCurDat.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject cEntity;
                        cEntity = cTrans.GetObject(cObj, OpenMode.ForWrite);

                        RegAppTable cRegTable;
                        // The application name must exist in the RegApp table before XData under
                        // it can be assigned, so it is registered on first use.
                        cRegTable = (RegAppTable)cTrans.GetObject(cCurDat.RegAppTableId, OpenMode.ForWrite, false);
                        if (!cRegTable.Has(csApp))
                        {
                            RegAppTableRecord cRegistrato = new RegAppTableRecord();
                            cRegistrato.Name = csApp;
                            cRegTable.Add(cRegistrato);
                            cTrans.AddNewlyCreatedDBObject(cRegistrato, true);
                        }

                        if (cEntity.XData == null)
                        {
                            ResultBuffer xdataEntity = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                            cEntity.XData = xdataEntity;
                        }
                        //((1001,AcAecLayerStandard)(1000,)(1000,))
                        else if (cEntity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
                        {
                           
                            ResultBuffer xdataEntity = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
                            cEntity.XData = xdataEntity;
                        }
                        else
                        {
                            ResultBuffer rb = cEntity.XData;
                            string csValue;
                            // A key that is not yet present is appended; an existing key is
                            // replaced, so a key never appears twice through this method.
                            if (!RB_ExistData(rb, csKey, out csValue))
                            {
                                if (!RB_ExistApp(rb, csApp))
                                    rb.Add(new TypedValue(1001, csApp));
                                RB_AddData(rb, csKey, csData);
                                cEntity.XData = rb;
                            }
                            else
                                RB_ReplaceData(cEntity, rb, csKey, csData);
                        }

                        // Commit only after all changes; any exception skips it, so the
                        // transaction is discarded and nothing is saved.
                        cTrans.Commit();
                    }
                    catch (exception ex)
                    {
                        // Errors are shown to the user and echoed on the command line, then
                        // reported as false instead of being rethrown.
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.AnpDocument.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Funzione di GET XData per l'item specificato.
        /// </summary>
        /// <param name="cObj">Riferimento dell'oggetto</param>
        /// <param name="csApp">Applicazione dell'oggetto XData da recuperare</param>
        /// <param name="csKey">Chiave dell'oggetto XData da recuperare</param>
        /// <param name="csData">String di ritorno</param>
        /// <returns>Ritorna infile una string con il dato cercato</returns>
        public bool GetXData(ObjectId cObj, string csApp, string csKey, out string csData)
        {
            // Set before any early return so the out value is always assigned.
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed) return false;

            if (!cObj.IsValid) return false;
            if (cObj.IsErased) return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.AnpDocument.ActiveDocument;
            using (DocumentLock cLockTask = cDoc.LockDocument())
            {
                Database cCurDat = Program.AnpDocument.ActiveDatabase;
                using (Transaction cTrans = cCurDat.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject cEntity = cTrans.GetObject(cObj, OpenMode.ForRead);
                        ResultBuffer rb = cEntity.XData;
                        if (rb != null)
                            foreach (TypedValue cKey in rb)
                            {
                                string csTypeCode = cKey.TypeCode.ToString();
                                csData = cKey.Value.ToString();
                                // Looks only for the 1001 entry naming csApp; the key search then
                                // runs over the whole buffer, not just that application's group.
                                if (csTypeCode == "1001")
                                    if (csData == csApp)
                                    {
                                        if (RB_ExistData(rb, csKey,out csData))
                                            return true;
                                        else
                                            return false;
                                    }
                            }
                        // Commit is reached only when the application is not found; the returns
                        // above leave the read-only transaction to be discarded.
                        cTrans.Commit();
                        return false;
                    }
                    catch (exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.AnpDocument.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Funzione di GET XData per l'item specificato.
        /// </summary>
        /// <param name="cObj">Riferimento dell'oggetto</param>
        /// <param name="csApp">Applicazione dell'oggetto XData da recuperare</param>
        /// <param name="csData">String di ritorno</param>
        /// <returns>Ritorna infile una string con il dato cercato</returns>
        public bool GetXData(ObjectId cObj, string csApp, out string csData)
        {
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed) return false;

            if (!cObj.IsValid) return false;
            if (cObj.IsErased) return false;

            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.AnpDocument.ActiveDocument;
            using (DocumentLock cLockTask = cDoc.LockDocument())
            {
                Database cCurDat = Program.AnpDocument.ActiveDatabase;
                using (Transaction cTrans = cCurDat.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject cEntity = cTrans.GetObject(cObj, OpenMode.ForRead);
                        ResultBuffer rb = cEntity.XData;
                        if (rb != null)
                            foreach (TypedValue cKey in rb)
                            {
                                string csTypeCode = cKey.TypeCode.ToString();
                                csData = cKey.Value.ToString();
                                if (csTypeCode == "1001")
                                    if (csData == csApp)
                                    {
                                        // Returns the first tag's value under csApp without
                                        // checking its key, which fits objects carrying one tag.
                                        if (RB_ExistData(cEntity.GetXDataForApplication(csApp), out csData))
                                            return true;
                                        else
                                            return false;
                                    }
                            }
                        cTrans.Commit();
                        return false;
                    }
                    catch (exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor ed = Program.AnpDocument.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
        }
    }

}
