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
    // Tracciati, profili, sezioni, spianamenti e voci della palette provati come un utente nuovo: il comando digitato
    // nell'host o la voce della palette, le dialog guidate da un timer; il test guarda il risultato del lavoro.
    [Collection("AcadHost")]
    public class SectionsProfilesJobTests
    {
        // Sessione nuova con la palette caricata.
        internal static AnpPaletteMainUc Session()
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

        // Il pulsante OK di una dialog che lo tiene in un campo locale del designer.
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

        private static ObjectId Pline(bool bClosed, params double[] aXY)
        {
            var cPoly = new Polyline { Closed = bClosed };
            for (int i = 0; i < aXY.Length; i += 2) cPoly.AddVertexAt(i / 2, new Point2d(aXY[i], aXY[i + 1]), 0, 0, 0);
            return Add(cPoly);
        }

        internal static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        // Le polilinee 3D del disegno, ciascuna con i suoi vertici.
        private static List<Point3d[]> Polylines3d()
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Polyline3d>().Where(p => !p.IsErased)
                    .Select(p => p.Cast<ObjectId>().Select(v => ((PolylineVertex3d)tr.GetObject(v, OpenMode.ForRead)).Position).ToArray()).ToList();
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

        private static LayerTableRecord Layer(string csName)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var cTable = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                return (LayerTableRecord)tr.GetObject(cTable[csName], OpenMode.ForRead);
            }
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection cNodes) => cNodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        // Sceglie nel tree della palette (rifatto) il nodo del primo oggetto del tipo dato.
        private static TreeNode SelectNode<T>(AnpPaletteMainUc cPalette)
        {
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = All(cTree.Nodes).First(n => n.Tag is T);
            return cTree.SelectedNode;
        }

        // Il profilo del terreno lungo l'asse, fatto da ANPPROFILE con il nome dato e disegnato in 100,100.
        private static AnpProfile Profile(ObjectId cAxis, string csName)
        {
            CommandHost.Input = new StringReader(cAxis.Handle + "\n100,100\n");
            Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Field<TextBox>(d, "m_txtName").Text = csName;
                Click(d, "m_cBtnSelPolyLine");
                if (!d.IsDisposed && d.Visible) d.Close();
            }, null);
            Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
            return Assert.Single(cProfiles);
        }

        // Finestre di un altro tipo aperte durante un Drive: un timer a parte le guida, una volta ciascuna; il Drive le
        // lascia stare. Dispose ferma il timer.
        private sealed class Also<TForm> : IDisposable where TForm : Form
        {
            private readonly Timer m_cTimer = new Timer { Interval = 100 };
            private readonly HashSet<Form> m_cDone = new HashSet<Form>();

            public Also(Action<TForm> fnAct)
            {
                Nested.Add(typeof(TForm));
                m_cTimer.Tick += (s, e) =>
                {
                    foreach (TForm f in Application.OpenForms.OfType<TForm>().Where(f => f.Visible && m_cDone.Add(f)).ToArray()) fnAct(f);
                };
                m_cTimer.Start();
            }

            public void Dispose()
            {
                m_cTimer.Dispose();
                Nested.Remove(typeof(TForm));
            }
        }

        // Nessuna dialog da guidare: le finestre che il lavoro apre (messaggi) si chiudono e vanno in Messages.
        private sealed class NoDialog : Form { }

        private static void Only(Action fnJob) => Drive<NoDialog>(fnJob, d => { }, null, false);

        // Impostazione riportata al valore di chi usa il plug-in per la prima volta.
        private static void DefaultSetting(string csName)
        {
            Type t = typeof(Program).Assembly.GetType("ZenriTra.Properties.Settings");
            var a = (System.Configuration.DefaultSettingValueAttribute)Attribute.GetCustomAttribute(t.GetProperty(csName),
                typeof(System.Configuration.DefaultSettingValueAttribute));
            Setting(csName, Convert.ChangeType(a.Value, t.GetProperty(csName).PropertyType, System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void Anptracciato_opens_the_curves_dialog_and_puts_the_curve_of_its_radius_on_the_picked_vertex()
        {
            Session();
            Terrain(400, (x, y) => 0);
            ObjectId cAxis = Pline(false, 0, 0, 300, 0, 300, 300);
            DefaultSetting("g_dRadius");
            decimal dShown = 0;
            CommandHost.Input = new StringReader(cAxis.Handle + "\n300,0\n");
            // la polilinea scelta nella dialog del tracciato; poi, nella dialog delle curve, il vertice 300,0 con il raggio proposto
            using (new Also<AnpTracciatoDlg>(d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Click(d, "m_cBtnSelPolyLine");
            }))
                Drive<AnpTracciatoCurveDlg>(() => Assert.True(CommandHost.Execute("ANPTRACCIATO")), c =>
                {
                    dShown = Field<NumericUpDown>(c, "m_NumRaggio").Value;
                    Click(c, "m_cBtnSelPolyLine");
                }, "m_btnCancel");

            Assert.Equal(100, dShown);
            Arc cArc = Assert.Single(ModelSpace<Arc>());
            Assert.Equal(100, cArc.Radius, 3);
            Assert.True(cArc.Center.DistanceTo(new Point3d(200, 100, 0)) < 1e-3, cArc.Center.ToString());
        }

        // Il tracciato "Nord" fatto da ANPTRACCIATO sulla polilinea data, con le progressive ogni 25; nella dialog delle
        // curve che segue si fa fnCurves (poi Annulla, che la chiude). Restituisce il tracciato riletto dal disegno.
        private static AnpTracciato Tracciato(ObjectId cAxis, string csPicks, Action<AnpTracciatoCurveDlg> fnCurves)
        {
            CommandHost.Input = new StringReader(cAxis.Handle + "\n" + csPicks);
            using (new Also<AnpTracciatoDlg>(d =>
            {
                Field<TextBox>(d, "m_txtName").Text = "Nord";
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Field<NumericUpDown>(d, "m_numProgressive").Value = 25;
                Click(d, "m_cBtnSelPolyLine");
            }))
                Drive(() => Assert.True(CommandHost.Execute("ANPTRACCIATO")), fnCurves, "m_btnCancel");
            Assert.True(Program.AnpDocument.Database.LoadTracciatiFromDb());
            return Assert.Single(Program.AnpDocument.Database.Tracciati);
        }

        // Sessione nuova, terreno piano 400 x 400 e il tracciato "Nord" sull'asse 0,0 - 300,0 - 300,300 con la curva di
        // raggio 100 sul vertice 300,0.
        private static AnpTracciato NordWithCurve(out ObjectId cAxis)
        {
            Session();
            Terrain(400, (x, y) => 0);
            cAxis = Pline(false, 0, 0, 300, 0, 300, 300);
            return Tracciato(cAxis, "300,0\n", c =>
            {
                Field<NumericUpDown>(c, "m_NumRaggio").Value = 100;
                Click(c, "m_cBtnSelPolyLine");
            });
        }

        [Fact]
        public void Anptracciato_puts_the_curve_layer_in_the_curve_colour_of_the_alignment()
        {
            AnpTracciato cTrack = NordWithCurve(out ObjectId _);

            Assert.Single(ModelSpace<Arc>());
            LayerTableRecord cLayer = Layer(AnpCommon.LayerTracciati + "_NORD_CURVE");
            Assert.False(cLayer.Color.IsByLayer);
            Assert.Equal(cTrack.ColorCurveIndex, cLayer.Color.ColorIndex);
        }

        [Fact]
        public void Anptracciato_labels_the_chainages_with_three_digit_metres()
        {
            Session();
            Terrain(1200, (x, y) => 0);
            Tracciato(Pline(false, 0, 0, 1100, 0), "", c => { });

            // una progressiva ogni 50 (due tacche da 25) e in fondo la lunghezza
            List<string> cLabels = ModelSpace<DBText>().Select(t => t.TextString).Where(s => s.Contains("+")).ToList();
            Assert.Contains("0+050", cLabels);
            Assert.Contains("1+050", cLabels);
            Assert.Contains("1+100", cLabels);
            Assert.DoesNotContain("0+50", cLabels);
        }

        [Fact]
        public void Redrawing_an_alignment_whose_curve_no_longer_fits_keeps_the_whole_path()
        {
            NordWithCurve(out ObjectId cAxis);
            Assert.Single(ModelSpace<Arc>());

            // l'ultimo vertice portato a 50 dalla curva (il raggio 100 non ci sta più): il tracciato si ridisegna da sé
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ((Polyline)tr.GetObject(cAxis, OpenMode.ForWrite)).SetPointAt(2, new Point2d(300, 50));
                tr.Commit();
            }

            Assert.Empty(ModelSpace<Arc>());
            // la progressiva finale è la lunghezza del percorso intero, 300 + 50, e le tacche seguono i due lati
            List<string> cLabels = ModelSpace<DBText>().Select(t => t.TextString).Where(s => s.Contains("+")).ToList();
            Assert.True(cLabels.Contains("0+350"), string.Join(" ", cLabels));
            Assert.Contains(ModelSpace<Line>(), l => l.StartPoint.IsEqualTo(new Point3d(299.25, 50, 0)));
        }

        [Fact]
        public void Anpprofile_shows_the_name_given_in_its_dialog_in_the_tree_and_in_the_title()
        {
            AnpPaletteMainUc cPalette = Session();
            Terrain(10, (x, y) => x / 2);
            Profile(Pline(false, 1, 5, 9, 5), "Strada Nord");

            Assert.Equal("Strada Nord", SelectNode<AnpProfile>(cPalette).Text);
            Assert.Contains(ModelSpace<DBText>(), t => t.TextString == "STRADA NORD");
        }

        // Profilo "Asse" lungo l'asse 5,20 - 35,20 sul terreno z = x / 2.
        private static AnpProfile AsseProfile()
        {
            Terrain(40, (x, y) => x / 2);
            return Profile(Pline(false, 5, 20, 35, 20), "Asse");
        }

        // Il profilo di AsseProfile e le sue sezioni ogni 10, larghe 5 per lato, fatte da "Crea sezioni" del suo nodo;
        // restituisce le sezioni rilette dal disegno.
        private static List<AnpSection> Sections(AnpPaletteMainUc cPalette, out AnpProfile cProfile)
        {
            cProfile = AsseProfile();
            SelectNode<AnpProfile>(cPalette);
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
        public void CreateSections_stores_each_section_with_its_name_and_writes_it_on_the_names_layer()
        {
            AnpPaletteMainUc cPalette = Session();
            List<AnpSection> cSections = Sections(cPalette, out AnpProfile _);

            // quattro sezioni (progressive 0, 10, 20, 30) con nomi diversi, scritti in pianta sul layer dei nomi
            Assert.Equal(4, cSections.Count);
            Assert.All(cSections, s => Assert.False(string.IsNullOrEmpty(s.Name)));
            Assert.Equal(4, cSections.Select(s => s.Name).Distinct().Count());
            string csLayer = AnpCommon.LayerSezioniTracceName;
            Assert.Equal(cSections.Select(s => s.Name).OrderBy(n => n),
                ModelSpace<DBText>().Where(t => t.Layer == csLayer).Select(t => t.TextString).OrderBy(n => n));
            Assert.DoesNotContain("does not exist", CommandHost.Output.ToString());
        }

        [Fact]
        public void CreateSections_labels_each_section_on_the_profile_with_its_name_and_progressive()
        {
            AnpPaletteMainUc cPalette = Session();
            List<AnpSection> cSections = Sections(cPalette, out AnpProfile _);

            // le etichette "nome / progressiva" sul profilo, una per sezione, col nome della sezione
            IEnumerable<string> cNames = ModelSpace<DBText>().Where(t => t.TextString.Contains(" / ")).Select(t => t.TextString.Substring(0, t.TextString.IndexOf(" / ")));
            Assert.Equal(cSections.Select(s => s.Name).OrderBy(n => n), cNames.OrderBy(n => n));
        }

        [Fact]
        public void CreateSections_with_zero_spacing_warns_and_stays_open_so_the_spacing_can_be_corrected()
        {
            AnpPaletteMainUc cPalette = Session();
            AnpProfile cProfile = AsseProfile();
            SelectNode<AnpProfile>(cPalette);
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

        // Le sezioni di Sections disegnate da "Disegna sezioni" a partire da 200,0; restituisce il loro profilo.
        private static AnpProfile DrawnSections(AnpPaletteMainUc cPalette)
        {
            Sections(cPalette, out AnpProfile cProfile);
            SelectNode<AnpProfile>(cPalette);
            CommandHost.Input = new StringReader("200,0\n");
            Drive<AnpSectionsDrawDlg>(() => Click(cPalette, "m_MnuDrawSections"), d => Ok(d), null);
            return cProfile;
        }

        [Fact]
        public void DrawSections_draws_the_sections_of_the_profile_from_the_picked_point()
        {
            AnpPaletteMainUc cPalette = Session();
            AnpProfile cProfile = DrawnSections(cPalette);

            // le sezioni disegnate: ciascuna col suo punto di riferimento e il terreno tagliato (quota x / 2 lungo la sezione)
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            Assert.Equal(4, cSections.Count);
            Assert.All(cSections, s => Assert.NotEqual(Point3d.Origin, s.PointRef));
            Assert.Contains(ModelSpace<Entity>(), e => e.Layer == AnpCommon.LayerSezioniTerr);
            // il bordo destro della tabella (angolo in basso a destra) sta all'estremo destro del terreno della sezione
            Assert.All(cSections, s => Assert.Equal(Vertices(s.PolylineSectionId).Max(p => p.X), s.BordoRightBottom.X, 3));
        }

        [Fact]
        public void OrderSections_draws_one_section_also_with_more_page_columns_than_sections()
        {
            AnpPaletteMainUc cPalette = Session();
            DrawnSections(cPalette);
            SelectNode<AnpProfile>(cPalette);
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
            SelectNode<AnpProfile>(cPalette);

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
                SelectNode<AnpProfile>(cPalette);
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
            ObjectId cProj = Pline(false, x0 + 1, y, x1 - 2, y, x1 + 2, y, x1 + 3, y);
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", cProj.Handle.Value.ToString());
            SelectNode<AnpProfile>(cPalette);

            Only(() => Click(cPalette, "m_SubAreeTerrProj"));

            // le aree tra progetto e terreno, col nome della sezione e la superficie
            Assert.Contains(ModelSpace<DBText>(), t => t.TextString == "N: " + cSection.Name + "-1");
            Assert.Contains(ModelSpace<DBText>(), t => t.TextString.StartsWith("A: "));
        }

        // Il bordo in pianta del progetto (l'ultima polilinea 3D disegnata) fatto da "Bordo progetto" del profilo, con una
        // linea di progetto in ciascuna delle quattro sezioni di DrawnSections (x = 5, 15, 25, 35 in pianta, da y = 15 a
        // y = 25), 1 sopra il terreno e 1 dentro ciascun estremo.
        private static Point3d[] BoundaryProject(AnpPaletteMainUc cPalette)
        {
            AnpProfile cProfile = DrawnSections(cPalette);
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            foreach (AnpSection cSection in cSections)
            {
                Point3d[] aTerrain = Vertices(cSection.PolylineSectionId);
                double y = aTerrain[0].Y + 1, x0 = aTerrain.Min(p => p.X), x1 = aTerrain.Max(p => p.X);
                ObjectId cProj = Pline(false, x0 + 1, y, x1 - 1, y);
                Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", cProj.Handle.Value.ToString());
            }
            SelectNode<AnpProfile>(cPalette);
            Only(() => Click(cPalette, "m_mnuDrawBoundaryProject"));
            return Polylines3d().Last();
        }

        [Fact]
        public void BoundaryProject_of_four_sections_passes_by_the_start_of_the_middle_sections()
        {
            Point3d[] aBorder = BoundaryProject(Session());

            Assert.Contains(aBorder, p => Math.Abs(p.X - 15) < 0.01 && Math.Abs(p.Y - 16) < 0.01);
            Assert.Contains(aBorder, p => Math.Abs(p.X - 25) < 0.01 && Math.Abs(p.Y - 16) < 0.01);
        }

        [Fact]
        public void BoundaryProject_of_four_sections_goes_along_the_first_section_and_the_end_of_every_section()
        {
            Point3d[] aBorder = BoundaryProject(Session());

            // la prima sezione per intero, dall'inizio alla fine, e la fine di ciascuna sezione
            Assert.Contains(aBorder, p => Math.Abs(p.X - 5) < 0.01 && Math.Abs(p.Y - 16) < 0.01);
            Assert.All(new[] { 5, 15, 25, 35.0 }, x => Assert.Contains(aBorder, p => Math.Abs(p.X - x) < 0.01 && Math.Abs(p.Y - 24) < 0.01));
        }

        [Fact]
        public void Anppaved_builds_its_slopes_at_the_angle_given_and_the_fill_they_give()
        {
            Session();
            Terrain(40, (x, y) => 0);
            ObjectId cBorder = Pline(true, 10, 10, 30, 10, 30, 30, 10, 30);
            CommandHost.Input = new StringReader(cBorder.Handle + "\n");
            // piano orizzontale a quota 2 sul terreno piano a quota 0, scarpate a 45°
            Drive<AnpSpianamentoDlg>(() => Assert.True(CommandHost.Execute("ANPPAVED")), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Field<CheckBox>(d, "m_ckSpianOrizz").Checked = true;
                Field<NumericUpDown>(d, "m_numQuotaBase").Value = 2;
                Field<NumericUpDown>(d, "m_numAngleStart").Value = 45;
                Field<NumericUpDown>(d, "m_numAngleEnd").Value = 45;
                Click(d, "m_cBtnSelPolyLine");
            }, null);

            // ogni scarpata scende di 2 dal bordo al terreno in 2 di pianta
            List<Line> cSlopes = ModelSpace<Line>().Where(l => l.Layer == AnpCommon.LayerSpianamenti).ToList();
            Assert.NotEmpty(cSlopes);
            Assert.All(cSlopes, l =>
            {
                Assert.Equal(2, l.StartPoint.Z - l.EndPoint.Z, 6);
                Assert.Equal(2, new Point2d(l.StartPoint.X, l.StartPoint.Y).GetDistanceTo(new Point2d(l.EndPoint.X, l.EndPoint.Y)), 6);
            });
            // il riporto sotto la superficie di progetto: il piano 20 x 20 alto 2 (800) e le scarpate lungo i lati
            // (4 x 20 x 2 = 160), più gli spigoli
            double dFill = ModelSpace<Face>().Where(f => f.Layer == "Spianamento 1_PRJ").Sum(f =>
            {
                Point3d a = f.GetVertexAt(0), b = f.GetVertexAt(1), c = f.GetVertexAt(2);
                return Math.Abs((b - a).CrossProduct(c - a).Z) / 2 * (a.Z + b.Z + c.Z) / 3;
            });
            Assert.InRange(dFill, 960, 972);
        }

        private static string[][] Cells(Table t) =>
            Enumerable.Range(0, t.NumRows).Select(r => Enumerable.Range(0, t.NumColumns).Select(c => t.GetTextString(r, c, null)).ToArray()).ToArray();

        [Fact]
        public void DecimaPunti_draws_its_report_table_with_the_points_hidden()
        {
            AnpPaletteMainUc cPalette = Session();
            string csFile = Path.Combine(Path.GetTempPath(), "zenritra_decima_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(csFile, "10 10 1\n10.1 10.1 1.05\n30 30 2\n");
            try
            {
                // i punti importati da ANPPOINTS, come li elenca "Aggiungi file"
                Drive<AnpPointsImportDlg>(() => Assert.True(CommandHost.Execute("ANPPOINTS")), d =>
                {
                    ListViewItem cItem = Field<ListView>(d, "m_lvFiles").Items.Add(Path.GetFileName(csFile));
                    cItem.Tag = csFile;
                    cItem.Checked = true;
                    foreach (string cs in new[] { "ENZ", " ", "3" }) cItem.SubItems.Add(cs);
                    Field<CheckBox>(d, "m_ckTestiQuote").Checked = false;
                    Field<CheckBox>(d, "m_ckTestiNomi").Checked = false;
                    // OK fuori dal tick; la dialog resta aperta con l'esito di ogni file: poi la si chiude
                    d.BeginInvoke((Action)(() => { Ok(d); if (!d.IsDisposed && d.Visible) d.Close(); }));
                }, null);
            }
            finally { File.Delete(csFile); }

            // l'area da 0,0 a 50,50, distanza minima e differenza di quota 0.25: dei due punti vicini uno si nasconde
            SelectNode<AnpGroupPoints>(cPalette);
            CommandHost.Input = new StringReader("0,0\n50,50\n0.25\n0.25\n");
            Only(() => Click(cPalette, "m_mnuDecimaPoints"));

            string[][] aRows = Cells(Assert.Single(ModelSpace<Table>()));
            Assert.Equal(5, aRows.Length);
            Assert.Equal(new[] { "1", "33 %" }, new[] { aRows[3][1], aRows[4][1] });
        }

        [Fact]
        public void TableIngombri_draws_the_widths_table_of_the_profile_at_the_picked_point()
        {
            AnpPaletteMainUc cPalette = Session();
            Terrain(10, (x, y) => x / 2);
            Profile(Pline(false, 1, 5, 9, 5), "Asse");
            SelectNode<AnpProfile>(cPalette);
            CommandHost.Input = new StringReader("50,50\n");
            Only(() => Click(cPalette, "m_mnuTableIngonbri"));

            // titolo, larghezze minima, massima e media, area totale (nessuna sezione: area 0)
            Table cTable = Assert.Single(ModelSpace<Table>());
            Assert.Equal(new Point3d(50, 50, 0), cTable.Position);
            string[][] aRows = Cells(cTable);
            Assert.Equal(5, aRows.Length);
            Assert.Equal("0mq ", aRows[4][1]);
        }

        [Fact]
        public void CurveLivTot_draws_the_contours_of_the_model_chosen_in_its_dialog()
        {
            AnpPaletteMainUc cPalette = Session();
            Terrain(10, (x, y) => x / 2);
            string csLayer = null;
            Drive<AnpSurfaceCurveLivDlg>(() => Click(cPalette, "m_mnuCurvrLivTot"), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                csLayer = Field<TextBox>(d, "m_txtLayerCurve").Text;
                // OK fuori dal tick, così le finestre che il lavoro apre (messaggi) si chiudono
                d.BeginInvoke((Action)(() => Ok(d)));
            }, null);

            // il terreno va da quota 0 a 5: curve alle quote intere, rette lungo y
            List<Curve> cCurves = ModelSpace<Curve>().Where(c => c.Layer.StartsWith(csLayer)).ToList();
            Assert.NotEmpty(cCurves);
            Assert.All(cCurves, c => Assert.Equal(c.StartPoint.X, c.EndPoint.X, 6));
            // il layer dei punti che si estraggono dalle curve, col nome del modello
            Assert.True(AnpLayerMng.Exist("Rilievo_CURVE_POINTS"));
        }

        [Fact]
        public void Profile_dialogs_open_with_the_header_height_of_the_profile()
        {
            AnpPaletteMainUc cPalette = Session();
            Terrain(10, (x, y) => x / 2);
            // l'altezza delle finche data nella dialog di ANPPROFILE (che la propone dalle impostazioni)
            decimal dHFinche = 15, dSaved = (decimal)Setting("g_dProfiloHFinche");
            Setting("g_dProfiloHFinche", dHFinche);
            AnpProfile cProfile;
            try { cProfile = Profile(Pline(false, 1, 5, 9, 5), "Asse"); }
            finally { Setting("g_dProfiloHFinche", dSaved); }
            Assert.Equal((double)dHFinche, cProfile.HeightFinche);

            // le dialog del profilo fatto da ANPPROFILE: disegno del profilo del tracciato e proprietà
            SelectNode<AnpProfile>(cPalette);
            Assert.Equal(dHFinche, Field<NumericUpDown>(Drive<AnpTracciatoProfileDlg>(() => Click(cPalette, "m_mnuDrawProfileTracciato"), d => d.Close(), null),
                "m_numHeightFinche").Value);
            SelectNode<AnpProfile>(cPalette);
            Assert.Equal(dHFinche, Field<NumericUpDown>(Drive<AnpProfileFromFileDlg>(() => Click(cPalette, "m_mnuProfiloFileProprieta"), d => d.Close(), null),
                "m_numHeightFinche").Value);
            // i profili nuovi da file e da polilinea 3D
            foreach (string csMenu in new[] { "m_mnuProfileFromFile", "m_mnuProfilePoly3d" })
                Assert.Equal(12.5m, Field<NumericUpDown>(Drive<AnpProfileFromFileDlg>(() => Click(cPalette, csMenu), d => d.Close(), null),
                    "m_numHeightFinche").Value);
        }

        [Fact]
        public void VolumePrisma2_at_a_flat_level_over_a_flat_terrain_gives_the_fill_of_the_prism_once()
        {
            Session();
            // terreno piano a quota 0 sul quadrato 10 x 10, portato alla quota 2 senza contorno: riporto 10 x 10 x 2 = 200
            Terrain(10, (x, y) => 0);
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            AnpModel cModel = Assert.Single(cModels);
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
            ObjectId cProj = Pline(false, 0, 0, 10, 1, 20, 1, 30, 0);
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
