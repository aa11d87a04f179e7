using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // Profili, sezioni e volumi fatti su un terreno semplice, come li avvia l'utente o come li chiama il loro lavoro:
    // il test guarda ciò che resta nel disegno o il risultato restituito.
    [Collection("AcadHost")]
    public class ProfileSectionsVolumeFaultTests
    {
        // Sessione nuova con la palette caricata.
        private static AnpPaletteMainUc Session()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Messages.Clear();
            return Program.MainPalette;
        }

        // Terreno di due facce 3D sul quadrato d x d (quota z = fnZ(x, y) ai vertici) e il modello che lo raccoglie.
        private static AnpModel Terrain(double d, Func<double, double, double> fnZ)
        {
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, fnZ(x, y));
            Add(new Face(P(0, 0), P(d, 0), P(d, d), true, true, true, true) { Layer = "TERRENO" });
            Add(new Face(P(0, 0), P(d, d), P(0, d), true, true, true, true) { Layer = "TERRENO" });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            return Assert.Single(cModels);
        }

        // Nessuna dialog da guidare: le finestre che il lavoro apre (messaggi) si chiudono e vanno in Messages.
        private sealed class NoDialog : Form { }

        // Le polilinee 3D del disegno, ciascuna con i suoi vertici.
        private static List<Point3d[]> Polylines3d()
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Polyline3d>().Where(p => !p.IsErased)
                    .Select(p => p.Cast<ObjectId>().Select(v => ((PolylineVertex3d)tr.GetObject(v, OpenMode.ForRead)).Position).ToArray()).ToList();
        }

        // Il pulsante OK di una dialog che lo tiene in un campo locale del designer.
        private static void Ok(Form d) => ((Button)d.Controls.Find("m_btnOk", true).Single()).PerformClick();

        private static void Click(object o, string csName)
        {
            object c = Field<object>(o, csName);
            if (c is ToolStripMenuItem cItem) cItem.PerformClick();
            else ((Button)c).PerformClick();
        }

        private static ObjectId Pline(params double[] aXY)
        {
            var cPoly = new Polyline();
            for (int i = 0; i < aXY.Length; i += 2) cPoly.AddVertexAt(i / 2, new Point2d(aXY[i], aXY[i + 1]), 0, 0, 0);
            return Add(cPoly);
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection cNodes) => cNodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        // Il profilo "Asse" del terreno z = x / 2 sul quadrato 40 x 40, lungo l'asse 5,20 - 35,20 (ANPPROFILE, disegnato
        // in 100,100), e le sue sezioni ogni 10, larghe 5 per lato, fatte da "Crea sezioni" del suo nodo.
        private static List<AnpSection> Sections(AnpPaletteMainUc cPalette, out AnpProfile cProfile)
        {
            Terrain(40, (x, y) => x / 2);
            ObjectId cAxis = Pline(5, 20, 35, 20);
            CommandHost.Input = new StringReader(cAxis.Handle + "\n100,100\n");
            Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Field<TextBox>(d, "m_txtName").Text = "Asse";
                Click(d, "m_cBtnSelPolyLine");
                if (!d.IsDisposed && d.Visible) d.Close();
            }, null);
            Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
            cProfile = Assert.Single(cProfiles);
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = All(cTree.Nodes).First(n => n.Tag is AnpProfile);
            Drive<AnpSectionsGroupDlg>(() => Click(cPalette, "m_MnuCreaSections"), d =>
            {
                Field<NumericUpDown>(d, "m_NumDist").Value = 10;
                Field<NumericUpDown>(d, "m_NumProfSin").Value = 5;
                Field<NumericUpDown>(d, "m_NumProfDex").Value = 5;
                // OK fuori dal tick, così le finestre che il lavoro apre (messaggi) si chiudono
                d.BeginInvoke((Action)(() => Ok(d)));
            }, null);
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            return cSections;
        }

        [Fact]
        public void VolumePrisma2_at_a_flat_level_over_a_flat_terrain_gives_the_fill_of_the_prism_once()
        {
            Session();
            // terreno piano a quota 0 sul quadrato 10 x 10, portato alla quota 2 senza contorno: riporto 10 x 10 x 2 = 200
            AnpModel cModel = Terrain(10, (x, y) => 0);
            object cMng = Activator.CreateInstance(typeof(Program).Assembly.GetType("ZenriTra.AnpSurfacesMng"), true);
            object[] aArgs = { ObjectId.Null, "Volume1", "VOLUME1", ObjectId.Null, cModel, null, false, false, false, 1.0, 1.0,
                false, true, 2.0, false, 0.0, 0.0, 0.0, false };
            Call(cMng, "VolumePrisma2", aArgs);

            Assert.True((bool)aArgs[18]);
            Assert.Equal(200, (double)aArgs[15], 6);
            Assert.Equal(0, (double)aArgs[16], 6);
        }

        [Fact]
        public void Section_points_take_a_model_line_that_crosses_only_a_later_section()
        {
            AnpPaletteMainUc cPalette = Session();
            List<AnpSection> cSections = Sections(cPalette, out AnpProfile cProfile);
            // un muro a quota 10 nel layer del terreno, lungo y = 22 da x = 12 a x = 18: lo taglia solo la sezione in x = 15
            Add(new Line(new Point3d(12, 22, 10), new Point3d(18, 22, 10)) { Layer = "TERRENO" });
            Assert.True(Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out AnpModel cModel));

            Assert.True(AnpSectionsMng.GetSectionsPoints(cProfile, cModel, ref cSections, "", 2, false, true, false, out Hashtable cPoints));
            AnpSection cSection = cSections.Single(s => Math.Abs(s.SectionLine.StartPoint.X - 15) < 0.1);
            Assert.Contains((List<Point3d>)cPoints[cSection], p => Math.Abs(p.Y - 22) < 1e-6 && Math.Abs(p.Z - 10) < 1e-6);
        }

        [Fact]
        public void Prorail_draws_each_rail_line_of_the_profile_at_the_distance_of_its_vertices()
        {
            Session();
            // due assi paralleli a 2 di distanza, con traversine alte 1.5 in x = 0 e x = 5: due sezioni a 5 di distanza
            var cAx1 = new Polyline();
            var cAx2 = new Polyline();
            for (int i = 0; i < 3; i++)
            {
                cAx1.AddVertexAt(i, new Point2d(5 * i, 0), 0, 0, 0);
                cAx2.AddVertexAt(i, new Point2d(5 * i, 2), 0, 0, 0);
            }
            Add(cAx1);
            Add(cAx2);
            Add(new Line(new Point3d(0, -3, 1.5), new Point3d(0, 5, 1.5)));
            Add(new Line(new Point3d(5, -3, 1.5), new Point3d(5, 5, 1.5)));
            CommandHost.Input = new StringReader(cAx1.Handle + "\n" + cAx2.Handle + "\n100,100\n");
            Drive<NoDialog>(() => Assert.True(CommandHost.Execute("PRORAIL")), d => { }, null, false);

            // il profilo disegnato al punto dato: le linee dei binari, il righello e il traverso vanno da x = 100 a x = 105
            List<Point3d[]> cProfile = Polylines3d().Where(p => p.Length > 0 && p[0].X == 100).ToList();
            Assert.True(cProfile.Count >= 5);
            Assert.All(cProfile, p => Assert.Equal(new[] { 100, 105.0 }, p.Select(v => v.X)));
        }

        [Fact]
        public void Profile_slopes_listed_without_the_slope_band_are_each_of_their_own_span()
        {
            Session();
            // la linea di progetto: sale di 1 in 10, piana per 10, scende di 1 in 10; una tacca ogni 5 almeno
            ObjectId cProj = Pline(0, 0, 10, 1, 20, 1, 30, 0);
            object oDist = Setting("g_distPendenze");
            Setting("g_distPendenze", 5);
            object[] aArgs = { new AnpProfile("Asse"), "0", "0", cProj, new List<AnpPoint>(), 1.0, 1.0,
                new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>(), false, 0.0, null, null, new List<Point3d>() };
            try
            {
                // la fascia delle pendenze non si disegna (come quando la polilinea delle pendenze c'è già): restano le pendenze
                Call(new AnpProfileMng(), "DrawProfileProjDetails", aArgs);
            }
            finally { Setting("g_distPendenze", oDist); }

            // la pendenza di ciascun tratto fra due tacche: 10%, 0%, -10%
            Assert.Equal(new[] { 10, 0, -10.0 }, ((List<double>)aArgs[10]).Select(d => Math.Round(d, 6)));
        }
    }
}
