using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace TalroVio.Class.AcadUtility
{
    /// <summary>Richieste all'utente sulla riga di comando del disegno attivo.</summary>
    public static class AnpPromptMng
    {
        private static Document Doc
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument; }
        }

        public static void WriteMessage(string csMessage)
        {
            if (Doc != null) Doc.Editor.WriteMessage(csMessage);
        }

        /// <summary>The entity with the handle (hex) in the active drawing; false when there is none.</summary>
        public static bool GetEntityFromHandle(string csHandle, out Entity cEntity)
        {
            cEntity = null;
            long lHandle;
            if (!long.TryParse(csHandle, System.Globalization.NumberStyles.HexNumber, null, out lHandle)) return false;
            Database db = Doc.Database;
            ObjectId id = db.GetObjectId(false, new Handle(lHandle), 0);
            if (id.IsNull || id.IsErased) return false;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                cEntity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                tr.Commit();
            }
            return cEntity != null;
        }

        /// <summary>
        /// Asks for one entity. 0: picked, and of a type in csDxfFilter (comma list of DXF names, empty = any);
        /// 1: cancelled or nothing picked; 2: picked but not of an allowed type (cEntity is null).
        /// </summary>
        public static int SelectEntity(out Entity cEntity, string csDxfFilter, string csMessage)
        {
            cEntity = null;
            Editor ed = Doc.Editor;
            PromptEntityResult res = ed.GetEntity(new PromptEntityOptions("\n" + csMessage));
            if (res.Status != PromptStatus.OK) return 1;
            using (Transaction tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var ent = tr.GetObject(res.ObjectId, OpenMode.ForRead) as Entity;
                tr.Commit();
                if (ent == null) return 2;
                if (!string.IsNullOrEmpty(csDxfFilter))
                {
                    string csName = RXClass.GetClass(ent.GetType()).DxfName;
                    if (!csDxfFilter.Split(',').Any(s => s.Trim().Equals(csName, StringComparison.OrdinalIgnoreCase)))
                    {
                        ed.WriteMessage("\nEntity " + csName + " not allowed.");
                        return 2;
                    }
                }
                cEntity = ent;
            }
            return 0;
        }

        /// <summary>Asks for a point: 0 when given, 1 otherwise.</summary>
        public static int SelectPoint(out Point3d cPoint, string csMessage)
        {
            PromptPointResult res = Doc.Editor.GetPoint(csMessage);
            cPoint = res.Value;
            return res.Status == PromptStatus.OK ? 0 : 1;
        }

        /// <summary>Asks for the opposite corner of a window from cBase: 0 when given, 1 otherwise.</summary>
        public static int SelectCorner(string csMessage, Point3d cBase, out Point3d cCorner)
        {
            PromptPointResult res = Doc.Editor.GetCorner(csMessage, cBase);
            cCorner = res.Value;
            return res.Status == PromptStatus.OK ? 0 : 1;
        }

        /// <summary>The name of the current layer of the active drawing.</summary>
        public static string GetCurrentLayer()
        {
            Database db = Doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var layer = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
                tr.Commit();
                return layer.Name;
            }
        }
    }
}
