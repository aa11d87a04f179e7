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
    // Lavori della palette e comandi di disegno (retini, gruppi, modelli, sezioni del profilo) provati come li
    // avvia l'utente, su dati semplici: il test guarda il risultato del lavoro.
    [Collection("AcadHost")]
    public class PaletteModelFaultTests
    {
        /// <summary>Una sessione senza palette: fnDraw fa il disegno e restituisce ciò che l'utente digita.</summary>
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

        private static ObjectId Pline(bool bClosed, params double[] aXY)
        {
            var cPoly = new Polyline { Closed = bClosed };
            for (int i = 0; i < aXY.Length; i += 2) cPoly.AddVertexAt(i / 2, new Point2d(aXY[i], aXY[i + 1]), 0, 0, 0);
            return Add(cPoly);
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        [Fact]
        public void Hatch2pline_keeps_a_hatch_whose_only_loop_gives_no_outline()
        {
            string log = Run(db =>
            {
                // il retino di un contorno aperto: il suo unico loop non è chiuso e non dà polilinea
                ObjectId cEdge = Pline(false, 0, 0, 4, 0, 4, 3);
                var h = new Hatch();
                Add(h);
                h.AppendLoop(HatchLoopTypes.External | HatchLoopTypes.NotClosed, new ObjectIdCollection(new[] { cEdge }));
                return "HATCH2PLINE\n";
            });

            // nessuna polilinea fatta, quindi il retino resta nel disegno e non è contato fra i convertiti
            Assert.Contains("Completato: 0 hatch → 0 polilinee. (1 loop ignorati)", log);
            Assert.Single(ModelSpace<Hatch>());
        }
    }
}
