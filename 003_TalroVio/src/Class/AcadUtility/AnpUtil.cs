using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace TalroVio.Class.AcadUtility
{
    /// <summary>Utilità varie per il disegno.</summary>
    public static class AnpUtil
    {
        /// <summary>True when the point lies inside the polygon of the vertices (XY plane, even-odd rule).</summary>
        public static bool PointInPolygon(Point3d cPoint, List<Point3d> cVertex)
        {
            bool bInside = false;
            for (int i = 0, j = cVertex.Count - 1; i < cVertex.Count; j = i++)
            {
                if ((cVertex[i].Y > cPoint.Y) != (cVertex[j].Y > cPoint.Y) &&
                    cPoint.X < (cVertex[j].X - cVertex[i].X) * (cPoint.Y - cVertex[i].Y) / (cVertex[j].Y - cVertex[i].Y) + cVertex[i].X)
                    bInside = !bInside;
            }
            return bInside;
        }

        /// <summary>Gives the focus back to the drawing window.</summary>
        public static void AcSetFocus()
        {
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
        }

        /// <summary>The preview image stored in a DWG file; false (and null) when it can't be read.</summary>
        public static bool GetOuterDWGModelBitmap(string csFile, out Image cBitmap)
        {
            cBitmap = null;
            try
            {
                using (var db = new Database(false, true))
                {
                    db.ReadDwgFile(csFile, FileOpenMode.OpenForReadAndAllShare, true, "");
                    cBitmap = db.ThumbnailBitmap;
                }
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("\n" + ex.Message);
            }
            return cBitmap != null;
        }

        private static readonly List<Entity> m_aTransients = new List<Entity>();

        /// <summary>Shows a highlighted copy of the entity over the drawing, or removes it.</summary>
        public static void DrawTransient(Entity cEntity, bool createTransient)
        {
            if (cEntity == null) return;
            TransientManager tm = TransientManager.CurrentTransientManager;
            if (createTransient)
            {
                var copy = (Entity)cEntity.Clone();
                copy.ColorIndex = 1;
                tm.AddTransient(copy, TransientDrawingMode.DirectShortTerm, 128, new IntegerCollection());
                m_aTransients.Add(copy);
            }
            else
            {
                foreach (Entity e in m_aTransients)
                {
                    tm.EraseTransient(e, new IntegerCollection());
                    e.Dispose();
                }
                m_aTransients.Clear();
            }
        }
    }
}
