/*
 * Rebuilds the plugin's in-memory point groups, point pairs, rotation results, assemblies and
 * models from extended data (XData) stored on drawing objects, and can also strip one
 * application's XData from an object. Most loaders find marker blocks through AnpBlockMng, read
 * string values stored under AnpCommon.AppXDataName with a key, and parse them into numbers,
 * "1"/other flags, decimal handles or delimited point lists. RemoveXData, LoadGroupsPointsFromDb
 * and LoadAssembliesFromDb lock the active document first. LoadModelsFromDb and the ...Transaction
 * variants read through helpers tied to AnpTransactionMng instead. The field m_cGroupPointsList,
 * exposed as GroupPointsList, serves as a cache: LoadGroupsPoints fills it only when it is empty,
 * and both group loaders reuse point lists from it by matching block ObjectId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public partial class AnpDatabase : TalroVio.AnpDatabase
    {
        #region Procedure

        /// <summary>
        /// Removes all XData registered under csApp by assigning a buffer that holds only the
        /// application-name entry (group code 1001). AutoCAD treats that as a request to delete
        /// that application's data and leaves other applications' XData untouched. Returns false
        /// when the document is destroyed, when the id is invalid or erased, or when an exception
        /// is caught. Returns true whether or not any data was present.
        /// </summary>
        public bool RemoveXData(ObjectId cObj, string csApp)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (!cObj.IsValid || cObj.IsErased) return false;

            // Writing XData from outside a command needs the document locked. Because the using
            // blocks are nested, the transaction ends before the lock is released.
            using (DocumentLock mDocument = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                using (Autodesk.AutoCAD.DatabaseServices.Transaction mTrans = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The object is opened for read first, so one that has no data for csApp
                        // is never opened for write.
                        DBObject obj = mTrans.GetObject(cObj, OpenMode.ForRead);
                        ResultBuffer rb = obj.GetXDataForApplication(csApp);
                        if (rb != null)
                        {
                            // UpgradeOpen switches the object to write mode only after the read
                            // confirmed there is data to remove.
                            obj.UpgradeOpen();
                            obj.XData = new ResultBuffer(new TypedValue(1001, csApp));
                            // rb is the copy that was read. Disposing it does not undo the new
                            // XData assigned above.
                            rb.Dispose();
                        }
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Program.AnpDocument.ActiveEditor.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                    finally
                    {
                        // Commit sits in finally, so it runs after the success return and also
                        // after the catch path. On the success path it is what persists the
                        // cleared XData.
                        mTrans.Commit();
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes m_cGroupPointsList, the shared cache that LoadGroupsPoints fills and that both
        /// group loaders search to reuse point lists. The setter replaces the list reference
        /// itself, not its contents.
        /// </summary>
        public List<AnpGroupPoints> GroupPointsList
        {
            get { return m_cGroupPointsList; }
            set { m_cGroupPointsList = value; }
        }

        #endregion

        #region PointsFunctions

        /// <summary>
        /// Rebuilds the point pairs and the rotation and scale values stored in the drawing. The
        /// first pass turns each POINT on AnpCommon.LayerEstrattiPoints that carries
        /// ANP_ESTRATTO_POINTFROM into a pair named by that value. The second pass attaches points
        /// tagged ANP_ESTRATTO_POINTTO to the pair with the same name. Always returns true; missing
        /// entries leave 0 and an empty list.
        /// </summary>
        public bool LoadEstrattoDataFromDb(out List<AnpPairPoints> cPairPointsList, out double dRotoAngolo, out double dRotoScala)
        {
            dRotoAngolo = 0;
            dRotoScala = 0;
            cPairPointsList = new List<AnpPairPoints>();

            // Recupero il blocco contenente i dati sull'estratto
            ObjectId cBloccoId; // Blocco contenente i punti dell'estratto
            // The resulting block id is used only at the end, as the object that carries the
            // rotation and scale XData.
            AnpBlockMng.CreateBlock("ANP_ESTRATTO_BLOCCO", out cBloccoId);
            // Pairs are keyed by point name. Assigning a name that already exists replaces the
            // earlier pair, so one pair per name survives.
            Hashtable cHtPoints = new Hashtable();

            // Recupero i punti PointFrom
            List<DBObject> cPointsArray;
            AnpLayerMng.GetEntitiesArrayFromLayer(AnpCommon.LayerEstrattiPoints, "POINT", out cPointsArray);

            foreach (DBPoint cPoint in cPointsArray)
            {
                String csValue;
                if (Program.AnpDocument.Database.GetXData(cPoint.ObjectId, AnpCommon.AppXDataName, "ANP_ESTRATTO_POINTFROM", out csValue))
                {
                    AnpPoint cAnpPoint = new AnpPoint(csValue, cPoint.Position, AnpPointType.MODELPOINT);
                    AnpPairPoints cPairPoints = new AnpPairPoints(cAnpPoint.Name, cAnpPoint, null);
                    cAnpPoint.ObjectId = cPoint.ObjectId;

                    // The old position is stored as "X;Y;Z"; for example "10;20;0" becomes
                    // Point3d(10, 20, 0) in PointLocal. Text with fewer than three fields makes
                    // array[2] throw, and nothing in this method catches it.
                    if (Program.AnpDocument.Database.GetXData(cPoint.ObjectId, AnpCommon.AppXDataName, "ANP_ESTRATTO_POINTFROM_OLD", out csValue))
                    {
                        string[] array = csValue.Split(new char[] { ';' });

                        double X = AnpCommon.ConvertToDouble(array[0]);
                        double Y = AnpCommon.ConvertToDouble(array[1]);
                        double Z = AnpCommon.ConvertToDouble(array[2]);

                        Point3d value = new Point3d(X, Y, Z);
                        cAnpPoint.PointLocal = value;
                    }

                    // Only the exact string "1" sets Checked to true and any other stored text
                    // sets it to false. A missing entry leaves whatever value the AnpPairPoints
                    // constructor gave.
                    if (Program.AnpDocument.Database.GetXData(cPoint.ObjectId, AnpCommon.AppXDataName, "ANP_ESTRATTO_POINTFROM_CHECKED", out csValue))
                    {
                        if (csValue == "1")
                        {
                            cPairPoints.Checked = true;
                        }
                        else
                        {
                            cPairPoints.Checked = false;
                        }
                    }

                    cHtPoints[cAnpPoint.Name] = cPairPoints;
                }
            }

            // Recupero i punti PointTo (la dialog di georeferenziazione li mette sul layer dei punti rilevati)
            AnpLayerMng.GetEntitiesArrayFromLayer(AnpCommon.LayerEstrattiPoints + "_RIL", "POINT", out List<DBObject> cPointsRil);
            // The second pass scans the first layer's points again, plus those on the layer with
            // the "_RIL" suffix. A POINTTO tag is therefore found on either layer.
            cPointsArray.AddRange(cPointsRil);
            foreach (DBPoint cPoint in cPointsArray)
            {
                String csValue;
                if (Program.AnpDocument.Database.GetXData(cPoint.ObjectId, AnpCommon.AppXDataName, "ANP_ESTRATTO_POINTTO", out csValue))
                {
                    AnpPoint cAnpPoint = new AnpPoint(csValue, cPoint.Position, AnpPointType.MODELPOINT);
                    cAnpPoint.ObjectId = cPoint.ObjectId;

                    // A POINTTO whose name has no POINTFROM pair is dropped. When several POINTTO
                    // points share one name, the last one scanned wins.
                    if (cHtPoints.Contains(cAnpPoint.Name))
                    {
                        ((AnpPairPoints)cHtPoints[cAnpPoint.Name]).PointTo = cAnpPoint;
                    }
                }
            }

            // Carico la coppia di punti e la aggiungo al gruppo
            foreach (string csKey in cHtPoints.Keys)
            {
                // Hashtable enumeration does not follow insertion order, so the output list order
                // is not tied to the order of points in the drawing.
                AnpPairPoints cPairPoints = cHtPoints[csKey] as AnpPairPoints;
                if (cPairPoints != null)
                {
                    cPairPointsList.Add(cPairPoints);
                }
            }

            // Carico i dati rotazione/scala
            string csRotoValue;
            if (Program.AnpDocument.Database.GetXData(cBloccoId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", out csRotoValue))
            {
                dRotoAngolo = Convert.ToDouble(csRotoValue);
            }

            if (Program.AnpDocument.Database.GetXData(cBloccoId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", out csRotoValue))
            {
                dRotoScala = Convert.ToDouble(csRotoValue);
            }

            return true;
        }

        /// <summary>
        /// Returns the cached group list when it already has entries. Otherwise it loads groups
        /// from the marker blocks and, for each group without points, reads the points from the
        /// layer named after the group and appends that group to the cache. Always returns true.
        /// </summary>
        public bool LoadGroupsPoints(out List<AnpGroupPoints> cGrPointsList)
        {
            // Carico i dati dalla Lista
            cGrPointsList = Program.AnpDocument.Database.GroupPointsList;
            // When the cache is non-empty, the caller receives the cache list itself, so any
            // change the caller makes to it changes the shared state.
            if (cGrPointsList.Count == 0)
            {
                // Altrimenti carico dal database
                Program.AnpDocument.Database.LoadGroupsPointsFromDb(out cGrPointsList);

                for (int i = 0; i < cGrPointsList.Count; i++)
                {
                    AnpGroupPoints cGroupPoints = cGrPointsList[i];
                    // Carico i punti da ogni layer...
                    if ((cGroupPoints.Points == null) || (cGroupPoints.Points.Count == 0))
                    {
                        AnpPointsMng cAnpPointsMgr = new AnpPointsMng();
                        List<AnpPoint> cPointsList;
                        // The group name doubles as the name of the layer that holds the group's
                        // points.
                        cAnpPointsMgr.GetPointsFromLayer(cGroupPoints.Name, out cPointsList);
                        cGroupPoints.Points = cPointsList;

                        // Only groups whose points were just read from a layer are appended to the
                        // cache. Groups that already arrived with points are returned to the
                        // caller but stay out of it.
                        Program.AnpDocument.Database.GroupPointsList.Add(cGroupPoints);
                        cGrPointsList[i] = cGroupPoints;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one AnpGroupPoints per "ANP_GROUPPOINTS" block whose ANP_GROUPPOINTS_NAME is
        /// non-empty, filling text settings, draw flags, rotation results and point lists from
        /// XData. Returns false only when the document is destroyed; with no active document it
        /// returns true and an empty list. Each block is parsed inside its own try, and a failure
        /// shows a message and skips that block.
        /// </summary>
        public bool LoadGroupsPointsFromDb(out List<AnpGroupPoints> cPointsList)
        {
            cPointsList = new List<AnpGroupPoints>();
            if (Program.AnpDocument.DocumentDestroyed) return false;

            // Carico dal database solo se documento non vuoto
            Document acDoc = Program.AnpDocument.ActiveDocument;
            if (acDoc != null)
            {
                // The lock is held for the whole scan, so every block read below happens under it.
                using (DocumentLock mDocument = acDoc.LockDocument())
                {
                    // Recupero tutti i blocchi identificati da GroupPoints
                    List<ObjectId> cBlockList;
                    if (AnpBlockMng.GetBlocks("ANP_GROUPPOINTS", out cBlockList))
                    {
                        foreach (ObjectId cBlockId in cBlockList)
                        {
                            try
                            {
                                DBObject cBlockObject;
                                if (!AnpPromptMng.GetEntityById(cBlockId, out cBlockObject)) continue;

                                //Recupero i dati dal database
                                string value;
                                if (GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_NAME", out value))
                                {
                                    // se il gruppo non ha punti passo il successivo...
                                    if (String.IsNullOrEmpty(value)) continue;
                                    AnpGroupPoints cGrPoints = new AnpGroupPoints(cBlockId, value);

                                    // GPID holds an object handle written as a decimal string,
                                    // resolved to an ObjectId by GetObjectIdByHandle. Non-numeric
                                    // text throws, and the catch then drops the whole block.
                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", out value))
                                    {
                                        ObjectId cObject;
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(value), out cObject);
                                        cGrPoints.GroupId = cObject;

                                        // Questo lo faccio perche se apro salto in questo metodo ma non verifico se il gruppo e' gia' carico
                                        foreach (AnpGroupPoints cGrP in m_cGroupPointsList)
                                        {
                                            // The cache lookup runs only when a GPID entry exists.
                                            // A cached group with the same block ObjectId lends
                                            // its Points list by reference, not as a copy.
                                            if (cGrP == null) continue;
                                            if (cGrP.ObjectId == cBlockId)
                                            {
                                                cGrPoints.Points = cGrP.Points;
                                                break;
                                            }
                                        }
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_HTEXT", out value))
                                    {
                                        cGrPoints.HeightText = Convert.ToDouble(value);
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_STEXT", out value))
                                    {
                                        cGrPoints.ScaleText = Convert.ToDouble(value);
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_COLORINDEX", out value))
                                    {
                                        cGrPoints.ColorIndex = Convert.ToInt16(value);
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWBLOCK", out value))
                                    {
                                        // Every draw flag follows one rule: "1" means true, any
                                        // other stored text means false, and a missing entry
                                        // leaves the constructor's default.
                                        if (value == "1") cGrPoints.DrawBlockPoint = true; else cGrPoints.DrawBlockPoint = false;
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWQUOTE", out value))
                                    {
                                        if (value == "1") cGrPoints.DrawQuote = true; else cGrPoints.DrawQuote = false;
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWNOMI", out value))
                                    {
                                        if (value == "1") cGrPoints.DrawNomi = true; else cGrPoints.DrawNomi = false;
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWCOMM", out value))
                                    {
                                        if (value == "1") cGrPoints.DrawCommenti = true; else cGrPoints.DrawCommenti = false;
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWCOORD", out value))
                                    {
                                        if (value == "1") cGrPoints.DrawCoord = true; else cGrPoints.DrawCoord = false;
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCMEDIO", out value))
                                    {
                                        cGrPoints.RotoScartoMedio = Convert.ToDouble(value);
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", out value))
                                    {
                                        cGrPoints.RotoAngolo = Convert.ToDouble(value);
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", out value))
                                    {
                                        cGrPoints.RotoScala = Convert.ToDouble(value);
                                    }

                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTODISLMEDIO", out value))
                                    {
                                        cGrPoints.RotoDislivelloMedio = Convert.ToDouble(value);
                                    }

                                    // ROTOPNTSFROM is a '$'-separated list of "Name;X;Y;Z"
                                    // entries. For example, "A;1;2;3$B;4;5;6" yields A(1,2,3) and
                                    // B(4,5,6), both tagged with the group name. The raw string is
                                    // also kept in CsRotoPointsFrom.
                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSFROM", out value))
                                    {
                                        cGrPoints.RotoPointsFrom = new List<AnpPoint>();
                                        cGrPoints.CsRotoPointsFrom = value;
                                        string[] cArray = value.Split(new char[] { '$' });

                                        foreach (string csString in cArray)
                                        {
                                            AnpPoint cPoint = new AnpPoint();
                                            string[] csStrArray = csString.Split(new char[] { ';' });

                                            // An entry with other than four fields still adds a
                                            // default AnpPoint, so the list holds one item per '$'
                                            // entry. This includes the empty entry that a trailing
                                            // '$' leaves.
                                            if (csStrArray.Length == 4)
                                            {
                                                cPoint.Name = csStrArray[0];
                                                double dX = AnpCommon.ConvertToDouble(csStrArray[1]);
                                                double dY = AnpCommon.ConvertToDouble(csStrArray[2]);
                                                double dZ = AnpCommon.ConvertToDouble(csStrArray[3]);
                                                cPoint.Point = new Autodesk.AutoCAD.Geometry.Point3d(dX, dY, dZ);
                                                cPoint.GroupName = cGrPoints.Name;
                                            }
                                            cGrPoints.RotoPointsFrom.Add(cPoint);
                                        }
                                    }

                                    // Same format and parsing as the FROM list, stored in
                                    // RotoPointsTo, with the raw text kept in CsRotoPointsTo.
                                    if (Program.AnpDocument.Database.GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSTO", out value))
                                    {
                                        cGrPoints.RotoPointsTo = new List<AnpPoint>();
                                        cGrPoints.CsRotoPointsTo = value;
                                        string[] cArray = value.Split(new char[] { '$' });

                                        foreach (string csString in cArray)
                                        {
                                            AnpPoint cPoint = new AnpPoint();
                                            string[] csStrArray = csString.Split(new char[] { ';' });

                                            if (csStrArray.Length == 4)
                                            {
                                                cPoint.Name = csStrArray[0];
                                                double dX = AnpCommon.ConvertToDouble(csStrArray[1]);
                                                double dY = AnpCommon.ConvertToDouble(csStrArray[2]);
                                                double dZ = AnpCommon.ConvertToDouble(csStrArray[3]);
                                                cPoint.Point = new Autodesk.AutoCAD.Geometry.Point3d(dX, dY, dZ);
                                                cPoint.GroupName = cGrPoints.Name;
                                            }
                                            cGrPoints.RotoPointsTo.Add(cPoint);
                                        }
                                    }

                                    // Reached only when every parse above succeeded for this
                                    // block.
                                    cPointsList.Add(cGrPoints);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Only the message is shown, and the loop moves on to the next
                                // block.
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Produces the same result with the same parsing as LoadGroupsPointsFromDb. It takes no
        /// document lock, does not look up the active document, and opens each block through the
        /// transaction held in AnpTransactionMng.m_ta. XData is read with the ...Transaction
        /// helpers. Returns false only when the document is destroyed.
        /// </summary>
        public bool LoadGroupsPointsFromDbTransaction(out List<AnpGroupPoints> cPointsList)
        {
            cPointsList = new List<AnpGroupPoints>();
            if (Program.AnpDocument.DocumentDestroyed) return false;

            // Recupero tutti i blocchi identificati da GroupPoints
            List<ObjectId> cBlockList;
            if (AnpBlockMng.GetBlocksTransaction("ANP_GROUPPOINTS", out cBlockList))
            {
                foreach (ObjectId cBlockId in cBlockList)
                {
                    try
                    {
                        DBObject cBlockObject;
                        // A block that cannot be opened through that transaction is skipped
                        // without a message.
                        if (!AnpPromptMng.GetEntityByIdOneTr(AnpTransactionMng.m_ta, cBlockId, out cBlockObject)) continue;

                        //Recupero i dati dal database
                        string value;
                        if (GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_NAME", out value))
                        {
                            // se il gruppo non ha punti passo il successivo...
                            if (String.IsNullOrEmpty(value)) continue;
                            AnpGroupPoints cGrPoints = new AnpGroupPoints(cBlockId, value);

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_GPID", out value))
                            {
                                ObjectId cObject;
                                // Same decimal-handle rule as the locked loader. Text that
                                // Convert.ToInt64 rejects sends this block to the catch.
                                AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(value), out cObject);
                                cGrPoints.GroupId = cObject;

                                // Questo lo faccio perche se apro salto in questo metodo ma non verifico se il gruppo e' gia' carico
                                foreach (AnpGroupPoints cGrP in m_cGroupPointsList)
                                {
                                    // The lookup runs only when GPID is present. A matching cached
                                    // group shares its Points list by reference.
                                    if (cGrP == null) continue;
                                    if (cGrP.ObjectId == cBlockId)
                                    {
                                        cGrPoints.Points = cGrP.Points;
                                        break;
                                    }
                                }
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_HTEXT", out value))
                            {
                                cGrPoints.HeightText = Convert.ToDouble(value);
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_STEXT", out value))
                            {
                                cGrPoints.ScaleText = Convert.ToDouble(value);
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_COLORINDEX", out value))
                            {
                                cGrPoints.ColorIndex = Convert.ToInt16(value);
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWBLOCK", out value))
                            {
                                if (value == "1") cGrPoints.DrawBlockPoint = true; else cGrPoints.DrawBlockPoint = false;
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWQUOTE", out value))
                            {
                                if (value == "1") cGrPoints.DrawQuote = true; else cGrPoints.DrawQuote = false;
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWNOMI", out value))
                            {
                                if (value == "1") cGrPoints.DrawNomi = true; else cGrPoints.DrawNomi = false;
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWCOMM", out value))
                            {
                                if (value == "1") cGrPoints.DrawCommenti = true; else cGrPoints.DrawCommenti = false;
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWCOORD", out value))
                            {
                                if (value == "1") cGrPoints.DrawCoord = true; else cGrPoints.DrawCoord = false;
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCMEDIO", out value))
                            {
                                cGrPoints.RotoScartoMedio = Convert.ToDouble(value);
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", out value))
                            {
                                cGrPoints.RotoAngolo = Convert.ToDouble(value);
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", out value))
                            {
                                cGrPoints.RotoScala = Convert.ToDouble(value);
                            }

                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTODISLMEDIO", out value))
                            {
                                cGrPoints.RotoDislivelloMedio = Convert.ToDouble(value);
                            }

                            // Same '$'/';' format as the locked loader. Malformed entries still
                            // add a default point.
                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSFROM", out value))
                            {
                                cGrPoints.RotoPointsFrom = new List<AnpPoint>();
                                cGrPoints.CsRotoPointsFrom = value;
                                string[] cArray = value.Split(new char[] { '$' });

                                foreach (string csString in cArray)
                                {
                                    AnpPoint cPoint = new AnpPoint();
                                    string[] csStrArray = csString.Split(new char[] { ';' });

                                    if (csStrArray.Length == 4)
                                    {
                                        cPoint.Name = csStrArray[0];
                                        double dX = AnpCommon.ConvertToDouble(csStrArray[1]);
                                        double dY = AnpCommon.ConvertToDouble(csStrArray[2]);
                                        double dZ = AnpCommon.ConvertToDouble(csStrArray[3]);
                                        cPoint.Point = new Autodesk.AutoCAD.Geometry.Point3d(dX, dY, dZ);
                                        cPoint.GroupName = cGrPoints.Name;
                                    }
                                    cGrPoints.RotoPointsFrom.Add(cPoint);
                                }
                            }

                            // Same format for the target points, kept both parsed and as raw text.
                            if (Program.AnpDocument.Database.GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSTO", out value))
                            {
                                cGrPoints.RotoPointsTo = new List<AnpPoint>();
                                cGrPoints.CsRotoPointsTo = value;
                                string[] cArray = value.Split(new char[] { '$' });

                                foreach (string csString in cArray)
                                {
                                    AnpPoint cPoint = new AnpPoint();
                                    string[] csStrArray = csString.Split(new char[] { ';' });

                                    if (csStrArray.Length == 4)
                                    {
                                        cPoint.Name = csStrArray[0];
                                        double dX = AnpCommon.ConvertToDouble(csStrArray[1]);
                                        double dY = AnpCommon.ConvertToDouble(csStrArray[2]);
                                        double dZ = AnpCommon.ConvertToDouble(csStrArray[3]);
                                        cPoint.Point = new Autodesk.AutoCAD.Geometry.Point3d(dX, dY, dZ);
                                        cPoint.GroupName = cGrPoints.Name;
                                    }
                                    cGrPoints.RotoPointsTo.Add(cPoint);
                                }
                            }

                            // The group is added only after all its fields parsed, so a failing
                            // block leaves nothing behind.
                            cPointsList.Add(cGrPoints);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads only the rotation results and point lists for one block id, without building a
        /// group. Every output gets a default first (0, empty list or empty string), so a missing
        /// entry leaves that default. Parsed points take csGroupName because there is no group
        /// object to read it from.
        /// </summary>
        public void GetRotoInfo(ObjectId cBlokId, string csGroupName, out double dRotoScartoMedio, out double dRotoAngolo, out double dRotoScala, out double dRotoDislivelloMedio, out List<AnpPoint> cRotoPointsFrom, out List<AnpPoint> cRotoPointsTo, out string cCsRotoPointsFrom, out string cCsRotoPointsTo)
        {
            dRotoScartoMedio = 0.0;
            dRotoAngolo = 0.0;
            dRotoScala = 0.0;
            dRotoDislivelloMedio = 0.0;
            cRotoPointsFrom = new List<AnpPoint>();
            cRotoPointsTo = new List<AnpPoint>();
            cCsRotoPointsFrom = "";
            cCsRotoPointsTo = "";

            string csValue;
            if (Program.AnpDocument.Database.GetXData(cBlokId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCMEDIO", out csValue))
            {
                dRotoScartoMedio = Convert.ToDouble(csValue);
            }
            if (Program.AnpDocument.Database.GetXData(cBlokId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", out csValue))
            {
                dRotoAngolo = Convert.ToDouble(csValue);
            }
            if (Program.AnpDocument.Database.GetXData(cBlokId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", out csValue))
            {
                dRotoScala = Convert.ToDouble(csValue);
            }
            if (Program.AnpDocument.Database.GetXData(cBlokId, AnpCommon.AppXDataName, "ANP_POINTS_ROTODISLMEDIO", out csValue))
            {
                dRotoDislivelloMedio = Convert.ToDouble(csValue);
            }
            // Entries separated by '$', each "Name;X;Y;Z". Any other field count still adds a
            // default AnpPoint.
            if (Program.AnpDocument.Database.GetXData(cBlokId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSFROM", out csValue))
            {
                cRotoPointsFrom = new List<AnpPoint>();
                cCsRotoPointsFrom = csValue;
                string[] cArray = csValue.Split(new char[] { '$' });

                foreach (string csString in cArray)
                {
                    AnpPoint cPoint = new AnpPoint();
                    string[] csStrArray = csString.Split(new char[] { ';' });

                    if (csStrArray.Length == 4)
                    {
                        cPoint.Name = csStrArray[0];
                        double dX = AnpCommon.ConvertToDouble(csStrArray[1]);
                        double dY = AnpCommon.ConvertToDouble(csStrArray[2]);
                        double dZ = AnpCommon.ConvertToDouble(csStrArray[3]);
                        cPoint.Point = new Autodesk.AutoCAD.Geometry.Point3d(dX, dY, dZ);
                        cPoint.GroupName = csGroupName;
                    }
                    cRotoPointsFrom.Add(cPoint);
                }
            }
            // Same format as the FROM list. The raw text is returned in cCsRotoPointsTo.
            if (Program.AnpDocument.Database.GetXData(cBlokId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSTO", out csValue))
            {
                cRotoPointsTo = new List<AnpPoint>();
                cCsRotoPointsTo = csValue;
                string[] cArray = csValue.Split(new char[] { '$' });

                foreach (string csString in cArray)
                {
                    AnpPoint cPoint = new AnpPoint();
                    string[] csStrArray = csString.Split(new char[] { ';' });

                    if (csStrArray.Length == 4)
                    {
                        cPoint.Name = csStrArray[0];
                        double dX = AnpCommon.ConvertToDouble(csStrArray[1]);
                        double dY = AnpCommon.ConvertToDouble(csStrArray[2]);
                        double dZ = AnpCommon.ConvertToDouble(csStrArray[3]);
                        cPoint.Point = new Autodesk.AutoCAD.Geometry.Point3d(dX, dY, dZ);
                        cPoint.GroupName = csGroupName;
                    }
                    cRotoPointsTo.Add(cPoint);
                }
            }
        }

        #endregion

        #region AssembliesFunctions

        /// <summary>
        /// Builds one AnpAssembly per "ANP_ASSEMBLY" block with a non-empty ANP_ASSEMBLY_NAME,
        /// filling its layer name and two handles. Returns false only when the document is
        /// destroyed. Otherwise it returns true even when some blocks failed and showed a message.
        /// </summary>
        public bool LoadAssembliesFromDb(out List<AnpAssembly> cAssembliesList)
        {
            cAssembliesList = new List<AnpAssembly>();
            if (Program.AnpDocument.DocumentDestroyed) return false;

            using (DocumentLock mDocument = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Recupero tutti i blocchi identificati da ANP_ASSEMBLY
                List<ObjectId> cAssemblyList;
                if (AnpBlockMng.GetBlocks("ANP_ASSEMBLY", out cAssemblyList))
                {
                    foreach (ObjectId cBlockId in cAssemblyList)
                    {
                        try
                        {
                            DBObject cBlockObject;
                            if (!AnpPromptMng.GetEntityById(cBlockId, out cBlockObject)) continue;

                            //Recupero i dati dal database
                            string value;
                            if (GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_ASSEMBLY_NAME", out value))
                            {
                                // se il gruppo non ha punti passo il successivo...
                                if (String.IsNullOrEmpty(value)) continue;
                                AnpAssembly cAssembly = new AnpAssembly(value);
                                // Unlike group loading, the assembly is added before its other
                                // fields are read. An exception on LAYERNAME, GPID or PNTID
                                // therefore leaves a partly filled assembly in the result.
                                cAssembliesList.Add(cAssembly);
                                cAssembly.ObjectId = cBlockId;

                                if (GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_ASSEMBLY_LAYERNAME", out value))
                                {
                                    cAssembly.LayerName = value;
                                }
                                // GPID and PNTID are decimal handle strings turned into ObjectIds.
                                // Text that Convert.ToInt64 rejects goes to the catch after the
                                // assembly was already listed.
                                if (GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_ASSEMBLY_GPID", out value))
                                {
                                    ObjectId cGroupId;
                                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(value), out cGroupId);
                                    cAssembly.GroupId = cGroupId;
                                }
                                if (GetXData(cBlockObject, AnpCommon.AppXDataName, "ANP_ASSEMBLY_PNTID", out value))
                                {
                                    ObjectId cPntId;
                                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(value), out cPntId);
                                    cAssembly.PointId = cPntId;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                }
                return true;
            }
        }

        #endregion

        #region ModelsFunctions

        /// <summary>
        /// Wraps the whole scan in AnpTransactionMng.StartTransaction and StopTransaction, so the
        /// ...Transaction helpers below share one transaction. Each "ANP_MODEL" block with a
        /// non-empty ANP_MODEL_NAME becomes an AnpModel. Per-block errors show a message and the
        /// loop continues. Returns false only when the document is destroyed.
        /// </summary>
        public bool LoadModelsFromDb(out List<AnpModel> cModelsList)
        {
            cModelsList = new List<AnpModel>();
            if (Program.AnpDocument.DocumentDestroyed) return false;
            // This must run before the ...Transaction helpers. StopTransaction at the end pairs
            // with it.
            AnpTransactionMng.StartTransaction();

            // Recupero tutti i blocchi identificati da ANP_MODEL
            List<ObjectId> cBlockList;
            if (AnpBlockMng.GetBlocksTransaction("ANP_MODEL", out cBlockList))
            {
                foreach (ObjectId cBlockId in cBlockList)
                {
                    try
                    {
                        DBObject cBlockObject;
                        if (!AnpPromptMng.GetEntityByIdTr(cBlockId, out cBlockObject)) continue;

                        //Recupero i dati dal database
                        string value;
                        if (GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_MODEL_NAME", out value))
                        {
                            // se il modello non ha nome passo il successivo...
                            if (String.IsNullOrEmpty(value)) continue;
                            AnpModel cModel = new AnpModel(cBlockObject.ObjectId, value);
                            cModel.Handle = cBlockObject.Handle.Value;
                            // Insert(0) puts each new model in front, so the result is in reverse
                            // block-list order. A model stays in the list even if a later step for
                            // its block throws.
                            cModelsList.Insert(0, cModel);

                            // Decoding properties.
                            BlockReference br;
                            // BlockName is filled only when a BlockReference is found for the id.
                            AnpBlockMng.GetBlockByIdTransaction(cBlockId, out br);
                            if (br != null)
                            {
                                cModel.BlockName = br.Name;
                            }

                            // ANP_MODEL_LAYERS is a ':'-separated list of layer handles in
                            // decimal. For example, "120:121:120" resolves handles 120 and 121
                            // once each, and adds a layer only when
                            // GetLayerFromObjectIdTransaction finds it. An empty value splits to
                            // one empty string, which Convert.ToInt64 rejects, sending the block
                            // to the catch.
                            if (GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", out value))
                            {
                                string[] cArray = value.Split(new char[] { ':' });
                                List<string> cValueArray = new List<string>();
                                foreach (string csValue in cArray)
                                {
                                    // cValueArray only remembers handles already processed, so a
                                    // repeated handle is resolved once.
                                    if (!cValueArray.Contains(csValue))
                                    {
                                        cValueArray.Add(csValue);
                                        ObjectId cLayerId;
                                        AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(csValue), out cLayerId);
                                        AnpLayer cLayer;
                                        if (AnpLayerMng.GetLayerFromObjectIdTransaction(cLayerId, out cLayer))
                                        {
                                            cModel.AddLayer(cLayer);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }
            }

            cBlockList = null;

            // Reached after every block, whether or not any failed, since each block's errors are
            // caught inside the loop.
            AnpTransactionMng.StopTransaction();
            return true;
        }

        /// <summary>
        /// Decodes models the same way as LoadModelsFromDb. It starts no transaction itself, does
        /// not test DocumentDestroyed, and iterates the DBObjects returned by
        /// GetBlocksDBObjectTransaction. The first exception shows a message and returns false,
        /// leaving in the out list only the models decoded up to that point.
        /// </summary>
        public bool LoadModelsFromDbTransaction(out List<AnpModel> cModelsList)
        {
            cModelsList = new List<AnpModel>();

            // Recupero tutti i blocchi identificati da ANP_MODEL
            List<DBObject> cBlockList;
            if (AnpBlockMng.GetBlocksDBObjectTransaction("ANP_MODEL", out cBlockList))
            {
                foreach (DBObject cBlockObject in cBlockList)
                {
                    try
                    {
                        //Recupero i dati dal database
                        string value;
                        if (GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_MODEL_NAME", out value))
                        {
                            // se il modello non ha nome passo il successivo...
                            if (String.IsNullOrEmpty(value)) continue;
                            AnpModel cModel = new AnpModel(cBlockObject.ObjectId, value);
                            cModel.Handle = cBlockObject.Handle.Value;
                            // Inserting at the front reverses the block order, as in
                            // LoadModelsFromDb.
                            cModelsList.Insert(0, cModel);

                            // Decoding properties.
                            BlockReference br;
                            AnpBlockMng.GetBlockByIdTransaction(cBlockObject.ObjectId, out br);
                            if (br != null)
                            {
                                cModel.BlockName = br.Name;
                            }

                            if (GetXDataTransaction(cBlockObject, AnpCommon.AppXDataName, "ANP_MODEL_LAYERS", out value))
                            {
                                // An empty layers entry skips layer parsing for this block, so no
                                // exception is raised. The model is already in the list, just
                                // without layers.
                                if (string.IsNullOrEmpty(value)) continue;
                                string[] cArray = value.Split(new char[] { ':' });
                                List<string> cValueArray = new List<string>();
                                foreach (string csValue in cArray)
                                {
                                    // Repeated handles are resolved once. For example, "5:5" adds
                                    // at most one layer.
                                    if (!cValueArray.Contains(csValue))
                                    {
                                        cValueArray.Add(csValue);
                                        ObjectId cLayerId;
                                        AnpPromptMng.GetObjectIdByHandleTransaction(Convert.ToInt64(csValue), out cLayerId);
                                        AnpLayer cLayer;
                                        if (AnpLayerMng.GetLayerFromObjectIdTransaction(cLayerId, out cLayer))
                                        {
                                            cModel.AddLayer(cLayer);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        // Unlike LoadModelsFromDb, one failing block ends the whole load here
                        // instead of moving on to the next block.
                        return false;
                    }
                }
            }
            cBlockList = null;
            return true;
        }

        #endregion
    }
}
