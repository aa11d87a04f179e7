using System;
using System.Collections;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Forms;

namespace ZenriTra
{
    // Lettura e scrittura degli XData (chiave|valore sotto l'applicazione registrata): la stessa classe
    // AnpDatabase sta anche in 003_TalroVio (src/AnpDatabase.cs), da cui vengono questi metodi.
    public partial class AnpDatabase
    {
        //=====================================================================
        private bool RB_ExistApp(ResultBuffer rb, string csApp)
        {
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = (string      )tv.TypeCode.ToString();
                string               csData  = (string      )tv.Value.ToString();

                if ((csType == "1001") && (csData == csApp))
                    return true;
            }
            return false;
        }

        //=====================================================================
        private bool RB_ExistData(TypedValue[] XdataOut, string csKey, out string csValue)
        {
            for (int i = 0; i < XdataOut.Length; i++)
            {
                TypedValue           tv      = (TypedValue  )XdataOut[i];
                string               csType  = (string      )tv.TypeCode.ToString();
                string               csData  = (string      )tv.Value.ToString();
                // Entries are stored as "key|value", and the key is the text before the first '|'.
                // A value containing '|' is cut at the next bar: "Area|12|m2" returns "12".
                string               csHeader  = (string    )csData.Split('|')[0];
                if ((csType == "1000") && (csHeader == csKey))
                {
                    // An entry of type 1000 with no '|' makes Split return a single element, so
                    // index 1 throws IndexOutOfRangeException.
                    csValue = csData.Split('|')[1];
                    return true;
                }
            }
            csValue = "";
            return false;
        }

        //=====================================================================
        private bool RB_ExistData(ResultBuffer rb, string csKey, out string csValue)
        {
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = (string      )tv.TypeCode.ToString();
                string               csData  = (string      )tv.Value.ToString();
                string               csHeader  = (string    )csData.Split('|')[0];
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
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = (string      )tv.TypeCode.ToString();
                string               csData  = (string      )tv.Value.ToString();
                string               csHeader  = (string    )csData.Split('|')[0];
                if (csType == "1000")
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
            IEnumerator            iEnum = rb.GetEnumerator();
            while (iEnum.MoveNext())
            {
                TypedValue           tv      = (TypedValue  )iEnum.Current;
                string               csType  = (string      )tv.TypeCode.ToString();
                string               csData  = (string      )tv.Value.ToString();
                string               csHeader  = (string    )csData.Split('|')[0];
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
        private bool RB_AddData(ResultBuffer rb, string csKey, string csValue)
        {
            rb.Add(new TypedValue(1000, (string)(csKey + "|" + csValue)));
            return true;            
        }

        //=====================================================================
        private bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, string csKey, string csValue)
        {
            ArrayList              sa = new ArrayList();
            sa.AddRange(rb.AsArray());

			// The count is taken before the loop and reused in the rebuild; RemoveAt followed by
			// Add leaves the list the same length, so every entry is copied back with the replaced
			// key|value moved to the end.
			int count = sa.Count;
			for (int i = 0; i < count; i++)
			{
			    TypedValue           value   = (TypedValue  )sa[i];
			    string               csType  = (string      )value.TypeCode.ToString();
			    string               csData  = (string      )value.Value.ToString();
                string               csHeader  = (string    )csData.Split('|')[0];
			    if ((csType == "1000") && (csHeader == csKey))
			    {
			        // Removing and appending changes the order of the key entries; code that reads
			        // entries by position, such as the RB_ExistData overload without a key, can
			        // return a different value after a replace.
			        sa.RemoveAt(i);
			        sa.Add(new TypedValue(1000, (string)(csKey + "|" + csValue)));
			
			        // The caller's buffer is disposed here and a fresh one is written to XData, so
			        // the caller must not use its rb reference after this call.
			        rb.Dispose();
			        rb = new ResultBuffer();
			        // The loop reuses i, so once the rebuild finishes the outer loop condition is
			        // false and only the first matching key is replaced.
			        for (i = 0; i < count; i++)
			        {
			            TypedValue      val = (TypedValue  )sa[i];
			            rb.Add(val);
			        }

			        // XData has to be assigned again because changing the list does not alter what
			        // is stored on the object.
			        cEntity.XData = rb;
                    return true;
			    }
			}
            return false;
        }

        //=====================================================================
        public bool SetXData(ObjectId cObj, string csApp, string csKey, String csData, Database db, Transaction ta)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid || cObj.IsErased)
                return false;

