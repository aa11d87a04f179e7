using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    // Inserimento di un file DXF come blocco
    public partial class AnpDatabase
    {
        /// <summary>
        /// Legge il DXF csDxfFile come blocco csBlockName e lo inserisce in cPosition sul layer csLayer
        /// (nel database cDb, o in quello attivo se null). Con bExplode il riferimento viene esploso e
        /// cHandles riporta le entità ottenute, altrimenti il riferimento; cExt sono gli ingombri inseriti.
        /// </summary>
        public static bool DxfInsert2(string csBlockName, string csDxfFile, Database cDb, string csLayer, Point3d cPosition,
                                      out List<long> cHandles, out ObjectId cBlockRefId, bool bExplode, out Extents3d cExt)
        {
            return DxfInsert2ScaleTo(csBlockName, csDxfFile, cDb, csLayer, cPosition, out cHandles, out cBlockRefId, bExplode, out cExt, 0, 0);
        }

        /// <summary>
        /// Come DxfInsert2; con dWidth e dHeight positivi il disegno viene scalato a quella larghezza e altezza
        /// e il suo angolo in basso a sinistra portato in cPosition.
        /// </summary>
        public static bool DxfInsert2ScaleTo(string csBlockName, string csDxfFile, Database cDb, string csLayer, Point3d cPosition,
                                             out List<long> cHandles, out ObjectId cBlockRefId, bool bExplode, out Extents3d cExt, double dWidth, double dHeight)
        {
            cHandles = new List<long>();
            cBlockRefId = ObjectId.Null;
            cExt = new Extents3d();
            if (Program.AnpDocument.DocumentDestroyed) return false;

            Database db = cDb ?? Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    ObjectId cDefId;
                    using (Database dbSource = new Database(false, true))
                    {
                        dbSource.DxfIn(csDxfFile, null);
                        cDefId = db.Insert(csBlockName, dbSource, true);
                    }

                    using (Transaction ta = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                        BlockReference br = new BlockReference(cPosition, cDefId);
                        if (!string.IsNullOrEmpty(csLayer)) br.Layer = csLayer;
                        cBlockRefId = ms.AppendEntity(br);
                        ta.AddNewlyCreatedDBObject(br, true);

                        if (dWidth > 0 && dHeight > 0)
                        {
                            Extents3d e = br.GeometricExtents;
                            double dW = e.MaxPoint.X - e.MinPoint.X, dH = e.MaxPoint.Y - e.MinPoint.Y;
                            if (dW > 0 && dH > 0)
                            {
                                br.ScaleFactors = new Scale3d(dWidth / dW, dHeight / dH, 1);
                                Extents3d eScaled = br.GeometricExtents;
                                br.Position = br.Position + (cPosition - eScaled.MinPoint);
                            }
                        }
                        cExt = br.GeometricExtents;

                        if (bExplode)
                        {
                            foreach (ObjectId id in br.ExplodeToOwnerSpace()) cHandles.Add(id.Handle.Value);
                            br.Erase();
                        }
                        else
                        {
                            cHandles.Add(br.Handle.Value);
                        }
                        ta.Commit();
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    AnpPromptMng.WriteMessage("Unexpected Error: " + ex.Message);
                    return false;
                }
            }
        }
    }
}
