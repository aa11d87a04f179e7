using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Il ritaglio su confine (PolylineClipper.ClipBoundaryCommand): il confine scelto per handle, la modalità
    // digitata, poi ogni entità del disegno ritagliata nella stessa transazione.
    [Collection("AcadHost")]
    public class ClipViewportFaultTests
    {
        // A concave (L-shaped) boundary: 10 x 10 with the upper right 6 x 6 quarter cut away.
        private static Polyline Boundary()
        {
            var pl = Pline(0, 0, 10, 0, 10, 4, 4, 4, 4, 10, 0, 10);
            pl.Closed = true;
            return pl;
        }

        private static Polyline Pline(params double[] xy)
        {
            var pl = new Polyline();
            for (int i = 0; i < xy.Length; i += 2) pl.AddVertexAt(i / 2, new Point2d(xy[i], xy[i + 1]), 0, 0, 0);
            return pl;
        }

        private static ObjectId Add(Transaction tr, Database db, Entity e)
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
            ObjectId id = ms.AppendEntity(e);
            tr.AddNewlyCreatedDBObject(e, true);
            return id;
        }

        /// <summary>A new drawing: fnDraw adds the entities; the boundary is picked and "Interno" typed.</summary>
        private static Database Clip(System.Action<Transaction, Database> fnDraw)
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            Database db = CommandHost.ActiveDocument.Database;
            string csBoundary;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Polyline cBoundary = Boundary();
                Add(tr, db, cBoundary);
                csBoundary = cBoundary.Handle.ToString();
                fnDraw(tr, db);
                tr.Commit();
            }
            CommandHost.Input = new StringReader(csBoundary + "\nInterno\n");
            new PolylineClipper.ClipBoundaryCommand().Execute();
            return db;
        }

        private static T[] ModelSpace<T>(Database db) where T : Entity
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToArray();
            }
        }

        [Fact]
        public void PolylineWhollyInsideAConcaveBoundary_IsLeftAsItIs()
        {
            ObjectId idPl = ObjectId.Null;
            Database db = Clip((tr, d) =>
            {
                // Inside the lower arm, but its box overlaps the boundary's: a closed outline with an arc and a width.
                Polyline pl = Pline(1, 1, 8, 1, 8, 3, 1, 3);
                pl.SetBulgeAt(1, 0.3);
                pl.ConstantWidth = 0.2;
                pl.Closed = true;
                idPl = Add(tr, d, pl);
            });

            Assert.Contains("Clippate: 0 | Eliminate: 0", CommandHost.Output.ToString());
            Polyline cKept = ModelSpace<Polyline>(db).Single(p => p.ObjectId == idPl);
            Assert.True(cKept.Closed);
            Assert.Equal(0.3, cKept.GetBulgeAt(1), 9);
            Assert.Equal(2, ModelSpace<Polyline>(db).Length);
        }

        [Fact]
        public void CutPolylineWithAnElevation_StaysOnItsPlane()
        {
            Database db = Clip((tr, d) =>
            {
                Polyline pl = Pline(2, 2, 12, 2);
                pl.Elevation = 5;
                Add(tr, d, pl);
            });

            Polyline cCut = ModelSpace<Polyline>(db).Single(p => !p.Closed);
            Assert.Equal(new Point3d(2, 2, 5), cCut.GetPoint3dAt(0));
            Assert.Equal(new Point3d(10, 2, 5), cCut.GetPoint3dAt(1));
            Assert.Equal(5, cCut.Elevation);
        }

        [Fact]
        public void CutBlockInsert_ReplacementKeepsLayerColourAndAttributes()
        {
            Database db = Clip((tr, d) =>
            {
                var lt = (LayerTable)tr.GetObject(d.LayerTableId, OpenMode.ForWrite);
                var ltr = new LayerTableRecord { Name = "ALBERI" };
                lt.Add(ltr);
                tr.AddNewlyCreatedDBObject(ltr, true);

                var bt = (BlockTable)tr.GetObject(d.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = "FILARE" };
                ObjectId defId = bt.Add(def);
                tr.AddNewlyCreatedDBObject(def, true);
                var line = new Line(new Point3d(0, 0, 0), new Point3d(20, 0, 0));
                def.AppendEntity(line);
                tr.AddNewlyCreatedDBObject(line, true);

                var br = new BlockReference(new Point3d(-5, 2, 0), defId) { Layer = "ALBERI", Color = Color.FromColorIndex(ColorMethod.ByAci, 3) };
                Add(tr, d, br);
                var ar = new AttributeReference { Tag = "NOME", TextString = "Filare 1", Position = new Point3d(-5, 2, 0) };
                br.AttributeCollection.AppendAttribute(ar);
                tr.AddNewlyCreatedDBObject(ar, true);
            });

            Assert.Contains("Clippate: 1", CommandHost.Output.ToString());
            BlockReference cNew = ModelSpace<BlockReference>(db).Single();
            Assert.Equal("ALBERI", cNew.Layer);
            Assert.Equal(3, cNew.Color.ColorIndex);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var cAtt = (AttributeReference)tr.GetObject(cNew.AttributeCollection.Cast<ObjectId>().Single(), OpenMode.ForRead);
                Assert.Equal("NOME", cAtt.Tag);
                Assert.Equal("Filare 1", cAtt.TextString);
            }
        }
    }
}
