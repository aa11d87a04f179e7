using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    // Operazioni sui blocchi che usa solo questa parte: le versioni *Tr/*Transaction lavorano nella
    // transazione comune (AnpTransactionMng.m_ta), le altre aprono una transazione propria
    public partial class AnpBlockMng
    {
        /// <summary>
        /// Motivo dell'ultimo errore (CreateBlockReference, GetOuterDWGModelBitmap).
        /// </summary>
        public static string LastError { get; private set; } = "";

        //=====================================================================
        // Crea (o ritorna se esiste) la definizione di blocco nella transazione data
        public static bool CreateBlockOneTr(Database cCurDB, Transaction ta, string csBlockName, out ObjectId cBlockId, out long nHandleVal)
        {
            cBlockId = ObjectId.Null;
            nHandleVal = 0;
            try
            {
                BlockTable bt = (BlockTable)ta.GetObject(cCurDB.BlockTableId, OpenMode.ForRead);
                if (bt.Has(csBlockName))
                {
                    cBlockId = bt[csBlockName];
                }
                else
                {
                    bt.UpgradeOpen();
                    BlockTableRecord btr = new BlockTableRecord();
                    btr.Name = csBlockName;
                    btr.Origin = Point3d.Origin;
                    btr.Explodable = false;
                    cBlockId = bt.Add(btr);
                    ta.AddNewlyCreatedDBObject(btr, true);
                }
                nHandleVal = cBlockId.Handle.Value;
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                AnpPromptMng.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        public static bool CreateBlockTr(string csBlockName, out ObjectId cBlockId, out long nHandleVal)
        {
            return CreateBlockOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, csBlockName, out cBlockId, out nHandleVal);
        }

        public static bool CreateBlockTransaction(string csBlockName, out ObjectId cBlockId)
        {
            return CreateBlockTr(csBlockName, out cBlockId, out long _);
        }

        //=====================================================================
        // Definizioni di blocco il cui nome inizia con csBlockType
        public static bool GetBlocksDBObjectTransaction(string csBlockType, out List<DBObject> cBlocks)
        {
            cBlocks = new List<DBObject>();
            if (Program.AnpDocument.DocumentDestroyed) return false;
            try
            {
                Transaction ta = AnpTransactionMng.m_ta;
                BlockTable bt = (BlockTable)ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId id in bt)
                {
                    BlockTableRecord btr = ta.GetObject(id, OpenMode.ForRead) as BlockTableRecord;
                    if (btr == null || btr.IsErased || !btr.Name.StartsWith(csBlockType)) continue;
                    cBlocks.Add(btr);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("Unexpected Error: " + ex.ToString());
                return false;
            }
        }

        public static bool GetBlocksTransaction(string csBlockType, out List<ObjectId> cBlocksId)
        {
            cBlocksId = new List<ObjectId>();
            if (!GetBlocksDBObjectTransaction(csBlockType, out List<DBObject> cBlocks)) return false;
            foreach (DBObject cObj in cBlocks) cBlocksId.Add(cObj.ObjectId);
            return true;
        }

        //=====================================================================
        // Riferimento di blocco: l'id stesso se è un riferimento, altrimenti il primo riferimento della definizione
        public static bool GetBlockByIdTransaction(ObjectId cId, out BlockReference cBlock)
        {
            cBlock = null;
            if (!cId.IsValid || cId.IsErased) return false;

            Transaction ta = AnpTransactionMng.m_ta;
            DBObject cObj = ta.GetObject(cId, OpenMode.ForRead);
            cBlock = cObj as BlockReference;
            if (cBlock == null && cObj is BlockTableRecord btr)
            {
                foreach (ObjectId refId in btr.GetBlockReferenceIds(true, false))
                {
                    if (refId.IsErased) continue;
                    cBlock = ta.GetObject(refId, OpenMode.ForRead) as BlockReference;
                    if (cBlock != null) break;
                }
            }
            return cBlock != null;
        }

        //=====================================================================
        public static bool DeleteTr(ObjectId cBlockId)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (!cBlockId.IsValid || cBlockId.IsErased) return false;

            BlockTableRecord bt = AnpTransactionMng.m_ta.GetObject(cBlockId, OpenMode.ForWrite) as BlockTableRecord;
            if (bt == null) return false;
            bt.Erase();
            return true;
        }

        //=====================================================================
        // Numero di riferimenti del blocco csBlockName inseriti all'interno della polilinea
        public static int ListBlocks(string csBlockName, Polyline cPoly)
        {
            List<Point3d> cPolygon = new List<Point3d>();
            for (int i = 0; i < cPoly.NumberOfVertices; i++)
                cPolygon.Add(cPoly.GetPoint3dAt(i));

            int nCount = 0;
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    BlockReference br = ta.GetObject(id, OpenMode.ForRead) as BlockReference;
                    if (br == null || br.IsErased || br.Name != csBlockName) continue;
                    Point3d p = new Point3d(br.Position.X, br.Position.Y, cPolygon.Count > 0 ? cPolygon[0].Z : 0);
                    if (AnpUtil.PointInPolygon(p, cPolygon)) nCount++;
                }
                ta.Commit();
            }
            return nCount;
        }

        //=====================================================================
        // Nuovo riferimento della definizione cBlockDefId nello spazio modello
        public static bool InsertBlkRef(Point3d cPoint, ObjectId cBlockDefId, string csLayer, double dRotation, double dScale, out ObjectId cRefId)
        {
            cRefId = ObjectId.Null;
            if (Program.AnpDocument.DocumentDestroyed) return false;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                cRefId = AppendReference(db, ta, cPoint, cBlockDefId, csLayer, dRotation, dScale);
                ta.Commit();
            }
            return !cRefId.IsNull;
        }

        // Copia del riferimento cBlock nel punto cPoint (ruotata di dAngle)
        public static bool InsertBlk(BlockReference cBlock, Point3d cPoint, out ObjectId cBlockId, double dAngle = 0)
        {
            cBlockId = ObjectId.Null;
            if (cBlock == null) return false;
            return InsertBlkRef(cPoint, cBlock.BlockTableRecord, cBlock.Layer, cBlock.Rotation + dAngle, cBlock.ScaleFactors.X, out cBlockId);
        }

        /// <summary>
        /// Inserisce il blocco csBlockName in cPoint; se il disegno non lo contiene lo carica dal file csPath.
        /// Con bExplode il riferimento viene esploso e cIdsList riporta le entità ottenute, altrimenti il riferimento.
        /// </summary>
        public static bool InsertBlk(Point3d cPoint, string csBlockName, string csPath, string csLayer, double dRotation, double dScale, bool leave_explode, out ObjectId cBlockRefId, out List<ObjectId> cIdsList)
        {
            cBlockRefId = ObjectId.Null;
            cIdsList = new List<ObjectId>();
            if (Program.AnpDocument.DocumentDestroyed) return false;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    ObjectId cDefId = ObjectId.Null;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                        if (bt.Has(csBlockName)) cDefId = bt[csBlockName];
                        ta.Commit();
                    }
                    if (cDefId.IsNull)
                    {
                        if (string.IsNullOrEmpty(csPath) || !File.Exists(csPath))
                        {
                            LastError = "File not found: " + csPath;
                            return false;
                        }
                        using (Database dbSource = new Database(false, true))
                        {
                            dbSource.ReadDwgFile(csPath, FileShare.Read, true, "");
                            cDefId = db.Insert(csBlockName, dbSource, true);
                        }
                    }

                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        cBlockRefId = AppendReference(db, ta, cPoint, cDefId, csLayer, dRotation, dScale);
                        if (leave_explode)
                        {
                            BlockReference br = (BlockReference)ta.GetObject(cBlockRefId, OpenMode.ForWrite);
                            foreach (ObjectId id in br.ExplodeToOwnerSpace()) cIdsList.Add(id);
                            br.Erase();
                        }
                        else
                        {
                            cIdsList.Add(cBlockRefId);
                        }
                        ta.Commit();
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    LastError = ex.Message;
                    AnpPromptMng.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        private static ObjectId AppendReference(Database db, Transaction ta, Point3d cPoint, ObjectId cBlockDefId, string csLayer, double dRotation, double dScale)
        {
            BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            BlockReference br = new BlockReference(cPoint, cBlockDefId);
            br.Rotation = dRotation;
            br.ScaleFactors = new Scale3d(dScale);
            if (!string.IsNullOrEmpty(csLayer)) br.Layer = csLayer;
            ObjectId id = ms.AppendEntity(br);
            ta.AddNewlyCreatedDBObject(br, true);
            return id;
        }

        //=====================================================================
        /// <summary>
        /// Crea il blocco csBlockName con le entità entSet (riportate rispetto a cPoint) e gli attributi cAttributes,
        /// e lo inserisce in cPoint sul layer csLayer. Ritorna null (motivo in LastError) se il blocco esiste già.
        /// </summary>
        public static BlockReference CreateBlockReference(string csBlockName, Point3d cPoint, string csLayer, List<AnpAttribute> cAttributes, DBObjectCollection entSet)
        {
            LastError = "";
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                    if (bt.Has(csBlockName))
                    {
                        LastError = "Block " + csBlockName + " already exists";
                        return null;
                    }
                    bt.UpgradeOpen();
                    BlockTableRecord btr = new BlockTableRecord();
                    btr.Name = csBlockName;
                    btr.Origin = Point3d.Origin;
                    ObjectId cDefId = bt.Add(btr);
                    ta.AddNewlyCreatedDBObject(btr, true);

                    Matrix3d toBlock = Matrix3d.Displacement(Point3d.Origin - cPoint);
                    if (entSet != null)
                    {
                        foreach (DBObject cObj in entSet)
                        {
                            Entity cEnt = cObj as Entity;
                            if (cEnt == null) continue;
                            if (cEnt.ObjectId.IsNull)
                            {
                                cEnt.TransformBy(toBlock);
                                btr.AppendEntity(cEnt);
                                ta.AddNewlyCreatedDBObject(cEnt, true);
                            }
                            else
                            {
                                Entity cCopy = cEnt.GetTransformedCopy(toBlock);
                                btr.AppendEntity(cCopy);
                                ta.AddNewlyCreatedDBObject(cCopy, true);
                            }
                        }
                    }

                    List<AttributeDefinition> cDefs = new List<AttributeDefinition>();
                    if (cAttributes != null)
                    {
                        foreach (AnpAttribute cAtt in cAttributes)
                        {
                            AttributeDefinition ad = new AttributeDefinition();
                            ad.Position = cAtt.Position;
                            ad.TextString = cAtt.Text;
                            ad.Tag = cAtt.Name;
                            ad.Height = cAtt.HeightText;
                            btr.AppendEntity(ad);
                            ta.AddNewlyCreatedDBObject(ad, true);
                            cDefs.Add(ad);
                        }
                    }

                    BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    BlockReference br = new BlockReference(cPoint, cDefId);
                    if (!string.IsNullOrEmpty(csLayer)) br.Layer = csLayer;
                    ms.AppendEntity(br);
                    ta.AddNewlyCreatedDBObject(br, true);
                    foreach (AttributeDefinition ad in cDefs)
                    {
                        AttributeReference ar = new AttributeReference();
                        ar.SetAttributeFromBlock(ad, br.BlockTransform);
                        ar.Tag = ad.Tag;
                        ar.TextString = ad.TextString;
                        ar.Position = ad.Position.TransformBy(br.BlockTransform);
                        ar.Height = ad.Height;
                        br.AttributeCollection.AppendAttribute(ar);
                        ta.AddNewlyCreatedDBObject(ar, true);
                    }
                    ta.Commit();
                    return br;
                }
                catch (System.Exception ex)
                {
                    LastError = ex.Message;
                    return null;
                }
            }
        }

        //=====================================================================
        // Inserisce, nella transazione comune, il blocco del codice di ogni punto del gruppo; ritorna quanti ne ha inseriti
        public static int AddBlockPointsTr(AnpGroupPoints cGroup, string csLayer)
        {
            int nCount = 0;
            Transaction ta = AnpTransactionMng.m_ta;
            Database db = AnpTransactionMng.m_cCurDB;
            BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            foreach (AnpPoint cP in cGroup.Points)
            {
                string csBlock = cP.Code?.DwgBlockName;
                if (string.IsNullOrEmpty(csBlock) || !bt.Has(csBlock)) continue;
                if (!AppendReference(db, ta, cP.Point, bt[csBlock], csLayer, 0, 1).IsNull) nCount++;
            }
            return nCount;
        }

        //=====================================================================
        // Anteprima (miniatura) salvata nel file dwg
        public static bool GetOuterDWGModelBitmap(string csDwgFile, out Image cImage)
        {
            cImage = null;
            LastError = "";
            try
            {
                if (!File.Exists(csDwgFile))
                {
                    LastError = "File not found: " + csDwgFile;
                    return false;
                }
                using (Database dbSource = new Database(false, true))
                {
                    dbSource.ReadDwgFile(csDwgFile, FileShare.Read, true, "");
                    if (dbSource.ThumbnailBitmap == null)
                    {
                        LastError = "No preview in " + csDwgFile;
                        return false;
                    }
                    cImage = new Bitmap(dbSource.ThumbnailBitmap);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
    }
}
