/*
 * Creates a leader tied to a multiline text in model space, and collects classification strings
 * from leaders, points and single-line texts. Every method works on the active document under a
 * document lock, with one transaction per call. The read methods look up CLASSIFY XData under the
 * INFRAPRO application through Program.AnpDocument.Database and append to the caller's list,
 * returning true whenever they do not throw.
 */
using ZenriTra.Class;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using static Autodesk.AutoCAD.DatabaseServices.DbEntityExtensionMethods;

namespace ZenriTra.Class.AcadUtility
{
    class AnpLeaderMng
    {
        /// <summary>
        /// Returns false and creates nothing for empty text; otherwise returns true with cObjId set
        /// to the leader's id, not the text's.
        /// </summary>
        public static bool CreateLeader(Autodesk.AutoCAD.Geometry.Point3d cPP, string csText, string csLayer, out ObjectId cObjId) 
        {
            cObjId = ObjectId.Null;
            if (string.IsNullOrEmpty(csText)) return false;

            // The leader size setting drives the text height, the arrow size and both offsets; a
            // zero or negative setting is replaced by 0.4, which is also assigned back to the
            // setting.
            double dDistPtTxt = Settings.Default.g_cInfraProLeaderSize;

            if (dDistPtTxt <= 0)
            {
                dDistPtTxt = 0.4;
                Settings.Default.g_cInfraProLeaderSize = 0.4;
            }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (DocumentLock docLock = doc.LockDocument())
            {
                Database db = doc.Database;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {

                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    //Manage creation on the model space
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    //Change to Multiline text from Text class 
                    MText text = new MText();
                    text.SetDatabaseDefaults();
                    if (!string.IsNullOrEmpty(csLayer))
                    {
                        text.Layer = csLayer;
                    }
                    text.Contents = csText;
                    // With size 0.4 and a pick point at (10, 10), the text goes to (11.2, 10.8)
                    // and the leader's second vertex to (10.8, 10.8); both use Z 0 whatever the
                    // pick point's Z.
                    text.Location = new Point3d(cPP.X + dDistPtTxt * 3, cPP.Y + dDistPtTxt * 2, 0);
                    text.TextHeight = dDistPtTxt;
                    var dy = text.LineSpaceDistance;
                    // The text is added to the database before the leader so that it already has
                    // an ObjectId when it is assigned as the leader's annotation.
                    btr.AppendEntity(text);
                    tr.AddNewlyCreatedDBObject(text, true);
                    //Create a the leader and add vertices
                    Leader ld = new Leader();
                    ld.SetDatabaseDefaults();
                    if (!string.IsNullOrEmpty(csLayer))
                    {
                        ld.Layer = csLayer;                        
                    }
                    ld.AppendVertex(cPP);
                    ld.AppendVertex(new Point3d(cPP.X + 2 * dDistPtTxt, cPP.Y + dDistPtTxt * 2, 0));
                    //Enable Arrowhead
                    ld.HasArrowHead = true;
                    ld.Dimasz = dDistPtTxt;
                    btr.AppendEntity(ld);
                    tr.AddNewlyCreatedDBObject(ld, true);
                    cObjId = ld.ObjectId;
                    //Associate leader text with multitline text entity.
                    ld.Annotation = text.ObjectId;
                    ld.EvaluateLeader();
                    
                    tr.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Adds "value#text" only for leaders carrying CLASSIFY XData under the INFRAPRO application.
        /// Any id that is not a leader makes ld null and throws.
        /// </summary>
        public static bool ReadLeader(ObjectId[] cIds, ref List<string> cTextItems)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in cIds)
                    {
                        Leader ld = (tr.GetObject(cId, OpenMode.ForRead) as Leader);
                        var cTextId = ld.Annotation;
                        MText text = tr.GetObject(cTextId, OpenMode.ForRead) as MText;                        
                        var tt = text.Text;
                        // The XData check goes through Program.AnpDocument.Database rather than
                        // this transaction, so a leader without CLASSIFY data is skipped after its
                        // text has already been read.
                        if(  Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "CLASSIFY", out var csValue))
                        {
                            // MText.Text gives the contents without formatting codes, and that
                            // plain text is what follows the '#'.
                            cTextItems.Add(csValue + "#" + text.Text);
                        }
                    }
                    tr.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Adds only the CLASSIFY value for each point, with no '#' part; an id that is not a
        /// DBPoint makes cPt null and the call throws.
        /// </summary>
        public static bool ReadPoint(ObjectId[] cIds, ref List<string> cTextItems)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in cIds)
                    {
                        DBPoint cPt = (tr.GetObject(cId, OpenMode.ForRead) as DBPoint);                        
                        if (Program.AnpDocument.Database.GetXData(cPt.ObjectId, "INFRAPRO", "CLASSIFY", out var csValue))
                        {
                            cTextItems.Add(csValue);
                        }
                    }
                    tr.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Works like ReadPoint but for single-line texts, adding value#TextString; an MText id is
        /// not a DBText, so it gives null and the call throws.
        /// </summary>
        public static bool ReadText(ObjectId[] cIds, ref List<string> cTextItems)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in cIds)
                    {
                        DBText cText = (tr.GetObject(cId, OpenMode.ForRead) as DBText);                        
                        if (Program.AnpDocument.Database.GetXData(cText.ObjectId, "INFRAPRO", "CLASSIFY", out var csValue))
                        {
                            cTextItems.Add(csValue + "#" +cText.TextString);
                        }
                    }
                    tr.Commit();
                }
            }
            return true;
        }
    }
}
