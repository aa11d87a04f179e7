/*
 * Turns drawing entities into AnpPoint records and works on the result. GetPoint and GetPointTr
 * read one entity: a DBPoint, or a BlockReference when it carries a name in xdata. Their xdata
 * supplies name, code, comment and links to text entities, and exact duplicates are erased. The
 * layer and group readers feed entity ids to them, and the Tr variants need an open
 * AnpTransactionMng transaction. Other methods gather texts and circles from layers named after
 * the group, link consecutive points that share a code with 3D polylines, and move overlapping
 * texts to an "_EL" layer. Three convex-hull routines follow: gift wrapping, which draws its
 * result, and two monotone chains that need points sorted by X then Y, which qsort and OrderPoints
 * provide.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
    internal partial class AnpPointsMng
    {
        /// <summary>
        /// Reads one entity into an AnpPoint and appends it to cPointsList. Unnamed entities (no
        /// ANP_POINT_NAME, or bGetXData false) are kept only if they are DBPoints, and only this
        /// branch sets GroupName. Named DBPoints get code, comment, attach and linked text ids.
        /// Named block references get their code as both Codice and Commento. Any other named
        /// entity is ignored. A named point matching a listed one on Name and exact X, Y, Z is
        /// erased from the drawing instead of being added.
        /// </summary>
        private void GetPoint(ObjectId cId, string csGroupName, 
            ref List<AnpPoint> cPointsList, bool bGetXData)
        {
            // csName stays null when bGetXData is false, so the IsNullOrEmpty test below sends
            // every entity down the unnamed branch.
            string csName = null;
            if (bGetXData)
                Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csName);
            // punto senza xdata
            if (String.IsNullOrEmpty(csName))
            {
                AnpPromptMng.GetEntityById(cId, out DBObject olObj);
                DBPoint olPt = olObj as DBPoint;
                // Non-point entities without a name are silently skipped, so block references are
                // only picked up when they carry ANP_POINT_NAME.
                if (olPt == null) return;
                AnpPoint olPoint = new AnpPoint();
                olPoint.ObjectId = cId;
                olPoint.Point = olPt.Position;
                olPoint.PointLocal = olPt.Position;
                olPoint.GroupName = csGroupName;
                cPointsList.Add(olPoint);
                return;
            }

            AnpPromptMng.GetEntityById(cId, out DBObject olDbObj);
            AnpPoint olAnpPoint = new AnpPoint();
            olAnpPoint.ObjectId = cId;
            olAnpPoint.Name = csName;
            if (olDbObj is DBPoint)
            {
                DBPoint olPoint = olDbObj as DBPoint;
                olAnpPoint.Point = olPoint.Position;
                olAnpPoint.PointLocal = olPoint.Position;
                // csName is reused as the out buffer for every key. A field is assigned only when
                // GetXData reports the key as present, so missing keys leave the AnpPoint
                // defaults.
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_CODE", out csName))
                    olAnpPoint.Codice = csName;
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", out csName))
                    olAnpPoint.Commento = csName;
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_TEXTQUOTA", out csName))
                {
                    // The xdata holds the handle string of the linked text. It is converted to an
                    // ObjectId so the text can be opened later.
                    AnpPromptMng.GetObjectIdByHandle(csName, out ObjectId olTextHdl);
                    olAnpPoint.QuotaObjectId = olTextHdl;
                }
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_TEXTNOME", out csName))
                {
                    AnpPromptMng.GetObjectIdByHandle(csName, out ObjectId olTextId);
                    olAnpPoint.NomeObjectId = olTextId;
                }
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCODE", out csName))
                {
                    AnpPromptMng.GetObjectIdByHandle(csName, out ObjectId olTextId);
                    olAnpPoint.CodeObjectId = olTextId;
                }
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_ATTACH", out csName))
                    olAnpPoint.Attach = csName;
            }
            else if (olDbObj is BlockReference)
            {
                BlockReference olPoint = olDbObj as BlockReference;
                olAnpPoint.Point = olPoint.Position;
                olAnpPoint.PointLocal = olPoint.Position;
                // A block reference has no separate comment key, so the code value fills both
                // Codice and Commento.
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_POINT_CODE", out csName))
                {
                    olAnpPoint.Codice = csName;
                    olAnpPoint.Commento = csName;
                }
            }
            else return;

            // se esiste anche un punto con tutte le stesse caratteristiche, allora il punto è un doppione e non va importato
            bool blFound = false;
            // Linear scan, so reading a whole group costs quadratic time in its size. Two points
            // at the same spot with different names are both kept.
            foreach (AnpPoint olPnt in cPointsList)
            {
                if (olPnt.Name == olAnpPoint.Name && olPnt.X == olAnpPoint.X && olPnt.Y == olAnpPoint.Y && olPnt.Z == olAnpPoint.Z)
                {
                    blFound = true;
                    break;
                }
            }
            if (blFound)
            {
                // The duplicate is erased from the database, not only left out of the list, so
                // calling this changes the drawing.
                AnpPromptMng.DeleteEntity(olAnpPoint.ObjectId);
                return;
            }
            // Punto normale
            cPointsList.Add(olAnpPoint);
        }

        /// <summary>
        /// Same logic as GetPoint, but it goes through the transaction-scoped helpers and so must
        /// run inside an open AnpTransactionMng transaction, as GetPointsFromGroup provides. Unlike
        /// GetPoint, it does not read ANP_POINT_TEXTCOMM, so DBPoints keep their default Commento
        /// here.
        /// </summary>
        private void GetPointTr(ObjectId cId, string csGroupName, ref List<AnpPoint> cPointsList, bool bGetXData)
        {
            string csName = null;
            if (bGetXData)
                Program.AnpDocument.Database.GetXDataTransaction(cId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csName);
            // punto senza xdata
            if (String.IsNullOrEmpty(csName))
            {
                AnpPromptMng.GetEntityByIdTr(cId, out DBObject olObj);
                DBPoint olPt = olObj as DBPoint;
                if (olPt == null) return;
                AnpPoint olPoint = new AnpPoint();
                olPoint.ObjectId = cId;
                olPoint.Point = olPt.Position;
                olPoint.PointLocal = olPt.Position;
                olPoint.GroupName = csGroupName;
                cPointsList.Add(olPoint);
                return;
            }

            AnpPromptMng.GetEntityByIdTr(cId, out DBObject olDbObj);
            AnpPoint olAnpPoint = new AnpPoint();
            olAnpPoint.ObjectId = cId;
            olAnpPoint.Name = csName;
            if (olDbObj is DBPoint)
            {
                DBPoint olPoint = olDbObj as DBPoint;
                olAnpPoint.Point = olPoint.Position;
                olAnpPoint.PointLocal = olPoint.Position;
                if (Program.AnpDocument.Database.GetXDataTransaction(cId, AnpCommon.AppXDataName, "ANP_POINT_CODE", out csName))
                    olAnpPoint.Codice = csName;
                if (Program.AnpDocument.Database.GetXDataTransaction(cId, AnpCommon.AppXDataName, "ANP_POINT_TEXTQUOTA", out csName))
                {
                    AnpPromptMng.GetObjectIdByHandleTr(csName, out ObjectId olTextHdl);
                    olAnpPoint.QuotaObjectId = olTextHdl;
                }
                if (Program.AnpDocument.Database.GetXDataTransaction(cId, AnpCommon.AppXDataName, "ANP_POINT_TEXTNOME", out csName))
                {
                    AnpPromptMng.GetObjectIdByHandleTr(csName, out ObjectId olTextId);
                    olAnpPoint.NomeObjectId = olTextId;
                }
                if (Program.AnpDocument.Database.GetXDataTransaction(cId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCODE", out csName))
                {
                    AnpPromptMng.GetObjectIdByHandleTr(csName, out ObjectId olTextId);
                    olAnpPoint.CodeObjectId = olTextId;
                }
                if (Program.AnpDocument.Database.GetXDataTransaction(cId, AnpCommon.AppXDataName, "ANP_POINT_ATTACH", out csName))
                    olAnpPoint.Attach = csName;
            }
            else if (olDbObj is BlockReference)
            {
                BlockReference olPoint = olDbObj as BlockReference;
                olAnpPoint.Point = olPoint.Position;
                olAnpPoint.PointLocal = olPoint.Position;
                if (Program.AnpDocument.Database.GetXDataTransaction(cId, AnpCommon.AppXDataName, "ANP_POINT_CODE", out csName))
                {
                    olAnpPoint.Codice = csName;
                    olAnpPoint.Commento = csName;
                }
            }
            else return;

            // se esiste anche un punto con tutte le stesse caratteristiche, allora il punto è un doppione e non va importato
            bool blFound = false;
            foreach (AnpPoint olPnt in cPointsList)
            {
                if (olPnt.Name == olAnpPoint.Name && olPnt.X == olAnpPoint.X && olPnt.Y == olAnpPoint.Y && olPnt.Z == olAnpPoint.Z)
                {
                    blFound = true;
                    break;
                }
            }
            if (blFound)
            {
                // The duplicate is erased through the transaction-scoped helper rather than
                // DeleteEntity.
                AnpPromptMng.DeleteEntityTr(olAnpPoint.ObjectId);
                return;
            }
            // Punto normale
            cPointsList.Add(olAnpPoint);
        }

        /// <summary>
        /// Reads the older survey-book points from the station and point layers, using the
        /// "NORRIMEX" xdata keys rather than the application's own. Only entities that carry
        /// AN_POINT_NAME produce a point.
        /// </summary>
        public static void GetPointsLibretto(out List<AnpPoint> cPointsLib)
        {
            cPointsLib = new List<AnpPoint>();
            // Station points are listed first and survey points after them, because the second
            // list is appended to the first.
            AnpLayerMng.GetEntitiesArrayFromLayer("RILStazioni", "POINT", out List<DBObject> olEntities);
            AnpLayerMng.GetEntitiesArrayFromLayer("RILPunti", "POINT", out List<DBObject> olEnt);
            olEntities.AddRange(olEnt);
            // nNum lives outside the loop and goes to Utils.ToInt by ref, so before each call it
            // still holds the previous point's number.
            int nNum = 0;
            foreach (DBObject olEnt1 in olEntities)
            {
                if (Program.AnpDocument.Database.GetXData(olEnt1.ObjectId, "NORRIMEX", "AN_POINT_NAME", out string csName))
                {
                    Program.AnpDocument.Database.GetXData(olEnt1.ObjectId, "NORRIMEX", "AN_POINT_COMM", out string csCommento);
                    Program.AnpDocument.Database.GetXData(olEnt1.ObjectId, "NORRIMEX", "AN_POINT_NUM", out string csNum);
                    DBPoint olPt = olEnt1 as DBPoint;
                    AnpPoint olPoint = new AnpPoint(csName, olPt.Position, AnpPointType.MODELPOINT);
                    // AN_POINT_COMM ends up in Codice, not Commento.
                    olPoint.Codice = csCommento;
                    Utils.ToInt(csNum, ref nNum);
                    olPoint.NumPoint = nNum;
                    cPointsLib.Add(olPoint);
                }
            }
        }
        public bool GetPointsFromLayer(string csGroupName, out List<AnpPoint> cPointsList)
        {
            // Layer name is LayerPunti + "_" + the upper-cased group, e.g. group "nord" reads
            // LayerPunti + "_NORD". Only points and block inserts are requested.
            AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerPunti + '_' + csGroupName.ToUpper(), "POINT,BLOCKREFERENCE,INSERT", out ObjectId[] ogOjbIdsArray);
            List<ObjectId> olOjbIds = new List<ObjectId>();
            olOjbIds.AddRange(ogOjbIdsArray);
            return GetPoints(csGroupName, olOjbIds, out cPointsList, false);
        }

        /// <summary>
        /// Returns true whenever no exception escapes, regardless of what GetPointsTr returns. Any
        /// exception rolls the transaction back and yields false.
        /// </summary>
        public bool GetPointsFromGroup(string csGroupName, ObjectId cGroupId, out List<AnpPoint> cPointsList)
        {
            cPointsList = new List<AnpPoint>();
            try
            {
                // The transaction must be open before GetGroupEntiesTr and GetPointsTr, which work
                // inside it. StopTransaction ends it only on the success path.
                AnpTransactionMng.StartTransaction();
                AnpGroupMng.GetGroupEntiesTr(cGroupId, out List<ObjectId> olObjIds);
                GetPointsTr(csGroupName, olObjIds, out cPointsList, false);
                AnpTransactionMng.StopTransaction();
                return true;
            }
            catch (Exception)
            {
                AnpTransactionMng.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Returns the first group member that both carries ANP_POINT_NAME and is a DBPoint. Named
        /// members of other types are skipped. Only Name, Point and Commento are filled. Yields
        /// false and a null point when nothing qualifies.
        /// </summary>
        public bool GetFirstPointFromGroup(ObjectId cGroupId, out AnpPoint cPoint)
        {
            cPoint = null;
            AnpGroupMng.GetGroupEnties(cGroupId, out List<ObjectId> olObjIds);

            foreach (ObjectId olObjId in olObjIds)
            {
                if (Program.AnpDocument.Database.GetXData(olObjId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out string csName))
                {
                    AnpPromptMng.GetEntityById(olObjId, out DBObject olObj);
                    DBPoint olPt = olObj as DBPoint;
                    if (olPt == null) continue;

                    cPoint = new AnpPoint();
                    cPoint.Name = csName;
                    cPoint.Point = olPt.Position;
                    // The result of GetXData is not checked, so Commento receives whatever csName
                    // holds after the call.
                    Program.AnpDocument.Database.GetXData(olObjId, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", out csName);
                    cPoint.Commento = csName;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gathers DBText entities from the group's three label layers in the order _QUOTE, _NOMI,
        /// _COD. Anything that is not a DBText is dropped. It always returns true.
        /// </summary>
        public bool GetTextsFromGroup(AnpGroupPoints cGrPoints, out List<DBObject> cTextsList)
        {
            cTextsList = new List<DBObject>();
            List<ObjectId> olTextIds = new List<ObjectId>();
            // ogTextIdsArray is reused as the out target of each query, and its contents are
            // copied into olTextIds before the next query overwrites it.
            AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerPunti + '_' + cGrPoints.Name.ToUpper() + "_QUOTE", "TEXT",
                out ObjectId[] ogTextIdsArray);
            olTextIds.AddRange(ogTextIdsArray);
            AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerPunti + '_' + cGrPoints.Name.ToUpper() + "_NOMI", "TEXT",
                out ogTextIdsArray);
            olTextIds.AddRange(ogTextIdsArray);
            AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerPunti + '_' + cGrPoints.Name.ToUpper() + "_COD", "TEXT",
                out ogTextIdsArray);
            olTextIds.AddRange(ogTextIdsArray);
            foreach (ObjectId olTextId in olTextIds)
            {
                AnpPromptMng.GetEntityById(olTextId, out DBObject olTextDbObj);
                if (olTextDbObj is DBText)
                    cTextsList.Add(olTextDbObj);
            }
            return true;
        }

        // Get delle sole corone dall'apposito layer
        public bool GetCodiciFromGroup(AnpGroupPoints cGrPoints, out List<DBObject> cTextsList, out List<DBObject> cCirclesList)
        {
            cTextsList = new List<DBObject>();
            cCirclesList = new List<DBObject>();
            // One query returns both types. Each entity is sorted by its runtime type into the
            // text list or the circle list, and the method always returns true.
            AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerPunti + '_' + cGrPoints.Name.ToUpper() + "_CODICI", "TEXT,CIRCLE", out ObjectId[] ogTextIdsArray);
            foreach (ObjectId olTextId in ogTextIdsArray)
            {
                AnpPromptMng.GetEntityById(olTextId, out DBObject olTextDbObj);
                if (olTextDbObj is DBText)
                    cTextsList.Add(olTextDbObj);
                if (olTextDbObj is Circle)
                    cCirclesList.Add(olTextDbObj);
            }
            return true;
        }

        /// <summary>
        /// Clears the group's _COLLEGAMENTI layer, which holds the polylines drawn by
        /// CollegaCodiciPunti.
        /// </summary>
        public void EliminaCollCodiciPunti(string csGroupName)
        {
            AnpLayerMng.Clear(AnpCommon.LayerPunti + "_" + csGroupName.ToUpper() + "_COLLEGAMENTI", true);
        }
        /// <summary>
        /// Walks the points in list order and gathers runs of consecutive points. Each run with two
        /// or more points is drawn as a 3D polyline on the group's red _COLLEGAMENTI layer. The
        /// layer is created, then cleared, so links from an earlier call are removed first.
        /// </summary>
        public void CollegaCodiciPunti(string csGroupName, List<AnpPoint> cPointsList)
        {
            AnpLayerMng.Create(AnpCommon.LayerPunti + "_" + csGroupName.ToUpper() + "_COLLEGAMENTI", true, Color.FromColor(System.Drawing.Color.Red), false, out ObjectId olLayId);
            AnpLayerMng.Clear(AnpCommon.LayerPunti + "_" + csGroupName.ToUpper() + "_COLLEGAMENTI", true);

            string csCodForColl = "";
            List<Point3d> olCollPoints = new List<Point3d>();
            foreach (AnpPoint olPoint in cPointsList)
            {
                // A point joins the current run if its code equals the previous point's non-empty
                // code. It also joins if the previous code was empty and this one differs. Trace
                // for codes "", A, A, B: the first point starts a run, both A points join it, and
                // B flushes a three-point polyline that includes the uncoded first point. Two
                // empty codes in a row always split.
                if (olPoint.Codice == csCodForColl && !String.IsNullOrEmpty(csCodForColl))
                    olCollPoints.Add(olPoint.Point);
                else if (olPoint.Codice != csCodForColl && String.IsNullOrEmpty(csCodForColl))
                    olCollPoints.Add(olPoint.Point);
                else
                {
                    // crea collegamento
                    if (olCollPoints.Count > 1)
                        AnpPromptMng.DrawPolyline3D(olCollPoints, AnpCommon.LayerPunti + "_" + csGroupName.ToUpper() + "_COLLEGAMENTI", false);
                    // nuovo collegamento
                    olCollPoints = new List<Point3d>();
                    // The point that ended the previous run opens the new one.
                    olCollPoints.Add(olPoint.Point);
                }
                // The comparison is always with the previous point's code, not the code that
                // opened the run.
                csCodForColl = olPoint.Codice;
            }
            // ultimo collegamento
            if (olCollPoints.Count > 1)
                AnpPromptMng.DrawPolyline3D(olCollPoints, AnpCommon.LayerPunti + "_" + csGroupName.ToUpper() + "_COLLEGAMENTI", false);
        }

        public void CheckText(AnpGroupPoints cGrPoints, double dHeightText, string csLayer)
        {
            // The _EL layer is created before it is read, so the query below finds it.
            AnpLayerMng.Create(csLayer + "_EL", true, null, true, out ObjectId olTextLayExId);                          // Layer scritte fuori area    
            // Both lists are read before any layer change, so olTextsObj holds only the texts
            // originally on csLayer. The ones moved back from _EL are appended at the end.
            AnpLayerMng.GetEntitiesArrayFromLayer(csLayer, "TEXT", out List<DBObject> olTextsObj);
            AnpLayerMng.GetEntitiesArrayFromLayer(csLayer + "_EL", "TEXT", out List<DBObject> olTextsToMove);
            foreach (DBObject olTextObj in olTextsToMove)
            {
                AcadText olText = olTextObj.AcadObject as AcadText;
                olText.Layer = csLayer;
                olText.Height = dHeightText;
            }
            foreach (DBObject olTextObj in olTextsObj)
            {
                AcadText olText = (olTextObj.AcadObject as AcadText);
                olText.Height = dHeightText;
            }
            olTextsObj.AddRange(olTextsToMove);

            // nCount covers both sets. The cancel check below happens after every text has already
            // been moved back to csLayer and resized, and those changes stay.
            int nCount = olTextsObj.Count;
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.m_cCheckTexts, Properties.AnpCustomResource.m_cCheckTextsInPr, true, 1, nCount);
            Program.AnpProgressBar.Show(Program.MainPalette);

            // Crea array di liste vuote
            List<AnpPointsList> olPointsIntList = new List<AnpPointsList>();
            // Id is the index into olTextsObj. It survives the later sort and is the only link
            // from a list entry back to its text.
            for (int i = 0; i < nCount; i++)
            {
                AnpPointsList olPointsInt = new AnpPointsList();
                olPointsInt.Id = i;
                olPointsIntList.Add(olPointsInt);
            }

            // estraggo solo testi da controllare
            List<Point3d> olTextsPos = new List<Point3d>();
            List<double> olTextsH = new List<double>();
            List<double> olTextsL = new List<double>();
            for (int i = 0; i < nCount; i++)
            {
                DBText olText = olTextsObj[i] as DBText;
                olTextsPos.Add(olText.Position);
                olTextsH.Add(olText.Height);
                // Length is the character count. TextIntersectWith scales it by the height to get
                // an approximate width.
                olTextsL.Add(olText.TextString.Length);
            }

            // creo tutte le intersezioni e le archivio nelle liste. O = Prto intersecato, 1..n = puntii intersecanti
            for (int i = 0; i < nCount; i++)
            {
                if (Program.AnpProgressBar.CancelExecute)
                {
                    Program.AnpProgressBar.Close();
                    return;
                }
                Program.ProgressBarChanged(Properties.AnpCustomResource.m_cCheckTextsInPr, false, i);
                AnpPointsList olPointsIntList1 = olPointsIntList[i];
                Point3d olPoints1 = olTextsPos[i];
                double olTextsHList = olTextsH[i];
                double olTextsLList = olTextsL[i];
                // The test uses text i's height and length, so each pair is checked again from j's
                // side in j's own outer pass. Cost is quadratic in the number of texts.
                for (int j = 0; j < nCount; j++)
                {
                    if (i != j)
                    {
                        AnpPointsList olPointsIntList2 = olPointsIntList[j];
                        Point3d olPoints2 = olTextsPos[j];
                        if (TextIntersectWith(olTextsHList, olTextsLList, olPoints1, olPoints2))
                        {
                            olPointsIntList1.Points.Add(j);
                            olPointsIntList2.Points.Add(i);
                        }
                    }
                }
            }
            // ora le ordino in base al numero delle intersezioni in ordine crescente
            olPointsIntList.Sort(delegate (AnpPointsList cNum1, AnpPointsList cNum2)
            {
                // Ascending by NumPoints. List.Sort is not stable, so texts with equal counts may
                // change relative order.
                return cNum1.NumPoints.CompareTo(cNum2.NumPoints);
            }
            );
            Program.ProgressBarChanged(Properties.AnpCustomResource.m_cCheckTextsInPr, true, nCount);
            // Runs from the end, so the text with the most overlaps is handled first. After the
            // sort, index i no longer equals Id, which is why neighbours are looked up by Id.
            for (int i = nCount - 1; i >= 0; i--)
            {
                Program.ProgressBarChanged(Properties.AnpCustomResource.m_cCheckTextsInPr, false, nCount - i);
                AnpPointsList olPointsIntList1 = olPointsIntList[i];     //  parto da quello con più intersezioni
                List<int> olIntPnts = olPointsIntList1.Points;
                // The count is read when the entry is reached, after earlier steps may have
                // removed ids. Example: A overlaps B and C, which do not overlap each other. A (2)
                // moves to _EL and is removed from B's and C's lists, so B and C stay on csLayer.
                if (olIntPnts.Count > 0)
                {
                    ((olTextsObj[olPointsIntList1.Id] as DBText).AcadObject as AcadText).Layer = csLayer + "_EL";
                    for (int j = 0; j < olIntPnts.Count; j++)
                    {
                        // Every value stored in Points is an index from 0 to nCount-1 created
                        // above, so the lookup finds an entry.
                        AnpPointsList olPointsIntList2 = GetPointsList(olIntPnts[j], olPointsIntList);
                        if (olPointsIntList2.Points.Contains(olPointsIntList1.Id))          // lo elimino dall'elenco di quelli spostati per fargli prendere una posizione
                            olPointsIntList2.Points.Remove(olPointsIntList1.Id);            // migliore non avendo senso farlo ruotare perchè una rotazione non risolverebbe nulla
                    }
                }
            }
            Program.AnpProgressBar.Close();
        }

        private AnpPointsList GetPointsList(int nId, List<AnpPointsList> cPointsIntList)
        {
            foreach (AnpPointsList olPtLst in cPointsIntList)
            {
                if (nId == olPtLst.Id)
                    return olPtLst;
            }
            return null;
        }

        /// <summary>
        /// Approximates each text as a box that starts at its position and reaches height cTextH up
        /// and cTextL × height × 0.85 across. Both boxes use the first text's size. Example: height
        /// 2 and 5 characters give a width of 8.5. A text at (0,0) against one at (5,1): X
        /// 0&lt;5&lt;8.5, and band 0..2 contains Y 1, so the result is true. The X tests are
        /// strict, so two texts with equal X never count as overlapping.
        /// </summary>
        private bool TextIntersectWith(double cTextH, double cTextL, Point3d cTextPos, Point3d cPointPrev)
        {
            double textHeight = cTextH;
            // 0.85 is the assumed character width as a fraction of the text height.
            double textLength = cTextL * textHeight * 0.85;

            double textY1 = cPointPrev.Y;
            double textY2 = cPointPrev.Y + textHeight;

            // The second box's bottom edge (textY1) or top edge (textY2) must fall inside the
            // first box's vertical band, edges included.
            if (cTextPos.X < cPointPrev.X && cTextPos.X + textLength > cPointPrev.X)
            {
                if (cTextPos.Y <= textY1 && cTextPos.Y + textHeight >= textY1)
                    return true;
                if (cTextPos.Y <= textY2 && cTextPos.Y + textHeight >= textY2)
                    return true;
            }
            else if (cPointPrev.X < cTextPos.X && cPointPrev.X + textLength > cTextPos.X)
            {
                if (cTextPos.Y <= textY1 && cTextPos.Y + textHeight >= textY1)
                    return true;
                if (cTextPos.Y <= textY2 && cTextPos.Y + textHeight >= textY2)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gift wrapping that starts at the leftmost point. From the current point it takes the
        /// first other point with no input point strictly to its left, so the hull is traced
        /// clockwise, and draws the vertices as a 3D polyline on the layer named "". The list needs
        /// at least one point. With one point the loop is skipped and only that point is drawn.
        /// </summary>
        public void bruteForceConvexHull(List<Point3d> inputpointset)
        {
            // Find left most point.   
            Point3d[] resultset = new Point3d[inputpointset.Count];
            Point3d ptLeft = inputpointset[0];
            for (int i = 1; i < inputpointset.Count; i++)
            {
                if (ptLeft.X > inputpointset[i].X)
                    ptLeft = inputpointset[i];
            }
            resultset[0] = ptLeft;
            int j = 0;
            Point3d currentPoint = resultset[j];
            Point3d nextPoint = Point3d.Origin;
            // The list is never shortened, so this only guards single-point input. The loop ends
            // through the breaks: back at the start, or the array full.
            while (inputpointset.Count != 1)
            {
                for (int i = 0; i < inputpointset.Count; i++)
                {
                    nextPoint = inputpointset[i];
                    if (nextPoint == currentPoint)
                        continue;
                    else
                    {
                        if (allPointsOnRight(currentPoint, nextPoint, inputpointset))
                            break;
                    }
                }
                // If no candidate passed the test, nextPoint still holds the last point tried.
                if (nextPoint == resultset[0])
                    break;
                else
                {
                    j = j + 1;
                    if (j < resultset.Length)
                    {
                        resultset[j] = nextPoint;
                        currentPoint = nextPoint;
                    }
                    else
                        break;
                }
            }
            // Slots never filled keep the default Point3d.Origin, and copying stops at the first
            // Origin found.
            List<Point3d> result2 = new List<Point3d>();
            for (int i = 0; i < resultset.Length; i++)
            {
                if (resultset[i] == Point3d.Origin)
                    break;
                result2.Add(resultset[i]);
            }
            AnpPromptMng.DrawPolyline3D(result2, "", false);
        }

        /// <summary>
        /// True when no point of A lies strictly left of p1→p2. Points on the line, including p1
        /// and p2 themselves (determinant 0), are allowed.
        /// </summary>
        public static bool allPointsOnRight(Point3d p1, Point3d p2, List<Point3d> A)
        {
            for (int i = 0; i < A.Count; i++)
            {
                if (determinantformula(p1, p2, A[i]) > 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Twice the signed area of the triangle, ignoring Z. It is positive when p3 is left of
        /// p1→p2. Example: (0,0), (1,0), (0,1) gives 1.
        /// </summary>
        public static double determinantformula(Point3d p1, Point3d p2, Point3d p3)
        {
            return (p1.X * p2.Y + p3.X * p1.Y + p2.X * p3.Y - p3.X * p2.Y - p2.X * p1.Y - p1.X * p3.Y);
        }
        /// <summary>
        /// Same sign convention as determinantformula, written with differences from P0.
        /// </summary>
        double isLeft(Point3d P0, Point3d P1, Point3d P2)
        {
            return ((P1.X - P0.X) * (P2.Y - P0.Y) - (P2.X - P0.X) * (P1.Y - P0.Y));
        }
        /// <summary>
        /// Monotone chain hull that reads cPoints[0] as the minimum and the last point as the
        /// maximum. The input must already be sorted by X then Y, e.g. by OrderPoints. It outputs
        /// the hull counterclockwise with the first vertex repeated at the end, returns the vertex
        /// count including that repeat, and returns 0 for an empty list.
        /// </summary>
        public int ChainHull_2D(List<Point3d> cPoints, out List<Point3d> cPointsOut)
        {
            cPointsOut = new List<Point3d>();
            int n = cPoints.Count;
            Point3d[] H = new Point3d[cPoints.Count + 100];
            if (n == 0)
                return 0;
            int bot = 0;
            int top = (-1);
            int i;
            int minmin = 0;
            int minmax;
            // Sorted input puts the points sharing the minimum X at the front, lowest Y first.
            // minmin is index 0, and minmax is the last index in that column.
            double xmin = cPoints[0].X;
            for (i = 1; i < n; i++)
            {
                if (cPoints[i].X != xmin)
                    break;
            }
            minmax = i - 1;
            // All points share one X. The output is bottom, top (if its Y differs), bottom.
            // Example: (1,0), (1,2), (1,5) gives (1,0), (1,5), (1,0) and returns 3.
            if (minmax == n - 1)
            {
                H[++top] = cPoints[minmin];
                if (cPoints[minmax].Y != cPoints[minmin].Y)
                    H[++top] = cPoints[minmax];
                H[++top] = cPoints[minmin];
                for (int h = 0; h < top + 1; h++)
                    cPointsOut.Add(H[h]);
                return top + 1;
            }
            // maxmin and maxmax bound the column of points that share the maximum X, from lowest
            // to highest Y.
            int maxmax = n - 1;
            double xmax = cPoints[n - 1].X;
            for (i = n - 2; i >= 0; i--)
            {
                if (cPoints[i].X != xmax)
                    break;
            }
            int maxmin = i + 1;
            H[++top] = cPoints[minmin];
            // The header increments before testing, so i visits minmax+1 through maxmin.
            for (i = minmax; ++i <= maxmin;)
            {
                // Points on or above the line minmin→maxmin cannot be on the lower hull and are
                // skipped, except maxmin, which always has to be pushed.
                if (isLeft(cPoints[minmin], cPoints[maxmin], cPoints[i]) >= 0 && i < maxmin)
                    continue;
                // Pops the top while the last two stack points and cPoints[i] do not make a strict
                // left turn, so collinear points are dropped. top > 0 keeps the first vertex.
                while (top > 0)
                {
                    if (isLeft(H[top - 1], H[top], cPoints[i]) > 0)
                        break;
                    else
                        top--;
                }
                H[++top] = cPoints[i];
            }
            // When the right column holds several points, its top point starts the upper chain.
            if (maxmax != maxmin)
                H[++top] = cPoints[maxmax];
            // bot marks where the lower hull ends, so popping in the upper pass never removes
            // lower-hull vertices.
            bot = top;
            i = maxmin;
            // Walks back from maxmin-1 to minmax, skipping points on or below the line
            // maxmax→minmax, except minmax itself.
            while (--i >= minmax)
            {
                if (isLeft(cPoints[maxmax], cPoints[minmax], cPoints[i]) >= 0 && i > minmax)
                    continue;
                while (top > bot)
                {
                    if (isLeft(H[top - 1], H[top], cPoints[i]) > 0)
                        break;
                    else
                        top--;
                }
                H[++top] = cPoints[i];
            }
            // When minmax equals minmin, that point was pushed last by the loop, so the hull is
            // already closed.
            if (minmax != minmin)
                H[++top] = cPoints[minmin];

            for (int h = 0; h < top + 1; h++)
                cPointsOut.Add(H[h]);
            return top + 1;
        }
        /// <summary>
        /// Sorts P in place by X then Y with qsort. An empty list reaches qsort with b = -1 and is
        /// left unchanged.
        /// </summary>
        public static void OrderPoints(ref List<Point3d> P)
        {
            // количество точек
            int n = P.Count;
            Point3d[] R = new Point3d[2 * n];
            // сортируем точки
            qsort(P, 0, n - 1);
        }
        /*alternate chain algorithm*/
        // points должны быть отсорчированны по x,y
        public Point3d[] convexHull(List<Point3d> P)
        {
            // количество точек
            int n = P.Count;
            // счетчик точек оболочки
            int k = 0;
            // массив для точек оболочки
            Point3d[] H = new Point3d[2 * n];

            // сортируем точки
            qsort(P, 0, n - 1);
            // строим нижнюю половину оболочки
            for (int i = 0; i < n; ++i)
            {
                // пока k>=2 и k и 2 последние точки
                // в H и Р[i] не образуют "правого поворота"
                // текушая точка не принадежит оболочке
                // удаляем точку из оболочки
                while (k >= 2 && cross(H[k - 2], H[k - 1], P[i]) <= 0)
                    k--;
                // добавляем точку в оболочку
                H[k++] = P[i];
            }
            // строим верхнюю половину оболочки
            for (int i = n - 2, t = k + 1; i >= 0; i--)
            {
                // t = k+1 stops the upper pass from popping the rightmost point, which ends the
                // lower hull. Pops on cross <= 0 remove collinear points, as in the lower pass.
                while (k >= t && cross(H[k - 2], H[k - 1], P[i]) <= 0)
                    k--;
                // The last point pushed is P[0], so the counterclockwise result repeats its first
                // vertex at the end, as in ChainHull_2D.
                H[k++] = P[i];
            }
            // H was sized for 2n entries. Trimming to k leaves only the hull. The list passed in
            // stays reordered by the qsort call.
            System.Array.Resize(ref H, k);
            return H;
        }


        /// <summary>
        /// Z component of (A-O)×(B-O). Positive means B is left of O→A. Example: O(0,0), A(1,0),
        /// B(1,1) gives 1.
        /// </summary>
        private double cross(Point3d O, Point3d A, Point3d B)
        {
            return ((A.X - O.X) * (B.Y - O.Y) - (A.Y - O.Y) * (B.X - O.X));
        }


        /// <summary>
        /// Quick sort
        /// </summary>
        /// <param name="arr">array</param>
        /// <param name="a">lo</param>
        /// <param name="b">hi</param>
        private static void qsort(List<Point3d> arr, int a, int b)
        {
            // Hoare-style partition around the middle element, then recursion on both sides.
            // Ranges with fewer than two items return at once.
            if (a < b)
            {
                int i = a, j = b;
                Point3d x = arr[(i + j) / 2];
                do
                {
                    while (Less(arr[i], x)) ++i;
                    while (Less(x, arr[j])) --j;
                    // Both indices step past a swapped pair, so the scan moves forward even when
                    // both stopped on items equal to the pivot.
                    if (i <= j)
                    {
                        swap(ref arr, i, j);
                        i++; j--;
                    }
                } while (i <= j);
                // After the loop j < i. Items strictly between j and i equal the pivot and are
                // already in place.
                qsort(arr, a, j);
                qsort(arr, i, b);
            }
        }
        /// <summary>
        /// Orders by X, then Y. Z is ignored, so points that differ only in Z compare as equal.
        /// </summary>
        private static bool Less(Point3d p1, Point3d p2)
        {
            return p1.X < p2.X || (p1.X == p2.X && p1.Y < p2.Y);
        }
    }
}
