using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
    partial class AnPromptMng
    {
        /// <summary>
        /// Blocca il documento solo se non è già bloccato (comando modale o chiamata esterna);
        /// restituisce null quando il blocco c'è già, e using(null) non fa nulla.
        /// </summary>
        public IDisposable LockIfNeeded(Document doc)
        {
            if (doc.LockMode() == DocumentLockMode.NotLocked)
                return doc.LockDocument();
            return null;
        }

        /// <summary>
        /// Il blocco dell'applicazione (definizione nella tabella blocchi) su cui si appoggiano i
        /// dati del disegno: creato se manca, come CreateBlock.
        /// </summary>
        public bool CreateOrGetBlock(string csBlockName, out long nBlockId)
        {
            return CreateBlock(csBlockName, out nBlockId);
        }

        /// <summary>
        /// Come sopra, con l'ObjectId; con bOnlyGet il blocco non viene creato e, se manca, il
        /// risultato è false.
        /// </summary>
        public bool CreateOrGetBlock(string csBlockName, out ObjectId cBlockId, bool bOnlyGet)
        {
            cBlockId = ObjectId.Null;
            Document doc = ActiveDocument;
            if (doc == null)
                return false;
            Database db = doc.Database;
            using (LockIfNeeded(doc))
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                if (table.Has(csBlockName))
                {
                    cBlockId = table[csBlockName];
                    ta.Commit();
                    return true;
                }
                if (bOnlyGet)
                    return false;
            }
            long nId;
            if (!CreateBlock(csBlockName, out nId))
                return false;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                cBlockId = table[csBlockName];
                ta.Commit();
            }
            return true;
        }

        /// <summary>
        /// Gli identificativi delle entità del disegno dei tipi DXF dati (es. "POLYLINE,LWPOLYLINE").
        /// </summary>
        public bool GetEntitiesIdByType(string csTypes, out List<long> cIds)
        {
            cIds = new List<long>();
            TypedValue[] values = new TypedValue[] { new TypedValue((int)DxfCode.Start, csTypes) };
            SelectionFilter filter = new SelectionFilter(values);
            PromptSelectionResult result = ActiveEditor.SelectAll(filter);
            if (result.Status != PromptStatus.OK)
                return false;
            foreach (ObjectId id in result.Value.GetObjectIds())
                cIds.Add(GetObjectIdValue(id));
            return true;
        }

        /// <summary>
        /// Scelta di un colore dalla finestra dei colori; false se annullata.
        /// </summary>
        public bool SelectColor(out short nColorIndex)
        {
            nColorIndex = 0;
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            dlg.IncludeByBlockByLayer = false;
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return false;
            nColorIndex = dlg.Color.ColorIndex;
            return true;
        }

        /// <summary>
        /// Componenti RGB del colore con quell'indice.
        /// </summary>
        public void GetColor(short nIndex, out byte nRed, out byte nGreen, out byte nBlue)
        {
            System.Drawing.Color cColor = GetColor(nIndex);
            nRed = cColor.R;
            nGreen = cColor.G;
            nBlue = cColor.B;
        }

        /// <summary>
        /// Scala un'immagine raster con il comando SCALA di AutoCAD (punto base e fattore, o
        /// riferimento, chiesti dal comando).
        /// </summary>
        public void ScaleImage()
        {
            SetFocusToActiveDocument();
            SendCommand("_SCALE ");
        }

        /// <summary>
        /// Orienta (sposta, ruota e scala) un'immagine raster su due coppie di punti con il comando
        /// ALLINEA di AutoCAD.
        /// </summary>
        public void OrientaImage()
        {
            SetFocusToActiveDocument();
            SendCommand("_ALIGN ");
        }

        /// <summary>
        /// Testo con rotazione (radianti) sul layer dato.
        /// </summary>
        public bool AddText(string csText, double dPosX, double dPosY, double dPosZ, double dHeight, double dRotation, string csLayer, out long nId)
        {
            if (!AddText(csText, dPosX, dPosY, dPosZ, dHeight, csLayer, out nId))
                return false;
            if (dRotation == 0)
                return true;
            Document doc = ActiveDocument;
            using (LockIfNeeded(doc))
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                DBText text = (DBText)ta.GetObject(GetObjectId(nId), OpenMode.ForWrite);
                text.Rotation = dRotation;
                ta.Commit();
            }
            return true;
        }

        /// <summary>True se l'entità è una polilinea (leggera, 2D o 3D).</summary>
        public bool IsPolyline(long nId)
        {
            DBObject cEntity;
            if (!GetEntityById(GetObjectId(nId), out cEntity))
                return false;
            return cEntity is Polyline || cEntity is Polyline2d || cEntity is Polyline3d;
        }

        /// <summary>
        /// Inserisce esploso nel punto dato il blocco del file DWG (importato nel disegno se non
        /// c'è): restituisce gli identificativi delle entità create.
        /// </summary>
        public bool AddBlockReferenceExpl(string csBlockName, string csDwgPath, AnJobs.AnPoint3d cPosition, string csLayer, out List<long> cIds)
        {
            cIds = new List<long>();
            Document doc = ActiveDocument;
            Database db = doc.Database;
            using (LockIfNeeded(doc))
            {
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                    if (!table.Has(csBlockName))
                    {
                        using (Database cSource = new Database(false, true))
                        {
                            cSource.ReadDwgFile(csDwgPath, System.IO.FileShare.Read, true, "");
                            db.Insert(csBlockName, cSource, true);
                        }
                    }
                    ta.Commit();
                }
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    BlockTable table = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord space = (BlockTableRecord)ta.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    using (BlockReference cRef = new BlockReference(new Point3d(cPosition.X, cPosition.Y, cPosition.Z), table[csBlockName]))
                    {
                        DBObjectCollection cParts = new DBObjectCollection();
                        cRef.Explode(cParts);
                        foreach (DBObject cPart in cParts)
                        {
                            Entity cEnt = cPart as Entity;
                            if (cEnt == null)
                                continue;
                            if (!string.IsNullOrEmpty(csLayer))
                                cEnt.Layer = csLayer;
                            space.AppendEntity(cEnt);
                            ta.AddNewlyCreatedDBObject(cEnt, true);
                            cIds.Add(GetObjectIdValue(cEnt.ObjectId));
                        }
                    }
                    ta.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Scrive in un file DXF (R12, sola sezione ENTITIES) le polilinee date e il contorno del
        /// foglio, con le coordinate riferite al vertice minimo del foglio; false se non si può scrivere.
        /// </summary>
        public bool CreateFileDxfInDocfa(string csFileOut, List<long> cPolyIds, AnJobs.AnPoint3d cMinPoint, AnJobs.AnPoint3d cMaxPoint, long nFoglioId)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("0\nSECTION\n2\nENTITIES\n");
            List<long> cAll = new List<long> { nFoglioId };
            cAll.AddRange(cPolyIds.Where(id => id != nFoglioId));
            foreach (long nId in cAll)
            {
                DBObject cObj;
                if (!GetEntityById(GetObjectId(nId), out cObj))
                    continue;
                Polyline cPoly = cObj as Polyline;
                if (cPoly == null)
                    continue;
                sb.Append("0\nPOLYLINE\n8\n").Append(cPoly.Layer).Append("\n66\n1\n70\n").Append(cPoly.Closed ? 1 : 0).Append("\n");
                for (int i = 0; i < cPoly.NumberOfVertices; i++)
                {
                    Autodesk.AutoCAD.Geometry.Point2d p = cPoly.GetPoint2dAt(i);
                    sb.Append("0\nVERTEX\n8\n").Append(cPoly.Layer)
                      .Append("\n10\n").Append((p.X - cMinPoint.X).ToString("0.######", ci))
                      .Append("\n20\n").Append((p.Y - cMinPoint.Y).ToString("0.######", ci)).Append("\n30\n0\n");
                }
                sb.Append("0\nSEQEND\n");
            }
            sb.Append("0\nENDSEC\n0\nEOF\n");
            try
            {
                System.IO.File.WriteAllText(csFileOut, sb.ToString());
                return true;
            }
            catch (System.Exception exc)
            {
                Program.MessageBox(exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Polilinea sul layer indicato restituendone la lunghezza (per i bordi e le dividenti del CXF);
        /// con bRegen ridisegna subito, altrimenti il chiamante rigenera una volta alla fine.
        /// </summary>
        public bool AddPolyline(List<AnJobs.AnPoint3d> cPolyPoints, string csLayerName, bool bIsClosed, out double dLength, out long dObjectId, bool bRegen)
        {
            dLength = 0;
            bool bRc = AddPolyline(cPolyPoints, csLayerName, bIsClosed, out double dArea, out dObjectId);
            if (!bRc)
                return false;
            int nSegs = bIsClosed ? cPolyPoints.Count : cPolyPoints.Count - 1;
            for (int i = 0; i < nSegs; i++)
            {
                AnJobs.AnPoint3d p1 = cPolyPoints[i];
                AnJobs.AnPoint3d p2 = cPolyPoints[(i + 1) % cPolyPoints.Count];
                dLength += Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            }
            if (bRegen)
                Regen();
            return true;
        }

        /// <summary>Linea con colore e tipo linea; con bRegen ridisegna subito.</summary>
        public bool AddLine(double dPointX, double dPointY, double dPointZ,
            double dPointX2, double dPointY2, double dPointZ2,
            string csLayer, int nColorIndex, string csLineType, out long nId, bool bRegen)
        {
            bool bRc = AddLine(dPointX, dPointY, dPointZ, dPointX2, dPointY2, dPointZ2, csLayer, nColorIndex, csLineType, out nId);
            if (bRc && bRegen)
                Regen();
            return bRc;
        }

        /// <summary>
        /// Orienta un'immagine raster inserita: origine in (dX, dY), assi ruotati di dRotation attorno a Z e poi
        /// delle rotazioni attorno agli assi X, Y e Z (radianti).
        /// </summary>
        public bool SetImageOrientation(long nImageId, double dX, double dY, double dRotation, double dXAxisRotation, double dYAxisRotation, double dZAxisRotation)
        {
            Document doc = ActiveDocument;
            using (LockIfNeeded(doc))
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                RasterImage cImage = tr.GetObject(GetObjectId(nImageId), OpenMode.ForWrite) as RasterImage;
                if (cImage == null)
                    return false;
                Point3d cOrigin = new Point3d(dX, dY, 0);
                Matrix3d m = Matrix3d.Rotation(dZAxisRotation, Vector3d.ZAxis, cOrigin)
                           * Matrix3d.Rotation(dYAxisRotation, Vector3d.YAxis, cOrigin)
                           * Matrix3d.Rotation(dXAxisRotation, Vector3d.XAxis, cOrigin)
                           * Matrix3d.Rotation(dRotation, Vector3d.ZAxis, cOrigin);
                CoordinateSystem3d cOld = cImage.Orientation;
                cImage.Orientation = new CoordinateSystem3d(cOrigin, cOld.Xaxis.TransformBy(m), cOld.Yaxis.TransformBy(m));
                tr.Commit();
                return true;
            }
        }

        /// <summary>
        /// Il messaggio dell'ultimo errore delle funzioni che restituiscono false (GetPointsFromObjectIdArray).
        /// </summary>
        public string LastError { get; private set; } = "";

        /// <summary>
        /// Gli identificativi delle entità di un tipo DXF (es. "POINT") su un layer; nessuna: cIds è null e false.
        /// </summary>
        public bool GetEntitiesIdByLayerType(string csType, string csLayer, out ObjectId[] cIds)
        {
            cIds = null;
            TypedValue[] values = new TypedValue[] { new TypedValue((int)DxfCode.Start, csType), new TypedValue((int)DxfCode.LayerName, csLayer) };
            PromptSelectionResult result = ActiveEditor.SelectAll(new SelectionFilter(values));
            if (result.Status != PromptStatus.OK)
                return false;
            cIds = result.Value.GetObjectIds();
            return true;
        }

        /// <summary>
        /// I punti (DBPoint) con quegli identificativi; false con LastError se mancano o uno non è un punto.
        /// </summary>
        public bool GetPointsFromObjectIdArray(ObjectId[] cIds, out List<DBPoint> cPoints)
        {
            cPoints = new List<DBPoint>();
            if (cIds == null || cIds.Length == 0)
            {
                LastError = "Nessun punto trovato nel disegno.";
                return false;
            }
            using (Transaction tr = ActiveDatabase.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in cIds)
                {
                    DBPoint cPoint = tr.GetObject(id, OpenMode.ForRead) as DBPoint;
                    if (cPoint == null)
                    {
                        LastError = "L'entità " + id.Handle + " non è un punto.";
                        return false;
                    }
                    cPoints.Add(cPoint);
                }
                tr.Commit();
            }
            return true;
        }

        /// <summary>
        /// Il punto della lista più vicino a cPosition e la sua distanza; null (distanza 0) con la lista vuota.
        /// </summary>
        public DBPoint FindNearestPoint(List<DBPoint> cPoints, Point3d cPosition, out double dDist)
        {
            DBPoint cNearest = null;
            dDist = 0;
            foreach (DBPoint cPoint in cPoints)
            {
                double d = cPoint.Position.DistanceTo(cPosition);
                if (cNearest == null || d < dDist)
                {
                    cNearest = cPoint;
                    dDist = d;
                }
            }
            return cNearest;
        }

        /// <summary>
        /// Cancella le entità in una sola transazione, senza rigenerare.
        /// </summary>
        public void EraseObjectsFast(List<ObjectId> cIds)
        {
            Document doc = ActiveDocument;
            using (LockIfNeeded(doc))
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in cIds)
                {
                    if (id.IsNull || id.IsErased)
                        continue;
                    tr.GetObject(id, OpenMode.ForWrite).Erase();
                }
                tr.Commit();
            }
        }
    }
}
