/*
 * Groups drawing entities by layer into TakeOffNode totals and draws summary tables in model
 * space. A caller can first register polygons with AddPolygon, then feed entities to AddEntity.
 * AddEntity finds or creates the node for the entity's layer, hands it the manager's polygon list
 * and lets it add counts, lengths and areas. PlotTable asks for an insertion point, and AddFramer
 * writes one row per layer with a nonzero total. The static PlotSal and AddFramerSal instead lay
 * out lists of TakeOffNodeSAL, one column per set, and failures while building a table are kept in
 * the static LastError.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using ZenriTra.Class;
using Autodesk.AutoCAD.DatabaseServices;
using Color = Autodesk.AutoCAD.Colors.Color;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra.Class.TakeOff
{
    public class TakeOffMngr
    {
        /// <summary>
        /// Polygons used to filter point and block counts. AddEntity hands this same list instance
        /// to each node it touches, so AddPolygon and PolygonClear change what those nodes see.
        /// </summary>
        private List<List<Point3d>> m_cPolygons = new List<List<Point3d>>();
        /// <summary>
        /// One node per layer name, keyed by the entity's Layer string with the default
        /// case-sensitive comparer. A node is created on first use and kept until Clear.
        /// </summary>
        public Dictionary<string,TakeOffNode> Dic = new Dictionary<string,TakeOffNode>();

        /// <summary>
        /// Static, so it is shared by every manager and holds the message of the most recent failed
        /// table build; a later success does not reset it.
        /// </summary>
        public static string LastError { get; set; }

        /// <summary>
        /// Drops the per-layer totals only; the polygon list survives, and PolygonClear empties
        /// that.
        /// </summary>
        internal void Clear()
        {
            Dic.Clear();
        }

        /// <summary>
        /// Returns false only when an exception escapes in this method. Process records its own
        /// failures in the node's LastError, so those calls still return true.
        /// </summary>
        public bool AddEntity(Entity cEnt)
        {
            try
            {
                TakeOffNode cNode = null;
                string csLayer = cEnt.Layer;
                if (Dic.ContainsKey(csLayer))
                    cNode = Dic[csLayer];
                else
                {
                    cNode = new TakeOffNode() { Layer = csLayer };
                    Dic.Add(csLayer, cNode);
                }
                // Reassigned on every call so the node filters against the manager's current
                // polygon list.
                cNode.m_cPolygons = m_cPolygons;
                cNode.Process(cEnt);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Any nonzero result from SelectPoint ends the command without drawing. The bool from
        /// AddFramer is not checked; on failure the reason is in LastError.
        /// </summary>
        public void PlotTable()
        {
            Point3d p;
            if (AnpPromptMng.SelectPoint(out p, AnpCustomResource.m_msgSelnewPointDraw) != 0)
                return;
            string csTableName = AnpCustomResource.msgEstimateTable;
            ObjectId cTableId;
            AddFramer(csTableName, p, out cTableId);
        }

        /// <summary>
        /// Works out cell bounds by arithmetic from the attachment point of cell [1,0] moved down
        /// one row. It assumes every row has row 0's height and every column has column 0's width,
        /// with nRow and nCol as 1-based offsets. Example with height 15, width 24, nRow 1, nCol 1:
        /// dCol and dRow are 0, so cUL is the base point, cCenter is base + (12, -7.5) and cBR is
        /// base + (24, 15).
        /// </summary>
        static void TableCellBound(Table cT, int nRow, int nCol, out Point3d cUL, out Point3d cBR, out Point3d cCenter)
        {
            cUL = Point3d.Origin;
            cBR = Point3d.Origin;
            cCenter = Point3d.Origin;

            double dRowHeight = cT.RowHeight(0);
            double dColumnWidth = cT.ColumnWidth(0);

            Cell cell1 = cT.Cells[1, 0];
            var ext = cell1.GetExtents();
            var MainPointCell = new Point3d(cell1.AttachmentPoint.X, cell1.AttachmentPoint.Y - dRowHeight, 0);

            double dCol = (nCol - 1) * dColumnWidth;
            double dRow = (nRow - 1) * dRowHeight;
            cUL = new Point3d(MainPointCell.X + dCol, MainPointCell.Y + dRow, 0);
            cCenter = new Point3d(MainPointCell.X + dCol + dColumnWidth / 2, MainPointCell.Y - dRow - dRowHeight / 2, 0);

            double dColW = (nCol - 1) * dColumnWidth + dColumnWidth;
            double dRowH = (nRow - 1) * dRowHeight + dRowHeight;
            cBR = new Point3d(MainPointCell.X + dColW, MainPointCell.Y + dRowH, 0);
        }

        public bool AddFramer(string csTableName, Point3d cPointPlot, out ObjectId cTableId)
        {
            cTableId = ObjectId.Null;
            string csABACTableStyle = "ANP_ABAC_TABLE";
            if (string.IsNullOrEmpty(csTableName))
                csTableName = "TAKEOFF";

            int nLayerCount = 0;
            foreach (var cNode in Dic)
            {
                // Only layers with some nonzero total get a row, and the fill loop below uses the
                // same test so counted rows and written rows match. Example: three layers, one
                // with all totals zero, give nLayerCount 2.
                if (cNode.Value.Instances != 0 || cNode.Value.Length != 0 || cNode.Value.Area != 0)
                    nLayerCount++;
            }
            // The table gets nRows + 2 rows: title, header, and one per layer. With 3 layers, 5 rows.
            int nRows = nLayerCount;
            // Four columns: layer, count, length, area.
            int ncols = 4;
            // Initial sizes passed to InsertTable; SetRowHeight and SetColumnWidth below replace
            // them with 15 and 24.
            double dRowH = 5;
            double dColW = 10;
            // The document is locked before its database is written, and all changes go through
            // one transaction that is committed only after every cell is filled. An exception
            // leaves the transaction uncommitted, so disposing it discards the inserted table.
            using (var lck = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction acTrans = cDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cModTbl = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                                              OpenMode.ForWrite);
                    try
                    {
                        ObjectId layerId;
                        // Makes sure a layer named like the table style exists before the table is
                        // inserted.
                        AnpLayerMng.Create(csABACTableStyle, true, null, false, out layerId);
                        // Colour index 1 with ByLayer method, used only for the title text.
                        Color cRed = Color.FromColorIndex(ColorMethod.ByLayer, 1);

                        Table cT = null;

                        #region TABLE
                        // Row 0 holds the title, row 1 the column headers, and rows 2 onward the
                        // layers.
                        cT = AnpPromptMng.InsertTable(cPointPlot, csABACTableStyle, nRows + 2, ncols, dRowH, dColW, cModTbl, cDb);
                        cTableId = cT.ObjectId;

                        // Sets middle-right as the alignment for the row type of row 1; the cells
                        // written below override it with middle-center.
                        RowType rt = cT.RowType(1);
                        cT.SetAlignment(CellAlignment.MiddleRight, (int)rt);

                        cT.SetRowHeight(15);
                        cT.SetColumnWidth(24);

                        cT.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                        cT.SetContentColor(0, 0, cRed);
                        cT.SetTextHeight(0, 0, 3.0);

                        cT.SetMargin(0, 0, CellMargins.Top, 2);
                        cT.SetMargin(0, 0, CellMargins.Bottom, 2);
                        cT.SetTextString(0, 0, csTableName);

                        int row = 0;
                        int icol = 0;
                        Cell cell0 = cT.Cells[1,0];
                        var e0 = cT.GetMargin(0, 0, CellMargins.Bottom);
                        double dRowHeight = cT.RowHeight(0);

                        // Header row: Layer, then N, L and A over the columns that receive
                        // Instances, Length and Area.
                        cT.SetTextHeight(row + 1, icol, 3.0);
                        cT.SetTextString(row + 1, icol, "Layer");
                        cT.SetAlignment(row + 1, icol, CellAlignment.MiddleCenter);
                        icol++;
                        cT.SetTextHeight(row + 1, icol, 3.0);
                        cT.SetTextString(row + 1, icol, "N");
                        cT.SetAlignment(row + 1, icol, CellAlignment.MiddleCenter);
                        icol++;
                        cT.SetTextHeight(row + 1, icol, 3.0);
                        cT.SetTextString(row + 1, icol, "L");
                        cT.SetAlignment(row + 1, icol, CellAlignment.MiddleCenter);
                        icol++;
                        cT.SetTextHeight(row + 1, icol, 3.0);
                        cT.SetTextString(row + 1, icol, "A");
                        cT.SetAlignment(row + 1, icol, CellAlignment.MiddleCenter);

                        row = 1;
                        var ext0 = cell0.GetExtents();
                        var p = new Point3d(cell0.AttachmentPoint.X, cell0.AttachmentPoint.Y - dRowHeight, 0);
                        Point3d cUL, cBR, cCenter;

                        TableCellBound(cT, row, 1, out cUL, out cBR, out cCenter);

                        icol = 0;
                        // Dictionary enumeration order gives the row order. A zero total leaves
                        // its cell empty instead of showing 0, and lengths and areas use the N2
                        // format, so 1234.5 becomes 1,234.50 under a culture with comma grouping.
                        foreach (var cNode in Dic)
                        {
                            if (cNode.Value.Instances != 0 || cNode.Value.Length != 0 || cNode.Value.Area != 0)
                            {
                                row += 1;
                                icol = 0;
                                cT.SetTextHeight(row, icol, 3.0);
                                cT.SetTextString(row, icol, cNode.Key);
                                cT.SetAlignment(row, icol, CellAlignment.MiddleCenter);
                                icol = 1;
                                if (cNode.Value.Instances > 0)
                                {
                                    cT.SetTextHeight(row, icol, 3.0);
                                    cT.SetTextString(row, icol, cNode.Value.Instances.ToString());
                                    cT.SetAlignment(row, icol, CellAlignment.MiddleCenter);
                                }
                                icol = 2;
                                if (cNode.Value.Length > 0)
                                {
                                    cT.SetTextHeight(row, icol, 3.0);
                                    cT.SetTextString(row, icol, cNode.Value.Length.ToString("N2"));
                                    cT.SetAlignment(row, icol, CellAlignment.MiddleCenter);
                                }
                                icol = 3;
                                if (cNode.Value.Area > 0)
                                {
                                    cT.SetTextHeight(row, icol, 3.0);
                                    cT.SetTextString(row, icol, cNode.Value.Area.ToString("N2"));
                                    cT.SetAlignment(row, icol, CellAlignment.MiddleCenter);
                                }
                            }

                        }
                        #endregion

                        acTrans.Commit();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // The message goes to the static LastError and false is returned; nothing
                        // is rethrown.
                        LastError = ex.Message;
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Uses the same point prompt as PlotTable, but builds the table titled SAL from the given
        /// sets. Any exception here is caught and dropped without a message.
        /// </summary>
        internal static void PlotSal(List<TakeOffNodeSAL> cSALs)
        {
            try
            {
                Point3d p;
                if (AnpPromptMng.SelectPoint(out p, AnpCustomResource.m_msgSelnewPointDraw) != 0)
                    return;
                string csTableName = AnpCustomResource.msgEstimateTable;
                ObjectId cTableId;
                AddFramerSal(cSALs, "SAL", p, out cTableId);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Builds a comparison table: column 0 holds layer names, column 1 a unit, and from column
        /// 2 on there is one column per TakeOffNodeSAL in list order, headed by its Name.
        /// </summary>
        public static bool AddFramerSal(List<TakeOffNodeSAL> cSALs, string csTableName, Point3d cPointPlot,out ObjectId cTableId)
        {
            // Collects distinct layer names across all sets in first-seen order, each becoming one
            // row. Example: sets with layers {A, B} and {B, C} give rows A, B, C.
            List<string> lays = new List<string>();
            foreach (var item in cSALs)
            {
                foreach (var cNode in item.Node)
                {
                    string csName = cNode.Layer;
                    if (lays.Find(o => o == csName) == null)
                        lays.Add(csName);
                }
            }

            cTableId = ObjectId.Null;
            string csABACTableStyle = "ANP_ABAC_TABLE";
            if (string.IsNullOrEmpty(csTableName))
                csTableName = "TAKEOFF";

            int nLayerCount = lays.Count;
            int nRows = nLayerCount - 1;
            int ncols = 1 + cSALs.Count;
            double dRowH = 5;
            double dColW = 10;
            using (var lck = Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction acTrans = cDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord cModTbl = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                                              OpenMode.ForWrite);
                    try
                    {
                        ObjectId layerId;
                        AnpLayerMng.Create(csABACTableStyle, true, null, false, out layerId);
                        Color cRed = Color.FromColorIndex(ColorMethod.ByLayer, 1);

                        Table cT = null;

                        #region TABLE
                        cT = AnpPromptMng.InsertTable(cPointPlot, csABACTableStyle, nRows + 2, ncols, dRowH, dColW, cModTbl, cDb);
                        cTableId = cT.ObjectId;

                        RowType rt = cT.RowType(1);
                        cT.SetAlignment(CellAlignment.MiddleRight, (int)rt);

                        // SetColumnWidth with no column index applies to all columns; the later
                        // call with 24, after the header cells, replaces this 36.
                        cT.SetRowHeight(15);
                        cT.SetColumnWidth(36);

                        cT.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                        cT.SetContentColor(0, 0, cRed);
                        cT.SetTextHeight(0, 0, 3.0);

                        cT.SetMargin(0, 0, CellMargins.Top, 2);
                        cT.SetMargin(0, 0, CellMargins.Bottom, 2);
                        cT.SetTextString(0, 0, csTableName);

                        int row = 0;
                        int icol = 0;
                        Cell cell0 = cT.Cells[1, 0];
                        var e0 = cT.GetMargin(0, 0, CellMargins.Bottom);
                        double dRowHeight = cT.RowHeight(0);


                        cT.SetTextHeight(row + 1, icol, 3.0);
                        cT.SetTextString(row + 1, icol, "Element");
                        cT.SetAlignment(row + 1, icol, CellAlignment.MiddleCenter);
                        icol++;
                        cT.SetTextHeight(row + 1, icol, 3.0);
                        // Column 1's header is blank; on each layer row it later receives the unit
                        // n or ml.
                        cT.SetTextString(row + 1, icol, "  ");
                        cT.SetAlignment(row + 1, icol, CellAlignment.MiddleCenter);
                        cT.SetColumnWidth(24);
                        icol++;
                        foreach (var cSAL in cSALs)
                        {
                            cT.SetTextHeight(row + 1, icol, 3.0);
                            cT.SetTextString(row + 1, icol, cSAL.Name);
                            cT.SetAlignment(row + 1, icol, CellAlignment.MiddleCenter);
                            icol++;
                        }
                        row = 1;
                        var ext0 = cell0.GetExtents();
                        var p = new Point3d(cell0.AttachmentPoint.X, cell0.AttachmentPoint.Y - dRowHeight, 0);

                        // Each layer name starts at row 2, just below the header row, and gets one
                        // row.
                        foreach (var csName in lays)
                        {
                            row += 1;
                            icol = 0;
                            cT.SetTextHeight(row, icol, 3.0);
                            cT.SetTextString(row, icol, csName);
                            cT.SetAlignment(row, icol, CellAlignment.MiddleCenter);
                            icol = 1;
                            // icol starts at 1 and is incremented before use, so the first set
                            // writes to column 2.
                            foreach (var cSAL in cSALs)
                            {
                                icol += 1;
                                var cNode = cSAL.Node.Find(o => o.Layer == csName);
                                if (cNode != null)
                                {
                                    cT.SetTextHeight(row, icol, 3.0);
                                    // Instances take precedence over Length, so a node with both
                                    // shows only the count, and areas are never shown here. Every
                                    // set with a value rewrites the unit in column 1, so the last
                                    // such set decides it. Example: layer A with Instances 3 in
                                    // the first set gives n in column 1 and 3 under that set.
                                    if (cNode.Instances > 0)
                                    {
                                        cT.SetTextHeight(row, 1, 3.0);
                                        cT.SetTextString(row, 1, "n");
                                        cT.SetAlignment(row, 1, CellAlignment.MiddleCenter);

                                        cT.SetTextHeight(row, icol, 3.0);
                                        cT.SetTextString(row, icol, cNode.Instances.ToString());
                                        cT.SetAlignment(row, icol, CellAlignment.MiddleCenter);
                                    }
                                    else if (cNode.Length > 0)
                                    {
                                        cT.SetTextHeight(row, 1, 3.0);
                                        cT.SetTextString(row, 1, "ml");
                                        cT.SetAlignment(row, 1, CellAlignment.MiddleCenter);

                                        cT.SetTextHeight(row, icol, 3.0);
                                        cT.SetTextString(row, icol, cNode.Length.ToString("N2"));
                                        cT.SetAlignment(row, icol, CellAlignment.MiddleCenter);
                                    }
                                }
                            }
                        }
                        #endregion

                        // Commits only after every row is written; the catch below leaves the
                        // transaction uncommitted.
                        acTrans.Commit();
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

        /// <summary>
        /// Later AddEntity calls filter points and blocks by this boundary too; totals already
        /// accumulated are not recomputed.
        /// </summary>
        internal void AddPolygon(List<Point3d> cPoints)
        {
            m_cPolygons.Add(cPoints);
        }

        /// <summary>
        /// Empties the shared list, so later AddEntity calls count points and blocks wherever they
        /// lie again.
        /// </summary>
        internal void PolygonClear()
        {
            m_cPolygons.Clear();
        }
    }
}
