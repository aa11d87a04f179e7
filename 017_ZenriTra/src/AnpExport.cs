using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
    /// <summary>
    /// Comandi di esportazione della voce "command" della palette.
    /// </summary>
    public static class AnpExport
    {
        /// <summary>
        /// Chiede alla riga di comando il comando da eseguire (xml, dir); null se annullato.
        /// </summary>
        public static string AskPrompt()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return null;

            PromptStringOptions opts = new PromptStringOptions("\nCommand [xml/dir]: ");
            opts.AllowSpaces = false;
            PromptResult res = doc.Editor.GetString(opts);
            if (res.Status != PromptStatus.OK)
                return null;
            return res.StringResult;
        }

        /// <summary>
        /// Scrive in un file xml accanto al disegno i layer attivi (accesi e non congelati) con colore e numero di entità.
        /// </summary>
        public static string ExportActiveLayersXml()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return null;

            Database db = doc.Database;
            Dictionary<string, int> cCount = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            List<LayerTableRecord> cLayers = new List<LayerTableRecord>();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                foreach (ObjectId id in lt)
                {
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    if (ltr.IsOff || ltr.IsFrozen)
                        continue;
                    cLayers.Add(ltr);
                    cCount[ltr.Name] = 0;
                }

                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent != null && cCount.ContainsKey(ent.Layer))
                        cCount[ent.Layer]++;
                }
                tr.Commit();
            }

            string csDocPath = AnpPromptMng.GetDocPath(false);
            string csFolder = string.IsNullOrEmpty(csDocPath) ? Path.GetTempPath() : Path.GetDirectoryName(csDocPath);
            string csName = string.IsNullOrEmpty(csDocPath) ? "drawing" : Path.GetFileNameWithoutExtension(csDocPath);
            string csXmlPath = Path.Combine(csFolder, csName + "_layers.xml");

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter xw = XmlWriter.Create(csXmlPath, settings))
            {
                xw.WriteStartElement("LAYERS");
                foreach (LayerTableRecord ltr in cLayers)
                {
                    xw.WriteStartElement("LAYER");
                    xw.WriteAttributeString("name", ltr.Name);
                    xw.WriteAttributeString("color", ltr.Color.ColorIndex.ToString());
                    xw.WriteAttributeString("entities", cCount[ltr.Name].ToString());
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }

            AnpPromptMng.WriteMessage("\n" + csXmlPath);
            return csXmlPath;
        }
    }
}
