using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using AnJobs;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Norrimex.Properties;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The real-time link to a total station (palette Real Time, AnRTConfigDlg, the measuring dialog): the WPF windows
    /// can't be shown under Mono, so their jobs are run through the session (AnComunicationDataMng) they call. No serial
    /// port can be opened here (CI has none, and Mono's SerialPort can't open a pseudo-terminal: it sets DTR), so the
    /// instrument's replies are fed to the port manager as its reader passes them on.
    /// </summary>
    [Collection("AcadHost")]
    public class RealTimeTests
    {
        /// <summary>A new job in the engine with its first (empty) celerimetric station, as NewLavoro makes it.</summary>
        private static AnStationCel NewJob()
        {
            CommandHost.Input = new StringReader("");
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            CommandHost.Load(typeof(Program).Assembly);
            Program.Initialize();
            Program.EngineMng = new AnEngineMng();
            var cStations = new List<AnData>();
            Assert.True(AnMenuController.InsertStationCelEmpty(cStations, out string csName));
            Assert.Equal(csName, Assert.Single(cStations).Name);
            return (AnStationCel)cStations[0].Value2;
        }

        /// <summary>A session on a computer whose serial ports are the given ones.</summary>
        private static AnComunicationDataMng NewSession(params string[] acPorts)
        {
            var cMng = new AnComunicationDataMng();
            cMng.SerialPortManager.CurrentSerialSettings.PortNameCollection = acPorts;
            return cMng;
        }

        private static List<Circle> PointCircles()
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Circle>()
                    .Where(c => c.Layer == Settings.Default.LayerCerchiPunti).ToList();
            }
        }

        /// <summary>
        /// "Misura punto" in the measuring dialog: StartMeasure records the measure asked for (point, comment, prism height,
        /// station), then opens the port, which here fails and is reported in a WPF message; then the job gets the port
        /// manager, as the instrument's reply would reach it, on the palette's thread.
        /// </summary>
        private static void Measuring(AnStationCel cStation, string csPoint, Action<AnSerialPortManager> job)
        {
            AnComunicationDataMng cMng = NewSession("COM3");
            cMng.SaveSerialSettings("COM3", "", 9600, (int)AnStopBits.Uno, 8, (int)AnParity.Nessuna);
            Assert.Contains("PresentationFramework", Record.Exception(() => cMng.StartMeasure(csPoint, "spigolo", 1.5, cStation))?.Message ?? "");
            // The palette's thread, to which the measures are handed: this one, running a dispatcher as WPF's do.
            Assert.NotNull(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            Program.m_cMainPalette = new System.Windows.DependencyObject();
            try
            {
                job(cMng.SerialPortManager);
            }
            finally
            {
                Program.m_cMainPalette = null;
            }
        }

        [Fact]
        public void ConfiguredSettingsReachThePort()
        {
            // AnRTConfigDlg's OK saves the port's settings; the session hands them to the port when a measure starts.
            AnComunicationDataMng cMng = NewSession("COM3", "COM4");
            cMng.SaveSerialSettings("com3", "COM4", 19200, (int)AnStopBits.Due, 7, (int)AnParity.Pari);
            RealTimeSettings.Default.Reload();
            Assert.True(cMng.SetSerialSettings());
            AnSerialSettings s = cMng.SerialPortManager.CurrentSerialSettings;
            Assert.Equal(("com3", "COM4", 19200, AnStopBits.Due, 7, AnParity.Pari), (s.PortName, s.PortNameOut, s.BaudRate, s.StopBits, s.DataBits, s.Parity));
        }

        [Fact]
        public void OnlyAListedPortIsTaken()
        {
            // An output port that the computer lacks is skipped; a missing input port stops the setup (with a WPF
            // message, which Mono can't show) and changes nothing.
            AnComunicationDataMng cMng = NewSession("COM3");
            cMng.SaveSerialSettings("COM3", "COM9", 4800, (int)AnStopBits.Uno, 8, (int)AnParity.Nessuna);
            Assert.True(cMng.SetSerialSettings());
            Assert.Equal(("COM3", ""), (cMng.SerialPortManager.CurrentSerialSettings.PortName, cMng.SerialPortManager.CurrentSerialSettings.PortNameOut));

            cMng.SaveSerialSettings("COM9", "", 9600, (int)AnStopBits.Uno, 8, (int)AnParity.Nessuna);
            Assert.Contains("PresentationFramework", Record.Exception(() => cMng.SetSerialSettings())?.Message ?? "");
            Assert.Equal(4800, cMng.SerialPortManager.CurrentSerialSettings.BaudRate);
        }

        [Fact]
        public void RealTimePaletteStopsAtTheWpfPaletteSet()
        {
            // The plug-in menu's button: the palette set first, then the Real Time palette (a WPF control in an
            // ElementHost) in a palette set of its own; under Mono WindowsFormsIntegration can't be loaded.
            Assert.Contains("WindowsFormsIntegration", Record.Exception(() => AnMenuController.RealTimeExecute())?.Message ?? "");
        }

        [Fact]
        public void PortThatDoesNotOpenIsReported()
        {
            var cPort = new AnSerialPortManager();
            cPort.CurrentSerialSettings.PortName = "/dev/norrimex-no-port";
            Assert.False(cPort.StartListening(out string csErr));
            Assert.NotEmpty(csErr);
            Assert.False(cPort.SendData("a\r\n"));
        }

        [Fact]
        public void MeasureFromTheInstrumentBecomesAPointOfTheStation()
        {
            // The measure asked with "Misura punto" arrives (in pieces): horizontal angle, zenith angle, slope distance.
            AnStationCel cStation = NewJob();
            Exception cEx = null;
            Measuring(cStation, "P1", cPort =>
            {
                cPort.DataReceived("100.0000 100.0");
                cEx = Record.Exception(() => cPort.DataReceived("000 25.000\r\n"));
            });
            // The handler ends refreshing the WPF palettes, which Mono can't load.
            Assert.Contains("AnPaletteMainWpf", cEx?.Message ?? "");

            Program.EngineMng.GetStationPoints(cStation, out ObservableCollection<AnGlobalPoint> cPoints);
            AnGlobalPoint cPnt = Assert.Single(cPoints);
            Assert.Equal(("P1", "spigolo", 100.0, 100.0, 25.0, 1.5), (cPnt.Nome, cPnt.Commento, cPnt.Angolo, cPnt.AngZenitale, cPnt.DistInclinata, cPnt.HPrisma));
            Assert.True(Program.EngineMng.GetCoord("P1", out double dX, out double dY, out double dZ, out _));
            Assert.Equal((25.0, 0.0, -1.5), (Math.Round(dX, 6), Math.Round(dY, 6), Math.Round(dZ, 6)));
            Assert.Contains(PointCircles(), c => c.Center.DistanceTo(new Point3d(25, 0, -1.5)) < 1e-6);
        }

        [Fact]
        public void ReplyWithoutDistanceStoresNothing()
        {
            // A reading whose slope distance is missing (0) is reported (WPF message) and no point is stored.
            AnStationCel cStation = NewJob();
            Exception cEx = null;
            Measuring(cStation, "P1", cPort => cEx = Record.Exception(() => cPort.DataReceived("100.0000 100.0000\r\n")));
            Assert.Contains("PresentationFramework", cEx?.Message ?? "");
            Program.EngineMng.GetStationPoints(cStation, out ObservableCollection<AnGlobalPoint> cPoints);
            Assert.Empty(cPoints);
        }

        [Fact]
        public void DeletePointTakesTheMeasureOffTheStation()
        {
            // What the handler does when the new point snaps to a point already there: the new one goes.
            AnStationCel cStation = NewJob();
            Program.EngineMng.AddPointCel(cStation, "P1", "", 100, 100, 25, 0);
            Program.EngineMng.AddPointCel(cStation, "P2", "", 100, 100, 25.01, 0);
            Program.EngineMng.DeletePoint("P2");
            Program.EngineMng.GetStationPoints(cStation, out ObservableCollection<AnGlobalPoint> cPoints);
            Assert.Equal("P1", Assert.Single(cPoints).Nome);
        }
    }
}
