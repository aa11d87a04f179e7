using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace AnTakeOffData
{
    /// <summary>
    /// Writes a project as a .qxml file (the exchange file of the Quanto estimating program): the items (Edp)
    /// and the WBS nodes with their entries and measure lines.
    /// </summary>
    public static class Export
    {
        public static string LastError { get; private set; }

        /// <summary>Saves the project; with bSelectedOnly only the marked nodes and entries (see SetupSelection).</summary>
        public static bool Save(WbsManager cPrj, string csFile, bool bSelectedOnly)
        {
            try
            {
                var ic = CultureInfo.InvariantCulture;
                var root = new XElement("QXml", new XAttribute("Version", "1"));
                var edp = new XElement("Edp");
                foreach (TarVoice v in cPrj.EDP)
                    edp.Add(new XElement("Voice", new XAttribute("ID", v.ID), new XAttribute("ParentID", v.ParentID), new XAttribute("Voice", v.Voice),
                        new XAttribute("Code", v.Code ?? ""), new XAttribute("Descr", v.Descr ?? ""), new XAttribute("UM", v.UM ?? ""), new XAttribute("Price", v.Price.ToString("R", ic))));
                root.Add(edp);
                foreach (WbsItem w in cPrj.WbsItems)
                {
                    if (bSelectedOnly && !w.Selected) continue;
                    var xw = new XElement("Wbs", new XAttribute("ID", w.ID), new XAttribute("ParentID", w.ParentID), new XAttribute("Name", w.Name ?? ""), new XAttribute("Guid", w.Guid ?? ""));
                    foreach (MovItem m in w.MovItems)
                    {
                        if (bSelectedOnly && !m.Selected) continue;
                        var xm = new XElement("Mov", new XAttribute("ID", m.ID), new XAttribute("Code", m.Code ?? ""), new XAttribute("Cat", m.Cat ?? ""), new XAttribute("SubCat", m.SubCat ?? ""));
                        foreach (MisItem mis in m.Measures)
                            xm.Add(new XElement("Mis", new XAttribute("ID", mis.ID), new XAttribute("Descr", mis.Descr ?? ""),
                                new XAttribute("PU", mis.PU ?? ""), new XAttribute("LU", mis.LU ?? ""), new XAttribute("LA", mis.LA ?? ""), new XAttribute("AL", mis.AL ?? ""),
                                new XAttribute("Qta", mis.Qta.ToString("R", ic))));
                        xw.Add(xm);
                    }
                    root.Add(xw);
                }
                new XDocument(root).Save(csFile);
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }
    }

    /// <summary>Reads a .qxml file written by Export into a project.</summary>
    public class Import
    {
        public string LastError { get; private set; }

        /// <summary>Adds the file's items and nodes to cPrj (emptied first unless bAppend); false on error, see LastError.</summary>
        public bool ImportXml(WbsManager cPrj, string csFile, bool bAppend)
        {
            try
            {
                var ic = CultureInfo.InvariantCulture;
                XElement root = XDocument.Load(csFile).Root;
                if (root == null || root.Name != "QXml") throw new FormatException("Not a TakeOff qxml file: " + csFile);
                if (!bAppend) cPrj.Clear();
                foreach (XElement v in root.Elements("Edp").Elements("Voice"))
                    cPrj.AddEDP(new TarVoice
                    {
                        ID = (int)v.Attribute("ID"), ParentID = (int)v.Attribute("ParentID"), Voice = (int)v.Attribute("Voice"),
                        Code = (string)v.Attribute("Code"), Descr = (string)v.Attribute("Descr"), UM = (string)v.Attribute("UM"),
                        Price = double.Parse((string)v.Attribute("Price"), ic)
                    });
                int maxId = cPrj.LastHandle;
                foreach (XElement xw in root.Elements("Wbs"))
                {
                    var w = new WbsItem { ID = (int)xw.Attribute("ID"), ParentID = (int)xw.Attribute("ParentID"), Name = (string)xw.Attribute("Name"), Guid = (string)xw.Attribute("Guid") };
                    maxId = Math.Max(maxId, w.ID);
                    foreach (XElement xm in xw.Elements("Mov"))
                    {
                        var m = new MovItem((int)xm.Attribute("ID"));
                        maxId = Math.Max(maxId, m.ID);
                        string code = (string)xm.Attribute("Code");
                        m.EdpVoice = cPrj.EDP.FirstOrDefault(e => e.Code == code);
                        m.Wbs = w;
                        m.Cat = (string)xm.Attribute("Cat");
                        m.SubCat = (string)xm.Attribute("SubCat");
                        foreach (XElement xs in xm.Elements("Mis"))
                        {
                            MisItem mis = m.AddMeasure();
                            mis.Descr = (string)xs.Attribute("Descr");
                            mis.PU = NullIfEmpty((string)xs.Attribute("PU"));
                            mis.LU = NullIfEmpty((string)xs.Attribute("LU"));
                            mis.LA = NullIfEmpty((string)xs.Attribute("LA"));
                            mis.AL = NullIfEmpty((string)xs.Attribute("AL"));
                            mis.Qta = double.Parse((string)xs.Attribute("Qta") ?? "0", ic);
                        }
                        m.Qta = m.Measures.Sum(x => x.Qta);
                        m.Amount = m.Qta * m.Price;
                        w.MovItems.Add(m);
                    }
                    cPrj.WbsItems.Add(w);
                }
                cPrj.LastHandle = maxId;
                cPrj.InitCurWbs();
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }

        private static string NullIfEmpty(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }
    }
}
