/*
 * Imports GeoJSON files into the current AutoCAD drawing. Each public command opens a file dialog,
 * loads each chosen file with GeoJsonModelLoader.Load, and passes the model to a
 * GeoJsonInteractiveImporter, whose ImportWithPropertySelection does the actual import. Two
 * private helpers draw polygon rings with their properties attached as XData and build a summary
 * table. Both helpers work inside a transaction and block table record supplied by the caller.
 */
using ZenriTra.Class;
using ZenriTra.Class.Gis;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;

using Microsoft.Win32;

using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows.Input;
using System.Windows;

public class GeoJsonParser
    {
        /// <summary>
        /// Multi-file variant: files are handled one after another, each with its own loader call
        /// and its own property-selection session.
        /// </summary>
        public static void ImportGeoJsonAsPolylinesEx()
        {


            var openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Select File";
            openFileDialog.Filter = "GeoJson File|*.geojson";
            openFileDialog.Multiselect = true;

            // Cancelling or closing the dialog returns false, so the command ends before any file
            // is read.
            if (!(bool)openFileDialog.ShowDialog()) return;

            foreach (var file in openFileDialog.FileNames)
            {
                // Carica il modello
                var geo = GeoJsonModelLoader.Load(file);

                // Avvia il selettore grafico
                GeoJsonInteractiveImporter selector = new GeoJsonInteractiveImporter(geo);

                selector.ImportWithPropertySelection();
            }


        }

        /// <summary>
        /// Single-file variant of the command above, with the same load-then-select flow.
        /// </summary>
        public static void ImportGeoJsonAsPolylines()
        {
            var openFileDialog = new OpenFileDialog
            {
                Title = "Select File",
                Filter = "GeoJson File|*.geojson"
            };

            if (!(bool)openFileDialog.ShowDialog()) return;


            string path = openFileDialog.FileName;

            // Carica il modello
            GeoJsonRoot model = GeoJsonModelLoader.Load(path);

            // Avvia il selettore grafico
            GeoJsonInteractiveImporter selector = new GeoJsonInteractiveImporter(model);

            selector.ImportWithPropertySelection();

        }


        /// <summary>
        /// Each ring of the polygon becomes its own closed polyline, so holes are not linked to the
        /// outer ring. Only the first two numbers of each position are read, so any Z is dropped.
        /// appName must already be registered in the RegAppTable, or AutoCAD rejects the XData
        /// assignment.
        /// </summary>
        private static void DrawPolygonWithXData(JArray polygonCoords, BlockTableRecord btr, ObjectId layerId, Autodesk.AutoCAD.DatabaseServices.Transaction tr, JObject properties, string appName)
        {
            if (polygonCoords == null) return;

            foreach (JArray ring in polygonCoords)
            {
                Polyline pline = new Polyline();
                pline.SetDatabaseDefaults();
                pline.LayerId = layerId;

                int i = 0;
                foreach (JArray coord in ring)
                {
                    double x = coord[0].ToObject<double>();
                    double y = coord[1].ToObject<double>();
                    // The running index keeps vertices in file order. A GeoJSON ring with five
                    // positions, the last repeating the first, gives five vertices, and the
                    // repeated point stays as a duplicate vertex.
                    pline.AddVertexAt(i++, new Point2d(x, y), 0, 0, 0);
                }

                // Setting Closed adds the segment back to the first vertex.
                if (!pline.Closed)
                    pline.Closed = true;

                btr.AppendEntity(pline);
                tr.AddNewlyCreatedDBObject(pline, true);

                // Aggiunta XData solo se ci sono proprietà
                if (properties != null)
                {
                    using (ResultBuffer rb = new ResultBuffer())
                    {
                        rb.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, appName));

                        // Each property is stored as one ASCII string, and a null value becomes
                        // empty. For example, {"Id":7,"Name":null} is stored as "Id=7" and
                        // "Name=".
                        foreach (var prop in properties)
                        {
                            string key = prop.Key;
                            string value = prop.Value?.ToString() ?? "";

                            rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, $"{key}={value}"));
                        }

                        pline.XData = rb;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one column per distinct key found in any row, and one table row per dictionary
        /// below a header row.
        /// </summary>
        private static void CreateStyledSummaryTable(
    BlockTableRecord btr,
    Autodesk.AutoCAD.DatabaseServices.Transaction tr,
    List<Dictionary<string, string>> data,
    ObjectId layerId)
        {
            // Trova tutte le chiavi uniche
            var allKeys = data
                .SelectMany(d => d.Keys)
                .Distinct()
                .ToList();

            // Mette prima le chiavi preferite, poi tutte le altre
            var preferite = new[] { "Id", "RiskClass", "RCdescript", "RBDname" };
            // Preferred keys keep the order in which they first appear in the data, not the order
            // of the preferred array. Rows holding RBDname before Id give the columns RBDname,
            // then Id, then the other keys.
            var chiavi = allKeys
                .Where(k => preferite.Contains(k))
                .Concat(allKeys.Except(preferite))
                .ToList();

            int numCols = chiavi.Count;
            int numRows = data.Count + 1;

            Table table = new Table();
            table.SetDatabaseDefaults();
            table.LayerId = layerId;
            table.NumColumns = numCols;
            table.NumRows = numRows;
            // The table is always placed at the fixed point (50,50,0), whatever the current view.
            table.Position = new Point3d(50, 50, 0);

            table.SetRowHeight(8);
            table.SetColumnWidth(45);
            table.Cells.TextHeight = 3;
            table.Cells.Alignment = CellAlignment.MiddleCenter;

            // Intestazione
            for (int col = 0; col < numCols; col++)
            {
                table.Cells[0, col].TextString = chiavi[col];

                // Sfondo celle intestazione
                table.Cells[0, col].BackgroundColor = Color.FromRgb(30, 60, 120);
                table.Cells[0, col].Alignment = CellAlignment.MiddleCenter;
                table.Cells[0, col].TextHeight = 3.2;
            }

            // Dati
            for (int row = 0; row < data.Count; row++)
            {
                var rowData = data[row];
                for (int col = 0; col < numCols; col++)
                {
                    string key = chiavi[col];
                    // Rows that lack a column's key get an empty cell.
                    string value = rowData.ContainsKey(key) ? rowData[key] : "";
                    table.Cells[row + 1, col].TextString = value;
                    // Data rows alternate colours: the first data row (index 0) is light blue, the
                    // second is white, and so on.
                    if(row % 2 == 0)
                    {
                        table.Cells[row + 1, col].BackgroundColor = Color.FromRgb(235, 240, 250);
                    }
                    else
                    {
                        table.Cells[row + 1, col].BackgroundColor = Color.FromRgb(255, 255, 255);
                    }
                }
            }

            btr.AppendEntity(table);
            tr.AddNewlyCreatedDBObject(table, true);
        }
    }
