// Stand-in for TX Text Control's RTF filter: writes the document model as RTF (fonts, colours, bold,
// italic, underline, sizes, alignment, tables, PNG pictures, page and section breaks, headers and
// footers) and reads RTF back, including tables and PNG/JPEG pictures from other word processors.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TXTextControl
{
    internal static class RtfWriter
    {
        public static string Write(Document doc, PageMargins margins)
        {
            var fonts = new List<string>();
            var colors = new List<Color>();
            int FontIdx(string n) { int i = fonts.IndexOf(n); if (i < 0) { fonts.Add(n); i = fonts.Count - 1; } return i; }
            int ColorIdx(Color c) { int i = colors.FindIndex(x => x.ToArgb() == c.ToArgb()); if (i < 0) { colors.Add(c); i = colors.Count - 1; } return i + 1; }
            FontIdx(CharFmt.Default.FontName);
            foreach (var f in doc.Fmt) { FontIdx(f.FontName); ColorIdx(f.ForeColor); if (!f.BackColor.IsEmpty) ColorIdx(f.BackColor); }

            var body = new StringBuilder();
            string text = doc.Text.ToString();
            int objIndex = 0;
            int pos = 0;
            var sections = doc.Sections.OrderBy(s => s.Start).ToList();
            int nextSection = 0;
            body.Append(doc.FirstSectionLandscape ? "\\sectd\\lndscpsxn\\pgwsxn16838\\pghsxn11906" : "\\sectd");
            foreach (var hf in doc.HeadersFooters)
            {
                string kw = hf.Key == HeaderFooterType.Header ? "header" : hf.Key == HeaderFooterType.Footer ? "footer" : hf.Key == HeaderFooterType.FirstPageHeader ? "headerf" : "footerf";
                body.Append("{\\" + kw + "\\pard\\plain ").Append(Escape(hf.Value)).Append("\\par}");
            }
            if (doc.HeadersFooters.Keys.Any(k => k == HeaderFooterType.FirstPageHeader || k == HeaderFooterType.FirstPageFooter)) body.Append("\\titlepg");
            body.Append('\n');
            while (pos < text.Length)
            {
                // A section starting inside the previous paragraph starts here, at the next paragraph.
                while (nextSection < sections.Count && sections[nextSection].Start <= pos)
                {
                    var sec = sections[nextSection++];
                    body.Append(sec.Landscape ? "\\sect\\sectd\\lndscpsxn\\pgwsxn16838\\pghsxn11906\n" : "\\sect\\sectd\n");
                }
                var table = doc.Tables.FirstOrDefault(t => t.Start == pos);
                if (table != null)
                {
                    for (int r = 0; r < table.Rows; r++)
                    {
                        body.Append("\\trowd\\trgaph108\\trleft0");
                        int x = 0;
                        for (int c = 0; c < table.Cols; c++)
                        {
                            x += c < table.Widths.Count ? table.Widths[c] : 1440;
                            body.Append("\\clbrdrt\\brdrs\\clbrdrl\\brdrs\\clbrdrb\\brdrs\\clbrdrr\\brdrs\\cellx").Append(x);
                        }
                        body.Append('\n');
                        for (int c = 0; c < table.Cols; c++)
                        {
                            doc.CellRange(table, r, c, out int cs, out int cl);
                            objIndex = doc.CountObjects(0, cs);
                            body.Append("\\pard\\intbl\\plain").Append(Align(doc.FmtAt(cs)));
                            Runs(doc, cs, cl, body, FontIdx, ColorIdx, ref objIndex);
                            body.Append("\\cell\n");
                        }
                        body.Append("\\row\n");
                    }
                    body.Append("\\pard\n");
                    pos = doc.TableEnd(table);
                    continue;
                }
                int end = doc.LineEnd(pos);
                var pf = doc.FmtAt(end < text.Length ? end : Math.Max(0, end - 1));
                if (end > pos) pf = doc.FmtAt(pos);
                body.Append("\\pard\\plain").Append(Align(pf));
                if (pf.ListType != ListType.NoList)
                {
                    int indent = pf.LeftIndent > 0 ? pf.LeftIndent : 360 * pf.ListLevel;
                    body.Append("\\fi-").Append(pf.HangingIndent).Append("\\li").Append(indent + pf.HangingIndent);
                    body.Append(pf.ListType == ListType.Bulleted ? "{\\*\\pn\\pnlvlblt\\pnindent360{\\pntxtb\\'B7}}" : "{\\*\\pn\\pnlvlbody\\pndec\\pnstart1\\pnindent360}");
                }
                body.Append(' ');
                objIndex = doc.CountObjects(0, pos);
                Runs(doc, pos, end - pos, body, FontIdx, ColorIdx, ref objIndex);
                if (end < text.Length) body.Append("\\par\n");
                pos = end + 1;
            }

            var sb = new StringBuilder();
            sb.Append("{\\rtf1\\ansi\\ansicpg1252\\deff0\n{\\fonttbl");
            for (int i = 0; i < fonts.Count; i++) sb.Append("{\\f").Append(i).Append("\\fnil ").Append(fonts[i]).Append(";}");
            sb.Append("}\n{\\colortbl;");
            foreach (var c in colors) sb.Append("\\red").Append(c.R).Append("\\green").Append(c.G).Append("\\blue").Append(c.B).Append(';');
            sb.Append("}\n\\paperw11906\\paperh16838");
            sb.Append("\\margl").Append(margins.Left * 1440 / 100).Append("\\margr").Append(margins.Right * 1440 / 100)
              .Append("\\margt").Append(margins.Top * 1440 / 100).Append("\\margb").Append(margins.Bottom * 1440 / 100).Append('\n');
            sb.Append(body).Append("}");
            return sb.ToString();
        }

        static string Align(CharFmt f) => f.Alignment == HorizontalAlignment.Center ? "\\qc" : f.Alignment == HorizontalAlignment.Right ? "\\qr" : f.Alignment == HorizontalAlignment.Justify ? "\\qj" : "\\ql";

        static void Runs(Document doc, int start, int length, StringBuilder sb, Func<string, int> font, Func<Color, int> color, ref int objIndex)
        {
            int i = start, end = start + length;
            while (i < end)
            {
                var f = doc.Fmt[i];
                int j = i;
                sb.Append("{\\f").Append(font(f.FontName)).Append("\\fs").Append(f.FontSize / 10);
                if (f.Bold) sb.Append("\\b");
                if (f.Italic) sb.Append("\\i");
                if (f.Underline == FontUnderlineStyle.Single) sb.Append("\\ul");
                else if (f.Underline == FontUnderlineStyle.Double) sb.Append("\\uldb");
                else if (f.Underline == FontUnderlineStyle.Dotted) sb.Append("\\uld");
                sb.Append("\\cf").Append(color(f.ForeColor));
                if (!f.BackColor.IsEmpty) sb.Append("\\highlight").Append(color(f.BackColor));
                sb.Append(' ');
                while (j < end && doc.Fmt[j].SameChar(f))
                {
                    char ch = doc.Text[j];
                    if (ch == Document.ObjectChar) { Object(doc.Objects[objIndex++], sb); }
                    else sb.Append(EscapeChar(ch));
                    j++;
                }
                sb.Append('}');
                i = j;
            }
        }

        static void Object(EmbeddedObject o, StringBuilder sb)
        {
            if (o is Image img && img.Picture != null)
            {
                byte[] png;
                using (var ms = new MemoryStream()) { img.Picture.Save(ms, ImageFormat.Png); png = ms.ToArray(); }
                var size = img.Size;
                sb.Append("{\\pict\\pngblip\\picw").Append(img.Picture.Width).Append("\\pich").Append(img.Picture.Height)
                  .Append("\\picwgoal").Append(size.Width).Append("\\pichgoal").Append(size.Height).Append('\n');
                for (int k = 0; k < png.Length; k++) { sb.Append(png[k].ToString("x2")); if (k % 64 == 63) sb.Append('\n'); }
                sb.Append('}');
            }
            else if (o is TextFrame tf) sb.Append(Escape(tf.Text));
        }

        public static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s ?? "") sb.Append(EscapeChar(c));
            return sb.ToString();
        }

        static string EscapeChar(char c)
        {
            switch (c)
            {
                case '\\': return "\\\\";
                case '{': return "\\{";
                case '}': return "\\}";
                case '\t': return "\\tab ";
                case '\f': return "\\page ";
                case '\n': return "\\line ";
            }
            if (c < 128) return c.ToString();
            return "\\u" + (short)c + "?";
        }
    }

    internal class RtfReader
    {
        class State
        {
            public CharFmt Fmt = CharFmt.Default;
            public string Dest;        // null = body text
            public bool Skip;
            public int Uc = 1;
            public bool InTable;
            public State Copy() => (State)MemberwiseClone();
        }

        readonly string m_rtf;
        int m_pos;
        readonly Document m_doc = new Document();
        readonly Dictionary<int, string> m_fonts = new Dictionary<int, string>();
        readonly List<Color> m_colors = new List<Color>();
        readonly Stack<State> m_stack = new Stack<State>();
        State m_st = new State();
        int m_skipChars;

        // Table being read.
        readonly List<List<(char c, CharFmt f, EmbeddedObject o)>> m_cells = new List<List<(char c, CharFmt f, EmbeddedObject o)>>();
        List<(char c, CharFmt f, EmbeddedObject o)> m_cell = new List<(char, CharFmt, EmbeddedObject)>();
        readonly List<int> m_cellx = new List<int>();
        bool m_rowOpen;
        TableData m_openTable;

        // Font table entry, colour table entry, picture, header text being read.
        readonly StringBuilder m_destText = new StringBuilder();
        int m_red, m_green, m_blue;
        int m_fontNum;
        int m_picW, m_picH, m_picGoalW, m_picGoalH;
        readonly Encoding m_ansi;

        RtfReader(string rtf)
        {
            m_rtf = rtf;
            try { m_ansi = Encoding.GetEncoding(1252); } catch (Exception) { m_ansi = Encoding.GetEncoding("iso-8859-1"); }
        }

        public static Document Read(string rtf)
        {
            var r = new RtfReader(rtf);
            r.Parse();
            return r.m_doc;
        }

        void Parse()
        {
            while (m_pos < m_rtf.Length)
            {
                char c = m_rtf[m_pos++];
                if (c == '{') { m_stack.Push(m_st); m_st = m_st.Copy(); }
                else if (c == '}') EndGroup();
                else if (c == '\\') ControlWord();
                else if (c == '\r' || c == '\n') { }
                else Char(c);
            }
            if (m_cell.Count > 0 || m_cells.Count > 0) EndRow();
        }

        void EndGroup()
        {
            string dest = m_st.Dest;
            var outer = m_stack.Count > 0 ? m_stack.Pop() : new State();
            if (dest != null && dest != outer.Dest)
            {
                switch (dest)
                {
                    case "fonttbl-entry":
                        if (m_destText.ToString().Trim().Length > 0) m_fonts[m_fontNum] = m_destText.ToString().TrimEnd(';').Trim();
                        break;
                    case "pict":
                        Picture(outer);
                        break;
                    case "header": case "footer": case "headerf": case "footerf":
                        var type = dest == "header" ? HeaderFooterType.Header : dest == "footer" ? HeaderFooterType.Footer : dest == "headerf" ? HeaderFooterType.FirstPageHeader : HeaderFooterType.FirstPageFooter;
                        m_doc.HeadersFooters[type] = m_destText.ToString().Trim('\n');
                        break;
                }
                if (dest != "colortbl" || outer.Dest != "colortbl") m_destText.Clear();
            }
            m_st = outer;
        }

        void Picture(State outer)
        {
            string hex = new string(m_destText.ToString().Where(Uri.IsHexDigit).ToArray());
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            try
            {
                System.Drawing.Image pic;
                using (var ms = new MemoryStream(bytes)) using (var tmp = System.Drawing.Image.FromStream(ms)) pic = new Bitmap(tmp);
                var img = new Image(pic);
                if (m_picGoalW > 0) img.HorizontalScaling = Math.Max(1, m_picGoalW * 100 / (pic.Width * 15));
                if (m_picGoalH > 0) img.VerticalScaling = Math.Max(1, m_picGoalH * 100 / (pic.Height * 15));
                var save = m_st;
                m_st = outer;
                Put(Document.ObjectChar, img);
                m_st = save;
            }
            catch (Exception) { }
            m_picW = m_picH = m_picGoalW = m_picGoalH = 0;
        }

        void ControlWord()
        {
            if (m_pos >= m_rtf.Length) return;
            char c = m_rtf[m_pos];
            if (!char.IsLetter(c))
            {
                m_pos++;
                switch (c)
                {
                    case '\'':
                        int b = int.Parse(m_rtf.Substring(m_pos, 2), NumberStyles.HexNumber);
                        m_pos += 2;
                        Char(m_ansi.GetString(new[] { (byte)b })[0]);
                        break;
                    case '*': if (m_st.Dest == null || m_st.Dest == "star") StarGroup(); break;
                    case '~': Char('\u00A0'); break;
                    case '-': break;
                    case '_': Char('-'); break;
                    case '\n': case '\r': Par(); break;
                    default: Char(c); break;
                }
                return;
            }
            int start = m_pos;
            while (m_pos < m_rtf.Length && char.IsLetter(m_rtf[m_pos])) m_pos++;
            string word = m_rtf.Substring(start, m_pos - start);
            int? param = null;
            int ps = m_pos;
            if (m_pos < m_rtf.Length && (m_rtf[m_pos] == '-' || char.IsDigit(m_rtf[m_pos])))
            {
                m_pos++;
                while (m_pos < m_rtf.Length && char.IsDigit(m_rtf[m_pos])) m_pos++;
                param = int.Parse(m_rtf.Substring(ps, m_pos - ps), CultureInfo.InvariantCulture);
            }
            if (m_pos < m_rtf.Length && m_rtf[m_pos] == ' ') m_pos++;
            Word(word, param);
        }

        /// <summary>After \*: most such groups are skipped; a picture wrapper is read.</summary>
        void StarGroup()
        {
            int save = m_pos;
            while (m_pos < m_rtf.Length && (m_rtf[m_pos] == ' ' || m_rtf[m_pos] == '\r' || m_rtf[m_pos] == '\n')) m_pos++;
            if (m_rtf.Substring(m_pos).StartsWith("\\shppict")) { m_pos = save; return; }
            m_pos = save;
            SkipGroup();
        }

        void SkipGroup()
        {
            int depth = 1;
            while (m_pos < m_rtf.Length && depth > 0)
            {
                char c = m_rtf[m_pos++];
                if (c == '\\') m_pos++;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
            }
            m_st = m_stack.Count > 0 ? m_stack.Pop() : new State();
        }

        void Word(string w, int? p)
        {
            int n = p ?? 1;
            if (m_st.Dest == "fonttbl" || m_st.Dest == "fonttbl-entry")
            {
                if (w == "f") { m_fontNum = n; m_st.Dest = "fonttbl-entry"; m_destText.Clear(); }
                return;
            }
            if (m_st.Dest == "colortbl")
            {
                if (w == "red") m_red = n; else if (w == "green") m_green = n; else if (w == "blue") m_blue = n;
                return;
            }
            if (m_st.Dest == "pict")
            {
                if (w == "picw") m_picW = n; else if (w == "pich") m_picH = n;
                else if (w == "picwgoal") m_picGoalW = n; else if (w == "pichgoal") m_picGoalH = n;
                return;
            }
            switch (w)
            {
                case "fonttbl": m_st.Dest = "fonttbl"; return;
                case "colortbl": m_st.Dest = "colortbl"; m_colors.Clear(); return;
                case "pict": m_st.Dest = "pict"; m_destText.Clear(); return;
                case "header": case "footer": case "headerf": case "footerf": m_st.Dest = w; m_destText.Clear(); return;
                case "headerl": case "headerr": case "footerl": case "footerr":
                case "stylesheet": case "info": case "listtable": case "listoverridetable": case "pntext": case "fldinst":
                case "nonshppict": case "themedata": case "colorschememapping": case "latentstyles": case "datastore": case "xmlnstbl":
                case "rsidtbl": case "generator": case "object": case "bkmkstart": case "bkmkend": case "filetbl": case "revtbl":
                    SkipGroup(); return;
            }
            if (m_st.Skip) return;
            switch (w)
            {
                case "par": Par(); break;
                case "line": Put(m_st.InTable || m_rowOpen ? ' ' : '\n', null); break;
                case "tab": Put('\t', null); break;
                case "page": Put(Document.PageBreak, null); break;
                case "sect": m_doc.Sections.Add(new SectionData { Start = m_doc.Length }); m_openTable = null; break;
                case "lndscpsxn": case "landscape":
                    if (m_doc.Sections.Count == 0) m_doc.FirstSectionLandscape = true; else m_doc.Sections[m_doc.Sections.Count - 1].Landscape = true;
                    break;
                case "u":
                    Char((char)(short)n);
                    m_skipChars = m_st.Uc;
                    return;
                case "uc": m_st.Uc = n; break;
                case "emdash": Char('\u2014'); break;
                case "endash": Char('\u2013'); break;
                case "bullet": Char('\u2022'); break;
                case "lquote": Char('\u2018'); break;
                case "rquote": Char('\u2019'); break;
                case "ldblquote": Char('\u201C'); break;
                case "rdblquote": Char('\u201D'); break;
                case "plain": Fmt(f => { var d = CharFmt.Default; f.FontName = d.FontName; f.FontSize = d.FontSize; f.Bold = f.Italic = false; f.Underline = FontUnderlineStyle.None; f.ForeColor = d.ForeColor; f.BackColor = d.BackColor; }); break;
                case "pard": m_st.InTable = false; Fmt(f => { f.Alignment = HorizontalAlignment.Left; f.ListType = ListType.NoList; f.LeftIndent = 0; }); break;
                case "intbl": m_st.InTable = true; break;
                case "b": Fmt(f => f.Bold = n != 0); break;
                case "i": Fmt(f => f.Italic = n != 0); break;
                case "ul": Fmt(f => f.Underline = n != 0 ? FontUnderlineStyle.Single : FontUnderlineStyle.None); break;
                case "uldb": Fmt(f => f.Underline = FontUnderlineStyle.Double); break;
                case "uld": Fmt(f => f.Underline = FontUnderlineStyle.Dotted); break;
                case "ulnone": Fmt(f => f.Underline = FontUnderlineStyle.None); break;
                case "f": if (m_fonts.TryGetValue(n, out var fn)) Fmt(f => f.FontName = fn); break;
                case "fs": Fmt(f => f.FontSize = n * 10); break;
                case "cf": Fmt(f => f.ForeColor = n > 0 && n <= m_colors.Count ? m_colors[n - 1] : Color.Black); break;
                case "highlight": case "cb": case "chcbpat": Fmt(f => f.BackColor = n > 0 && n <= m_colors.Count ? m_colors[n - 1] : Color.Empty); break;
                case "ql": Fmt(f => f.Alignment = HorizontalAlignment.Left); break;
                case "qc": Fmt(f => f.Alignment = HorizontalAlignment.Center); break;
                case "qr": Fmt(f => f.Alignment = HorizontalAlignment.Right); break;
                case "qj": Fmt(f => f.Alignment = HorizontalAlignment.Justify); break;
                case "pnlvlblt": Fmt(f => f.ListType = ListType.Bulleted); break;
                case "pnlvlbody": case "pndec": Fmt(f => f.ListType = ListType.Numbered); break;
                case "trowd": m_rowOpen = true; m_cellx.Clear(); break;
                case "cellx": m_cellx.Add(n); break;
                case "cell": EndCell(); break;
                case "row": EndRow(); break;
                case "margl": break;
            }
        }

        void Fmt(Action<CharFmt> change) { m_st.Fmt = m_st.Fmt.With(change); }

        void Par()
        {
            if (m_st.Dest != null) { if (m_st.Dest.StartsWith("header") || m_st.Dest.StartsWith("footer")) m_destText.Append('\n'); return; }
            if (m_st.InTable || m_rowOpen) { m_cell.Add((' ', m_st.Fmt, null)); return; }
            Put('\n', null);
        }

        void Char(char c)
        {
            if (m_skipChars > 0) { m_skipChars--; return; }
            if (m_st.Dest == "colortbl")
            {
                if (c == ';') { m_colors.Add(Color.FromArgb(m_red, m_green, m_blue)); m_red = m_green = m_blue = 0; }
                return;
            }
            if (m_st.Dest == "fonttbl-entry" && c == ';') { m_fonts[m_fontNum] = m_destText.ToString().Trim(); m_destText.Clear(); return; }
            if (m_st.Dest != null) { m_destText.Append(c); return; }
            if (m_st.Skip) return;
            Put(c, null);
        }

        void Put(char c, EmbeddedObject o)
        {
            if (m_st.Dest != null && o == null) { m_destText.Append(c); return; }
            if (m_st.InTable || m_rowOpen) { if (c != '\n') m_cell.Add((c, m_st.Fmt, o)); return; }
            m_openTable = null;
            if (o != null) m_doc.Pending.Enqueue(o);
            m_doc.Replace(m_doc.Length, 0, c.ToString(), m_st.Fmt);
        }

        void EndCell()
        {
            m_cells.Add(m_cell);
            m_cell = new List<(char, CharFmt, EmbeddedObject)>();
        }

        void EndRow()
        {
            if (m_cell.Count > 0) EndCell();
            m_rowOpen = false;
            if (m_cells.Count == 0) return;
            var widths = new List<int>();
            int prev = 0;
            foreach (int x in m_cellx) { widths.Add(Math.Max(100, x - prev)); prev = x; }
            int cols = Math.Max(m_cells.Count, widths.Count);
            if (m_openTable == null || m_openTable.Cols != cols)
            {
                if (m_doc.Length > 0 && m_doc.Text[m_doc.Length - 1] != '\n' ) m_doc.Replace(m_doc.Length, 0, "\n", m_doc.FmtAt(m_doc.Length - 1));
                m_openTable = new TableData { Start = m_doc.Length, Rows = 0, Cols = cols, Id = m_doc.NextTableId++, Widths = widths };
                while (m_openTable.Widths.Count < cols) m_openTable.Widths.Add(1440);
                m_doc.Tables.Add(m_openTable);
            }
            int tableStart = m_openTable.Start;
            for (int c = 0; c < cols; c++)
            {
                var cell = c < m_cells.Count ? m_cells[c] : new List<(char c, CharFmt f, EmbeddedObject o)>();
                while (cell.Count > 0 && cell[cell.Count - 1].c == ' ' && cell[cell.Count - 1].o == null) cell.RemoveAt(cell.Count - 1);
                foreach (var ch in cell)
                {
                    if (ch.o != null) m_doc.Pending.Enqueue(ch.o);
                    m_doc.Replace(m_doc.Length, 0, (ch.c == '\t' ? ' ' : ch.c).ToString(), ch.f);
                }
                string sep = c < cols - 1 ? "\t" : "\n";
                m_doc.Replace(m_doc.Length, 0, sep, cell.Count > 0 ? cell[cell.Count - 1].f : m_st.Fmt);
            }
            m_openTable.Start = tableStart;
            m_openTable.Rows++;
            m_cells.Clear();
        }
    }
}
