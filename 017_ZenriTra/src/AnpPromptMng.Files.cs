using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Class.Utility;

namespace ZenriTra
{
    /// <summary>
    /// File del disegno (percorso, DWG/DXF, zip) e immagini raster (tif con world file, aux.xml, ritagli).
    /// </summary>
    public partial class AnpPromptMng
    {
        #region disegno

        /// <summary>
        /// Cartella del disegno corrente, con il separatore finale; vuota se il disegno non è mai stato salvato.
        /// </summary>
        public static string GetDwgPath()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            string csFile = doc?.Database?.Filename;
            if (string.IsNullOrEmpty(csFile) || !Path.IsPathRooted(csFile))
                return string.Empty;
            string csDir = Path.GetDirectoryName(csFile);
            if (string.IsNullOrEmpty(csDir))
                return string.Empty;
            return csDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? csDir : csDir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// true se il disegno corrente è stato salvato (ha una cartella).
        /// </summary>
        public static bool ExistDwgPath()
        {
            string csPath = GetDwgPath();
            return !string.IsNullOrEmpty(csPath) && Directory.Exists(csPath);
        }

        private static ObjectIdCollection EntitiesOnLayers(Transaction ta, Database db, ICollection<string> cLayers)
        {
            ObjectIdCollection cIds = new ObjectIdCollection();
            BlockTable acBlkTbl = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord acMs = (BlockTableRecord)ta.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            foreach (ObjectId cId in acMs)
            {
                Entity cEnt = ta.GetObject(cId, OpenMode.ForRead) as Entity;
                if (cEnt != null && cLayers.Contains(cEnt.Layer, StringComparer.OrdinalIgnoreCase))
                    cIds.Add(cId);
            }
            return cIds;
        }

        /// <summary>
        /// Salva in un nuovo DWG le entità cIds del disegno corrente.
        /// </summary>
        private static bool SaveIdsToDwg(Database db, ObjectIdCollection cIds, string csPath)
        {
            using (Database cNewDb = new Database(true, true))
            {
                ObjectId cMsId;
                using (Transaction ta = cNewDb.TransactionManager.StartTransaction())
                {
                    BlockTable cBt = (BlockTable)ta.GetObject(cNewDb.BlockTableId, OpenMode.ForRead);
                    cMsId = cBt[BlockTableRecord.ModelSpace];
                    ta.Commit();
                }
                IdMapping cMap = new IdMapping();
                db.WblockCloneObjects(cIds, cMsId, cMap, DuplicateRecordCloning.Replace, false);
                cNewDb.SaveAs(csPath, false, DwgVersion.AC1021, null);
            }
            return true;
        }

