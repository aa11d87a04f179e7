using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace TalroVio.Class.AcadUtility
{
    /// <summary>Inserisce un blocco da file DWG: loads the definition, then places a reference at the picked point.</summary>
    public class BlockDragInsert
    {
        private ObjectId m_idBlock = ObjectId.Null;
        public string LastError { get; private set; }
        /// <summary>The block definition loaded by LoadBlock.</summary>
        public ObjectId BlockId { get { return m_idBlock; } }

        private static Document Doc
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument; }
        }

        /// <summary>Finds the block in the drawing, or reads it from the DWG file; false when neither works.</summary>
        public bool LoadBlock(string csBlockName, string csFile)
        {
            Database db = Doc.Database;
            try
            {
                using (Doc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    if (bt.Has(csBlockName))
                    {
                        m_idBlock = bt[csBlockName];
                    }
                    else
                    {
                        using (var src = new Database(false, true))
                        {
                            src.ReadDwgFile(csFile, FileOpenMode.OpenForReadAndAllShare, true, "");
                            m_idBlock = db.Insert(csBlockName, src, true);
                        }
                    }
                    tr.Commit();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                Doc.Editor.WriteMessage("\n" + ex.Message);
                return false;
            }
        }

        /// <summary>Asks for the insertion point and adds a reference of the loaded block with the scale, rotation (radians), layer and attributes.</summary>
        public bool DragInsert(Dictionary<string, object> blockProperties, Dictionary<string, string> attributes, double dScale, double dRotation, string csLayer)
        {
            if (m_idBlock.IsNull) return false;
            PromptPointResult res = Doc.Editor.GetPoint("\nInsertion point: ");
            if (res.Status != PromptStatus.OK) return false;
            Database db = Doc.Database;
            using (Doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                var br = new BlockReference(res.Value, m_idBlock);
                br.ScaleFactors = new Scale3d(dScale);
                br.Rotation = dRotation;
                br.Layer = csLayer;
                ms.AppendEntity(br);
                tr.AddNewlyCreatedDBObject(br, true);
                var def = (BlockTableRecord)tr.GetObject(m_idBlock, OpenMode.ForRead);
                foreach (ObjectId id in def)
                {
                    var ad = tr.GetObject(id, OpenMode.ForRead) as AttributeDefinition;
                    if (ad == null || ad.Constant) continue;
                    var ar = new AttributeReference();
                    ar.SetAttributeFromBlock(ad, br.BlockTransform);
                    string csValue;
                    if (attributes.TryGetValue(ad.Tag, out csValue)) ar.TextString = csValue;
                    br.AttributeCollection.AppendAttribute(ar);
                    tr.AddNewlyCreatedDBObject(ar, true);
                }
                tr.Commit();
            }
            return true;
        }
    }
}
