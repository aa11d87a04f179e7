using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;
using static ZenriTra.Tests.DialogJobTests2;

namespace ZenriTra.Tests
{
    // Sezioni fatte e disegnate come le fa l'utente (voci della palette e loro dialog): il test guarda le sezioni
    // rilette dal disegno e le dialog che il lavoro apre.
    [Collection("AcadHost")]
    public class SectionFaultTests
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

        private static void Ok(Form d) => ((Button)d.Controls.Find("m_btnOk", true).Single()).PerformClick();

        private static void Click(object o, string csName)
        {
            object c = Field<object>(o, csName);
            if (c is ToolStripMenuItem cItem) cItem.PerformClick();
            else ((Button)c).PerformClick();
        }

        // Terreno di due facce 3D sul quadrato d x d (quota z = fnZ(x, y) ai vertici) e il modello che lo raccoglie.
        private static void Terrain(double d, Func<double, double, double> fnZ)
        {
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, fnZ(x, y));
            Add(new Face(P(0, 0), P(d, 0), P(d, d), true, true, true, true) { Layer = "TERRENO" });
            Add(new Face(P(0, 0), P(d, d), P(0, d), true, true, true, true) { Layer = "TERRENO" });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
        }

        private static ObjectId Pline(params double[] aXY)
        {
            var cPoly = new Polyline();
            for (int i = 0; i < aXY.Length; i += 2) cPoly.AddVertexAt(i / 2, new Point2d(aXY[i], aXY[i + 1]), 0, 0, 0);
            return Add(cPoly);
        }

        // Gli estremi di una curva del disegno.
        private static Point3d[] Vertices(ObjectId cId)
        {
            using (Transaction tr = CommandHost.ActiveDocument.Database.TransactionManager.StartTransaction())
            {
                var cCurve = (Curve)tr.GetObject(cId, OpenMode.ForRead);
                return new[] { cCurve.StartPoint, cCurve.EndPoint };
            }
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        // Nessuna dialog da guidare: le finestre che il lavoro apre (messaggi) si chiudono e vanno in Messages.
        private sealed class NoDialog : Form { }

        private static void Only(Action fnJob) => Drive<NoDialog>(fnJob, d => { }, null, false);

        private static IEnumerable<TreeNode> All(TreeNodeCollection cNodes) => cNodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        // Sceglie nel tree della palette (rifatto) il nodo del primo profilo.
        private static void SelectProfile(AnpPaletteMainUc cPalette)
        {
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = All(cTree.Nodes).First(n => n.Tag is AnpProfile);
        }

        // Profilo "Asse" lungo l'asse 5,20 - 35,20 sul terreno z = x / 2, fatto da ANPPROFILE e disegnato in 100,100.
        private static AnpProfile Profile()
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
            return Assert.Single(cProfiles);
        }

        // Le sezioni del profilo ogni 10, larghe 5 per lato, fatte da "Crea sezioni" del suo nodo.
        private static void CreateSections(AnpPaletteMainUc cPalette)
        {
            SelectProfile(cPalette);
            Drive<AnpSectionsGroupDlg>(() => Click(cPalette, "m_MnuCreaSections"), d =>
            {
                Field<NumericUpDown>(d, "m_NumDist").Value = 10;
                Field<NumericUpDown>(d, "m_NumProfSin").Value = 5;
                Field<NumericUpDown>(d, "m_NumProfDex").Value = 5;
                // OK fuori dal tick, così le finestre che il lavoro apre (messaggi) si chiudono
                d.BeginInvoke((Action)(() => Ok(d)));
            }, null);
        }

        // Sezioni del profilo "Asse" fatte e disegnate da "Disegna sezioni" a partire da 200,0.
        private static AnpProfile DrawnSections(AnpPaletteMainUc cPalette)
        {
            AnpProfile cProfile = Profile();
            CreateSections(cPalette);
            SelectProfile(cPalette);
            CommandHost.Input = new StringReader("200,0\n");
            Drive<AnpSectionsDrawDlg>(() => Click(cPalette, "m_MnuDrawSections"), d => Ok(d), null);
            return cProfile;
        }

        [Fact]
        public void DrawSections_draws_each_section_table_up_to_the_right_end_of_the_section()
        {
            AnpPaletteMainUc cPalette = Session();
            AnpProfile cProfile = DrawnSections(cPalette);

            // il bordo destro della tabella (angolo in basso a destra) sta all'estremo destro del terreno della sezione
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            Assert.Equal(4, cSections.Count);
            Assert.All(cSections, s => Assert.Equal(Vertices(s.PolylineSectionId).Max(p => p.X), s.BordoRightBottom.X, 3));
        }

        [Fact]
        public void CreateSections_with_zero_spacing_warns_and_stays_open_so_the_spacing_can_be_corrected()
        {
            AnpPaletteMainUc cPalette = Session();
            AnpProfile cProfile = Profile();
            SelectProfile(cPalette);
            bool bOpen = false;
            Drive<AnpSectionsGroupDlg>(() => Click(cPalette, "m_MnuCreaSections"), d =>
            {
                Field<NumericUpDown>(d, "m_NumDist").Value = 0;
                Field<NumericUpDown>(d, "m_NumProfSin").Value = 5;
                Field<NumericUpDown>(d, "m_NumProfDex").Value = 5;
                // OK fuori dal tick, così l'avviso si chiude; poi, se la dialog è ancora aperta, il passo giusto e OK
                d.BeginInvoke((Action)(() =>
                {
                    Ok(d);
                    bOpen = !d.IsDisposed && d.Visible;
                    if (!bOpen) return;
                    Field<NumericUpDown>(d, "m_NumDist").Value = 10;
                    Ok(d);
                }));
            }, null);

            Assert.Single(Messages);
            Assert.True(bOpen);
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            Assert.Equal(4, cSections.Count);
        }

        [Fact]
        public void OrderSections_draws_one_section_also_with_more_page_columns_than_sections()
        {
            AnpPaletteMainUc cPalette = Session();
            DrawnSections(cPalette);
            SelectProfile(cPalette);
            // la dialog non è modale: resta aperta dopo la voce della palette
            Click(cPalette, "m_MnuOrderSections");
            AnpSectionsDrawOrderDlg d = Application.OpenForms.OfType<AnpSectionsDrawOrderDlg>().Single();
            try
            {
                // gruppi con 6 colonne per foglio (le sezioni sono 4), e la sola terza sezione
                Field<CheckBox>(d, "m_ckCreaGroups").Checked = true;
                Field<NumericUpDown>(d, "m_numNColPage").Value = 6;
                Field<ComboBox>(d, "m_cmbSectionsStart").SelectedIndex = 2;
                Field<ComboBox>(d, "m_cmbSectionsEnd").SelectedIndex = 2;
                Only(() => Ok(d));

                Assert.Empty(Messages);
                Assert.True(d.IsDisposed);
            }
            finally { if (!d.IsDisposed) d.Close(); }
        }

        [Fact]
        public void RebuildSections_dialog_opens_with_a_stored_stake_height_above_its_maximum()
        {
            AnpPaletteMainUc cPalette = Session();
            AnpProfile cProfile = DrawnSections(cPalette);
            // altezza dei picchetti 20 salvata nel profilo (la casella arriva a 10)
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_HEIGHTPICCHETTI", "20");
            SelectProfile(cPalette);

            AnpSectionsRbdDlg cDlg = Drive<AnpSectionsRbdDlg>(() => Click(cPalette, "m_MnuRicreaSections"), d => d.Close(), null);
            Assert.NotNull(cDlg);
        }

        [Fact]
        public void SurfaceProj_stores_the_proposed_colours_or_keeps_those_stored_in_the_profile()
        {
            AnpPaletteMainUc cPalette = Session();
            AnpProfile cProfile = DrawnSections(cPalette);
            Func<string, string> Stored = csKey =>
            {
                Program.AnpDocument.Database.GetXData(cProfile.ObjectId, AnpCommon.AppXDataName, csKey, out string csValue);
                return csValue;
            };
            Action Surface = () =>
            {
                SelectProfile(cPalette);
                Drive<AnpSectionsSurfaceProjDlg>(() => Click(cPalette, "m_mnuDrawSurfaceProj"), d => d.BeginInvoke((Action)(() => Ok(d))), null);
            };

            // profilo senza colori salvati: i colori proposti, 1 e 94
            Surface();
            Assert.Equal(new[] { "1", "94" }, new[] { Stored("ANP_PROFILE_SURFPROJCOLOR"), Stored("ANP_PROFILE_SURFEXTCOLOR") });
            // colori 5 e 3 salvati nel profilo: OK senza scegliere un colore li tiene
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJCOLOR", "5");
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFEXTCOLOR", "3");
            Surface();
            Assert.Equal(new[] { "5", "3" }, new[] { Stored("ANP_PROFILE_SURFPROJCOLOR"), Stored("ANP_PROFILE_SURFEXTCOLOR") });
        }

        [Fact]
        public void CutFillAreas_are_drawn_also_where_the_design_goes_past_the_right_end_of_the_terrain()
        {
            AnpPaletteMainUc cPalette = Session();
            AnpProfile cProfile = DrawnSections(cPalette);
            // la linea di progetto della prima sezione, 1 sopra il terreno, va 3 oltre il suo estremo destro
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            AnpSection cSection = cSections[0];
            Point3d[] aTerrain = Vertices(cSection.PolylineSectionId);
            double y = aTerrain[0].Y + 1, x0 = aTerrain.Min(p => p.X), x1 = aTerrain.Max(p => p.X);
            ObjectId cProj = Pline(x0 + 1, y, x1 - 2, y, x1 + 2, y, x1 + 3, y);
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", cProj.Handle.Value.ToString());
            SelectProfile(cPalette);

            Only(() => Click(cPalette, "m_SubAreeTerrProj"));

            // le aree tra progetto e terreno, col nome della sezione e la superficie
            Assert.Contains(ModelSpace<DBText>(), t => t.TextString == "N: " + cSection.Name + "-1");
            Assert.Contains(ModelSpace<DBText>(), t => t.TextString.StartsWith("A: "));
        }
    }
}
