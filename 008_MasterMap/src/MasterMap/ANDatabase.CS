using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MasterMap
{
    class AnDatabase
    {
        public void SETXDATAIT()
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Autodesk.AutoCAD.EditorInput.Editor ed = Program.AnpDocument.ActiveEditor;

                Autodesk.AutoCAD.EditorInput.PromptPointOptions ppo = new Autodesk.AutoCAD.EditorInput.PromptPointOptions("\nEnter circle Center Point:");
                Autodesk.AutoCAD.EditorInput.PromptPointResult ppr = ed.GetPoint(ppo);

                // Apri al transazione 
                Database db = Program.AnpDocument.ActiveDatabase;
                ObjectId idBTR = db.BlockTableId;

                try
                {
                    // Get the block table from the drawing
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = (BlockTable)trans.GetObject(idBTR, OpenMode.ForRead);
                        BlockTableRecord msSpaceRec = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        // Create a circle object and assign some data
                        Circle ent = new Circle();
                        ent.Center = ppr.Value;
                        ent.Radius = 5.0;

                        msSpaceRec.AppendEntity(ent);
                        trans.AddNewlyCreatedDBObject(ent, true);

                        // Get the registered application table
                        RegAppTable rat = (RegAppTable)trans.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);

                        // Create and add a new registered application record
                        RegAppTableRecord regAppRecord = new RegAppTableRecord();
                        regAppRecord.Name = "MyApp";
                        rat.Add(regAppRecord);

                        trans.AddNewlyCreatedDBObject(regAppRecord, true);

                        // Create the XData and set it on the object

                        ent.XData = new ResultBuffer(
                            new TypedValue((int)DxfCode.ExtendedDataRegAppName, "MYAPP"),
                            new TypedValue((int)DxfCode.ExtendedDataAsciiString, "MYSTRING1")
                            );

                        // Commit the transaction
                        trans.Commit();
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }

        }

        private bool RB_ExistApp(ResultBuffer rb, String csApp)
        {
            foreach (TypedValue tv in rb)
            {
                String csCode = tv.TypeCode.ToString();
                String csValue = tv.Value.ToString();

                if (csCode == "1001" && csValue == csApp)
                    return true;
            }
            return false;
        }

        private bool RB_ExistData(ResultBuffer rb, String csKey, out String csValue)
        {
            foreach (TypedValue tv in rb)
            {
                String csCode   = tv.TypeCode.ToString();
                String csData   = tv.Value.ToString();
                String csRilKey = csData.Split('|')[0];
                if (csCode == "1000" && csRilKey == csKey)
                {
                    csValue = csData.Split('|')[1];
                    return true;
                }
            }

            csValue = "";
            return false;
        }

        private bool RB_ExistData(ResultBuffer rb, out String csValue)
        {
            foreach (TypedValue tv in rb)
            {
                String csCode    = tv.TypeCode.ToString();
                String csData    = tv.Value.ToString();
                String csRilKey  = csData.Split('|')[0];

                if (csCode == "1000" && csData.IndexOf('|') >= 0)
                {
                    csValue = csData.Split('|')[1];
                    return true;
                }
            }

            csValue = "";
            return false;
        }

        private bool RB_AddData(ResultBuffer rb, String csKey, String csValue)
        {
            rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, csKey + "|" + csValue));
            return true;
        }

        private bool RB_ReplaceData(DBObject cEntity, ResultBuffer rb, String csKey, String csValue)
        {

             // Sostituisco al suo posto il dato esistente con la chiave presente nel resultbuffer
            ArrayList cList = new ArrayList();
            cList.AddRange(rb.AsArray());

            int iIndex, iCount;

             iCount = cList.Count;
            for (iIndex = 0; iIndex < iCount; iIndex++)
            {
                TypedValue      tvData  = (TypedValue)cList[iIndex];
                String          csCode  = tvData.TypeCode.ToString();
                String          csData  = tvData.Value.ToString();
                String          csRilKey = csData.Split('|')[0];

                
                if (csCode == "1000" && csRilKey == csKey)
                {

                    cList[iIndex] = new TypedValue((int)DxfCode.ExtendedDataAsciiString, csKey + "|" + csValue);

                    // Inserisco l'array nella resultbuffer
                    rb.Dispose();
                    rb = new ResultBuffer();
                    for (iIndex = 0; iIndex < iCount; iIndex++)
                    {
                        TypedValue tv = (TypedValue)cList[iIndex];
                        rb.Add(tv);
                    }

                    cEntity.XData = rb;
                
                    return true;
                }
       

            }
            return false;
        }
        public  bool SetXData(Int64 cId, String csApp, String csKey, String csData)
        {
            ObjectId cObj = new ObjectId(new IntPtr(cId));
            return SetXData(cObj, csApp, csKey, csData);
        }

        public bool SetXData(ObjectId cObj, String csApp, String csKey, String csData)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid)
                return false;

            if (cObj.IsErased)
                return false;
 
            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Program.AnpDocument.ActiveDatabase;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        DBObject cEntity = trans.GetObject(cObj, OpenMode.ForWrite);

                        // Open the registered application table for write
                        RegAppTable acRegAppTbl;
                        acRegAppTbl = (RegAppTable)trans.GetObject(db.RegAppTableId, OpenMode.ForWrite, false);

                        // Check to see if the RegApp is present,
                        // and add it if necessary
                        if (!acRegAppTbl.Has(csApp))
                        {
                            RegAppTableRecord acRegAppTblRec;
                            acRegAppTblRec = new RegAppTableRecord();
                            acRegAppTblRec.Name = csApp;
                           
                            acRegAppTbl.Add(acRegAppTblRec);
                            trans.AddNewlyCreatedDBObject(acRegAppTblRec, true);
                        }

                        if (cEntity.XData == null)
                        {
                            ResultBuffer rb = new ResultBuffer(
                            new TypedValue((int)DxfCode.ExtendedDataRegAppName, csApp),
                            new TypedValue((int)DxfCode.ExtendedDataAsciiString, csKey + "|" + csData));

                            cEntity.XData = rb;
                        }
                        else if (cEntity.XData.ToString().Equals("((1001,AcAecLayerStandard)(1000,)(1000,))"))
                        {
                            ResultBuffer rb = new ResultBuffer(
                            new TypedValue((int)DxfCode.ExtendedDataRegAppName, csApp),
                            new TypedValue((int)DxfCode.ExtendedDataAsciiString, csKey + "|" + csData));

                            cEntity.XData = rb;
                        }
                        else
                        {
                            ResultBuffer rb = cEntity.XData;

                            // Gestione dell'xdata esistente
                            String csValue = "";
                            if (!RB_ExistData(rb, csKey, out csValue))
                            {
                                if (!RB_ExistApp(rb, csApp))
                                    rb.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, csApp));
                                RB_AddData(rb, csKey, csData);
                                cEntity.XData = rb;
                            }
                            else
                            {
                                RB_ReplaceData(cEntity, rb, csKey, csData);
                            }
                       }
            
                      
                        // Commit the transaction
                        trans.Commit();
                    }

                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Autodesk.AutoCAD.EditorInput.Editor ed = Program.AnpDocument.ActiveEditor;
                        ed.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }

            }
            return true;
        }

        public bool GetXData(ObjectId cObj, String csApp, String csKey, out String csData)
        {
            csData = "";

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid)
                return false;

            if (cObj.IsErased)
                return false;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Program.AnpDocument.ActiveDatabase;

                Transaction trans = db.TransactionManager.StartTransaction();
                try
                {
                    DBObject cEntity = trans.GetObject(cObj, OpenMode.ForRead);
                    String csTypeCode;

                    ResultBuffer rb = cEntity.XData;
                    if (rb != null)
                    {
                        foreach (TypedValue tv in rb)
                        {
                            csTypeCode = tv.TypeCode.ToString();
                            csData = tv.Value.ToString();

                            if (csTypeCode == "1001" && csData == csApp)
                            {
                                if (RB_ExistData(rb, csKey, out csData) == false)
                                    return false;

                                return true;
                            }
                        }
                    }


                    trans.Commit();

                    return false;
                }

                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    Autodesk.AutoCAD.EditorInput.Editor ed = Program.AnpDocument.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
                finally
                {
                    trans.Dispose();
                }
            }
        }

        public bool GetXData(ObjectId cObj, String csApp, out String csData)
        {

            csData = "";

            if (Program.AnpDocument.DocumentDestroyed)
                return false;

            if (!cObj.IsValid)
                return false;

            if (cObj.IsErased)
                return false;

             Autodesk.AutoCAD.ApplicationServices.Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Program.AnpDocument.ActiveDatabase;

                Transaction trans = db.TransactionManager.StartTransaction();
                try
                {
                    DBObject cEntity = trans.GetObject(cObj, OpenMode.ForRead);
                    String csTypeCode;

                    ResultBuffer rb = cEntity.XData;
                    if (rb != null)
                    {
                        foreach (TypedValue tv in rb)
                        {
                            csTypeCode = tv.TypeCode.ToString();
                            csData = tv.Value.ToString();

                            if (csTypeCode == "1001" && csData == csApp)
                            {
                                if (RB_ExistData(cEntity.GetXDataForApplication(csApp), out csData) == false)
                                    return false;

                                return true;
                            }
                        }
                    }


                    trans.Commit();

                    return false;
                }

                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    Autodesk.AutoCAD.EditorInput.Editor ed = Program.AnpDocument.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }

                finally
                {
                    trans.Dispose();
                }
            }
        }

        public bool LoadEstrattoDataFromDb(out List<AnpPairPoints> cPairPointsList, out double dRotoAngolo, out double dRotoScala)
        {
            dRotoAngolo = 0;
            dRotoScala  = 0;
            cPairPointsList = new List<AnpPairPoints>();
            string csAppName = AnCommon.AppXDataName;

            // Get Circles
            List<DBObject> cEntitiesCircle;
            AnpLayerMng.GetEntitiesArrayFromLayer(AnCommon.LayerEstrattiPoints, "CIRCLE", out cEntitiesCircle);

            // Get Circles Ril
            List<DBObject> cEntitiesCircleRil;
            AnpLayerMng.GetEntitiesArrayFromLayer(AnCommon.LayerEstrattiPointsRil, "CIRCLE", out cEntitiesCircleRil);

            // Get Text
            List<DBObject> clTextEntities;
            AnpLayerMng.GetEntitiesArrayFromLayer(AnCommon.LayerEstrattiPoints, "TEXT", out clTextEntities);

             // Get Text
            List<DBObject> clTextEntitiesRil;
            AnpLayerMng.GetEntitiesArrayFromLayer(AnCommon.LayerEstrattiPointsRil, "TEXT", out clTextEntitiesRil);

            // Creo il blocco anteprima
            ObjectId cBlockId;
            AnpBlockMng.CreateBlock("ANP_ESTRATTO_BLOCCO", out cBlockId);

            Hashtable clHashPairPoints = new Hashtable(); // Hashtable per nomi differenti associati a punti diversi

            // Ricavo il punto sorgente cercando tutti i punti del layer con findatetag "ANP_ESTRATTO_POINTFROM"
            // Se trovo il tag ricavo il nome e la posizione

            List<DBObject> cEntities;
            AnpLayerMng.GetEntitiesArrayFromLayer(AnCommon.LayerEstrattiPoints, "POINT", out cEntities);

            foreach (DBPoint cEntity in cEntities)
            {
                string csData;

                if (Program.AnpDocument.Database.GetXData(cEntity.ObjectId, csAppName, "ANP_ESTRATTO_POINTFROM", out csData))
                {
                    AnpPoint cPoint = new AnpPoint(csData, cEntity.Position, AnpPointType.MODELPOINT);
                    AnpPairPoints cPairPoints = new AnpPairPoints(cPoint.Name, cPoint, null);

                    cPoint.ObjectId = cEntity.ObjectId;

                    // Ricavo i dati di p0
                    // Se non trovo il tag allora uso il valore corrent position
                   
                    if (Program.AnpDocument.Database.GetXData(cEntity.ObjectId, csAppName, "ANP_ESTRATTO_POINTFROM_OLD", out csData))
                    {
                       String []   csArray = csData.Split(';');

                       double x = AnCommon.ConvertToDouble(csArray[0]);
                       double y = AnCommon.ConvertToDouble(csArray[1]);
                       double z = AnCommon.ConvertToDouble(csArray[2]);

                       Point3d cPointOld= new Point3d(x,y,z);
                       cPoint.PointLocal = cPointOld;
                    }

                    // Ricavo stato su/gi?
                    // Se non trovo il tag allora uso il valore corrent position
                   
                    if (Program.AnpDocument.Database.GetXData(cEntity.ObjectId, csAppName, "ANP_ESTRATTO_POINTFROM_CHECKED", out csData))
                    {
                        if (csData == "1")
                            cPairPoints.Checked = true;
                        else
                            cPairPoints.Checked = false;
                    }


                    ObjectId cId;
                    bool lRet;

                    // Ricavo il TEXT
                    lRet = FindObjectId(clTextEntities, cPoint, out cId);
                    if (lRet) cPoint.NameId = cId;
                    
                    // Ricavo il CIRCLE
                    lRet = FindObjectId(cEntitiesCircle, cPoint, out cId);
                    if (lRet) cPoint.CircleId = cId;    

                    clHashPairPoints[cPoint.Name] = cPairPoints; // Aggiungo o sovrascrivo
                 }
            }
            

            // Punto di arrivo 
            AnpLayerMng.GetEntitiesArrayFromLayer(AnCommon.LayerEstrattiPointsRil, "POINT", out cEntities);

            foreach (DBPoint cEntity in cEntities)
            {
                string csData;

                if (Program.AnpDocument.Database.GetXData(cEntity.ObjectId, csAppName, "ANP_ESTRATTO_POINTTO", out csData))
                {
                    AnpPoint cPoint = new AnpPoint(csData, cEntity.Position, AnpPointType.MODELPOINT);
                    cPoint.ObjectId = cEntity.ObjectId;

                    ObjectId cId;
                    Boolean lRet;

                    // Ricavo il TEXT
                    lRet = FindObjectId(clTextEntitiesRil, cPoint, out cId);
                    if (lRet) cPoint.NameId = cId;
                    
                    // Ricavo il CIRCLE
                    lRet = FindObjectId(cEntitiesCircleRil, cPoint, out cId);
                    if (lRet) cPoint.CircleId = cId;    

                    if (clHashPairPoints.Contains(cPoint.Name))
                        ((AnpPairPoints)clHashPairPoints[cPoint.Name]).PointTo = cPoint;

                }
            }

            // Converto in array
            AnpPairPoints cPairPoint;

             foreach (String csKey in clHashPairPoints.Keys)
            {
                 cPairPoint = clHashPairPoints[csKey] as AnpPairPoints;
                 if (cPairPoint != null)
                    cPairPointsList.Add(cPairPoint);
            }

            // Dati vari
            string csValue;
            if (Program.AnpDocument.Database.GetXData(cBlockId, csAppName, "ANP_POINTS_ROTOANGOLO", out csValue) == true)
                 dRotoAngolo = Convert.ToDouble(csValue);

            if (Program.AnpDocument.Database.GetXData(cBlockId, csAppName, "ANP_POINTS_ROTOSCALA", out csValue) == true)
                dRotoScala = Convert.ToDouble(csValue);

            // Ordino per nome
            cPairPointsList.Sort(
                  delegate(AnpPairPoints cNum1, AnpPairPoints cNum2)
                  {
                      return cNum1.Name.CompareTo(cNum2.Name);
                  }
            );

            return true;
        }

        private bool FindObjectId(List<DBObject> cObjs, AnpPoint cPoint, out ObjectId cId)
        {
            cId = ObjectId.Null;
            String     csAppName = AnCommon.AppXDataName;

            foreach (DBObject cObj in cObjs)
            {
                // Cerco il punto
                string csIdPoint;
                if (Program.AnpDocument.Database.GetXData(cObj.ObjectId, csAppName, "ANP_ESTRATTI_POINTINFO", out csIdPoint) == false)
                {
                    continue;
                }

                if (csIdPoint == cPoint.ObjectId.Handle.Value.ToString())
                {
                    cId = cObj.ObjectId;
                    return true;
                }
            }

            return false;

        }

 


    }
}
