using System;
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
    }
}
