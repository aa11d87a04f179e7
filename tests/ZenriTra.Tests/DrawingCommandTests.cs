using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Comandi di disegno di ZenriTra (raggi di curva, sezioni, blocchi su polilinea, scarpate, raccordi, snap, testi,
    // gruppi, retini, blocchi "_void") digitati nell'host sostitutivo di AutoCAD, una sessione ciascuno.
    [Collection("AcadHost")]
    public class DrawingCommandTests
    {
        // The palette open, as the user has it when he works: AutoCAD goes idle once the plug-in is loaded (the host
        // only after a command, so the first SETVAR lets the plug-in's first-idle set-up run), then ANPPALETTE.
        private const string Palette = "SETVAR\nOSMODE\n0\nANPPALETTE\n";

        /// <summary>A session: fnDraw makes the drawing and gives back what the user types.</summary>
        private static string Run(Func<Database, string> fnDraw)
        {
            var output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = output;
            CommandHost.Reset();
            string script = fnDraw(CommandHost.ActiveDocument.Database);
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            CommandHost.Input = new StringReader(script);
            CommandHost.RunScript();
            return output.ToString();
        }

        /// <summary>Adds the entity to model space and gives back its handle, as the user picks it.</summary>
        private static string Add(Database db, Entity e)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ms.AppendEntity(e);
                tr.AddNewlyCreatedDBObject(e, true);
                tr.Commit();
            }
            return e.Handle.ToString();
        }

        private static Polyline Pline(params double[] xy)
        {
            var pl = new Polyline();
            for (int i = 0; i < xy.Length; i += 2) pl.AddVertexAt(i / 2, new Point2d(xy[i], xy[i + 1]), 0, 0, 0);
            return pl;
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
            }
        }

        /// <summary>A block definition with the given entities and a reference to it; gives the reference's handle.</summary>
        private static string AddBlock(Database db, string csName, Point3d cAt, double dScale, params Entity[] cEntities)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = csName };
                ObjectId defId = bt.Add(def);
                tr.AddNewlyCreatedDBObject(def, true);
                foreach (Entity e in cEntities) { def.AppendEntity(e); tr.AddNewlyCreatedDBObject(e, true); }
                tr.Commit();
                var br = new BlockReference(cAt, defId) { ScaleFactors = new Scale3d(dScale) };
                return Add(db, br);
            }
        }

        private static void AddLayer(Database db, string csName)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                var l = new LayerTableRecord { Name = csName };
                lt.Add(l);
                tr.AddNewlyCreatedDBObject(l, true);
                tr.Commit();
            }
        }

        /// <summary>Runs the session while a timer hands each dialog shown to fnDialog (once per showing).</summary>
        private static string RunWithDialogs(Func<Database, string> fnDraw, Action<Form, int> fnDialog)
        {
            int nShown = 0;
            var cHandled = new HashSet<Form>();
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            using (var cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += (s, e) =>
                {
                    foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                    {
                        if (!cForm.Visible || !cForm.Modal || !cHandled.Add(cForm)) continue;
                        // a dialog shown again (closed and reopened with no tick between) is handed over again
                        cForm.VisibleChanged += (o, a) => { if (!cForm.Visible) cHandled.Remove(cForm); };
                        try { fnDialog(cForm, nShown++); }
                        catch (Exception ex) { CommandHost.Output.WriteLine("Dialog driver: " + (ex.InnerException ?? ex)); cForm.Close(); }
                    }
                };
                cTimer.Start();
                try { return Run(fnDraw); }
                finally { cTimer.Stop(); }
            }
        }

        private static T Control<T>(Form cForm, string csName) where T : System.Windows.Forms.Control =>
            (T)cForm.Controls.Find(csName, true).Single();

        [Fact]
        public void Q_RADIUSCURVA_labels_the_radius_of_a_circular_bend()
        {
            string log = Run(db =>
            {
                // 30 vertici su un quarto di cerchio di raggio 100 centrato in (1000,2000)
                var pl = new Polyline();
                for (int i = 0; i < 30; i++)
                {
                    double a = Math.PI / 2 * i / 29;
                    pl.AddVertexAt(i, new Point2d(1000 + 100 * Math.Cos(a), 2000 + 100 * Math.Sin(a)), 0, 0, 0);
                }
                return "Q_RADIUSCURVA\n" + Add(db, pl) + "\n";
            });
            Assert.Contains("Documentate 1 curve", log);
            // la quota: linea di 10 attraverso la curva a metà sviluppo, etichetta col raggio in metri
            MLeader cLabel = Assert.Single(ModelSpace<MLeader>());
            Line cGap = Assert.Single(ModelSpace<Line>());
            Assert.Equal(10, cGap.Length, 6);
            Point3d cMid = new Point3d(1000 + 100 * Math.Cos(Math.PI / 4), 2000 + 100 * Math.Sin(Math.PI / 4), 0);
            Assert.True(cGap.GetClosestPointTo(cMid, false).DistanceTo(cMid) < 3, "the gap line crosses the bend at its middle");
            string csR = cLabel.MText.Contents;
            Assert.StartsWith("R = ", csR);
            Assert.EndsWith(" m", csR);
            Assert.InRange(double.Parse(csR.Substring(4, csR.Length - 6), System.Globalization.CultureInfo.CurrentCulture), 97, 103);
        }

        [Fact]
        public void BRAN_exports_one_section_per_segment()
        {
            // la cartella Sections accanto al disegno (nuovo: la cartella corrente), sottocartelle da dieci sezioni
            string csDir = Path.Combine("Sections", "(01) 1-10");
            if (Directory.Exists("Sections")) Directory.Delete("Sections", true);
            try
            {
                string log = Run(db => Palette + "BRAN\n" + Add(db, Pline(0, 0, 10, 0, 10, 10)) + "\n");
                Assert.True(Directory.Exists(csDir));
                // una sezione per segmento più l'ultima ripetuta; ognuna va in DXF, che il sostituto di AutoCAD non scrive
                foreach (string csSec in new[] { "sec1", "sec2", "sec3" })
                    Assert.Contains("cannot write DXF files (" + csDir + @"\" + csSec + ".dxf)", log);
                Assert.DoesNotContain("sec4", log);
            }
            finally
            {
                if (Directory.Exists("Sections")) Directory.Delete("Sections", true);
            }
        }

        [Fact]
        public void APOLYINSBL_inserts_the_block_at_each_step()
        {
            RunWithDialogs(db =>
            {
                string csBlk = AddBlock(db, "PALO", new Point3d(-50, -50, 0), 1, new Circle(Point3d.Origin, Vector3d.ZAxis, 0.5));
                // the polyline is picked at the prompt, the block through the dialog's "pick block" link
                return Palette + "APOLYINSBL\n" + Add(db, Pline(0, 0, 20, 0)) + "\n" + csBlk + "\n";
            }, (f, n) =>
            {
                Control<NumericUpDown>(f, "m_NumDist2D").Value = 5;
                Control<NumericUpDown>(f, "mNumInstances").Value = 0;
                f.GetType().GetMethod("m_cBlkPick_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, null });
                Control<Button>(f, "m_cBtnOK").PerformClick();
            });
            // passo 5 su 20: blocchi a 0, 5, 10, 15, 20 (oltre a quello scelto), un punto ciascuno sul layer _PNT
            var cNew = ModelSpace<BlockReference>().Where(b => b.Position.Y == 0).Select(b => b.Position.X).OrderBy(x => x);
            Assert.Equal(new double[] { 0, 5, 10, 15, 20 }, cNew);
            Assert.Equal(5, ModelSpace<DBPoint>().Count(p => p.Layer == "0_PNT"));
        }

        [Fact]
        public void DDESC_draws_long_and_short_ticks_from_crest_to_toe()
        {
            int nShown = 0;
            RunWithDialogs(db =>
            {
                string c = Add(db, new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)));
                string p = Add(db, new Line(new Point3d(0, -4, 0), new Point3d(10, -4, 0)));
                return Palette + "DDESC\n" + c + "\n" + p + "\n";
            }, (f, n) =>
            {
                // Disegna (then the crest and toe are picked), and on the dialog shown again for the next one, Annulla
                nShown++;
                Control<Button>(f, n == 0 ? "m_btnOk" : "m_btnCancel").PerformClick();
            });
            Assert.Equal(2, nShown);
            // passo 1 m sul ciglio lungo 10: 11 tratti, alternati fino al piede (4 m) e al 50% (2 m)
            var cTicks = ModelSpace<Line>().Where(l => l.Layer == "ANP_SCARPATE_RAPPR").ToList();
            Assert.Equal(11, cTicks.Count);
            for (int i = 0; i < 11; i++)
            {
                Assert.Equal(new Point3d(i, 0, 0), cTicks[i].StartPoint);
                Assert.Equal(new Point3d(i, i % 2 == 0 ? -4 : -2, 0), cTicks[i].EndPoint);
            }
        }

        [Fact]
        public void FPP_and_FILLETPOLYLINE_round_every_corner()
        {
            // FILLETRAD (0 in a new session) is set first
            Run(db => "SETVAR\nFILLETRAD\n0.5\nFPP\n" + Add(db, Pline(0, 0, 10, 0, 10, 10)) + "\n2\nFILLETPOLYLINE\n" + Add(db, Pline(20, 0, 30, 0, 30, 10)) + "\n1\n");
            var cPl = ModelSpace<Polyline>();
            Assert.Equal(2, cPl.Count);
            string Vertices(Polyline pl) => string.Join(" ", Enumerable.Range(0, pl.NumberOfVertices).Select(i => pl.GetPoint2dAt(i).X + "," + pl.GetPoint2dAt(i).Y + "/" + Math.Round(pl.GetBulgeAt(i), 4)));
            // raccordo a sinistra di 90°: tangenti lunghe r, bulge tan(90°/4)
            Assert.Equal("0,0/0 8,0/0.4142 10,2/0 10,10/0", Vertices(cPl[0]));
            Assert.Equal("20,0/0 29,0/0.4142 30,1/0 30,10/0", Vertices(cPl[1]));
            Assert.Equal(1.0, (double)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FILLETRAD"));
        }

        [Fact]
        public void AOS_gives_the_coordinates_of_the_snapped_point()
        {
            string log = Run(db => Palette + "AOS\n3,4,5\n");
            Assert.Contains("X=3.000 Y=4.000 Z=5.000", log);
            // the object snap modes asked for the pick are put back as they were
            Assert.Equal(0, Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("OSMODE"));
        }

        [Fact]
        public void CTEXT_changes_the_height_of_all_texts()
        {
            string log = Run(db =>
            {
                Add(db, new MText { Contents = "A", Location = new Point3d(1, 1, 0), TextHeight = 1 });
                Add(db, new MText { Contents = "B", Location = new Point3d(5, 1, 0), TextHeight = 1 });
                return Palette + "CTEXT\nAutomatica\nAltezza\n2.5\n";
            });
            Assert.Contains("2 testi selezionati", log);
            Assert.All(ModelSpace<MText>(), t => Assert.Equal(2.5, t.TextHeight));
        }

        [Fact]
        public void RAGGRUPPA_and_SEPARA_group_and_release()
        {
            Run(db =>
            {
                string a = Add(db, new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)));
                string b = Add(db, new Line(new Point3d(0, 1, 0), new Point3d(1, 1, 0)));
                return "RAGGRUPPA\n" + a + " " + b + "\nSEPARA\n" + a + "\n";
            });
            // il gruppo "Gruppo1" con le due linee; SEPARA lo rende non selezionabile (le linee si prendono una a una)
            Database cDb = CommandHost.ActiveDocument.Database;
            using (Transaction tr = cDb.TransactionManager.StartTransaction())
            {
                var cGroups = (DBDictionary)tr.GetObject(cDb.GroupDictionaryId, OpenMode.ForRead);
                var cGroup = (Group)tr.GetObject(cGroups.GetAt("Gruppo1"), OpenMode.ForRead);
                Assert.Equal(2, cGroup.GetAllEntityIds().Length);
                Assert.False(cGroup.Selectable);
            }
        }

        [Fact]
        public void HATCH2PLINE_turns_hatches_into_outlines()
        {
            string log = Run(db =>
            {
                var b = Pline(0, 0, 4, 0, 4, 3, 0, 3);
                Add(db, b);
                var h = new Hatch();
                Add(db, h);
                h.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection(new[] { b.ObjectId }));
                return "HATCH2PLINE\n";
            });
            Assert.Contains("Completato: 1 hatch → 1 polilinee", log);
            // il retino è cancellato; resta, oltre al contorno dato, la polilinea chiusa del suo loop
            Assert.Empty(ModelSpace<Hatch>());
            Polyline cOut = ModelSpace<Polyline>().Single(p => p.Closed);
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(4, 0), new Point2d(4, 3), new Point2d(0, 3) },
                         Enumerable.Range(0, cOut.NumberOfVertices).Select(cOut.GetPoint2dAt));
        }

        [Fact]
        public void PBM_EXTRACTVOID_copies_the_void_entities_of_the_block()
        {
            string log = Run(db =>
            {
                AddLayer(db, "_void");
                var v = new Line(new Point3d(0, 0, 0), new Point3d(2, 0, 0)) { Layer = "_void" };
                var o = new Line(new Point3d(0, 1, 0), new Point3d(2, 1, 0));
                return "PBM_EXTRACTVOID\n" + AddBlock(db, "VANO", new Point3d(100, 50, 0), 2, v, o) + "\n";
            });
            Assert.Contains("1 entità clonate sul layer \"_void\"", log);
            // only the "_void" line, placed as the block places it (at 100,50, scale 2)
            Line cVoid = Assert.Single(ModelSpace<Line>());
            Assert.Equal("_void", cVoid.Layer);
            Assert.Equal(new Point3d(100, 50, 0), cVoid.StartPoint);
            Assert.Equal(new Point3d(104, 50, 0), cVoid.EndPoint);
        }

        [Fact]
        public void PolylineJig_goes_on_after_Undo_Colour_and_Line_and_ends_on_Close()
        {
            var output = new StringWriter();
            CommandHost.Output = output;
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            // primo punto, un punto, U, C, L, un punto, poi CL: dopo Chiudi il jig non chiede altro
            CommandHost.Input = new StringReader("0,0\n10,0\nU\nC\nL\n20,0\nCL\n30,0\n");
            ZenriTra.Class.JIG_Interactive.PolylineJig.RunModelJig();
            Assert.Equal(6, System.Text.RegularExpressions.Regex.Matches(output.ToString(), "Prossimo punto").Count);
            Assert.Equal("30,0", CommandHost.ReadAnswer());
        }
    }
}
