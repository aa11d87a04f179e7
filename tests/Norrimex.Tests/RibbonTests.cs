using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.StandIn;
using Norrimex.RibbonCommands;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The buttons of the ribbon "Proposta di aggiornamento" (their ICommand handlers, as a click runs them). Each does its job
    /// on the drawing, then shows the Proposta palette to refresh it: under Mono that step stops at the WPF palette set.
    /// </summary>
    [Collection("AcadHost")]
    public class RibbonTests
    {
        // The parcel 345 of the extract, cut by the survey's dividing line at x = 50 into 345$1 (east) and 345$2 (west).
        private static AnEngineMng SplitParcel()
        {
            AnEngineMng cEngine = EngineJobsTests.ParcelAndDividente();
            Assert.NotNull(Record.Exception(() => new SubalternaCommand().Execute(null)));
            return cEngine;
        }

        private static List<AnGlobalArea> Proposta(AnEngineMng cEngine)
        {
            cEngine.GetPropostaAree(out List<AnGlobalArea> cAree);
            return cAree;
        }

        [Fact]
        public void FrazionaEstrattoSplitsTheParcelAlongTheSurvey()
        {
            AnEngineMng cEngine = SplitParcel();
            Assert.Equal(new[] { "345$1", "345$2" }, Proposta(cEngine).Select(a => a.Name).OrderBy(n => n));
        }

        [Fact]
        public void FabbricatoTurnsThePickedParcelIntoABuilding()
        {
            AnEngineMng cEngine = SplitParcel();
            CommandHost.Input = new StringReader("25,50\n\n");
            Assert.NotNull(Record.Exception(() => new FabbricatoCommand().Execute(null)));
            var cTypes = Proposta(cEngine).ToDictionary(a => a.Name, a => a.AnPolygon.Type);
            Assert.Equal((int)AnType.FABBR_SANA, cTypes["345$2"]);
            Assert.Equal((int)AnType.FOGLIO_SANA, cTypes["345$1"]);
        }
    }
}
