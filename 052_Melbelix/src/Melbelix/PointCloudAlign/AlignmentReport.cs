/*
 * Collects the inputs and outcome of one point cloud alignment or calibration run in settable
 * properties, then renders them as a single self-contained HTML page with inline CSS and SVG plan
 * views. Save builds the file name from the start time and the mode, walks CandidateFolders in
 * priority order and writes the BuildHtml output to the first folder that accepts it, keeping the
 * last exception message in SaveError. BuildHtml reads Result and Options once, formats numbers
 * with N, Pc and Pt, and appends rows through Row, Card, Check and CloudRow, all of which
 * HTML-encode their text with H. The static Folder and AutoOpen settings are shared by every
 * instance, and TryOpen hands a path to the Windows shell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;

namespace Melbelix.PointCloudAlign
{
    /// <summary>
    /// The caller fills the properties during a run; properties left unset don't break rendering,
    /// because null clouds print "n.d." and a null Options or Result drops the sections that depend
    /// on them.
    /// </summary>
    public sealed class AlignmentReport
    {
        // ============================================================
        // OPZIONI GLOBALI DEL REPORT
        // ============================================================

        /// <summary>
        /// Cartella in cui salvare i report .html. Se null si usano le
        /// candidate di default (sottocartella "Report allineamento"
        /// accanto al .dwg, poi %TEMP%).
        /// </summary>
        public static string Folder { get; set; } = null;

        /// <summary>Apre automaticamente il report dopo aver completato
        /// l'operazione (allineamento o calibrazione).</summary>
        public static bool AutoOpen { get; set; } = true;

        /// <summary>
        /// Apre un file (report html o cartella) col viewer di Windows.
        /// Torna null se OK, altrimenti il messaggio di errore.
        /// </summary>
        public static string TryOpen(string path)
        {
            // Any exception from the launch is turned into its message, so callers can show the
            // text instead of handling the exception.
            try
            {
                // With UseShellExecute the shell chooses the program associated with the path, so
                // an .html file opens in the default browser and a folder opens in Explorer.
                Process.Start(new ProcessStartInfo(path)
                { UseShellExecute = true });
                return null;
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Switches the file name word, the page title and the command name shown in the header
        /// between calibration and alignment.
        /// </summary>
        public bool CalibrationMode { get; set; }

        /// <summary>
        /// Captured once when the object is built and reused for the file name and the header, so
        /// repeated Save calls produce the same name.
        /// </summary>
        public DateTime Started { get; } = DateTime.Now;
        public string DrawingName { get; set; } = "";
        public string AutoCadVersion { get; set; } = "";
        public string PluginVersion { get; set; } = "";
        public string Units { get; set; } = "";
        /// <summary>
        /// Default overlap-area text, shown when the caller does not narrow the area.
        /// </summary>
        public string Area { get; set; } = "Intere nuvole (parte visibile)";

        /// <summary>
        /// Each of these may stay null; BuildHtml tests each one before use.
        /// </summary>
        public CloudInfo First { get; set; }
        public CloudInfo Second { get; set; }
        public AlignOptions Options { get; set; }
        public ExportStats FirstExport { get; set; }
        public ExportStats SecondExport { get; set; }
        public RegistrationResult Result { get; set; }

        /// <summary>
        /// With no Error, true gives the green "Applicato" badge and false gives the amber "Non
        /// applicato" badge.
        /// </summary>
        public bool Applied { get; set; }
        /// <summary>
        /// A non-null SecondBefore alone adds the pose table; if SecondAfter is null, its "Dopo"
        /// row reads "non applicato".
        /// </summary>
        public EntityPose SecondBefore { get; set; }
        public EntityPose SecondAfter { get; set; }
        /// <summary>
        /// Default outcome text, so a run that stops early still shows a meaningful decision line.
        /// </summary>
        public string Decision { get; set; } = "Operazione non completata";
        /// <summary>
        /// Any non-null value, even an empty string, forces the red "Errore" badge whatever Applied
        /// says.
        /// </summary>
        public string Error { get; set; }
        public double TotalSeconds { get; set; }

        /// <summary>Messaggio dell'ultimo errore di salvataggio.</summary>
        public string SaveError { get; private set; }

        /// <summary>
        /// Salva il report HTML nella prima cartella candidata scrivibile
        /// e torna il percorso (null se non riesce in nessuna).
        /// </summary>
        public string Save(Document doc)
        {
            // The timestamp has one-second resolution, so two reports of the same mode started in
            // the same second share a name, and the later write replaces the earlier one in the
            // same folder.
            string fileName = "Report_" +
                (CalibrationMode ? "Calibrazione" : "Allineamento") +
                "_" + Started.ToString("yyyyMMdd_HHmmss") + ".html";
            // Folders are tried in order and the first successful write returns at once, so later
            // candidates are only created when earlier ones fail.
            foreach (string dir in CandidateFolders(doc))
            {
                try
                {
                    // Creating a folder that already exists does nothing; a failure here or in the
                    // write drops to the catch and moves on to the next candidate.
                    Directory.CreateDirectory(dir);
                    string p = Path.Combine(dir, fileName);
                    // BuildHtml runs again on each attempt. UTF8Encoding(false) writes no byte
                    // order mark; the page declares utf-8 in its own meta tag, which the °, × and
                    // accented labels need.
                    File.WriteAllText(p, BuildHtml(), new UTF8Encoding(false));
                    return p;
                }
                catch (System.Exception ex)
                {
                    // SaveError is never reset, neither on success nor at the start of Save, so it
                    // holds the most recent failed attempt of any call.
                    SaveError = ex.Message;
                }
            }
            // Null means every candidate failed; SaveError then holds the message from the last
            // folder tried, the temp folder.
            return null;
        }

        // Candidate in ordine di priorita':
        // 1. cartella scelta dall'utente (Folder);
        // 2. sottocartella accanto al .dwg attivo;
        // 3. %TEMP%.
        private static IEnumerable<string> CandidateFolders(Document doc)
        {
            // An empty string counts as unset, so this candidate is skipped.
            if (!string.IsNullOrEmpty(Folder))
                yield return Folder;
            string dwgDir = null;
            // Any exception while reading the document name, including a null doc, only removes
            // the drawing-folder candidate.
            try
            {
                string dn = doc.Name;
                // Only a rooted name yields a directory; a bare file name without a path skips
                // this candidate.
                if (!string.IsNullOrEmpty(dn) &&
                    System.IO.Path.IsPathRooted(dn))
                    dwgDir = Path.GetDirectoryName(dn);
            }
            catch { }
            if (!string.IsNullOrEmpty(dwgDir))
                yield return Path.Combine(dwgDir, "Report allineamento");
            // The temp folder is always yielded last, so at least one candidate exists even when
            // doc is null.
            yield return Path.Combine(Path.GetTempPath(), "AnPointRegistration_Reports");
        }

        // ============================================================
        // HTML
        // ============================================================

        private const string Css = "body{font-family:Segoe UI,Arial,sans-serif;color:#1f2937;margin:0;background:#f3f4f6}" +
            ".page{max-width:980px;margin:0 auto;padding:24px;background:#fff}h1{font-size:22px;margin:0 0 4px;color:#1e3a8a}" +
            "h2{font-size:16px;margin:26px 0 8px;color:#1e3a8a;border-bottom:2px solid #3b82f6;padding-bottom:4px}" +
            ".meta{color:#6b7280;font-size:12px}" +
            "table{border-collapse:collapse;width:100%;font-size:12.5px;margin:6px 0}" +
            "th,td{border:1px solid #d1d5db;padding:5px 8px;text-align:left;vertical-align:top}" +
            "th{background:#eff6ff}.num{text-align:right;font-variant-numeric:tabular-nums}" +
            ".badge{display:inline-block;padding:4px 12px;border-radius:12px;font-weight:600;font-size:13px}" +
            ".ok{background:#dcfce7;color:#166534}.warn{background:#fef3c7;color:#92400e}.bad{background:#fee2e2;color:#991b1b}" +
            ".cards{display:flex;flex-wrap:wrap;gap:10px;margin:10px 0}" +
            ".card{flex:1 1 140px;border:1px solid #d1d5db;border-radius:8px;padding:8px 12px}" +
            ".card b{display:block;font-size:20px;color:#1e3a8a}.card span{font-size:11.5px;color:#6b7280}" +
            ".svgs{display:flex;flex-wrap:wrap;gap:12px}.svgs figure{margin:0;flex:1 1 440px}" +
            ".svgs figcaption{font-size:12px;color:#6b7280}" +
            "pre{background:#111827;color:#e5e7eb;padding:10px;border-radius:6px;font-size:11px;overflow:auto;max-height:520px}" +
            "details{margin:8px 0}summary{cursor:pointer;font-weight:600}" +
            ".mono{font-family:Consolas,monospace}.pass{color:#166534;font-weight:600}.fail{color:#991b1b;font-weight:600}" +
            ".info{color:#6b7280}";

        /// <summary>
        /// Every label and caller-supplied string passes through here before reaching the markup;
        /// null becomes an empty string.
        /// </summary>
        private static string H(string s)
        {
            return WebUtility.HtmlEncode(s ?? "");
        }

        /// <summary>
        /// NaN and infinities print "n.d."; the invariant culture keeps a dot as decimal separator,
        /// e.g. N(1.23456) gives "1.235".
        /// </summary>
        private static string N(double v, int d = 3)
        {
            if (double.IsNaN(v) || double.IsInfinity(v))
                return "n.d.";
            return v.ToString("F" + d, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns a fraction into a percentage with one decimal, e.g. 0.8734 gives "87.3 %". Only
        /// NaN maps to "n.d." here.
        /// </summary>
        private static string Pc(double v)
        {
            if (double.IsNaN(v))
                return "n.d.";
            return (v * 100.0).ToString("F1", CultureInfo.InvariantCulture) + " %";
        }

        /// <summary>
        /// The coordinates are joined with " ; ", which stays apart from the dot decimals N
        /// produces.
        /// </summary>
        private static string Pt(Point3d p)
        {
            return N(p.X, 3) + " ; " + N(p.Y, 3) + " ; " + N(p.Z, 3);
        }

        /// <summary>
        /// Key and value are both encoded, so characters such as &lt; or &amp; in option text
        /// appear literally.
        /// </summary>
        private static void Row(StringBuilder sb, string k, string v)
        {
            sb.Append("<tr><th>").Append(H(k)).Append("</th><td>")
              .Append(H(v)).Append("</td></tr>");
        }

        /// <summary>
        /// Builds the page in a fixed order: header, outcome badge, then for a successful result
        /// the cards, acceptance checks, transform and previews, followed by the cloud table,
        /// parameters, candidates and footer.
        /// </summary>
        public string BuildHtml()
        {
            // The capacity only presizes the buffer; longer pages still grow normally.
            StringBuilder sb = new StringBuilder(98 * 1024);
            RegistrationResult res = Result;
            AlignOptions opt = Options;

            string title = CalibrationMode
                ? "Report di allineamento e calibrazione di nuvole di punti"
                : "Report di allineamento di nuvole di punti";
            // Badge precedence: an error wins, then Applied; otherwise the badge is amber.
            string badgeClass = Error != null ? "bad"
                : (Applied ? "ok" : "warn");
            sb.Append("<!DOCTYPE html><html lang=\"it\"><head><meta charset=\"utf-8\"><title>")
              .Append(H(title)).Append("</title><style>")
              .Append(Css).Append("</style></head><body><div class=\"page\">");

            sb.Append("<h1>").Append(H(title)).Append("</h1>");
            // The date and time separators in this pattern follow the current culture, unlike the
            // invariant numbers elsewhere.
            sb.Append("<div class=\"meta\">").Append(H(
                Started.ToString("dd/MM/yyyy HH:mm:ss") + " · disegno: " + DrawingName +
                " · comando: " + (CalibrationMode ? "ANCALIBRATECLOUD" : "ANALIGNCLOUDS") +
                " · AnPointRegistration v" + PluginVersion + " · AutoCAD " + AutoCadVersion +
                " · durata " + N(TotalSeconds, 1) + " s"))
              .Append("</div>");

            // Esito
            sb.Append("<h2>Esito</h2><p><span class=\"badge ").Append(badgeClass).Append("\">")
              .Append(Error != null ? "Errore" : Applied ? "Applicato" : "Non applicato")
              .Append("</span> ").Append(H(Decision))
              .Append("</p>");
            if (Error != null)
                sb.Append("<p class=\"fail\">").Append(H(Error)).Append("</p>");

            // Riepilogo risultato
            if (res != null && res.Success)
            {
                // The Z rotation is the angle of the transform's X axis projected on XY, in
                // degrees. An X axis of (0,1,0) gives 90°, and a uniform scale does not change the
                // angle.
                CoordinateSystem3d cs = res.Transform.CoordinateSystem3d;
                double rot = Math.Atan2(cs.Xaxis.Y, cs.Xaxis.X) * 180.0 / Math.PI;
                sb.Append("<div class=\"cards\">");
                Card(sb, Pc(res.EffectiveOverlap), "qualità di sovrapposizione");
                // The card multiplies Rmse by 100 and labels it cm, so 0.0123 shows "1.23 cm",
                // while the acceptance table prints the raw 0.0123.
                Card(sb, N(res.Rmse * 100.0, 2) + " cm", "RMSE (inlier)");
                Card(sb, N(rot, 3) + "°", "rotazione attorno a Z");
                // The scale card appears only when scale was estimated; the bracket shows the
                // deviation, e.g. 1.0025 gives "1.00250 (0.25 %)".
                if (opt != null && opt.EstimateScale)
                    Card(sb, N(res.Scale, 5) + " (" +
                        N((res.Scale - 1.0) * 100.0, 2) + " %)",
                        "fattore di scala");
                Card(sb, N(res.AmbiguityRatio, 2), "ambiguità (rapporto)");
                Card(sb, res.Iterations + (res.Converged ? "" : " (non convergente)"),
                    "iterazioni ICP");
                sb.Append("</div>");

                // Verifiche di accettazione
                sb.Append("<h2>Verifiche di accettazione</h2>");
                sb.Append("<table><tr><th>Criterio</th><th>Valore</th><th>Soglia</th><th>Esito</th></tr>");
                // Without Options the table keeps its header and only the two informational rows.
                if (opt != null)
                {
                    // Each check compares the result with its option threshold; a NaN value always
                    // fails, because every comparison with NaN is false.
                    Check(sb, "Qualità di sovrapposizione (media geometrica muri × area comune)",
                        Pc(res.EffectiveOverlap), "≥ " + Pc(opt.MinOverlap),
                        res.EffectiveOverlap >= opt.MinOverlap);
                    Check(sb, "RMSE dei punti corrispondenti",
                        N(res.Rmse, 4), "≤ " + N(opt.FinalMaxDistance, 3),
                        res.Rmse <= opt.FinalMaxDistance);
                    // Lower is better here: a ratio of 0.40 passes against a threshold of 0.70.
                    Check(sb, "Ambiguità (secondo miglior assetto / migliore)",
                        N(res.AmbiguityRatio, 2), "≤ " + N(opt.MaxAmbiguity, 2),
                        res.AmbiguityRatio <= opt.MaxAmbiguity);
                    // The deviation is taken as an absolute value, so a scale of 0.997 gives
                    // 0.003, shown as 0.3 % and compared as a fraction with MaxScaleDeviation.
                    if (opt.EstimateScale)
                        Check(sb, "Deviazione del fattore di scala da 1",
                            Pc(Math.Abs(res.Scale - 1.0)),
                            "≤ " + Pc(opt.MaxScaleDeviation),
                            Math.Abs(res.Scale - 1.0) <= opt.MaxScaleDeviation);
                }
                sb.Append("<tr><td>Sovrapposizione complessiva / entro il box della prima nuvola / sui muri</td><td colspan=\"2\">")
                  .Append(H(Pc(res.Overlap) + " / " + Pc(res.OverlapInBox) + " / " + Pc(res.WallOverlap)))
                  .Append("</td><td class=\"info\">informativo</td></tr>");
                sb.Append("<tr><td>Convergenza dell'ICP</td><td colspan=\"2\">")
                  .Append(res.Converged ? "convergente"
                      : "non convergente (limite di iterazioni)")
                  .Append("</td><td class=\"info\">informativo</td></tr></table>");

                // Trasformazione
                sb.Append("<h2>Trasformazione</h2>");
                sb.Append("<table><tr><th>Rotazione attorno a Z</th><td>").Append(N(rot, 4)).Append("°</td>")
                  .Append("<th>Fattore di scala</th><td>").Append(N(res.Scale, 6)).Append("</td></tr></table>");
                // The loops read the 16 values as four consecutive groups of four, one table row
                // per group.
                double[] m = res.Transform.ToArray();
                sb.Append("<table class=\"mono\"><tr><th colspan=\"4\">Matrice 4×4 (coordinate WCS, applicata alla seconda nuvola)</th></tr>");
                for (int r = 0; r < 4; r++)
                {
                    sb.Append("<tr>");
                    for (int c = 0; c < 4; c++)
                        sb.Append("<td class=\"num\">").Append(N(m[r * 4 + c], 6)).Append("</td>");
                    sb.Append("</tr>");
                }
                sb.Append("</table>");
                if (SecondBefore != null)
                {
                    sb.Append("<table><tr><th>Seconda nuvola</th><th>Punto di inserimento (X ; Y ; Z)</th><th>Rotazione</th><th>Scala</th></tr>");
                    sb.Append("<tr><td>Prima</td><td class=\"mono\">").Append(H(Pt(SecondBefore.Location))).Append("</td><td>")
                      .Append(N(SecondBefore.RotationDeg, 3)).Append("°</td><td>").Append(N(SecondBefore.Scale, 6)).Append("</td></tr>");
                    if (SecondAfter != null)
                        sb.Append("<tr><td>Dopo</td><td class=\"mono\">").Append(H(Pt(SecondAfter.Location))).Append("</td><td>")
                          .Append(N(SecondAfter.RotationDeg, 3)).Append("°</td><td>").Append(N(SecondAfter.Scale, 6)).Append("</td></tr>");
                    else
                        sb.Append("<tr><td>Dopo</td><td colspan=\"3\" class=\"info\">non applicato</td></tr>");
                    sb.Append("</table>");
                }

                // Vista prima/dopo (se abbiamo gli anteprima)
                if (res.PreviewFixed != null && res.PreviewMoving != null &&
                    res.PreviewFixed.Length > 2 && res.PreviewMoving.Length > 2)
                {
                    sb.Append("<h2>Vista in pianta prima e dopo</h2><div class=\"svgs\">");
                    // The first figure passes no transform, so the second cloud is drawn where it
                    // was. The second figure applies res.Transform. Each figure computes its own
                    // bounds, so the two may use different scales.
                    sb.Append("<figure>")
                      .Append(Svg(res.PreviewFixed, res.PreviewMoving, null))
                      .Append("<figcaption>Prima: seconda nuvola nella posizione originale</figcaption></figure>");
                    sb.Append("<figure>")
                      .Append(Svg(res.PreviewFixed, res.PreviewMoving, res.Transform))
                      .Append("<figcaption>Dopo: seconda nuvola con la trasformazione calcolata</figcaption></figure>");
                    sb.Append("</div><div class=\"meta\">Blu: prima nuvola (riferimento). Arancione: seconda nuvola. Campione di punti, proiezione su XY.</div>");
                }
            }
            else if (res != null)
            {
                // A failed result without its own message falls back to a generic text.
                sb.Append("<p class=\"fail\">")
                  .Append(H(res.Failure ?? "Allineamento non riuscito"))
                  .Append("</p>");
            }

            // Nuvole
            sb.Append("<h2>Nuvole di punti</h2>");
            sb.Append("<table><tr><th></th><th>Prima nuvola (riferimento)</th><th>Seconda nuvola</th></tr>");
            // CloudRow prints "n.d." for any null value, covering a missing cloud or a missing
            // field.
            CloudRow(sb, "File", First?.File, Second?.File);
            CloudRow(sb, "Handle", First?.Handle, Second?.Handle);
            CloudRow(sb, "Punto di inserimento",
                First == null ? null : Pt(First.Location),
                Second == null ? null : Pt(Second.Location));
            CloudRow(sb, "Rotazione / scala",
                First == null ? null : N(First.RotationDeg, 3) + "° / " + N(First.Scale, 6),
                Second == null ? null : N(Second.RotationDeg, 3) + "° / " + N(Second.Scale, 6));
            CloudRow(sb, "Ritagli (crop)",
                First == null ? null : First.Crops.ToString(),
                Second == null ? null : Second.Crops.ToString());
            CloudRow(sb, "Estensione nativa", First?.NativeExtents, Second?.NativeExtents);
            CloudRow(sb, "Estensione geometrica", First?.GeomExtents, Second?.GeomExtents);
            // These counts use "N0" in the current culture, with its group separators, unlike the
            // invariant culture used for MaxPointsPerCloud below.
            CloudRow(sb, "Punti esportati / nell'area / usati",
                FirstExport == null ? null : FirstExport.PointsRead.ToString("N0") + " / " +
                    FirstExport.PointsInRegion.ToString("N0") + " / " +
                    FirstExport.PointsKept.ToString("N0"),
                SecondExport == null ? null : SecondExport.PointsRead.ToString("N0") + " / " +
                    SecondExport.PointsInRegion.ToString("N0") + " / " +
                    SecondExport.PointsKept.ToString("N0"));
            sb.Append("</table>");
            sb.Append("<p class=\"meta\">Area di sovrapposizione: ").Append(H(Area))
              .Append(". Unità del disegno: ").Append(H(Units)).Append(".</p>");

            // Parametri usati
            if (opt != null)
            {
                sb.Append("<h2>Parametri</h2><table>");
                Row(sb, "Modalità", opt.Mode.ToString());
                Row(sb, "Ricerca grossolana", opt.Coarse.ToString());
                Row(sb, "Voxel", N(opt.VoxelSize, 3));
                Row(sb, "Distanza di corrispondenza (iniziale → finale)",
                    N(opt.InitialMaxDistance, 3) + " → " + N(opt.FinalMaxDistance, 3));
                Row(sb, "Frazione di coppie tenute (trim)", N(opt.TrimFraction, 2));
                Row(sb, "Iterazioni massime per fase", opt.MaxIterations.ToString());
                Row(sb, "Punti massimi per nuvola", opt.MaxPointsPerCloud.ToString("N0", CultureInfo.InvariantCulture));
                Row(sb, "ICP in due fasi (prima i muri)", opt.WallFirst ? "sì" : "no");
                Row(sb, "Passo punto-piano", opt.PointToPlane ? "sì" : "no");
                Row(sb, "Muri selezionati dalle normali", opt.WallByNormals ? "sì" : "no");
                // The range is a fraction shown as a whole percentage, e.g. 0.05 gives "±5 %".
                Row(sb, "Stima della scala", opt.EstimateScale ? "sì (intervallo atteso ±" + N(opt.ScaleSearchRange * 100, 0) + " %)" : "no");
                Row(sb, "Soglie: qualità / RMSE / ambiguità",
                    Pc(opt.MinOverlap) + " / " + N(opt.FinalMaxDistance, 3) + " / " + N(opt.MaxAmbiguity, 2));
                sb.Append("</table>");
            }

            // Candidati
            if (res != null && res.Candidates.Count > 0)
            {
                sb.Append("<h2>Candidati valutati</h2>");
                sb.Append("<table><tr><th>Candidato</th><th>Rotaz. iniziale</th><th>Scala di partenza</th><th>Scala finale</th><th>Sovrapp. muri</th><th>Sovrapp. area comune</th><th>RMSE</th><th>Punteggio</th><th>Esito</th></tr>");
                foreach (CandidateSummary cand in res.Candidates)
                {
                    // Rows are matched to the chosen one by tag equality, so every row whose tag
                    // equals ChosenTag is highlighted.
                    bool chosen = cand.Tag == res.ChosenTag;
                    sb.Append(chosen ? "<tr style=\"background:#ecfdf5\">" : "<tr>");
                    sb.Append("<td>").Append(H(cand.Tag)).Append("</td><td class=\"num\">")
                      .Append(N(cand.YawDeg, 0)).Append("°</td><td class=\"num\">")
                      .Append(N(cand.SeedScale, 3)).Append("</td>");
                    // A failed candidate shows its message across the remaining six columns
                    // instead of numbers.
                    if (cand.Failure != null)
                    {
                        sb.Append("<td colspan=\"6\" class=\"info\">").Append(H(cand.Failure)).Append("</td></tr>");
                    }
                    else
                    {
                        sb.Append("<td class=\"num\">").Append(N(cand.Scale, 4)).Append("</td>")
                          .Append("<td class=\"num\">").Append(Pc(cand.WallOverlap)).Append("</td>")
                          .Append("<td class=\"num\">").Append(Pc(cand.OverlapInBox)).Append("</td>")
                          .Append("<td class=\"num\">").Append(N(cand.Rmse, 4)).Append("</td>")
                          .Append("<td class=\"num\">").Append(N(cand.Score, 3)).Append("</td>")
                          .Append("<td>").Append(chosen ? "<b>scelto</b>" : "scartato")
                          .Append(cand.Converged ? "" : " (non convergente)").Append("</td></tr>");
                    }
                }
                sb.Append("</table>");
            }

            sb.Append("<p class=\"meta\">Report generato automaticamente da AnPointRegistration; i valori derivano da nuvole di punti rumorose e vanno interpretati insieme alle verifiche di accettazione.</p>");
            sb.Append("</div></body></html>");
            return sb.ToString();
        }

        private static void Card(StringBuilder sb, string value, string label)
        {
            sb.Append("<div class=\"card\"><b>").Append(H(value))
              .Append("</b><span>").Append(H(label)).Append("</span></div>");
        }

        /// <summary>
        /// ok selects the CSS class and the pass or fail word together, so colour and text always
        /// agree.
        /// </summary>
        private static void Check(StringBuilder sb, string name, string value,
            string threshold, bool ok)
        {
            sb.Append("<tr><td>").Append(H(name)).Append("</td><td>").Append(H(value))
              .Append("</td><td>").Append(H(threshold)).Append("</td><td class=\"")
              .Append(ok ? "pass\">superato" : "fail\">non superato").Append("</td></tr>");
        }

        private static void CloudRow(StringBuilder sb, string label,
            string a, string b)
        {
            sb.Append("<tr><th>").Append(H(label)).Append("</th><td class=\"mono\">")
              .Append(H(a ?? "n.d.")).Append("</td><td class=\"mono\">")
              .Append(H(b ?? "n.d.")).Append("</td></tr>");
        }

        /// <summary>
        /// Draws both point sets as zero-length path segments with round caps, so each point shows
        /// as a dot. Both sets are centred on the fixed set's centroid, and their joint bounds are
        /// fitted into a 560×420 box.
        /// </summary>
        private static string Svg(double[] fxy, double[] mxy, Matrix3d? tf)
        {
            // Integer division ignores an odd trailing value.
            int nf = fxy.Length / 2, nm = mxy.Length / 2;
            double cx = 0, cy = 0;
            for (int i = 0; i < nf; i++) { cx += fxy[2 * i]; cy += fxy[2 * i + 1]; }
            // Only the fixed points set the centroid; the moving points get the same offset, so
            // the gap between the clouds is kept.
            cx /= nf; cy /= nf;
            double[] mx = new double[nm], my = new double[nm];
            for (int i = 0; i < nm; i++)
            {
                Point3d p = new Point3d(mxy[2 * i], mxy[2 * i + 1], 0);
                // Moving points are lifted to Z 0 and transformed in 3D; only the resulting X and
                // Y are drawn.
                if (tf.HasValue) p = p.TransformBy(tf.Value);
                mx[i] = p.X - cx; my[i] = p.Y - cy;
            }
            // The bounds cover both sets in centred coordinates, so neither cloud is clipped.
            double minX = double.MaxValue, minY = double.MaxValue,
                maxX = double.MinValue, maxY = double.MinValue;
            for (int i = 0; i < nf; i++)
            {
                double x = fxy[2 * i] - cx, y = fxy[2 * i + 1] - cy;
                if (x < minX) minX = x; if (x > maxX) maxX = x;
                if (y < minY) minY = y; if (y > maxY) maxY = y;
            }
            for (int i = 0; i < nm; i++)
            {
                if (mx[i] < minX) minX = mx[i]; if (mx[i] > maxX) maxX = mx[i];
                if (my[i] < minY) minY = my[i]; if (my[i] > maxY) maxY = my[i];
            }
            double W = 560, H1 = 420, pad = 14;
            // One uniform factor keeps the aspect ratio, and the 1e-9 floor avoids division by
            // zero when all points share an X or Y. Example: a 40×20 extent gives min(532/40,
            // 392/20) = 13.3 px per unit.
            double sc = Math.Min((W - 2 * pad) / Math.Max(1e-9, maxX - minX),
                (H1 - 2 * pad) / Math.Max(1e-9, maxY - minY));
            CultureInfo ci = CultureInfo.InvariantCulture;
            StringBuilder fixedPath = new StringBuilder(), movingPath = new StringBuilder();
            for (int i = 0; i < nf; i++)
                fixedPath.Append('M').Append(((fxy[2 * i] - cx - minX) * sc + pad).ToString("0.#", ci))
                  .Append(' ').Append((H1 - ((fxy[2 * i + 1] - cy - minY) * sc + pad)).ToString("0.#", ci))
                  .Append("h0");
            for (int i = 0; i < nm; i++)
                movingPath.Append('M').Append(((mx[i] - minX) * sc + pad).ToString("0.#", ci))
                  .Append(' ').Append((H1 - ((my[i] - minY) * sc + pad)).ToString("0.#", ci))
                  .Append("h0");
            StringBuilder s = new StringBuilder();
            // The viewBox matches W and H1, so the page width scales the drawing without changing
            // its proportions.
            s.Append("<svg viewBox=\"0 0 ").Append(W).Append(' ').Append(H1)
             .Append("\" xmlns=\"http://www.w3.org/2000/svg\" style=\"width:100%;background:#f9fafb;border:1px solid #d1d5db\">");
            s.Append("<path d=\"").Append(fixedPath).Append("\" stroke=\"#2563eb\" stroke-width=\"2.2\" stroke-linecap=\"round\" fill=\"none\"/>");
            // The moving cloud is drawn after the fixed one, so it sits on top, at 0.8 opacity so
            // overlaps stay visible.
            s.Append("<path d=\"").Append(movingPath).Append("\" stroke=\"#ea580c\" stroke-width=\"2.2\" stroke-linecap=\"round\" fill=\"none\" opacity=\"0.8\"/>");
            // The caption gives the joint extent in drawing units, which helps read the drawing
            // since the pixel scale differs between the two figures.
            s.Append("<text x=\"").Append(pad).Append("\" y=\"").Append(H1 - 3).Append("\" font-size=\"10\" fill=\"#6b7280\">riquadro ")
             .Append((maxX - minX).ToString("0.0", ci)).Append(" × ")
             .Append((maxY - minY).ToString("0.0", ci)).Append(" unità</text></svg>");
            return s.ToString();
        }
    }
}
