/*
 * Connects the external CSV exporter hook to a writer that builds a semicolon-separated point list
 * and saves it to a file the user picks. Registra assigns ScriviCsv to
 * EsportatoreCsvEsterno.Esporta. Each coordinate system gets its own header row; the two projected
 * systems project every point into a single zone, asking the user to choose when the points fall
 * into several. After saving, Explorer opens with the new file selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GallaTra.Core.Integrazione;
using Microsoft.Win32;

namespace Norrimex.Integrazione;

public static class EsportatoreCsvBridge
{
    public static void Registra()
    {
        EsportatoreCsvEsterno.Esporta = ScriviCsv;
    }

    /// <summary>
    /// Cancelling the save dialog, a failed reload, an empty point list for the projected systems
    /// or a cancelled zone choice all return before any file is written. Exceptions are caught and
    /// discarded, so a failed write or Explorer launch ends the export without a message.
    /// </summary>
    private static void ScriviCsv(
        IReadOnlyList<PuntoDaConvertire> punti,
        SistemaCoordinateEsportazione sistema)
    {
        try
        {
            var sfd = new Microsoft.Win32.SaveFileDialog
            {
                Filter   = "CSV (*.csv)|*.csv",
                FileName = "picchetti.csv"
            };

            // This SaveFileDialog returns a nullable bool, so both false and null end the export.
            if (sfd.ShowDialog() != true) return;

            var sb = new StringBuilder();

            // Only Locale uses the points passed in. The other systems reload points from
            // AnWgs84CoordMng and ignore them.
            if (sistema == SistemaCoordinateEsportazione.Locale)
            {
                sb.AppendLine("nome;x;y;z");
                foreach (var p in punti)
                {
                    // A missing Quota leaves the last column empty, as in "P1;10.000;20.500;";
                    // coordinates get three decimals with a dot separator.
                    var z = p.Quota?.ToString("0.000", CultureInfo.InvariantCulture)
                            ?? "";
                    sb.AppendLine(
                        $"{p.Id};{p.X.ToString("0.000", CultureInfo.InvariantCulture)};{p.Y.ToString("0.000", CultureInfo.InvariantCulture)};{z}");
                }
            }
            else if (sistema == SistemaCoordinateEsportazione.Wgs84Geografiche)
            {
                sb.AppendLine("nome;lat;lon;alt");
                // A false return ends the export, discarding the header already built.
                if (!AnWgs84CoordMng.GetCoordsWgs84Libretto(out List<AnGlobalStationGPS> points))
                    return;
                foreach (var p in points)
                    sb.AppendLine($"{p.Name};{p.Latitudine};{p.Longitudine};{p.Altitudine}");

            }
            else if (sistema == SistemaCoordinateEsportazione.Utm)
            {
                sb.AppendLine("nome;est;nord;alt");
                if (!AnWgs84CoordMng.GetCoordsWgs84Libretto(out List<AnGlobalStationGPS> points))
                    return;

                // Zones are deduplicated and sorted ascending; longitudes 11.5 and 12.5, for
                // example, give zones 32 and 33.
                var zoneDisponibili = points.Select(p => GetUtmZone(p.Longitudine)).Distinct().OrderBy(f => f).ToList();
                
                int zonaSelezionata;
                // One zone is used directly, several need a user choice, and none (an empty point
                // list) ends the export.
                if (zoneDisponibili.Count == 1)
                {
                    zonaSelezionata = zoneDisponibili[0];
                }
                else if (zoneDisponibili.Count > 1)
                {
                    zonaSelezionata = MostraDialogSceltaFuso(zoneDisponibili);
                    // The dialog returns -1 on cancel or when no number can be read from the
                    // chosen item.
                    if (zonaSelezionata == -1) return;
                }
                else return;

                foreach (var p in points)
                {
                    // Every point is projected into the chosen zone, including points whose own
                    // zone differs.
                    AnConvertCoord.ConvertWGS84ToUTM(p.Longitudine, p.Latitudine, zonaSelezionata, out double e, out double n);
                    sb.AppendLine($"{p.Name};{e.ToString("0.000", CultureInfo.InvariantCulture)};{n.ToString("0.000", CultureInfo.InvariantCulture)};{p.Altitudine}");
                }
            }
            else if (sistema == SistemaCoordinateEsportazione.GaussBoaga)
            {
                sb.AppendLine("nome;est;nord;alt");
                if (!AnWgs84CoordMng.GetCoordsWgs84Libretto(out List<AnGlobalStationGPS> points) || points == null || points.Count == 0)
                    return;

                // Unlike the UTM list, these zones keep their order of first appearance, so the
                // picker may list 2 before 1.
                var zoneDisponibili = points.Select(p => GetGaussBoagaZoneGaussBoaga(p.Longitudine)).Distinct().ToList();

                int zonaSelezionata;
                if (zoneDisponibili.Count == 1)
                {
                    zonaSelezionata = zoneDisponibili[0];
                }
                else if (zoneDisponibili.Count > 1)
                {
                    zonaSelezionata = MostraDialogSceltaFusoGaussBoaga(zoneDisponibili);
                    // The Gauss-Boaga picker signals cancel with 0, hence the test against 1
                    // instead of -1.
                    if (zonaSelezionata < 1) return;
                }
                else return;

                foreach (var p in points)
                {
                    AnConvertCoord.ConvertWGS84ToGaussBoaga(p.Longitudine, p.Latitudine, zonaSelezionata, out double e, out double n);
                    sb.AppendLine($"{p.Name};{e.ToString("0.000", CultureInfo.InvariantCulture)};{n.ToString("0.000", CultureInfo.InvariantCulture)};{p.Altitudine.ToString(CultureInfo.InvariantCulture)}");
                }
            }

            // File.WriteAllText replaces any existing file of that name.
            File.WriteAllText(sfd.FileName, sb.ToString(), Encoding.UTF8);

            // The /select switch opens the folder with the saved file highlighted; the path is
            // quoted so spaces in it survive.
            Process.Start(new ProcessStartInfo
            {
                FileName        = "explorer.exe",
                Arguments       = $"/select,\"{sfd.FileName}\"",
                UseShellExecute = true
            });
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Wraps the longitude into -180..180, then counts 6-degree bands from -180 starting at 1: 12.5
    /// gives floor(192.5 / 6) + 1 = 33, and -190 wraps to 170, giving floor(350 / 6) + 1 = 59.
    /// </summary>
    private static int GetUtmZone(double longitudine)
    {
        while (longitudine < -180) longitudine += 360;
        while (longitudine > 180) longitudine -= 360;
        return (int)Math.Floor((longitudine + 180) / 6) + 1;
    }

    /// <summary>
    /// Shows a modal picker listing each zone as "Fuso UTM n" with the first preselected, and
    /// recovers the number by keeping only the digits of the chosen text, so "Fuso UTM 33" yields
    /// 33. Returns -1 on cancel or when no digits are found.
    /// </summary>
    private static int MostraDialogSceltaFuso(List<int> zoneDisponibili)
    {
        using (var dlg = new Form())
        {
            dlg.Text = "Selezione Fuso UTM";
            dlg.Width = 360;
            dlg.Height = 190;
            dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.MaximizeBox = false;
            dlg.MinimizeBox = false;

            var lbl = new Label
            {
                Text = "I punti si estendono su più fusi UTM.\nSeleziona il fuso da utilizzare per la proiezione:",
                Left = 15,
                Top = 15,
                Width = 315,
                Height = 40
            };

            var cmb = new ComboBox
            {
                Left = 15,
                Top = 65,
                Width = 315,
                DropDownStyle = ComboBoxStyle.DropDownList
            };

            foreach (var z in zoneDisponibili)
            {
                cmb.Items.Add($"Fuso UTM {z}");
            }

            if (cmb.Items.Count > 0)
                cmb.SelectedIndex = 0;

            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 140, Top = 110, Width = 90, Height = 28 };
            var btnCancel = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel, Left = 240, Top = 110, Width = 90, Height = 28 };

            dlg.Controls.Add(lbl);
            dlg.Controls.Add(cmb);
            dlg.Controls.Add(btnOk);
            dlg.Controls.Add(btnCancel);
            dlg.AcceptButton = btnOk;
            dlg.CancelButton = btnCancel;

            if (dlg.ShowDialog() == DialogResult.OK && cmb.SelectedIndex != -1)
            {
                var strSelected = cmb.SelectedItem.ToString();
                if (int.TryParse(new string(strSelected.Where(char.IsDigit).ToArray()), out int num))
                {
                    return num;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Splits at longitude 12.0: 11.9 gives 1, while 12.0 and anything larger give 2.
    /// </summary>
    private static int GetGaussBoagaZoneGaussBoaga(double longitudine)
    {
        return longitudine < 12.0 ? 1 : 2;
    }

    /// <summary>
    /// Same modal picker as the UTM one, but it returns the zone by list index instead of parsing
    /// the item text, and returns 0 on cancel.
    /// </summary>
    private static int MostraDialogSceltaFusoGaussBoaga(List<int> zoneDisponibili)
    {
        using (var dlg = new Form())
        {
            dlg.Text = "Selezione Fuso Gauss-Boaga";
            dlg.Width = 380;
            dlg.Height = 190;
            dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.MaximizeBox = false;
            dlg.MinimizeBox = false;

            var lbl = new Label
            {
                Text = "I punti si estendono su entrambi i fusi Gauss-Boaga (Ovest ed Est).\nSeleziona il fuso di proiezione da applicare:",
                Left = 15,
                Top = 15,
                Width = 340,
                Height = 40
            };

            var cmb = new ComboBox
            {
                Left = 15,
                Top = 65,
                Width = 340,
                DropDownStyle = ComboBoxStyle.DropDownList
            };

            foreach (var z in zoneDisponibili)
            {
                cmb.Items.Add($"Gauss-Boaga Fuso {z}");
            }

            if (cmb.Items.Count > 0)
                cmb.SelectedIndex = 0;

            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 160, Top = 110, Width = 90, Height = 28 };
            var btnCancel = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel, Left = 260, Top = 110, Width = 90, Height = 28 };

            dlg.Controls.Add(lbl);
            dlg.Controls.Add(cmb);
            dlg.Controls.Add(btnOk);
            dlg.Controls.Add(btnCancel);
            dlg.AcceptButton = btnOk;
            dlg.CancelButton = btnCancel;

            if (dlg.ShowDialog() == DialogResult.OK && cmb.SelectedIndex != -1)
            {
                return zoneDisponibili[cmb.SelectedIndex];
            }
        }
        return 0;
    }
}
