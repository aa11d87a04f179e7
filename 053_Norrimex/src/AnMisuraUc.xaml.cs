/*
 * Lets the user pick a measuring station from a combo box and record measured points for it.
 * Points can be taken one at a time in a prompt loop, or in bulk from the vertices of a selected
 * polyline. The station list comes from the engine's libretto and is shown by its Name property.
 * Each station's Value decides whether points go to MeasureGPS or MeasureCEL. Changing station
 * sends an Escape character to the prompt, and the search box hands a typed point name to the
 * engine's FindPoint.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnMisuraUc.xaml
    /// </summary>
    public partial class AnMisuraUc : UserControl
    {
        public AnMisuraUc()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Loads the libretto, turns it into station entries and passes them to the list overload.
        /// </summary>
        public void InitializeControls()
        {
            List<AnJobs.AnObject> libretto;
            Program.EngineMng.GetLibretto(out libretto);

            List<AnData> stationsList;
            Program.EngineMng.GetStationsList(libretto, out stationsList);

            InitializeControls(stationsList);
        }
        public void InitializeControls(List<AnData> cStationsList)
        {
            this.m_txtNomePunto.Text = "";

            this.m_cmbStations.DisplayMemberPath = "Name";

            this.m_cmbStations.ItemsSource = cStationsList;
            // An empty list leaves SelectedIndex at -1, which makes both measuring buttons return
            // without doing anything.
            if (this.m_cmbStations.Items.Count > 0)
                this.m_cmbStations.SelectedIndex = 0;

        }
        private void m_btnCampiona_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_cmbStations.SelectedIndex == -1)
                return;
            AnData station = this.m_cmbStations.SelectedItem as AnData;
            string station_name = station.Name;
            bool isCel = true;
            List<AnJobs.AnPoint3d> selPointList;
            int iRetP = Program.PromptMng.SelectPolyline(out selPointList);
            // A positive return regenerates the drawing and stops; a null point list also stops,
            // but without regenerating.
            if (iRetP > 0)
            {
                Program.PromptMng.Regen();
                return;
            }
            if (selPointList == null)
                return;
            string pointName = "";
            foreach (AnJobs.AnPoint3d p in selPointList)
            {
                // Reset on each pass because the name is passed by ref and the measuring call may
                // fill it in.
                pointName = "";
                if ((station.Value.ToString() == "GPS"))
                    Program.EngineMng.MeasureGPS(station_name, ref pointName, "", p.X, p.Y, p.Z, 0, true);
                else
                    Program.EngineMng.MeasureCEL(station_name, ref pointName, "", p.X, p.Y, p.Z, 0, isCel);
            }
            Program.PromptMng.Regen();
        }
        private void m_btnMisura_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_cmbStations.SelectedIndex == -1)
                return;
            AnData station = this.m_cmbStations.SelectedItem as AnData;
            string sStation_name = station.Name;
            bool bGPS = false;
            if ((station.Value.ToString() == "GPS"))
                bGPS = true;
            bool isCel = true;
            // Repeats until SelectPoint returns anything other than 0 or the optional dialog is
            // cancelled, so the user can measure several points in a row.
            while (true)
            {
                AnJobs.AnPoint3d pt;
                int iRetP = Program.PromptMng.SelectPoint("Selezionare un punto:", false, null, out pt);
                if (iRetP != 0)
                    return;
                double z = pt.Z;
                double hp = 0;
                string sComment = "";
                string sPointName = Program.EngineMng.GetNextPointName(sStation_name);
                // When this setting is on, the dialog lets the user change the proposed name, the
                // elevation taken from the picked point, a comment and the prism height before
                // measuring.
                if (Norrimex.Properties.Settings.Default.IsElabPianoQ)
                {
                    AnPuntoQuotatoDlg dlg = new AnPuntoQuotatoDlg(sPointName, z, bGPS);
                    if (!Program.ShowDialog(dlg))
                        return;

                    sPointName = dlg.PointName;
                    sComment = dlg.Commento;
                    z = dlg.Quota;
                    hp = dlg.HPrisma;
                }
                if (!bGPS)
                {
                    Program.EngineMng.MeasureCEL(sStation_name, ref sPointName, sComment, pt.X, pt.Y, z, hp, isCel);
                    // Only the CEL path shows the name returned by ref.
                    this.m_txtNomePunto.Text = sPointName;
                }
                else
                    Program.EngineMng.MeasureGPS(sStation_name, ref sPointName, sComment, pt.X, pt.Y, z, hp, true);
            }
        }
        private void m_btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindPoint();
        }
        private void FindPoint()
        {
            string sPointName = m_txtPointName.Text;
            if (string.IsNullOrEmpty(sPointName))
                return;
            Program.EngineMng.FindPoint(sPointName);
        }

        private void m_txtPointName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                m_txtPointName.SelectAll();
                FindPoint();
            }
        }

        private void m_cmbStations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Character 27 is Escape, so switching station cancels whatever command the prompt is
            // running.
            Program.PromptMng.SendCommand(((char)27).ToString());
        }
    }
}