            try
            {
                DBObject cEntity = (DBObject)ta.GetObject(cObj, OpenMode.ForWrite);

                //...Be sure APPID data is there
                RegAppTable regAppTbl = (RegAppTable)ta.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);
                // Xdata can be attached only under an application name that is registered in the
                // RegAppTable, so the name is added first when it is missing.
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
                    ResultBuffer rb = new ResultBuffer(new TypedValue(1001, (string)(csApp)), 
                                                       new TypedValue(1000, (string)(csKey + "|" + csData)));
                    cEntity.XData = rb;
                }
                else
                {
                    // This compares the whole buffer's text form. Only an object whose xdata is
                    // exactly this empty layer-standard group gets a fresh buffer; any other
                    // content takes the merge path below.
                    if (cEntity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))  //...In Standard XDATA Only
                    {
                        //...Create a new result buffer and make actual
                        ResultBuffer rb = new ResultBuffer(new TypedValue(1001, (string)(csApp)), 
                                                           new TypedValue(1000, (string)(csKey + "|" + csData)));
                        cEntity.XData = rb;
                    }
                    else
                    {
                        ResultBuffer rb = cEntity.XData;
                        // The key is searched across the whole buffer, so a key matching an entry
                        // of another application will update that entry and leave csApp without
                        // one.
                        if (RB_ExistData(rb, csKey, out string csValue))
                        {
                            //...To Change an existing data we need to rebuild the buffer
                            RB_ReplaceData(cEntity, rb, csKey, csData);
                        }
                        else
                        {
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
                ta.Commit();
            }

            return true;
        }

        //=====================================================================
        public bool SetXData(long nObj, string csApp, string csKey, String csData)
        {
            ObjectId nObject = new ObjectId(new IntPtr(nObj));
            return SetXData(nObject, csApp, csKey, csData);

        }
        //=====================================================================
        public bool SetXData(ObjectId cObj, string csApp, string csKey, String csData)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if ((cObj.IsNull)||(!cObj.IsValid) || cObj.IsErased)
                return false;

            Document acDoc = Program.AnpDocument.ActiveDocument;

			// When there is no active document nothing is written, yet the method still returns
			// true.
			if (acDoc != null)
			
			{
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
								ResultBuffer rb = new ResultBuffer(new TypedValue(1001, (string)(csApp)), 
								                                   new TypedValue(1000, (string)(csKey + "|" + csData)));
								cEntity.XData = rb;
							}
							else
							{
								if (cEntity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))  //...In Standard XDATA Only
								{
									//...Create a new result buffer and make actual
									ResultBuffer rb = new ResultBuffer(new TypedValue(1001, (string)(csApp)), 
									                                   new TypedValue(1000, (string)(csKey + "|" + csData)));
									cEntity.XData = rb;
								}
								else
								{
									ResultBuffer rb = cEntity.XData;
									if (RB_ExistData(rb, csKey, out string csValue))
									{
										//...To Change an existing data we need to rebuild the buffer
										RB_ReplaceData(cEntity, rb, csKey, csData);
									}
									else
									{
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
							// The commit runs in finally, so it also runs when the catch block has
							// already returned false. Anything changed before the failure is still
							// saved.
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
                                DBObject cEntity = (DBObject)acTrans.GetObject(cObj, OpenMode.ForRead);

                            ResultBuffer rb = cEntity.XData;

                            if (rb != null)
                            {
                                IEnumerator            iEnum = rb.GetEnumerator();
                                while (iEnum.MoveNext())
                                {
                                    TypedValue           tv      = (TypedValue  )iEnum.Current;
                                    string               csType  = (string      )tv.TypeCode.ToString();
                                    // csData holds each scanned entry's text while the loop runs
                                    // and is overwritten by the lookup, so after a false return it
                                    // can contain stale text rather than "".
                                    csData  = (string      )tv.Value.ToString();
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
	                                string               csType  = (string      )tv.TypeCode.ToString();
	                                csData  = (string      )tv.Value.ToString();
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
                                string               csType  = (string      )tv.TypeCode.ToString();
                                csData  = (string      )tv.Value.ToString();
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
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid || cObj.IsErased)
                return false;

            // There is no null check on ActiveDocument here. When no document is active,
            // LockDocument throws outside the try block.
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
                            string               csType  = (string      )tv.TypeCode.ToString();
                            csData  = (string      )tv.Value.ToString();
                            if ((csType == "1001") && (csData == csApp))
                            {
                                if (RB_ExistData(rb, out csData))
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
                            string               csType  = (string      )tv.TypeCode.ToString();
                            csData  = (string      )tv.Value.ToString();
                            if ((csType == "1001") && (csData == csApp))
                            {
                                if (RB_ExistDataEx(rb, out csData))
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
            if (Program.AnpDocument.DocumentDestroyed)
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
                        // The object was opened for read, so it must be upgraded before XData can
                        // be assigned.
                        cEntity.UpgradeOpen();
                        // Setting XData with only the name clears that application's group; other
                        // applications' groups are not affected.
                        cEntity.XData = new ResultBuffer( new TypedValue(1001, (string)csApp));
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
        // Varianti "Transaction": lavorano nella transazione aperta (AnpTransactionMng o quella in cima al
        // database) senza confermarla; senza transazione aperta ne usano una propria.
        private static Transaction OpenTransaction(Database db)
        {
            if (AnpTransactionMng.m_ta != null && AnpTransactionMng.m_cCurDB == db)
                return AnpTransactionMng.m_ta;
            return db.TransactionManager.TopTransaction;
        }

        public bool GetXDataTransaction(DBObject cEntity, string csApp, string csKey, out string csData)
        {
            return GetXData(cEntity, csApp, csKey, out csData);
        }

        public bool GetXDataTransaction(ObjectId cObj, string csApp, string csKey, out string csData)
        {
            csData = "";
            if ((cObj.IsNull) || (!cObj.IsValid) || cObj.IsErased)
                return false;
            Transaction ta = OpenTransaction(cObj.Database);
            if (ta == null)
                return GetXData(cObj, csApp, csKey, out csData);
            DBObject cEntity = ta.GetObject(cObj, OpenMode.ForRead);
            return GetXData(cEntity, csApp, csKey, out csData);
        }

        public bool SetXDataTransaction(ObjectId cObj, string csApp, string csKey, String csData)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            if ((cObj.IsNull) || (!cObj.IsValid) || cObj.IsErased)
                return false;
            Database db = cObj.Database;
            Transaction ta = OpenTransaction(db);
            if (ta == null)
                return SetXData(cObj, csApp, csKey, csData);

            DBObject cEntity = ta.GetObject(cObj, OpenMode.ForWrite);
            RegAppTable regAppTbl = (RegAppTable)ta.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);
            if (regAppTbl.Has(csApp) == false)
            {
                RegAppTableRecord regAppTblRec = new RegAppTableRecord();
                regAppTblRec.Name = csApp;
                regAppTbl.Add(regAppTblRec);
                ta.AddNewlyCreatedDBObject(regAppTblRec, true);
            }
            if (cEntity.XData == null || cEntity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
            {
                cEntity.XData = new ResultBuffer(new TypedValue(1001, (string)(csApp)),
                                                 new TypedValue(1000, (string)(csKey + "|" + csData)));
            }
            else
            {
                ResultBuffer rb = cEntity.XData;
                if (RB_ExistData(rb, csKey, out string csValue))
                {
                    RB_ReplaceData(cEntity, rb, csKey, csData);
                }
                else
                {
                    RB_AddData(rb, csKey, csData);
                    cEntity.XData = rb;
                }
            }
            return true;
        }
    }
}
