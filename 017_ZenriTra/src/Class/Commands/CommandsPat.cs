using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using System.IO;

namespace ZenriTra.Class.Commands
{
    public class CommandsPat
    {
        [CommandMethod("GENPAT")]
        public void GeneraPatternDaLinee()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionOptions opts = new PromptSelectionOptions();

                // Selezione delle linee del pattern
                opts.MessageForAdding = "\nSeleziona le linee del pattern:";
                PromptSelectionResult selRes = ed.GetSelection(opts);
                if (selRes.Status != PromptStatus.OK)
                    return;

                var patternLines = new System.Collections.Generic.List<string>();

                // Header del file .PAT
                patternLines.Add("*MELBELIX, tratteggio corretto con tratti e spazi");

                // Per ciascuna linea selezionata, calcola i parametri
                foreach (SelectedObject so in selRes.Value)
                {
                    // Each selected Line becomes one pattern row of angle, origin X, origin Y,
                    // row offsets, dash length and a fixed gap of -1; other entity types are skipped.
                    if (so == null)
                        continue;

                    Entity ent = tr.GetObject(so.ObjectId, OpenMode.ForRead) as Entity;
                    if (ent is Line line)
                    {
                        // Vettore direzione
                        double dx = line.EndPoint.X - line.StartPoint.X;
                        double dy = line.EndPoint.Y - line.StartPoint.Y;

                        // Angolo in gradi, convertito in intero se possibile
                        double angle = Math.Atan2(dy, dx) * (180.0 / Math.PI);
                        // Atan2 already yields -180 to 180, so the modulo leaves negative angles
                        // negative; a line pointing down-left, for example, gives -135, not 225.
                        angle = angle % 360.0;
                        // Whole values are written without decimals through an int cast, which
                        // truncates toward zero and depends on the value fitting in an int; other
                        // values use invariant culture so the decimal separator is always a dot.
                        string angleStr = (angle % 1 == 0) ? ((int)angle).ToString() : angle.ToString("G", System.Globalization.CultureInfo.InvariantCulture);

                        // Origine X, Y (interi se possibile)
                        double x0 = line.StartPoint.X;
                        double y0 = line.StartPoint.Y;
                        // Origins are written in drawing units exactly as they sit in the drawing,
                        // so lines far from the origin produce large offsets in the pattern.
                        string x0Str = (x0 % 1 == 0) ? ((int)x0).ToString() : x0.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
                        string y0Str = (y0 % 1 == 0) ? ((int)y0).ToString() : y0.ToString("G", System.Globalization.CultureInfo.InvariantCulture);

                        // Lunghezza tratto: interi se possibile (es: 4)
                        double seg = line.Length;
                        string segStr = (seg % 1 == 0) ? ((int)seg).ToString() : seg.ToString("G", System.Globalization.CultureInfo.InvariantCulture);

                        // Spazio: interi se possibile (es: -1)
                        double spazio = -1; // sempre negativo per spazio invisibile
                        string spazioStr = (spazio % 1 == 0) ? ((int)spazio).ToString() : spazio.ToString("G", System.Globalization.CultureInfo.InvariantCulture);

                        double passo = seg - spazio;
                        string passoStr = (passo % 1 == 0) ? ((int)passo).ToString() : passo.ToString("G", System.Globalization.CultureInfo.InvariantCulture);

                        string linea = $"{angleStr}, {x0Str}, {y0Str}, 0, {passoStr}, {segStr}, {spazioStr}";
                        patternLines.Add(linea);
                    }
                }
                // Salva su file .PAT
                string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "MELBELIX.pat");
                // WriteAllLines overwrites any existing file on the user's desktop.
                System.IO.File.WriteAllLines(fileName, patternLines);
                ed.WriteMessage("\nFile .PAT corretto salvato in: " + fileName);

                // The transaction only reads entities; committing it changes nothing in the
                // drawing.
                tr.Commit();
            }
        }
    }
}
