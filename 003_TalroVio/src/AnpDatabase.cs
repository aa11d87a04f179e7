/*
 * Reads and writes extended entity data (XData) on AutoCAD objects as key|value text entries
 * grouped under a registered application name. It also stores a serialized WBS object as
 * compressed text in the drawing's named objects dictionary. The public Set, Get and Remove
 * methods lock the active document and open the object in a transaction. They hand the scanning of
 * the result buffer to the RB_ helpers, which compare type codes as text: 1001 for an application
 * name, 1000 for a string. The XData methods that start or receive a transaction commit it in a
 * finally block, so it is committed on the error path too. Compress and Decompress pair UTF-8 text
 * with GZip, and WbsStoreNOD and WbsLoadNOD both rely on the "TakeOff" key and on a Base64 text
 * entry holding the compressed bytes.
 */
using System;
using System.Collections;
using System.IO.Compression;
using System.IO;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;

using Autodesk.AutoCAD.EditorInput;
namespace TalroVio
{
    /// <summary>
    /// Has no fields; every method works either on objects passed in or on the active document
    /// reached through Program.AnpDocument or the document manager.
    /// </summary>
    public class AnpDatabase
    {
        //=====================================================================
        public AnpDatabase() {}

        //=====================================================================
        protected bool RB_ExistApp(ResultBuffer rb, string csApp)
        {
            // Walks every entry and compares the type code as text. It returns true at the first
            // application-name marker equal to csApp, and false for a buffer with no such marker.
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = tv.TypeCode.ToString();
                string               csData  = tv.Value.ToString();

                if ((csType == "1001") && (csData == csApp))
                    return true;
            }
            return false;
        }

        //=====================================================================
        private bool RB_ExistData(TypedValue[] XdataOut, string csKey, out string csValue)
        {
            // Same key lookup as the ResultBuffer overload, but over an array. The header is the
            // text before the first '|' and the value is the text between the first and second
            // '|', so 'Width|12|mm' with key 'Width' yields '12'.
            for (int i = 0; i < XdataOut.Length; i++)
            {
                TypedValue           tv      = (TypedValue  )XdataOut[i];
                string               csType  = tv.TypeCode.ToString();
                string               csData  = tv.Value.ToString();
                string               csHeader  = csData.Split('|')[0];
                if ((csType == "1000") && (csHeader == csKey))
                {
                    csValue = csData.Split('|')[1];
                    return true;
                }
            }
            // An absent key leaves csValue as an empty string, so callers must test the return
            // value rather than the string.
            csValue = "";
            return false;
        }

