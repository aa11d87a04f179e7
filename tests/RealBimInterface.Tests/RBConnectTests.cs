using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Windows.Forms;
using RBInterface;
using RealBimInterface;
using RealBimServer;
using Xunit;

namespace RealBimInterface.Tests
{
    /// <summary>
    /// The client against the local stand-in service on 127.0.0.1; the service URL is the one the
    /// user gives in the wizard (and that the client then keeps in its settings).
    /// </summary>
    public class RBConnectTests : IDisposable
    {
        private readonly RealBimService m_cService = new RealBimService();
        private readonly ServiceHost m_cHost;
        private readonly string m_csUrl;
        private Timer m_cTimer;

        public RBConnectTests()
        {
            // Under Mono a synchronous service call from a thread holding a WinForms context waits for a reply
            // posted to that context, which nothing pumps: the wizard's forms install none.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            m_cService.AddAccount("admin", "segreta");
            m_cService.AddProject(7, "Cantiere Nord", "03/04/2020", "non-data", "15/04/2020");
            m_cService.AddProject(9, "Cantiere Sud");
            m_cHost = Server.Start(m_cService);
            m_csUrl = m_cHost.BaseAddresses[0] + "?wsdl";
        }

        public void Dispose()
        {
            m_cTimer?.Dispose();
            RBConnect.ResetStatus();
            m_cHost.Close();
        }

        /// <summary>Answers each wizard page as a user would, while ShowDialog waits.</summary>
        private void Answer(Action<Form> cAct)
        {
            var cDone = new HashSet<Form>();
            // A timer, not Application.Idle: Mono may raise no Idle while a modal dialog waits.
            var cTimer = m_cTimer = new Timer { Interval = 50 };
            cTimer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.Visible && cDone.Add(f))
                    {
                        // a form the test doesn't expect (a message box) is closed, so the run fails instead of waiting
                        try { cAct(f); }
                        catch (Exception) { f.Close(); }
                    }
            };
            cTimer.Start();
        }

        private static T Find<T>(Form f, string csName) where T : Control
        {
            return (T)f.Controls.Find(csName, true).Single();
        }

        [Fact]
        public void DoWizard_ThenDoConnectAndAddFile_UploadsToTheChosenProjectAndSlot()
        {
            RBConnect.SetSerial("demo");
            Answer(f =>
            {
                if (f is RBWizardAForm)
                {
                    Assert.EndsWith(".bimhost.example/realbim/services?wsdl", Find<TextBox>(f, "csUrl").Text);
                    Find<TextBox>(f, "csUrl").Text = m_csUrl;
                    Find<TextBox>(f, "csPwd").Text = "segreta";
                }
                else if (f is RBWizardBForm)
                    Find<ListBox>(f, "m_cPrjList").SelectedIndex = 0;
                else if (f is RBWizardCForm)
                    Find<ListBox>(f, "m_cSlotList").SelectedIndex = 1;
                Find<Button>(f, "m_btnOk").PerformClick();
            });

            Assert.Equal(RBStatus.eOk, RBConnect.DoWizard());
            Assert.Equal("Cantiere Nord", RBConnect.ProjectName);
            Assert.Equal("15-4-2020", RBConnect.Slot);
            Assert.Equal(0, RBConnect.Status);

            // A new session starts from the saved settings.
            RBDocument.Url = RBDocument.Login = RBDocument.Pwd = string.Empty;
            Assert.Equal(RBStatus.eOk, RBConnect.DoConnect());
            Assert.Equal("segreta", RBDocument.Pwd);
            Assert.Equal(7, RBDocument.PrjectRestoreId);

            string csFile = Path.Combine(Path.GetTempPath(), "rb-ortho-" + Guid.NewGuid().ToString("N") + ".tif");
            File.WriteAllBytes(csFile, new byte[] { 1, 2, 3, 250 });
            try
            {
                Assert.Equal(RBStatus.eOk, RBConnect.AddFileEx(csFile));
            }
            finally
            {
                File.Delete(csFile);
            }
            Upload cUp = m_cService.Uploads.Single();
            Assert.Equal(7, cUp.ProjectId);
            Assert.Equal(Path.GetFileName(csFile), cUp.FileName);
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, cUp.Bytes);
            Assert.Equal(RBFileId.eOrtho, cUp.Type);
            Assert.StartsWith("2020-04-15", cUp.Date);
            Assert.Equal("admin", cUp.User);
        }

        [Fact]
        public void Connect_ReportsBadLoginAndUnreachableService()
        {
            Assert.Equal(RBStatus.eBadLogin, RBConnect.Connect(m_csUrl, "admin", "sbagliata"));

            var cProbe = new TcpListener(IPAddress.Loopback, 0);
            cProbe.Start();
            int nPort = ((IPEndPoint)cProbe.LocalEndpoint).Port;
            cProbe.Stop();
            Assert.Equal(RBStatus.eFailConnection, RBConnect.Connect("http://127.0.0.1:" + nPort + "/realbim/services?wsdl", "admin", "segreta"));
        }

        [Fact]
        public void AddFile_RefusesMissingProjectSlotOrPath()
        {
            RBDocument.SelectedSlot = new DateTime(2020, 4, 3);
            Assert.Equal(RBStatus.eBadParameter, RBConnect.AddFile("x.pdf", 0, RBFileId.ePdf));
            Assert.Equal(RBStatus.eBadParameter, RBConnect.AddFile(" ", 7, RBFileId.ePdf));
            RBDocument.SelectedSlot = null;
            Assert.Equal(RBStatus.eBadParameter, RBConnect.AddFile("x.pdf", 7, RBFileId.ePdf));
        }

        [Fact]
        public void Projects_CastFrom_ReadsFixedDatesDayFirstAndSkipsBadOnes()
        {
            Assert.Equal(RBStatus.eOk, RBConnect.Connect(m_csUrl, "admin", "segreta"));
            Assert.Equal(RBStatus.eOk, RBConnect.Projects(out var cItems));

            var cProjects = RealBimInterface.Object.RBProject.CastFrom(cItems);
            Assert.Equal(new[] { "Cantiere Nord", "Cantiere Sud" }, cProjects.Select(p => p.Title));
            Assert.True(cProjects[0].IsFixed);
            Assert.Equal(new[] { new DateTime(2020, 4, 3), new DateTime(2020, 4, 15) }, cProjects[0].CustomDates);
            Assert.False(cProjects[1].IsFixed);
            Assert.Empty(cProjects[1].CustomDates);
        }
    }
}
