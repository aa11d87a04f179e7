using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using ZenriTra.Class.Spianamenti;
using Xunit;
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // La scarpata 3D della palette: la dialog AnpScarpataDlg aperta dalla sua voce (nuova scarpata) e dalle proprietà
    // della scarpata scelta nell'albero, guidata da un timer; il lavoro fa offset, loft, spigoli e blocco con i dati.
    [Collection("AcadHost")]
    public class ScarpataDialogTests
    {
        private static AnpPaletteMainUc Palette()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            return Program.MainPalette;
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                var cList = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
                tr.Commit();
                return cList;
            }
        }

        private static string XData(ObjectId cId, string csKey)
        {
            Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, csKey, out string csValue);
            return csValue;
        }

        // Polilinea di base a quota 0 con due lati, e la scarpata "Argine" fatta dalla voce della palette.
        internal static ObjectId NewScarpata(AnpPaletteMainUc cPalette)
        {
            var cBase = new Polyline();
            foreach (var p in new[] { new Point2d(0, 0), new Point2d(10, 0), new Point2d(10, 10) })
                cBase.AddVertexAt(cBase.NumberOfVertices, p, 0, 0, 0);
            ObjectId cBaseId = Add(cBase);
            CommandHost.Input = new StringReader(cBaseId.Handle + "\n");
            Drive<AnpScarpataDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuCreaScarpata3D").PerformClick(), d =>
            {
                Field<TextBox>(d, "m_txtName").Text = "Argine";
                Field<Button>(d, "m_btnSelPoly").PerformClick();
                Field<NumericUpDown>(d, "m_numDist").Value = 3;
                Field<NumericUpDown>(d, "m_numAngle").Value = 45;
                Field<RadioButton>(d, "m_rbSin").Checked = true;
                Field<CheckBox>(d, "m_chkBaseSup").Checked = false;
            });
            return cBaseId;
        }

        // Spigoli come coppie di punti arrotondati, ciascuna nello stesso verso, per confrontarli senza doppioni.
        private static string[] Edges(IEnumerable<Line> cLines) =>
            cLines.Select(l => new[] { l.StartPoint, l.EndPoint }.Select(p => $"({p.X:0.###},{p.Y:0.###},{p.Z:0.###})").OrderBy(c => c, StringComparer.Ordinal))
                  .Select(a => string.Join("-", a)).Distinct().OrderBy(c => c, StringComparer.Ordinal).ToArray();

        private static AnpSpianamento Stored()
        {
            Program.AnpDocument.Database.LoadScarpateFromDb(out List<AnpSpianamento> cList);
            return Assert.Single(cList);
        }

        private static string[] Vertices(Polyline3d cPoly) =>
            Enumerable.Range(0, (int)cPoly.EndParam + 1).Select(i => cPoly.GetPointAtParameter(i))
                      .Select(p => $"({p.X:0.###},{p.Y:0.###},{p.Z:0.###})").ToArray();

        [Fact]
        public void CreaScarpata3D_lofts_the_base_to_its_offset_and_keeps_the_slope_data_on_its_block()
        {
            AnpPaletteMainUc cPalette = Palette();
            ObjectId cBaseId = NewScarpata(cPalette);

            // piede a sinistra, 3 in pianta e 3 più su (45°)
            Polyline3d cToe = Assert.Single(ModelSpace<Polyline3d>());
            Assert.Equal(new[] { "(0,3,3)", "(7,3,3)", "(7,10,3)" }, Vertices(cToe));
            // il loft esploso dà le due facce: i loro spigoli (lati della base e del piede, linee di pendenza) sono i
            // vincoli della triangolazione e restano disegnati sul layer della scarpata
            string csLayer = AnpCommon.LayerScarpate + "_ARGINE";
            Assert.Single(ModelSpace<LoftedSurface>(), s => s.Layer == csLayer);
            Assert.Equal(new[]
            {
                "(0,0,0)-(0,3,3)", "(0,0,0)-(10,0,0)", "(0,3,3)-(7,3,3)", "(10,0,0)-(10,10,0)", "(10,0,0)-(7,3,3)",
                "(10,10,0)-(7,10,3)", "(7,10,3)-(7,3,3)",
            }, Edges(ModelSpace<Line>().Where(l => l.Layer == csLayer)));
            // la triangolazione sui vincoli: le due facce della scarpata in quattro triangoli, sul suo layer
            Face[] acFaces = ModelSpace<Face>().ToArray();
            Assert.Equal(4, acFaces.Length);
            Assert.All(acFaces, f => Assert.Equal(csLayer, f.Layer));

            // il blocco della scarpata tiene i dati, e il gruppo il piede e i triangoli
            AnpSpianamento cStored = Stored();
            Assert.Equal(("Argine", 3.0, 45.0, true, false, cBaseId),
                         (cStored.Name, cStored.Distance, cStored.AngleS, cStored.IsSideSin, cStored.IsSup, cStored.PolyId));
            using (Transaction tr = CommandHost.ActiveDocument.Database.TransactionManager.StartTransaction())
                Assert.Equal(new[] { cToe.ObjectId }.Concat(acFaces.Select(f => f.ObjectId)).OrderBy(id => id.Handle.Value),
                             ((Group)tr.GetObject(cStored.GroupId, OpenMode.ForRead)).GetAllEntityIds().OrderBy(id => id.Handle.Value));
        }

        [Fact]
        public void CreaScarpata3D_with_a_limit_around_a_closed_base_leaves_the_inside_of_the_base_open()
        {
            AnpPaletteMainUc cPalette = Palette();
            // base chiusa 10 x 10 e limite chiuso 20 x 20 intorno: la scarpata è l'anello tra i due
            var cBase = new Polyline { Closed = true };
            var cLimit = new Polyline { Closed = true };
            foreach (var p in new[] { new Point2d(0, 0), new Point2d(10, 0), new Point2d(10, 10), new Point2d(0, 10) })
            {
                cBase.AddVertexAt(cBase.NumberOfVertices, p, 0, 0, 0);
                cLimit.AddVertexAt(cLimit.NumberOfVertices, new Point2d(p.X * 2 - 5, p.Y * 2 - 5), 0, 0, 0);
            }
            CommandHost.Input = new StringReader(Add(cBase).Handle + "\n" + Add(cLimit).Handle + "\n");
            Drive<AnpScarpataDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuCreaScarpata3D").PerformClick(), d =>
            {
                Field<TextBox>(d, "m_txtName").Text = "Anello";
                Field<Button>(d, "m_btnSelPoly").PerformClick();
                Field<Button>(d, "m_btnSelLimit").PerformClick();
                Field<NumericUpDown>(d, "m_numAngle").Value = 45;
                Field<RadioButton>(d, "m_rbSin").Checked = true;
            });

            // i triangoli coprono in pianta solo l'anello (400 - 100), non anche l'interno della base
            Face[] acFaces = ModelSpace<Face>().ToArray();
            Assert.NotEmpty(acFaces);
            Assert.Equal(300, acFaces.Sum(f => Math.Abs((f.GetVertexAt(1) - f.GetVertexAt(0)).CrossProduct(f.GetVertexAt(2) - f.GetVertexAt(0)).Z) / 2), 6);
        }

        [Fact]
        public void PropScarpata_shows_the_stored_slope_and_remakes_it_under_its_block_with_the_new_values()
        {
            AnpPaletteMainUc cPalette = Palette();
            NewScarpata(cPalette);
            ObjectId cOldToe = Assert.Single(ModelSpace<Polyline3d>()).ObjectId;
            ObjectId cBlockId = Stored().ObjectId;
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cPalette.InitializeControl(true);
            var cStack = new Stack<TreeNode>(cTree.Nodes.Cast<TreeNode>());
            while (cStack.Count > 0 && cTree.SelectedNode?.Tag as AnpSpianamento == null)
            {
                TreeNode n = cStack.Pop();
                if (n.Tag is AnpSpianamento) cTree.SelectedNode = n;
                foreach (TreeNode c in n.Nodes) cStack.Push(c);
            }

            string csShown = null;
            Drive<AnpScarpataDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuPropScarpata").PerformClick(), d =>
            {
                csShown = string.Join(" ", Field<TextBox>(d, "m_txtName").Text, Field<TextBox>(d, "m_txtName").ReadOnly,
                    (double)Field<NumericUpDown>(d, "m_numDist").Value, (double)Field<NumericUpDown>(d, "m_numAngle").Value, Field<RadioButton>(d, "m_rbSin").Checked);
                Field<NumericUpDown>(d, "m_numDist").Value = 2;
                Field<CheckBox>(d, "m_chkBaseSup").Checked = true;
            });

            Assert.Equal("Argine True 3 45 True", csShown);
            // la scarpata rifatta: il piede di prima è cancellato col suo gruppo, il nuovo è 2 a lato e 2 più giù
            Assert.True(cOldToe.IsErased);
            Polyline3d cToe = Assert.Single(ModelSpace<Polyline3d>());
            Assert.Equal(new[] { "(0,2,-2)", "(8,2,-2)", "(8,10,-2)" }, Vertices(cToe));
            AnpSpianamento cStored = Stored();
            Assert.Equal((cBlockId, 2.0, true), (cStored.ObjectId, cStored.Distance, cStored.IsSup));
        }
    }
}
