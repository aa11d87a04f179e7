using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Funzioni AutoCAD di ReMap: quelle comuni stanno in MasterMap.AnpPromptMng (008_MasterMap); qui quelle
    /// che lavorano sui tipi di ReMap (entità 3D per Google Earth, georeferenziazione delle immagini).
    /// </summary>
    public partial class AnpPromptMng : MasterMap.AnpPromptMng
    {
        /// <summary>
        /// Centro in pianta dell'ingombro dell'entità, alla quota minima.
        /// </summary>
        public static new SgPoint3d GetEntityPosition(Entity cEnt)
        {
            Point3d cPoint = MasterMap.AnpPromptMng.GetEntityPosition(cEnt);
            return new SgPoint3d(cPoint.X, cPoint.Y, cPoint.Z);
        }

        /// <summary>
        /// Indice di colore del layer (7 se il layer non esiste).
        /// </summary>
        public static int GetColorFromLayer(string csLayer)
        {
            Database db = Program.Document.ActiveDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (!lt.Has(csLayer)) return 7;
                LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(lt[csLayer], OpenMode.ForRead);
                return ltr.Color.ColorIndex;
            }
        }

        /// <summary>
        /// Materiale (percorso della texture, vuoto se il materiale non ne ha) e indice di colore effettivo
        /// dell'entità: con colore DaLayer vale quello del layer (nLayerColor, o letto dal layer se csLayer è vuoto),
        /// con colore DaBlocco il bianco.
        /// </summary>
        public static void GetEntityMaterial(Entity cEnt, string csLayer, int nLayerColor, out string csTexturePath, out int nColorIndex)
        {
            csTexturePath = "";
            nColorIndex = cEnt.ColorIndex;
            if (nColorIndex == 256)
                nColorIndex = string.IsNullOrEmpty(csLayer) ? GetColorFromLayer(cEnt.Layer) : nLayerColor;
            else if (nColorIndex == 0)
                nColorIndex = 7;
        }

        /// <summary>
        /// Facce dell'entità 3D (solido, mesh, polyface) come AnpEntity; oIns riceve il punto di inserimento del
        /// modello (la posizione della prima entità).
        /// </summary>
        public static void GetInfoFromEntity3D(DBObject cObj, string csName, out List<AnpEntity> cEntities, ref SgPoint3d oIns)
        {
            cEntities = new List<AnpEntity>();
            if (cObj is SubDMesh)
            {
                AnpFacesMng.GetInfoFromMesh((SubDMesh)cObj, out cEntities);
            }
            else if (cObj is PolyFaceMesh)
            {
                AnpEntity cEnt;
                AnpFacesMng.GetInfoFromPolyFaceMesh(cObj.ObjectId, out cEnt);
                if (cEnt != null) cEntities.Add(cEnt);
            }
            else if (cObj is Solid3d)
            {
                AddFacesFromSolid(cObj, csName, cEntities);
            }
            if (cEntities.Count > 0 && oIns.X == 0 && oIns.Y == 0 && oIns.Z == 0 && cEntities[0].Location != null)
                oIns = cEntities[0].Location;
        }

        /// <summary>
        /// Facce del solido 3D (AnpPromptMng.Solid3d.cs, con AnSolid3dMng).
        /// </summary>
        static partial void AddFacesFromSolid(DBObject cObj, string csName, List<AnpEntity> cEntities);

        /// <summary>
        /// Porta l'immagine raster sulla trasformazione (rotazione, scala, traslazione) di cAffine.
        /// </summary>
        public static void GeorefImage(ObjectId cImageId, AnGeoAffine cAffine)
        {
            Document doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    Entity cImage = (Entity)tr.GetObject(cImageId, OpenMode.ForWrite);
                    // Matrice dell'affinità: immagini dell'origine e dei due versori.
                    double x0 = 0, y0 = 0, x1 = 1, y1 = 0, x2 = 0, y2 = 1;
                    cAffine.ApplyTo(ref x0, ref y0);
                    cAffine.ApplyTo(ref x1, ref y1);
                    cAffine.ApplyTo(ref x2, ref y2);
                    Matrix3d cMat = new Matrix3d(new double[] {
                        x1 - x0, x2 - x0, 0, x0,
                        y1 - y0, y2 - y0, 0, y0,
                        0, 0, 1, 0,
                        0, 0, 0, 1 });
                    cImage.TransformBy(cMat);
                    tr.Commit();
                }
            }
        }
    }

    /// <summary>
    /// Vertici di una polilinea.
    /// </summary>
    public class AnpPolylineMng
    {
        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId)
        {
            bool bClosed;
            return SgPolylineMng.GetPoints3DFromPolyline(cPolyId, out bClosed);
        }
    }
}
