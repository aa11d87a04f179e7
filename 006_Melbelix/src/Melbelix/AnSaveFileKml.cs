/*
 * Exports the libretto to a KML file the user picks in a save dialog. It reads the libretto, and
 * when the data is not GPS it first runs FindFiduciali and needs at least two results. It then
 * converts the libretto to KML text and writes it to the chosen path. Any exception is shown in a
 * message box and not passed on.
 */
using System;
using System.Windows.Forms;

namespace Melbelix
{
    class AnSaveFileKml
    {
        public AnSaveFileKml()
        {
        }

        public void SaveFile()
        {
            try
            {
                SaveFileDialog sav = new SaveFileDialog();
                sav.Filter = "Kml files|*.kml";

                // Cancel returns before anything is read or written.
                if (sav.ShowDialog() == DialogResult.Cancel)
                    return;

                String csFileName = sav.FileName;
                Libretto cLibretto = new Libretto();
                cLibretto.ReadLibretto();

                if (!cLibretto.IsGps())
                {
                    //Carica punti fiduciali prima di procedere
                    AnProgressBar2 anProgressbar = new AnProgressBar2("Caricamento Punti", "Ricerca Coordinate Punti Fiduciali in corso...");
                    anProgressbar.Show();
                    // DoEvents lets the progress window paint before FindFiduciali blocks the UI
                    // thread.
                    System.Windows.Forms.Application.DoEvents();

                    int iFidCount = cLibretto.FindFiduciali();

                    anProgressbar.Close();

                    // Zero or one point found aborts with a warning, and no file is created.
                    if (iFidCount < 2)
                    {
                        MessageBox.Show("Attenzione punti Fiduciali non trovati!");
                        return;
                    }

                }

                String csContenutokml = "";

                // ConvertLibrettoToKml fills csContenutokml through ref; a false result stops
                // before the target file is opened, so no empty file is left behind.
                if (!cLibretto.ConvertLibrettoToKml(ref csContenutokml))
                {
                    MessageBox.Show("Attenzione errore esportazione libretto!");
                    return;
                }

                // StreamWriter creates the chosen file or overwrites it.
                System.IO.StreamWriter file = new System.IO.StreamWriter(csFileName);
                file.Write(csContenutokml);
                file.Flush();
                file.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }
}
