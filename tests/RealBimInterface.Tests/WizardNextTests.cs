using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using RBInterface;
using RealBimServer;
using Xunit;

// The wizard tests answer every open form and share RBConnect's statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RealBimInterface.Tests
{
    /// <summary>The wizard's Next pressed with nothing chosen: the wizard must not go on as if a choice was made.</summary>
    public class WizardNextTests : IDisposable
    {
        private readonly RealBimService m_cService = new RealBimService();
        private ServiceHost m_cHost;
        private Timer m_cTimer;

        public void Dispose()
        {
            m_cTimer?.Dispose();
            RBConnect.ResetStatus();
            m_cHost?.Close();
        }

        /// <summary>
        /// Starts the service and answers the wizard: each time a page is shown, or stays shown, the next step of its
        /// kind is done (one step a tick); a page with no step left is closed, a message box is closed.
        /// </summary>
        private void Answer(Dictionary<Type, Queue<Action<Form>>> cSteps)
        {
            WindowsFormsSynchronizationContext.AutoInstall = false; // as in RBConnectTests
            m_cHost = Server.Start(m_cService);
            string csUrl = m_cHost.BaseAddresses[0] + "?wsdl";
            cSteps[typeof(RBWizardAForm)] = new Queue<Action<Form>>(new Action<Form>[] { f =>
            {
                Find<TextBox>(f, "csUrl").Text = csUrl;
                Find<TextBox>(f, "csPwd").Text = "segreta";
                Find<Button>(f, "m_btnOk").PerformClick();
            } });
            RBDocument.SelectedProject = null;
            RBDocument.SelectedSlot = null;
            bool bBusy = false;
            m_cTimer = new Timer { Interval = 50 };
            m_cTimer.Tick += (s, e) =>
            {
                // A page whose result is set is closing; it is left alone.
                List<Form> cShown = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.DialogResult == DialogResult.None).ToList();
                foreach (Form f in cShown.Where(f => !cSteps.ContainsKey(f.GetType())))
                    f.Close();
                if (bBusy) return;
                // The step runs after the tick: Mono fires no tick while one runs, and a step may wait on a message box.
                Form cPage = cShown.FirstOrDefault(f => cSteps.ContainsKey(f.GetType()));
                if (cPage == null) return;
                bBusy = true;
                Action<Form> fnStep = cSteps[cPage.GetType()].Count > 0 ? cSteps[cPage.GetType()].Dequeue() : g => g.Close();
                cPage.BeginInvoke((Action)(() => { try { fnStep(cPage); } finally { bBusy = false; } }));
            };
            m_cTimer.Start();
        }

        private static T Find<T>(Form f, string csName) where T : Control
        {
            return (T)f.Controls.Find(csName, true).Single();
        }

        private static Action<Form> Click(string csButton) => f => Find<Button>(f, csButton).PerformClick();

        // Under Mono a page closes (Cancel) once a button with a DialogResult is pressed, even when its handler puts
        // the result back to None; under Windows it stays open until Cancel. Either way the wizard goes no further.
        [Fact]
        public void EmptyProjectList_NextDoesNotGoOnWithoutAProject()
        {
            m_cService.AddAccount("admin", "segreta");
            Answer(new Dictionary<Type, Queue<Action<Form>>>
            {
                [typeof(RBWizardBForm)] = new Queue<Action<Form>>(new[] { Click("m_btnOk"), Click("btnCancel") }),
                [typeof(RBWizardCForm)] = new Queue<Action<Form>>(),
            });

            Assert.Equal(RBStatus.eCancel, RBConnect.DoWizard());
        }

        [Fact]
        public void ProjectWithNoSlots_NextDoesNotSaveWithoutASlot()
        {
            m_cService.AddAccount("admin", "segreta");
            m_cService.AddProject(7, "Cantiere Nord", "03/04/2020", "15/04/2020");
            m_cService.AddProject(9, "Cantiere Sud", "non-data");
            Answer(new Dictionary<Type, Queue<Action<Form>>>
            {
                [typeof(RBWizardBForm)] = new Queue<Action<Form>>(new Action<Form>[]
                {
                    f => { Find<ListBox>(f, "m_cPrjList").SelectedIndex = 1; Click("m_btnOk")(f); },
                }),
                [typeof(RBWizardCForm)] = new Queue<Action<Form>>(new[] { Click("m_btnOk"), Click("btnCancel") }),
            });

            Assert.Equal(RBStatus.eCancel, RBConnect.DoWizard());
        }
    }
}