        /// <summary>
        /// Salva in un nuovo DWG le entità dei layer del modello.
        /// </summary>
        public static bool SaveDwg(string csPath, List<AnpLayer> cLayers)
        {
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    Database db = doc.Database;
                    ObjectIdCollection cIds;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        cIds = EntitiesOnLayers(ta, db, cLayers.Select(l => l.Name).ToList());
                        ta.Commit();
                    }
                    return SaveIdsToDwg(db, cIds, csPath);
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                EditorWriteMessage("\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// DWG per il render: le mesh temporanee del modello (solo quelle sui layer del modello) e l'immagine di sfondo.
        /// </summary>
        public static bool SaveDwgOneRender(string csPath, List<AnpEntity> cEntities, AnpRasterImage cImageBack, List<AnpLayer> cLayers)
        {
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    Database db = doc.Database;
                    HashSet<string> cNames = new HashSet<string>(cLayers.Select(l => l.Name), StringComparer.OrdinalIgnoreCase);
                    ObjectIdCollection cIds = new ObjectIdCollection();
                    foreach (AnpEntity cEnt in cEntities)
                    {
                        if (!cEnt.ObjectId.IsNull && (cNames.Count == 0 || string.IsNullOrEmpty(cEnt.Layer) || cNames.Contains(cEnt.Layer)))
                            cIds.Add(cEnt.ObjectId);
                    }
                    if (cImageBack != null && cImageBack.Image != null && !cImageBack.Image.ObjectId.IsNull)
                        cIds.Add(cImageBack.Image.ObjectId);
                    return SaveIdsToDwg(db, cIds, csPath);
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                EditorWriteMessage("\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Scrive le entità (non nel database) in un DXF.
        /// </summary>
        public static bool SaveDxf(List<Entity> cEntities, string csPath)
        {
            try
            {
                using (Database cNewDb = new Database(true, true))
                {
                    using (Transaction ta = cNewDb.TransactionManager.StartTransaction())
                    {
                        foreach (Entity cEnt in cEntities)
                        {
                            Entity cCopy = (Entity)cEnt.Clone();
                            cCopy.Layer = "0";
                            AppendEntityOneTr(cNewDb, ta, cCopy, string.Empty);
                        }
                        ta.Commit();
                    }
                    cNewDb.DxfOut(csPath, 16, DwgVersion.AC1021);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                EditorWriteMessage("\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Cancella i tratteggi del layer csLayer che cadono (con il loro centro) fuori dalle polilinee chiuse del layer csBorderLayer.
        /// </summary>
        public static int CleanHatch(string csBorderLayer, string csLayer)
        {
            int nErased = 0;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    List<List<Point2d>> cBorders = new List<List<Point2d>>();
                    foreach (ObjectId cId in EntitiesOnLayers(ta, db, new[] { csBorderLayer }))
                    {
                        if (ta.GetObject(cId, OpenMode.ForRead) is Polyline cPoly && cPoly.Closed)
                        {
                            List<Point2d> cPts = new List<Point2d>();
                            for (int i = 0; i < cPoly.NumberOfVertices; i++)
                                cPts.Add(cPoly.GetPoint2dAt(i));
                            cBorders.Add(cPts);
                        }
                    }
                    foreach (ObjectId cId in EntitiesOnLayers(ta, db, new[] { csLayer }))
                    {
                        Hatch cHatch = ta.GetObject(cId, OpenMode.ForRead) as Hatch;
                        if (cHatch == null || !cHatch.Bounds.HasValue)
                            continue;
                        Extents3d cExt = cHatch.Bounds.Value;
                        double x = (cExt.MinPoint.X + cExt.MaxPoint.X) / 2.0;
                        double y = (cExt.MinPoint.Y + cExt.MaxPoint.Y) / 2.0;
                        if (!cBorders.Any(b => PointInPolygon2d(b, x, y)))
                        {
                            cHatch.UpgradeOpen();
                            cHatch.Erase();
                            nErased++;
                        }
                    }
                    ta.Commit();
                }
            }
            return nErased;
        }

        #endregion

        #region file e cartelle

        /// <summary>
        /// Zip con le cartelle cDirs (ciascuna come cartella nello zip) e i file cFiles (alla radice); sostituisce csZipPath.
        /// </summary>
        public static void CreateZip(List<string> cDirs, List<string> cFiles, string csZipPath)
        {
            if (File.Exists(csZipPath))
                File.Delete(csZipPath);
            using (ZipArchive cZip = ZipFile.Open(csZipPath, ZipArchiveMode.Create))
            {
                foreach (string csDir in cDirs ?? new List<string>())
                {
                    string csRoot = Path.GetFileName(csDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                    foreach (string csFile in Directory.GetFiles(csDir, "*", SearchOption.AllDirectories))
                    {
                        string csRel = csFile.Substring(csDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1);
                        cZip.CreateEntryFromFile(csFile, (csRoot + "/" + csRel).Replace('\\', '/'));
                    }
                }
                foreach (string csFile in cFiles ?? new List<string>())
                    cZip.CreateEntryFromFile(csFile, Path.GetFileName(csFile));
            }
        }

        /// <summary>
        /// Sposta file e sottocartelle di csSource in csTarget (creata se serve), poi toglie csSource vuota.
        /// </summary>
        public static void MoveDirectoryContent(string csSource, string csTarget)
        {
            Directory.CreateDirectory(csTarget);
            foreach (string csFile in Directory.GetFiles(csSource))
            {
                string csDest = Path.Combine(csTarget, Path.GetFileName(csFile));
                if (File.Exists(csDest))
                    File.Delete(csDest);
                File.Move(csFile, csDest);
            }
            foreach (string csDir in Directory.GetDirectories(csSource))
                MoveDirectoryContent(csDir, Path.Combine(csTarget, Path.GetFileName(csDir)));
            Directory.Delete(csSource);
        }

        #endregion

        #region immagini raster

        private static AnpRasterImage ToAnpRasterImage(RasterImage cImage)
        {
            AnpRasterImage cRaster = new AnpRasterImage(cImage.Path);
            cRaster.InsX = cImage.Position.X;
            cRaster.InsY = cImage.Position.Y;
            cRaster.Angle = cImage.Rotation;
            cRaster.Width = cImage.Width;
            cRaster.Height = cImage.Height;
            cRaster.Image = cImage;
            return cRaster;
        }

        public static bool GetRasteImageById(ObjectId cId, out AnpRasterImage cRaster)
        {
            cRaster = null;
            if (!GetEntityById(cId, out DBObject cObj) || !(cObj is RasterImage))
                return false;
            cRaster = ToAnpRasterImage((RasterImage)cObj);
            return true;
        }

        public static bool GetRasteImageByIdTransaction(ObjectId cId, out AnpRasterImage cRaster)
        {
            cRaster = null;
            if (!(AnpTransactionMng.m_ta.GetObject(cId, OpenMode.ForRead) is RasterImage cImage))
                return false;
            cRaster = ToAnpRasterImage(cImage);
            return true;
        }

        public static bool ImportTifTfwFile(string csTifPath, out ObjectId cImageId, bool bZoom)
        {
            return ImportTifTfwFileEX(csTifPath, out cImageId, bZoom, string.Empty);
        }

        /// <summary>
        /// Inserisce il tif sul layer csLayer e lo georeferenzia con il suo world file (.tfw, .tifw o .wld); false (e niente
        /// inserito) se il world file manca.
        /// </summary>
        public static bool ImportTifTfwFileEX(string csTifPath, out ObjectId cImageId, bool bZoom, string csLayer)
        {
            cImageId = ObjectId.Null;
            string csWorld = new[] { "tfw", "tifw", "wld" }.Select(e => Path.ChangeExtension(csTifPath, e)).FirstOrDefault(File.Exists);
            if (csWorld == null)
            {
                LastError = "World file not found for " + csTifPath;
                return false;
            }
            if (!InsertRasterImage(csTifPath, Point3d.Origin, csLayer, 1, 1, out cImageId))
                return false;
            ApplicaWorldFile(cImageId, csWorld);
            if (bZoom)
                ZoomToEntity(cImageId, 1);
            return true;
        }

        /// <summary>
        /// Imposta la zona UTM del disegno per il tif: nUtmZone è il fuso (1-60, emisfero nord) o il codice EPSG; 0 = la
        /// zona è letta dal tif (TiffGetAndSetUtmZoneBatch).
        /// </summary>
        public static AnpCommon.Status TiffGetAndSetUtmZone(string csTifPath, int nUtmZone)
        {
            if (nUtmZone == 0)
                return TiffGetAndSetUtmZoneBatch(csTifPath);
            if (nUtmZone < 0)
                return AnpCommon.Status.InvalidInput;
            int nEPSG = nUtmZone <= 60 ? 32600 + nUtmZone : nUtmZone;
            WriteToDbDictionary("CURRENT_UTM_ZONE", nUtmZone.ToString());
            return TiffLayerSetUtmZone(nEPSG);
        }

        /// <summary>
        /// Crea (se manca) csPath.aux.xml, il PAMDataset di GDAL accanto all'immagine; csAuxFile è il suo percorso.
        /// </summary>
        public static bool CreateAuxFile(string csPath, out string csAuxFile)
        {
            csAuxFile = csPath + ".aux.xml";
            try
            {
                if (!File.Exists(csAuxFile))
                    File.WriteAllText(csAuxFile, "<PAMDataset>\r\n</PAMDataset>\r\n");
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Se l'aux.xml non ha il sistema di riferimento, vi aggiunge (SRS) quello del codice EPSG.
        /// </summary>
        public static bool VerifyAndCompleteAuxFile(string csPath, string csAuxFile, string csEPSG)
        {
            try
            {
                if (string.IsNullOrEmpty(csAuxFile) || !File.Exists(csAuxFile))
                {
                    if (!CreateAuxFile(csPath, out csAuxFile))
                        return false;
                }
                string csXml = File.ReadAllText(csAuxFile);
                if (csXml.Contains("<SRS"))
                    return true;
                if (!GetSRSInfoByUtm(csEPSG, out string csSrs, true))
                    return false;
                int nEnd = csXml.LastIndexOf("</PAMDataset>", StringComparison.Ordinal);
                if (nEnd < 0)
                    return false;
                File.WriteAllText(csAuxFile, csXml.Substring(0, nEnd) + csSrs + "\r\n" + csXml.Substring(nEnd));
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Converte il jpg in tif accanto a esso (stesso nome) e copia il world file (.jgw/.jpgw/.wld) come .tfw.
        /// </summary>
        public static bool ConvertJpg2Tif(string csJpgPath, out string csTifPath)
        {
            csTifPath = Path.ChangeExtension(csJpgPath, "tif");
            try
            {
                using (System.Drawing.Image cImage = System.Drawing.Image.FromFile(csJpgPath))
                    cImage.Save(csTifPath, System.Drawing.Imaging.ImageFormat.Tiff);
                string csWorld = new[] { "jgw", "jpgw", "wld" }.Select(e => Path.ChangeExtension(csJpgPath, e)).FirstOrDefault(File.Exists);
                if (csWorld != null)
                    File.Copy(csWorld, Path.ChangeExtension(csJpgPath, "tfw"), true);
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Ritaglia l'immagine sul poligono cPolygon (coordinate del disegno).
        /// </summary>
        public static bool ClipRaster(RasterImage cImage, List<Point3d> cPolygon)
        {
            if (cImage == null || cPolygon == null || cPolygon.Count < 3)
                return false;
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
                    {
                        RasterImage cImg = (RasterImage)ta.GetObject(cImage.ObjectId, OpenMode.ForWrite);
                        ClipImage(cImg, cPolygon);
                        ta.Commit();
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        private static void ClipImage(RasterImage cImg, List<Point3d> cPolygon)
        {
            Matrix3d cModelToPixel = cImg.PixelToModelTransform.Inverse();
            Point2dCollection cBoundary = new Point2dCollection();
            foreach (Point3d p in cPolygon)
            {
                Point3d q = p.TransformBy(cModelToPixel);
                cBoundary.Add(new Point2d(q.X, q.Y));
            }
            if (!cBoundary[0].IsEqualTo(cBoundary[cBoundary.Count - 1]))
                cBoundary.Add(cBoundary[0]);
            cImg.SetClipBoundary(ClipBoundaryType.Poly, cBoundary);
        }

        /// <summary>
        /// Taglia l'ortofoto sui contorni: per ogni polilinea una copia dell'immagine ritagliata su di essa (l'originale resta).
        /// </summary>
        public static bool TagliaImmaginetif(RasterImage cImage, ObjectId[] cPolysId)
        {
            if (cImage == null || cPolysId == null || cPolysId.Length == 0)
                return false;
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    Database db = doc.Database;
                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        RasterImage cSrc = (RasterImage)ta.GetObject(cImage.ObjectId, OpenMode.ForRead);
                        foreach (ObjectId cPolyId in cPolysId)
                        {
                            List<Point3d> cPolygon = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
                            if (cPolygon == null || cPolygon.Count < 3)
                                continue;
                            RasterImage cCopy = (RasterImage)cSrc.Clone();
                            AppendEntityOneTr(db, ta, cCopy, cSrc.Layer);
                            ClipImage(cCopy, cPolygon);
                        }
                        ta.Commit();
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Prepara l'ortofoto per Melbelix Mobile (tif georeferenziato e tile): csDirectory è la cartella prodotta.
        /// </summary>
        public static bool ShareOrthophotoToMelbelixMobile(RasterImage cRaster, out string csDirectory)
        {
            csDirectory = string.Empty;
            Class.AcadUtility.AnpImageResponse cRes = AnpTileMng.ProcessOrthoPhoto(cRaster, out csDirectory, out string csError);
            if (cRes == null || !cRes.Result)
            {
                LastError = csError;
                return false;
            }
            return Directory.Exists(csDirectory);
        }

        #endregion

        #region volumi

        /// <summary>
        /// Carica nel calcolo dei volumi (Fade25D, che viene azzerato) i triangoli del terreno.
        /// </summary>
        public static AnpCommon.Status CreateVolumeContext(ZenriTra.Class.VolumeContext cContext)
        {
            if (cContext == null || cContext.PointsTriangles == null)
                return AnpCommon.Status.InvalidInput;
            if (Fade25DNet.Fade25DNet.CFCreate() != Fade25DNet.Status.SUCCESS)
                return AnpCommon.Status.Error;
            foreach (Point3d p in cContext.PointsTriangles)
                Fade25DNet.Fade25DNet.CFSetPoint(p.X, p.Y, p.Z);
            int nCount = Math.Min(cContext.VertexList1.Count, Math.Min(cContext.VertexList2.Count, cContext.VertexList3.Count));
            for (int i = 0; i < nCount; i++)
            {
                Fade25DNet.Fade25DNet.CFSetIndex(cContext.VertexList1[i]);
                Fade25DNet.Fade25DNet.CFSetIndex(cContext.VertexList2[i]);
                Fade25DNet.Fade25DNet.CFSetIndex(cContext.VertexList3[i]);
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Carica nel calcolo dei volumi i triangoli del progetto (dopo CreateVolumeContext).
        /// </summary>
        public static AnpCommon.Status CreateProjectVolumeContext(ZenriTra.Class.VolumeContext cContext)
        {
            if (cContext == null || cContext.PointsTriangles == null)
                return AnpCommon.Status.InvalidInput;
            foreach (Point3d p in cContext.PointsTriangles)
                Fade25DNet.Fade25DNet.CFProjectSetPoint(p.X, p.Y, p.Z);
            int nCount = Math.Min(cContext.VertexList1.Count, Math.Min(cContext.VertexList2.Count, cContext.VertexList3.Count));
            for (int i = 0; i < nCount; i++)
            {
                Fade25DNet.Fade25DNet.CFProjectSetIndex(cContext.VertexList1[i]);
                Fade25DNet.Fade25DNet.CFProjectSetIndex(cContext.VertexList2[i]);
                Fade25DNet.Fade25DNet.CFProjectSetIndex(cContext.VertexList3[i]);
            }
            return AnpCommon.Status.Ok;
        }

        #endregion
    }
}
