/*
 * Converts the priced rows of an OrchestratorResult into a Quanto XML document with root
 * QuantoDocument. Export filters the rows and makes sure the price list is loaded. BuildModel then
 * groups the rows into a two-tier WBS tree (level, then body), keeps one shared price-list entry
 * per code and adds one movement per row. WriteXml streams the WBS nodes, the entries and the
 * movements in that order. Node, entry, movement and group-item IDs all come from one static
 * counter that Export resets, so they are unique within a file and start again at 1001 on each
 * export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Autodesk.AutoCAD.EditorInput;
// PrezziarioManager lives in this namespace; the code names it through "Prezziario.".
using Prezziario = EvroTec.Modules.Compute;

namespace EvroTec.Modules.Compute
{
    public static class QxmlExporter
    {
        /// <summary>
        /// A WBS folder. ParentId 0 marks a level root; otherwise ParentId holds the ID of its
        /// level node. Value is the summed resolved value of the folder's rows.
        /// </summary>
        private sealed class WbsNode
        {
            public int    Id       { get; init; }
            public int    ParentId { get; init; }
            public string Descr    { get; init; } = "";
            public string Code     { get; init; } = "";
            public decimal Value   { get; set; }
        }

        /// <summary>
        /// One price-list entry, shared by every movement whose PrezziarioCode matches it ignoring
        /// case. Its unit, description and price come from the first such row.
        /// </summary>
        private sealed class EdpItem
        {
            public int     Id    { get; init; }
            public string  Code  { get; init; } = "";
            public string  UdM   { get; init; } = "";
            public string  Descr { get; init; } = "";
            public decimal Price { get; init; }
        }

        /// <summary>
        /// One measured row. WbsId points to the body node and EdpId to the price-list entry. Seq
        /// and MisId both carry the running row number, while Id and GItemId are drawn from the
        /// shared counter.
        /// </summary>
        private sealed class MovItem
        {
            public int     Id      { get; init; }
            public int     Seq     { get; init; }
            public int     WbsId   { get; init; }
            public int     EdpId   { get; init; }
            public decimal Qta     { get; init; }
            public decimal Value   { get; init; }
            public string  Descr   { get; init; } = "";
            public int     GItemId { get; init; }
            public int     MisId   { get; init; }
        }

        /// <summary>
        /// The lists keep insertion order, which is also the output order, so each level node is
        /// followed by its body nodes.
        /// </summary>
        private sealed class QxmlModel
        {
            public List<WbsNode>  WbsNodes { get; } = new();
            public List<EdpItem>  Edps     { get; } = new();
            public List<MovItem>  Movs     { get; } = new();
        }

        private static readonly System.Globalization.CultureInfo Inv =
            System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>
        /// Shared by all exports. Export sets it to 1000, so the first NextId call of an export
        /// returns 1001.
        /// </summary>
        private static int _nextId;
        private static int NextId() => ++_nextId;

        // ── Formattazione con punto decimale (invariant culture) ─────────────
        private static string Qty(double v)  => v.ToString("F3", Inv);
        private static string Val(decimal v) => v.ToString("F2", Inv);
        private static string Price(decimal v) => v.ToString("F2", Inv);

        // ─────────────────────────────────────────────────────────────────────

        public static void Export(
            OrchestratorResult result,
            string outputPath,
            string projectName = "EvroTec Export")
        {
            _nextId = 1000;

            // Rows without a price code, or with a zero or negative quantity, are dropped first. A
            // row with Quantity 0 never becomes a movement and adds nothing to any total.
            var rows = result.Rows
                .Where(r => !string.IsNullOrEmpty(r.PrezziarioCode) && r.Quantity > 0)
                .ToList();

            // With no rows left the export stops before the output file is opened, so any existing
            // file at outputPath is left as it is.
            if (rows.Count == 0)
                throw new InvalidOperationException("Nessuna riga valorizzata da esportare.");

            // Blocks until the price list is loaded, because ResolvedValue and GetOrCreateEdp look
            // up codes in it while the model is built.
            PrezziarioManager.EnsureLoadedAsync().GetAwaiter().GetResult();

            var model = BuildModel(rows, result, projectName);

            // Only the root nodes are summed, since body values are already part of their level
            // totals. For levels worth 100.00 and 250.50 the document total is 350.50. If that sum
            // is zero or less, the summary's TotaleLavori is written instead.
            var foglie_wbs = model.WbsNodes.Where(n => n.ParentId == 0).Sum(n => n.Value);
            WriteXml(model, outputPath, projectName, foglie_wbs > 0 ? foglie_wbs : result.Summary.TotaleLavori);
        }

        // ── Struttura WBS ─────────────────────────────────────────────────────

        /// <summary>
        /// Costruisce la gerarchia WBS:
        ///   Livello → corpo (nodo WBS) → riga
        /// </summary>
        private static QxmlModel BuildModel(
            List<ComputeRow> rows,
            OrchestratorResult result,
            string projectName)
        {
            var model = new QxmlModel();

            // ── Radice: una cartella per livello principale ───────────────────
            var byLevel = rows.GroupBy(r => r.LevelName ?? projectName,
                                       StringComparer.OrdinalIgnoreCase).ToList();
            int progressivo = 0;

            foreach (var levelGrp in byLevel)
            {
                string levelLabel = levelGrp.Key;
                // The level total is summed straight from its rows with the same pricing rule, not
                // from its body totals.
                decimal levelTotal = levelGrp.Sum(r => ResolvedValue(r));
                int levelId = NextId();

                model.WbsNodes.Add(new WbsNode
                {
                    Id       = levelId,
                    ParentId = 0,
                    Descr    = levelLabel,
                    Code     = levelLabel,
                    Value    = levelTotal,
                });

                // ── Cartelle corpo (livello 02) dentro il levelGrp ───────────
                var byWbs = levelGrp.GroupBy(r => r.WbsNodeId ?? "00",
                                             StringComparer.OrdinalIgnoreCase).ToList();
                // The map is rebuilt for each level, so the same WBS key under two levels gives
                // two separate body nodes, each with its own ID and total.
                var corpoMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                foreach (var wbsGrp in byWbs)
                {
                    string wbsKey   = wbsGrp.Key;
                    string wbsLabel = wbsGrp.First().WbsNodeLabel ?? wbsKey;

                    if (!corpoMap.TryGetValue(wbsKey, out int corpoId))
                    {
                        corpoId = NextId();
                        corpoMap[wbsKey] = corpoId;
                        decimal corpoTotal = wbsGrp.Sum(r => ResolvedValue(r));
                        model.WbsNodes.Add(new WbsNode
                        {
                            Id       = corpoId,
                            ParentId = levelId,
                            Descr    = wbsLabel,
                            Code     = wbsLabel,
                            Value    = corpoTotal,
                        });
                    }

                    // ── Righe ─────────────────────────────────────────────
                    foreach (var row in wbsGrp)
                    {
                        // The first row seen with a code fixes that entry's unit, description and
                        // price for every later row sharing the code.
                        var edp      = GetOrCreateEdp(model, row);
                        decimal qta  = (decimal)row.Quantity;
                        // The movement value uses the row's own resolved price, the same rule as
                        // the body total, even when the shared EDP holds another row's price.
                        // For example, with 2.5 m² at 40.00 the movement value is 100.00.
                        decimal val  = ResolvedValue(row);
                        // The numbering runs across all levels and bodies, starting at 1. It
                        // supplies Seq, MisId and the fallback description.
                        progressivo++;

                        model.Movs.Add(new MovItem
                        {
                            Id      = NextId(),
                            Seq     = progressivo,
                            WbsId   = corpoId,
                            EdpId   = edp.Id,
                            Qta     = qta,
                            Value   = val,
                            Descr   = row.VanoName ?? progressivo.ToString(),
                            GItemId = NextId(),
                            MisId   = progressivo,
                        });
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Quantity times unit price. A zero UnitPrice is replaced by the price-list price for the
        /// row's code when one is found. For example, 3 units with UnitPrice 0 and a list price of
        /// 12.00 give 36.00; if the code is not found, the value is 0.
        /// </summary>
        private static decimal ResolvedValue(ComputeRow row)
        {
            decimal price = row.UnitPrice;
            if (price == 0 && !string.IsNullOrEmpty(row.PrezziarioCode))
            {
                var pi = Prezziario.PrezziarioManager.FindByCode(row.PrezziarioCode);
                if (pi != null) price = pi.UnitPrice;
            }
            return (decimal)row.Quantity * price;
        }

        /// <summary>
        /// Searches the existing entries in order by code, ignoring case. A new entry takes its
        /// price by the same zero-price fallback as ResolvedValue.
        /// </summary>
        private static EdpItem GetOrCreateEdp(QxmlModel model, ComputeRow row)
        {
            var existing = model.Edps.FirstOrDefault(e =>
                string.Equals(e.Code, row.PrezziarioCode, StringComparison.OrdinalIgnoreCase));
            if (existing != null) return existing;

            decimal price = row.UnitPrice;
            if (price == 0 && !string.IsNullOrEmpty(row.PrezziarioCode))
            {
                var pi = Prezziario.PrezziarioManager.FindByCode(row.PrezziarioCode);
                if (pi != null) price = pi.UnitPrice;
            }

            var edp = new EdpItem
            {
                Id    = NextId(),
                Code  = row.PrezziarioCode ?? "",
                UdM   = row.UdM,
                Descr = row.Description,
                Price = price,
            };
            model.Edps.Add(edp);
            return edp;
        }

        // ── Scrittura XML ─────────────────────────────────────────────────────

        private static void WriteXml(
            QxmlModel model,
            string outputPath,
            string projectName,
            decimal totalAmount)
        {
            // Registers the code-page provider so that ISO-8859-15 can be obtained. If the
            // encoding is still unavailable, the file is written as UTF-8 with a byte-order mark.
            Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            Encoding enc;
            try { enc = Encoding.GetEncoding("iso-8859-15"); }
            catch { enc = new UTF8Encoding(encoderShouldEmitUTF8Identifier: true); }

            // Indent with empty IndentChars puts each element on its own CRLF-terminated line with
            // no leading spaces.
            var settings = new XmlWriterSettings
            {
                Encoding      = enc,
                Indent        = true,
                IndentChars   = "",
                NewLineChars  = "\r\n"
            };

            // FileMode.Create replaces any existing file. The writer and the stream are disposed
            // when the method ends, which flushes the output.
            using var fs = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None);
            using var w  = XmlWriter.Create(fs, settings);

            w.WriteStartDocument();
            w.WriteProcessingInstruction("mso-application",
                "progid=\"Quanto.Document.xqnt\"");

            w.WriteStartElement("QuantoDocument");

            w.WriteElementString("CopyRight",    "Copyright Analist Group");
            w.WriteElementString("TypeFormat",   "XMLQnt");
            w.WriteElementString("TypeVer",      "100");
            w.WriteElementString("ProjectName",  projectName);
            w.WriteElementString("QuantoAmount", Val(totalAmount));

            // DocData, PrjCats and PrjVars are written as empty elements.
            w.WriteStartElement("DocData");
            w.WriteEndElement();

            w.WriteStartElement("QuantoData");

            w.WriteStartElement("PrjCats");
            w.WriteEndElement();

            w.WriteStartElement("PrjVars");
            w.WriteEndElement();

            w.WriteStartElement("Wbs");
            // Nodes come out in creation order, so each level is followed by its bodies. An IDP of
            // 0 marks a level root.
            foreach (var node in model.WbsNodes)
            {
                w.WriteStartElement("WbsPrj");
                w.WriteAttributeString("ID",   node.Id.ToString());
                w.WriteAttributeString("IDP",  node.ParentId.ToString());
                w.WriteElementString("Descr",  node.Descr);
                w.WriteElementString("Code",   node.Code);
                w.WriteElementString("Print",  "1");
                w.WriteElementString("Var",    "0");
                w.WriteElementString("Value",  Val(node.Value));
                w.WriteStartElement("Cats");
                w.WriteEndElement();
                w.WriteEndElement();
            }
            w.WriteEndElement();

            w.WriteStartElement("QuantoEDPList");
            foreach (var edp in model.Edps)
            {
                w.WriteStartElement("QuantoEDP");
                w.WriteAttributeString("ID", edp.Id.ToString());
                w.WriteElementString("TarEDP", edp.Code);
                w.WriteElementString("TarUM",  edp.UdM);
                w.WriteElementString("Descr",  edp.Descr);
                w.WriteElementString("Price",  Price(edp.Price));
                w.WriteElementString("Steel",  "0");
                w.WriteElementString("Var",    "0");
                w.WriteEndElement();
            }
            w.WriteEndElement();

            w.WriteStartElement("QuantoMOVItems");
            foreach (var mov in model.Movs)
            {
                w.WriteStartElement("QuantoMOVItem");
                w.WriteAttributeString("ID", mov.Id.ToString());
                w.WriteElementString("Descr", mov.Descr);

                // The category and subcategory references always carry ID 0.
                WriteRef(w, "QuantoMOVWbsPrj",  mov.WbsId);
                WriteRef(w, "QuantoMOVEDPItem",  mov.EdpId);
                WriteRef(w, "QuantoMOVCATItem",  0);
                WriteRef(w, "QuantoMOVSCATItem", 0);

                // The movement value is written with three decimals, the same format as the
                // quantities, while WBS values and prices use two.
                w.WriteElementString("Value", Qty((double)mov.Value));
                w.WriteElementString("Qta",   Qty((double)mov.Qta));

                // Each movement carries one group item holding one measurement. Its FLU and FPDS
                // both repeat the quantity.
                w.WriteStartElement("QuantoMOVGItem");
                w.WriteAttributeString("ID", mov.GItemId.ToString());
                w.WriteStartElement("QuantoMOVMis");
                w.WriteAttributeString("ID", mov.MisId.ToString());
                w.WriteElementString("Descr", "");
                w.WriteElementString("FLU",   Qty((double)mov.Qta));
                w.WriteElementString("FPDS",  Qty((double)mov.Qta));
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            }
            w.WriteEndElement();

            w.WriteEndElement();

            w.WriteEndElement();
            w.WriteEndDocument();
        }

        /// <summary>
        /// Writes an empty element whose only content is an ID attribute.
        /// </summary>
        private static void WriteRef(XmlWriter w, string element, int id)
        {
            w.WriteStartElement(element);
            w.WriteAttributeString("ID", id.ToString());
            w.WriteEndElement();
        }
    }
}