        //=====================================================================
        protected bool RB_ExistData(ResultBuffer rb, string csKey, out string csValue)
        {
            // Searches every 1000 entry in the buffer, whichever 1001 application precedes it. The
            // first match wins, so with a duplicate key the earlier entry is always the one
            // returned.
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = tv.TypeCode.ToString();
                string               csData  = tv.Value.ToString();
                string               csHeader  = csData.Split('|')[0];
                if ((csType == "1000") && (csHeader == csKey))
                {
                    csValue = csData.Split('|')[1];
                    return true;
                }
            }
            csValue = "";
            return false;
        }

        //=====================================================================
        private bool RB_ExistData(ResultBuffer rb, out string csValue)
        {
            // Takes no key: returns the value part of the first string entry that contains a '|'
            // at all, skipping strings without the separator. For entries 'Note' then 'Width|12'
            // it returns '12'.
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = tv.TypeCode.ToString();
                string               csData  = tv.Value.ToString();
                string               csHeader  = csData.Split('|')[0];
                if ((csType == "1000") && (csData.IndexOf('|') >= 0))
                {
                    csValue = csData.Split('|')[1];
                    return true;
                }
            }
            csValue = "";
            return false;
        }

        //=====================================================================
        private bool RB_ExistDataEx(ResultBuffer rb, out string csValue)
        {
            // Returns the header part of the very first string entry: the text before the first
            // '|', or the whole string when it has none. For 'Width|12' it returns 'Width'.
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = tv.TypeCode.ToString();
                string               csData  = tv.Value.ToString();
                string               csHeader  = csData.Split('|')[0];
                if (csType == "1000")
                {
                    csValue = csData.Split('|')[0];
                    return true;
                }
            }
            csValue = "";
            return false;
        }

        //=====================================================================
        protected bool RB_AddData(ResultBuffer rb, string csKey, string csValue)
        {
            // Appends at the end of the buffer only. The caller adds the 1001 marker first when
            // needed and assigns the buffer back to the object's XData for the change to be
            // stored.
            rb.Add(new TypedValue(1000, csKey + "|" + csValue));
            return true;            
        }

        //=====================================================================
        protected bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, string csKey, string csValue)
        {
            // Works on a list copy of the entries so one can be swapped at a given index. Only the
            // first 1000 entry whose header equals csKey is replaced.
            ArrayList              sa = new ArrayList();
            sa.AddRange(rb.AsArray());

			// The count is taken before the loop and reused in the rebuild; RemoveAt followed by
			// Insert leaves the list the same length, so every entry is copied back with the replaced
			// key|value in its original place.
			int count = sa.Count;
			for (int i = 0; i < count; i++)
			{
			    TypedValue           value   = (TypedValue  )sa[i];
			    string               csType  = value.TypeCode.ToString();
			    string               csData  = value.Value.ToString();
                string               csHeader  = csData.Split('|')[0];
			    if ((csType == "1000") && (csHeader == csKey))
			    {
			        // Removing and inserting at the same index keeps the order of the entries, so
			        // the replaced entry stays in its application's group.
			        sa.RemoveAt(i);
			        sa.Insert(i, new TypedValue(1000, csKey + "|" + csValue));
			
			        // The old buffer is disposed and a fresh one is built from the list. Because
			        // rb is a parameter, the new buffer reaches the object only through the XData
			        // assignment below.
			        rb.Dispose();
			        rb = new ResultBuffer();
			        for (i = 0; i < count; i++)
			        {
			            TypedValue      val = (TypedValue  )sa[i];
			            rb.Add(val);
			        }

			        // This assignment is what stores the rebuilt entries; the object must already
			        // be open for write, which both SetXData overloads ensure.
			        cEntity.XData = rb;
                    return true;
			    }
			}
            // False when no string entry carries the key; the object's XData is then left as it
            // was.
            return false;
        }

        //=====================================================================
        public bool SetXData(ObjectId cObj, string csApp, string csKey, String csData, Database db, Transaction ta)
        {
            // Works on the caller's database and transaction rather than the active document. It
            // commits that transaction in its finally block, so the transaction is finished when
            // this method returns.
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid || cObj.IsErased)
                return false;

            try
            {
                // Opened for write up front because every branch below may assign XData.
                DBObject cEntity = (DBObject)ta.GetObject(cObj, OpenMode.ForWrite);

                //...Be sure APPID data is there
                RegAppTable regAppTbl = (RegAppTable)ta.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);
                // XData under an application name can only be stored once that name is in the
                // RegApp table, so a missing name gets a new record added to the table and to the
                // transaction.
                if (regAppTbl.Has(csApp) == false)
                {
                    RegAppTableRecord regAppTblRec = new RegAppTableRecord();
                    regAppTblRec.Name = csApp;
                    regAppTbl.Add(regAppTblRec);
                    ta.AddNewlyCreatedDBObject(regAppTblRec, true);
                }
                //...Get xdata from cEntity
                if (cEntity.XData == null)  //...There is no XDATA...
                {
                    //...Create a result buffer with first as registered application, then save
                    ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), 
                                                       new TypedValue(1000, csKey + "|" + csData));
                    // A new group starts with the 1001 application name, followed by the first
                    // key|value string.
                    cEntity.XData = rb;
                }
                else
                {
                    // Compares the buffer's whole text form against one exact literal. Only a
                    // buffer that prints exactly as this string is discarded and replaced by a
                    // fresh csApp group; any other content goes to the merge branch.
                    if (cEntity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))  //...In Standard XDATA Only
                    {
                        //...Create a new result buffer and make actual
                        ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), 
                                                           new TypedValue(1000, csKey + "|" + csData));
                        cEntity.XData = rb;
                    }
                    else
                    {
                        ResultBuffer rb = cEntity.XData;
                        // csValue is not used; the lookup only chooses between replacing an
                        // existing key and appending a new one. Because the lookup spans all
                        // applications' string entries, a matching key under another application
                        // is the one replaced.
                        if (RB_ExistData(rb, csKey, out string csValue))
                        {
                            //...To Change an existing data we need to rebuild the buffer
                            RB_ReplaceData(cEntity, rb, csKey, csData);
                        }
                        else
                        {
                            // A 1001 marker is added only when csApp has none. The key|value pair
                            // is then appended at the very end of the buffer, after whichever
                            // group comes last.
                            if (!RB_ExistApp(rb, csApp))
                                rb.Add(new TypedValue(1001, csApp));
                            RB_AddData(rb, csKey, csData);
                            // Assigning the buffer back is what writes it to the object; editing
                            // the buffer read from XData alone does not change the object.
                            cEntity.XData = rb;
                        }
                    }
                }
            }
            catch(System.Exception error)
            {
                MessageBox.Show(error.ToString());
                Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
                return false;
            }
            finally
            {
                ta.Commit();
            }

            return true;
        }

        //=====================================================================
        public bool SetXData(long nObj, string csApp, string csKey, String csData)
        {
            // The long is taken as the native pointer value of an ObjectId and wrapped back into
            // one before delegating.
            ObjectId nObject = new ObjectId(new IntPtr(nObj));
            return SetXData(nObject, csApp, csKey, csData);

        }
        //=====================================================================
        public bool SetXData(ObjectId cObj, string csApp, string csKey, String csData)
        {
            // Unlike the overload that takes a transaction, this one also rejects a null id and
            // works on the active document, locking it and starting and committing its own
            // transaction.
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if ((cObj.IsNull)||(!cObj.IsValid) || cObj.IsErased)
                return false;

            Document acDoc = Program.AnpDocument.ActiveDocument;

			if (acDoc != null)
			
			{
				// The document lock lets the database be modified when the call does not come from
				// inside a command, such as from a form.
				using (acDoc.LockDocument())
				{
					Database acCurDb = acDoc.Database;
					
					using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
					{
						try
						{
							DBObject cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForWrite);

							//...Be sure APPID data is there
							RegAppTable regAppTbl = (RegAppTable)acTrans.GetObject(acCurDb.RegAppTableId, OpenMode.ForWrite, false);
							if (regAppTbl.Has(csApp) == false)
							{
								RegAppTableRecord regAppTblRec = new RegAppTableRecord();
								regAppTblRec.Name = csApp;
								regAppTbl.Add(regAppTblRec);
								acTrans.AddNewlyCreatedDBObject(regAppTblRec, true);
							}
							//...Get xdata from cEntity
							if (cEntity.XData == null)  //...There is no XDATA...
							{
								//...Create a result buffer with first as registered application, then save
								ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), 
								                                   new TypedValue(1000, csKey + "|" + csData));
								cEntity.XData = rb;
							}
							else
							{
								if (cEntity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))  //...In Standard XDATA Only
								{
									//...Create a new result buffer and make actual
									ResultBuffer rb = new ResultBuffer(new TypedValue(1001, csApp), 
									                                   new TypedValue(1000, csKey + "|" + csData));
									cEntity.XData = rb;
								}
								else
								{
									// Same merge as the transaction overload: replace through
									// RB_ReplaceData when the key exists anywhere in the buffer,
									// otherwise add the marker if missing and append.
									ResultBuffer rb = cEntity.XData;
									if (RB_ExistData(rb, csKey, out string csValue))
									{
										//...To Change an existing data we need to rebuild the buffer
										RB_ReplaceData(cEntity, rb, csKey, csData);
									}
									else
									{
										if (!RB_ExistApp(rb, csApp))
										    rb.Add(new TypedValue(1001, csApp));
										RB_AddData(rb, csKey, csData);
										cEntity.XData = rb;
									}
								}
							}
						}
						catch(System.Exception error)
						{
							MessageBox.Show(error.ToString());
							Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
							return false;
						}
						finally
						{
							acTrans.Commit();
						}
					}
				}
			}

            return true;
        }

        //=====================================================================
        public bool GetXData(ObjectId cObj, string csApp, string csKey, out string csData)
        {
            // csData doubles as the scan variable below. A false return because csApp was never
            // found can leave it holding the last entry's text rather than an empty string.
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid || cObj.IsErased)
                return false;

            Document acDoc = Program.AnpDocument.ActiveDocument;

            if (acDoc != null)
            {
                using (acDoc.LockDocument())
                {
                    Database acCurDb = Program.AnpDocument.ActiveDatabase;

                    using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                                // Opened read-only; the commit in finally then ends the
                                // transaction without changes.
                                DBObject cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForRead);

                            ResultBuffer rb = cEntity.XData;

                            if (rb != null)
                            {
                                IEnumerator            iEnum = rb.GetEnumerator();
                                while (iEnum.MoveNext())
                                {
                                    TypedValue           tv      = (TypedValue  )iEnum.Current;
                                    string               csType  = tv.TypeCode.ToString();
                                    csData  = tv.Value.ToString();
                                    // Finding the csApp marker only gates the lookup. RB_ExistData
                                    // then searches the whole buffer from its start, not just the
                                    // entries after this marker.
                                    if ((csType == "1001") && (csData == csApp))
                                    {
                                        if (RB_ExistData(rb, csKey, out csData))
                                            return true;
                                        else
                                            return false;
                                    }
                                }
                            }
                            return false;
                        }
                        catch(System.Exception error)
                        {
                            MessageBox.Show(error.ToString());
                            Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
                            return false;
                        }
                        finally
                        {
                            acTrans.Commit();
                        }
                    }
                }
            }

            return true;
        }

        //=====================================================================
        public bool GetXDataEX(ObjectId cObj, string csApp, string csKey, out string csData)
            {
            // Same steps as the keyed GetXData, but without the validity and erased checks on the
            // id. Any exception from opening the object is caught, shown and turned into false.
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            Document acDoc = Program.AnpDocument.ActiveDocument;
            if (acDoc != null)
            {
                using (acDoc.LockDocument())
                {
                    	Database acCurDb = Program.AnpDocument.ActiveDatabase;
                    
	                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
	                {
	                    try
	                    {
	                            DBObject cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForRead);
	
	                        ResultBuffer rb = cEntity.XData;
	
	                        if (rb != null)
	                        {
	                            IEnumerator            iEnum = rb.GetEnumerator();
	                            while (iEnum.MoveNext())
	                            {
	                                TypedValue           tv      = (TypedValue  )iEnum.Current;
	                                string               csType  = tv.TypeCode.ToString();
	                                csData  = tv.Value.ToString();
	                                if ((csType == "1001") && (csData == csApp))
	                                {
	                                    if (RB_ExistData(rb, csKey, out csData))
	                                        return true;
	                                    else
	                                        return false;
	                                }
	                            }
	                        }
	                        return false;
	                    }
	                    catch(System.Exception error)
	                    {
	                        MessageBox.Show(error.ToString());
	                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
	                        return false;
	                    }
	                    finally
	                    {
	                        acTrans.Commit();
	                    }
	                }
                }
            }
            return true;
        }

        //=====================================================================
        public bool GetXData(DBObject cEntity, string csApp, string csKey, out string csData)
        {
            // Reads XData straight from the object passed in, with no transaction of its own, so
            // the caller must supply an object that is already open. The document lock is still
            // taken around the read.
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cEntity.ObjectId.IsValid || cEntity.ObjectId.IsErased)
                return false;

            Document acDoc = Program.AnpDocument.ActiveDocument;

            if (acDoc != null)
            {
                using (acDoc.LockDocument())
                {
                    Database acCurDb = Program.AnpDocument.ActiveDatabase;

                    try
                    {
                        ResultBuffer rb = cEntity.XData;

                        if (rb != null)
                        {
                            IEnumerator            iEnum = rb.GetEnumerator();
                            while (iEnum.MoveNext())
                            {
                                TypedValue           tv      = (TypedValue  )iEnum.Current;
                                string               csType  = tv.TypeCode.ToString();
                                csData  = tv.Value.ToString();
                                if ((csType == "1001") && (csData == csApp))
                                {
                                    if (RB_ExistData(rb, csKey, out csData))
                                        return true;
                                    else
                                        return false;
                                }
                            }
                        }
                        return false;
                    }
                    catch(System.Exception error)
                    {
                        MessageBox.Show(error.ToString());
                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
                        return false;
                    }
                }
            }

            return true;
        }

        //=====================================================================
        public bool GetXData(ObjectId cObj, string csApp, out string csData)
        {
            // Key-less read: once csApp's marker is seen, it returns the value part of the first
            // key|value string in that application's group.
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid || cObj.IsErased)
                return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument()) //...Lock the document
            using (Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    DBObject cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForRead);

                    ResultBuffer rb = cEntity.XData;

                    if (rb != null)
                    {
                        IEnumerator            iEnum = rb.GetEnumerator();
                        while (iEnum.MoveNext())
                        {
                            TypedValue           tv      = (TypedValue  )iEnum.Current;
                            string               csType  = tv.TypeCode.ToString();
                            csData  = tv.Value.ToString();
                            if ((csType == "1001") && (csData == csApp))
                            {
                                // GetXDataForApplication narrows the buffer to csApp's own group,
                                // so unlike the keyed lookups this one cannot pick up another
                                // application's entries.
                                if (RB_ExistData(cEntity.GetXDataForApplication(csApp), out csData))
                                    return true;
                                else
                                    return false;
                            }
                        }
                    }
                    return false;
                }
                catch(System.Exception error)
                {
                    MessageBox.Show(error.ToString());
                    Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
                    return false;
                }
                finally
                {
                    acTrans.Commit();
                }
            }
        }

        //=====================================================================
        public bool GetXDataEx(ObjectId cObj, string csApp, out string csData)
        {
            // Same path as the key-less GetXData, but returns the header (the text before the
            // first '|') of csApp's first string entry, through RB_ExistDataEx.
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid || cObj.IsErased)
                return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument()) //...Lock the document
            using (Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    DBObject cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForRead);

                    ResultBuffer rb = cEntity.XData;

                    if (rb != null)
                    {
                        IEnumerator            iEnum = rb.GetEnumerator();
                        while (iEnum.MoveNext())
                        {
                            TypedValue           tv      = (TypedValue  )iEnum.Current;
                            string               csType  = tv.TypeCode.ToString();
                            csData  = tv.Value.ToString();
                            if ((csType == "1001") && (csData == csApp))
                            {
                                if (RB_ExistDataEx(cEntity.GetXDataForApplication(csApp), out csData))
                                    return true;
                                else
                                    return false;
                            }
                        }
                    }
                    return false;
                }
                catch(System.Exception error)
                {
                    MessageBox.Show(error.ToString());
                    Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
                    return false;
                }
                finally
                {
                    acTrans.Commit();
                }
            }
        }

        //=====================================================================
        public bool RemoveXDataEX(ObjectId cObj, string csApp)
        {
            // Same removal as RemoveXData, but without the validity and erased checks on the id.
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument()) //...Lock the document
            using (Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                     DBObject  cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForRead);

                    // A null buffer means csApp has no XData on the object. Nothing is written and
                    // the method still returns true.
                    ResultBuffer rb = cEntity.GetXDataForApplication(csApp);

                    if (rb != null)
                    {
                        // The object is opened for read first and upgraded to write only when
                        // there is something to remove.
                        cEntity.UpgradeOpen();
                        // Assigning a buffer that holds only the 1001 application name removes
                        // that application's XData and leaves the groups of other applications in
                        // place.
                        cEntity.XData = new ResultBuffer( new TypedValue(1001, csApp));
                        rb.Dispose();
                    }
                    return true;
                }
                catch(System.Exception error)
                {
                    MessageBox.Show(error.ToString());
                    Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
                    return false;
                }
                finally
                {
                    acTrans.Commit();
                }
            }
        }

        //=====================================================================
        public bool RemoveXData(ObjectId cObj, string csApp)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid || cObj.IsErased)
                return false;

            using (Program.AnpDocument.ActiveDocument.LockDocument()) //...Lock the document
            using (Transaction acTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                     DBObject  cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForRead);

                    ResultBuffer rb = cEntity.GetXDataForApplication(csApp);

                    if (rb != null)
                    {
                        cEntity.UpgradeOpen();
                        cEntity.XData = new ResultBuffer( new TypedValue(1001, csApp));
                        rb.Dispose();
                    }
                    return true;
                }
                catch(System.Exception error)
                {
                    MessageBox.Show(error.ToString());
                    Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + error.ToString());
                    return false;
                }
                finally
                {
                    acTrans.Commit();
                }
            }
        }

        ///////////////////// COMPRESSION & DECOMPRESSION ///////////////////////////////

        public static byte[] Compress(string text)
        {
            // UTF-8 encodes the text, then gzips the bytes into a memory stream.
            byte[] raw = System.Text.Encoding.UTF8.GetBytes(text);

            using (MemoryStream ms = new MemoryStream())
            {
                // The GZip stream must be disposed before ms.ToArray, so that its final block and
                // trailer are flushed into the memory stream; reading earlier would give truncated
                // data.
                using (GZipStream gz = new GZipStream(ms, CompressionLevel.Optimal))
                {
                    gz.Write(raw, 0, raw.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reverses Compress: inflates the whole GZip stream into memory and decodes the result as
        /// UTF-8. Input that is not GZip data makes the GZip stream throw.
        /// </summary>
        public static string Decompress(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gz.CopyTo(output);
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }

        /// <summary>
        /// Serializes the manager to JSON, gzips it, Base64-encodes it and stores it as one text
        /// entry of an Xrecord under the key "TakeOff". Any earlier record there is replaced. Every
        /// exception, including the null-parameter one thrown below, is swallowed and reported only
        /// as false.
        /// </summary>
        public static bool WbsStoreNOD(AnTakeOffData.WbsManager cWbs)
        {
            try
            {
                if (Program.AnpDocument.DocumentDestroyed)
                    return false;

                Document doc = Program.AnpDocument.ActiveDocument;

                if(cWbs == null)
                    throw new System.Exception("Invalid parameter in WbsStoreNOD");

                // PreserveReferencesHandling.Objects writes $id and $ref markers, so shared or
                // cyclic object references are written once and referred to afterwards instead of
                // being duplicated.
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Serialize,
                    PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects,
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Include
                };

                byte[] lCompressed = Compress(Newtonsoft.Json.JsonConvert.SerializeObject(cWbs, settings));

                if (lCompressed == null || lCompressed.Length == 0)
                    throw new ArgumentException("Compressed data is invalid.");

                Database db = doc.Database;
                Editor ed = doc.Editor;

                using (doc.LockDocument())
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // ObjectId.GetObject opens the dictionary through the transaction started
                        // just above, since it is the top transaction.
                        DBDictionary nod = (DBDictionary)doc.Database.NamedObjectsDictionaryId.GetObject(OpenMode.ForWrite);

                        // The previous Xrecord is erased rather than left in the database without
                        // a dictionary entry once SetAt points the key at the new one.
                        if (nod.Contains("TakeOff"))
                        {
                            ObjectId oldId = nod.GetAt("TakeOff");
                            var oldXrec = tr.GetObject(oldId, OpenMode.ForWrite);
                            oldXrec.Erase(true);
                        }

                        var xrec = new Xrecord();
                        // Base64 turns the binary GZip bytes into text so they fit a DxfCode.Text
                        // entry. WbsLoadNOD undoes the steps in reverse order: Base64, then GZip,
                        // then the loader.
                        string encoded = Convert.ToBase64String(lCompressed);
                        xrec.Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, encoded));
                        nod.SetAt("TakeOff", xrec);
                        tr.AddNewlyCreatedDBObject(xrec, true);

                        tr.Commit();
                    }
                }

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the document from the document manager directly and has no try/catch. A malformed
        /// Base64 string, bad GZip data or a loader failure therefore reaches the caller as an
        /// exception.
        /// </summary>
        public static AnTakeOffData.WbsManager WbsLoadNOD()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

                if (nod.Contains("TakeOff"))
                {
                    ObjectId entryId = nod.GetAt("TakeOff");
                    if (!entryId.IsNull && entryId.IsValid)
                    {
                        var xrec = (Xrecord)tr.GetObject(entryId, OpenMode.ForRead);
                        ResultBuffer rb = xrec.Data;
                        if (rb != null)
                        {
                            var enumerator = rb.GetEnumerator();
                            // Only the first non-empty text entry is decoded. The transaction is
                            // committed before the result is returned.
                            while (enumerator.MoveNext())
                            {
                                TypedValue tv = enumerator.Current;
                                if (tv.TypeCode == (int)DxfCode.Text)
                                {
                                    string raw = tv.Value as string;
                                    if (!string.IsNullOrEmpty(raw))
                                    {
                                        AnTakeOffData.WbsManager cWbs = AnTakeOffData.WbsManager.LoadFromStream(Decompress(Convert.FromBase64String(raw)));

                                        tr.Commit();

                                        return cWbs;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The message is written only when the key is missing; a present key with no
                    // usable text entry returns null silently.
                    ed.WriteMessage("\nNo TakeOff");
                }

                tr.Commit();
                return null;
            }
        }
    }
}
