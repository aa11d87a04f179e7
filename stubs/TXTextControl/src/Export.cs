// Stand-in for TX Text Control's file filters and printing: reads and writes the document model as
// RTF (also for the internal and Word formats, which Word opens), HTML and plain text, and lays it
// out on pages for PDF files and for printing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace TXTextControl
{
    internal static class DocumentIO
    {
        public static Document Read(byte[] data, StreamType type)
        {
            string text = Decode(data);
            switch (type)
            {
                case StreamType.RichTextFormat:
                case StreamType.InternalFormat:
                case StreamType.MSWord:
                    if (!text.TrimStart().StartsWith("{\\rtf"))
                        throw new FormatException("The file is not in a format this text control reads (RTF).");
                    return RtfReader.Read(text);
                case StreamType.HTMLFormat:
                    return Plain(WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(
                        System.Text.RegularExpressions.Regex.Replace(text, "<(br|/p|/tr|/h[1-6]|/div)[^>]*>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase),
                        "<[^>]*>", "")));
                case StreamType.PlainText:
                    return Plain(text);
            }
            throw new NotSupportedException("Cannot read " + type);
        }

        static string Decode(byte[] data)
        {
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            try { return new UTF8Encoding(false, true).GetString(data); }
            catch (DecoderFallbackException) { return Encoding.GetEncoding("iso-8859-1").GetString(data); }
        }

        static Document Plain(string text)
        {
            var d = new Document();
            d.Replace(0, 0, text.Replace("\r\n", "\n").Replace('\r', '\n').Replace(Document.ObjectChar, ' '), CharFmt.Default);
            return d;
        }

        public static byte[] Write(Document doc, StreamType type, PageMargins margins)
        {
            switch (type)
            {
                case StreamType.RichTextFormat:
                case StreamType.InternalFormat:
                case StreamType.MSWord:
                    return Encoding.ASCII.GetBytes(RtfWriter.Write(doc, margins));
                case StreamType.HTMLFormat:
                    return Encoding.UTF8.GetBytes(Html(doc));
                case StreamType.PlainText:
                    return Encoding.UTF8.GetBytes(doc.Text.ToString().Replace(Document.ObjectChar.ToString(), "").Replace("\f", "\n").Replace("\n", Environment.NewLine));
                case StreamType.AdobePDF:
                    return Pdf.Write(PageLayout.Lay(doc, margins));
            }
            throw new NotSupportedException("Cannot write " + type);
        }

        static string Html(Document doc)
        {
            var sb = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"></head><body>\n");
            int pos = 0;
            while (pos < doc.Length)
            {
                var t = doc.Tables.FirstOrDefault(x => x.Start == pos);
                if (t != null)
                {
                    sb.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">\n");
                    for (int r = 0; r < t.Rows; r++)
                    {
                        sb.Append("<tr>");
                        for (int c = 0; c < t.Cols; c++)
                        {
                            doc.CellRange(t, r, c, out int s, out int l);
                            sb.Append("<td style=\"width:").Append((c < t.Widths.Count ? t.Widths[c] : 1440) / 15).Append("px\">");
                            Spans(doc, s, l, sb);
                            sb.Append("</td>");
                        }
                        sb.Append("</tr>\n");
                    }
                    sb.Append("</table>\n");
                    pos = doc.TableEnd(t);
                    continue;
                }
                int end = doc.LineEnd(pos);
                var pf = doc.FmtAt(pos);
                string align = pf.Alignment.ToString().ToLowerInvariant();
                sb.Append("<p style=\"text-align:").Append(align).Append("\">");
                if (pf.ListType == ListType.Bulleted) sb.Append("&bull; ");
                Spans(doc, pos, end - pos, sb);
                sb.Append("</p>\n");
                pos = end + 1;
            }
            return sb.Append("</body></html>\n").ToString();
        }

        static void Spans(Document doc, int start, int length, StringBuilder sb)
        {
            int i = start, end = start + length;
            while (i < end)
            {
                var f = doc.Fmt[i];
                int j = i;
                var chunk = new StringBuilder();
                while (j < end && doc.Fmt[j].SameChar(f))
                {
                    char ch = doc.Text[j];
                    if (ch == Document.ObjectChar)
                    {
                        if (doc.ObjectAt(j) is Image img && img.Picture != null)
                            using (var ms = new MemoryStream())
                            {
                                img.Picture.Save(ms, ImageFormat.Png);
                                chunk.Append("<img width=\"").Append(img.Size.Width / 15).Append("\" src=\"data:image/png;base64,").Append(Convert.ToBase64String(ms.ToArray())).Append("\">");
                            }
                    }
                    else if (ch == Document.PageBreak) chunk.Append("<br style=\"page-break-after:always\">");
                    else chunk.Append(WebUtility.HtmlEncode(ch.ToString()));
                    j++;
                }
                sb.Append("<span style=\"font-family:'").Append(f.FontName).Append("';font-size:").Append((f.FontSize / 20.0).ToString(CultureInfo.InvariantCulture)).Append("pt");
                if (f.Bold) sb.Append(";font-weight:bold");
                if (f.Italic) sb.Append(";font-style:italic");
                if (f.Underline != FontUnderlineStyle.None) sb.Append(";text-decoration:underline");
                sb.Append(";color:#").Append((f.ForeColor.ToArgb() & 0xFFFFFF).ToString("x6"));
                if (!f.BackColor.IsEmpty) sb.Append(";background:#").Append((f.BackColor.ToArgb() & 0xFFFFFF).ToString("x6"));
                sb.Append("\">").Append(chunk).Append("</span>");
                i = j;
            }
        }

        public static PrintDocument CreatePrintDocument(Document doc, PageMargins margins, string name)
        {
            var pages = PageLayout.Lay(doc, margins);
            int next = 0;
            var pd = new PrintDocument { DocumentName = name };
            pd.BeginPrint += (s, e) => next = 0;
            pd.QueryPageSettings += (s, e) => { if (next < pages.Count) e.PageSettings.Landscape = pages[next].Landscape; };
            pd.PrintPage += (s, e) =>
            {
                e.Graphics.PageUnit = GraphicsUnit.Point;
                PageLayout.Draw(pages[next], e.Graphics);
                next++;
                e.HasMorePages = next < pages.Count;
            };
            return pd;
        }
    }

    /// <summary>Places the document on A4 pages: wrapped paragraph lines, table rows, pictures. Units: points.</summary>
    internal class PageLayout
    {
        public class Op
        {
            public float X, Y, W, H;
            public string Text;
            public CharFmt Fmt;
            public System.Drawing.Image Picture;
            public bool Box;
        }

        public class LaidPage
        {
            public bool Landscape;
            public float Width, Height;
            public readonly List<Op> Ops = new List<Op>();
        }

        readonly Document m_doc;
        readonly PageMargins m_margins;
        readonly List<LaidPage> m_pages = new List<LaidPage>();
        readonly Graphics m_measure = Graphics.FromImage(new Bitmap(1, 1));
        LaidPage m_page;
        float m_y;

        PageLayout(Document doc, PageMargins margins) { m_doc = doc; m_margins = margins; m_measure.PageUnit = GraphicsUnit.Point; }

        float Left => m_margins.Left * 0.72f;
        float Right => m_page.Width - m_margins.Right * 0.72f;
        float Top => m_margins.Top * 0.72f;
        float Bottom => m_page.Height - m_margins.Bottom * 0.72f;

        public static List<LaidPage> Lay(Document doc, PageMargins margins)
        {
            var l = new PageLayout(doc, margins);
            l.Run();
            return l.m_pages;
        }

        void NewPage(bool landscape)
        {
            m_page = new LaidPage { Landscape = landscape, Width = landscape ? 842 : 595, Height = landscape ? 595 : 842 };
            m_pages.Add(m_page);
            m_y = Top;
            string header = m_doc.HeadersFooters.TryGetValue(m_pages.Count == 1 && m_doc.HeadersFooters.ContainsKey(HeaderFooterType.FirstPageHeader) ? HeaderFooterType.FirstPageHeader : HeaderFooterType.Header, out var h) ? h : null;
            string footer = m_doc.HeadersFooters.TryGetValue(m_pages.Count == 1 && m_doc.HeadersFooters.ContainsKey(HeaderFooterType.FirstPageFooter) ? HeaderFooterType.FirstPageFooter : HeaderFooterType.Footer, out var f) ? f : null;
            if (!string.IsNullOrEmpty(header)) m_page.Ops.Add(new Op { X = Left, Y = Top / 2, Text = header.Replace('\n', ' '), Fmt = CharFmt.Default });
            if (!string.IsNullOrEmpty(footer)) m_page.Ops.Add(new Op { X = Left, Y = Bottom + (m_page.Height - Bottom) / 3, Text = footer.Replace('\n', ' '), Fmt = CharFmt.Default });
        }

        Font FontOf(CharFmt f)
        {
            var style = (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0);
            try { return new Font(f.FontName, f.FontSize / 20f, style, GraphicsUnit.Point); }
            catch (ArgumentException) { return new Font(FontFamily.GenericSansSerif, f.FontSize / 20f, style, GraphicsUnit.Point); }
        }

        float Measure(string s, CharFmt f)
        {
            if (s.Length == 0) return 0;
            using (var font = FontOf(f))
                return m_measure.MeasureString(s, font, PointF.Empty, StringFormat.GenericTypographic).Width;
        }

        void Run()
        {
            var sections = m_doc.Sections.OrderBy(s => s.Start).ToList();
            int nextSection = 0;
            NewPage(m_doc.FirstSectionLandscape);
            int pos = 0;
            while (pos < m_doc.Length)
            {
                while (nextSection < sections.Count && sections[nextSection].Start <= pos)
                    NewPage(sections[nextSection++].Landscape);
                var t = m_doc.Tables.FirstOrDefault(x => x.Start == pos);
                if (t != null) { LayTable(t); pos = m_doc.TableEnd(t); continue; }
                int end = m_doc.LineEnd(pos);
                LayParagraph(pos, end, Left, Right, true);
                pos = end + 1;
            }
        }

        /// <summary>Pieces of [start, end): words with their format, pictures, page breaks.</summary>
        IEnumerable<(string text, CharFmt fmt, Image pic, bool pageBreak)> Pieces(int start, int end)
        {
            int i = start;
            while (i < end)
            {
                char c = m_doc.Text[i];
                if (c == Document.PageBreak) { yield return ("", m_doc.Fmt[i], null, true); i++; continue; }
                if (c == Document.ObjectChar) { yield return ("", m_doc.Fmt[i], m_doc.ObjectAt(i) as Image, false); i++; continue; }
                int j = i;
                var f = m_doc.Fmt[i];
                while (j < end && m_doc.Fmt[j].SameChar(f) && m_doc.Text[j] != Document.ObjectChar && m_doc.Text[j] != Document.PageBreak)
                {
                    j++;
                    if (m_doc.Text[j - 1] == ' ') break;
                }
                yield return (m_doc.Text.ToString(i, j - i).Replace('\t', ' '), f, null, false);
                i = j;
            }
        }

        /// <summary>Lays a paragraph between x0 and x1; returns its height. With paging off it is laid from m_y without breaks.</summary>
        float LayParagraph(int start, int end, float x0, float x1, bool paging)
        {
            var pf = m_doc.FmtAt(start < end ? start : start);
            float indent = pf.ListType != ListType.NoList ? (pf.LeftIndent + pf.HangingIndent) / 20f : 0;
            var line = new List<Op>();
            float x = x0 + indent, lineH = pf.FontSize / 20f * 1.2f, top = m_y, startY = m_y;
            if (pf.ListType != ListType.NoList)
                line.Add(new Op { X = x0, Text = pf.ListType == ListType.Bulleted ? "\u2022" : "-", Fmt = pf });

            void Flush(bool last)
            {
                if (paging && m_y + lineH > Bottom && m_y > Top) { NewPage(m_page.Landscape); }
                float width = line.Count == 0 ? 0 : line.Max(o => o.X + o.W) - (x0 + indent);
                float shift = pf.Alignment == HorizontalAlignment.Center ? (x1 - x0 - indent - width) / 2 : pf.Alignment == HorizontalAlignment.Right ? (x1 - x0 - indent - width) : 0;
                foreach (var o in line)
                {
                    o.X += Math.Max(0, shift);
                    o.Y = o.Picture != null ? m_y + lineH - o.H : m_y + lineH - o.Fmt.FontSize / 20f * 1.2f;
                    m_page.Ops.Add(o);
                }
                m_y += lineH;
                line.Clear();
                x = x0 + indent;
                lineH = pf.FontSize / 20f * 1.2f;
            }

            foreach (var p in Pieces(start, end))
            {
                if (p.pageBreak) { Flush(false); if (paging) NewPage(m_page.Landscape); continue; }
                if (p.pic != null && p.pic.Picture != null)
                {
                    float w = p.pic.Size.Width / 20f, h = p.pic.Size.Height / 20f;
                    if (w > x1 - x0) { h = h * (x1 - x0) / w; w = x1 - x0; }
                    if (x + w > x1 && line.Count > 0) Flush(false);
                    line.Add(new Op { X = x, W = w, H = h, Picture = p.pic.Picture, Fmt = p.fmt });
                    x += w;
                    lineH = Math.Max(lineH, h);
                    continue;
                }
                float tw = Measure(p.text, p.fmt);
                if (x + tw > x1 && line.Count > 0) Flush(false);
                line.Add(new Op { X = x, W = tw, Text = p.text, Fmt = p.fmt });
                x += tw;
                lineH = Math.Max(lineH, p.fmt.FontSize / 20f * 1.2f);
            }
            Flush(true);
            return m_y - startY;
        }

        void LayTable(TableData t)
        {
            float total = t.Widths.Take(t.Cols).Sum() / 20f;
            float avail = Right - Left;
            float scale = total > avail ? avail / total : 1;
            for (int r = 0; r < t.Rows; r++)
            {
                // Lay the row on a scratch page to know its height, then place it.
                var real = m_page;
                float y0 = m_y;
                var scratch = new LaidPage { Width = real.Width, Height = real.Height, Landscape = real.Landscape };
                m_page = scratch;
                float h = 0, x = Left;
                var cells = new List<(float x, float w)>();
                for (int c = 0; c < t.Cols; c++)
                {
                    float w = (c < t.Widths.Count ? t.Widths[c] : 1440) / 20f * scale;
                    m_doc.CellRange(t, r, c, out int s, out int l);
                    m_y = y0 + 2;
                    h = Math.Max(h, LayParagraph(s, s + l, x + 3, x + w - 3, false) + 4);
                    cells.Add((x, w));
                    x += w;
                }
                m_page = real;
                m_y = y0;
                if (m_y + h > Bottom && m_y > Top) { NewPage(m_page.Landscape); }
                float dy = m_y - y0;
                foreach (var o in scratch.Ops) { o.Y += dy; m_page.Ops.Add(o); }
                foreach (var cell in cells) m_page.Ops.Add(new Op { X = cell.x, Y = m_y, W = cell.w, H = h, Box = true });
                m_y += h;
            }
            m_y += 4;
        }

        public static void Draw(LaidPage page, Graphics g)
        {
            foreach (var o in page.Ops)
            {
                if (o.Box) { g.DrawRectangle(Pens.Black, o.X, o.Y, o.W, o.H); continue; }
                if (o.Picture != null) { g.DrawImage(o.Picture, o.X, o.Y, o.W, o.H); continue; }
                var f = o.Fmt;
                var style = (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0) | (f.Underline != FontUnderlineStyle.None ? FontStyle.Underline : 0);
                Font font;
                try { font = new Font(f.FontName, f.FontSize / 20f, style, GraphicsUnit.Point); }
                catch (ArgumentException) { font = new Font(FontFamily.GenericSansSerif, f.FontSize / 20f, style, GraphicsUnit.Point); }
                using (font)
                using (var b = new SolidBrush(f.ForeColor))
                    g.DrawString(o.Text, font, b, o.X, o.Y, StringFormat.GenericTypographic);
            }
        }
    }

    /// <summary>Writes laid-out pages as PDF 1.4 with the standard Helvetica fonts and JPEG pictures.</summary>
    internal static class Pdf
    {
        public static byte[] Write(List<PageLayout.LaidPage> pages)
        {
            var ms = new MemoryStream();
            var offsets = new List<long>();
            var latin = Encoding.GetEncoding("iso-8859-1");
            void W(string s) { var b = latin.GetBytes(s); ms.Write(b, 0, b.Length); }
            void Obj(int n, string body) { while (offsets.Count < n) offsets.Add(0); offsets[n - 1] = ms.Position; W(n + " 0 obj\n" + body + "\nendobj\n"); }

            W("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
            // 1 catalog, 2 pages, 3-6 fonts, then per page: page, content, images.
            string[] fonts = { "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique" };
            for (int i = 0; i < 4; i++) Obj(3 + i, "<< /Type /Font /Subtype /Type1 /BaseFont /" + fonts[i] + " /Encoding /WinAnsiEncoding >>");
            int next = 7;
            var pageIds = new List<int>();
            foreach (var page in pages)
            {
                int pageId = next++, contentId = next++;
                var images = new List<(int id, PageLayout.Op op)>();
                var content = new StringBuilder();
                foreach (var o in page.Ops)
                {
                    if (o.Box) { content.AppendFormat(CultureInfo.InvariantCulture, "0 0 0 RG 0.5 w {0:0.##} {1:0.##} {2:0.##} {3:0.##} re S\n", o.X, page.Height - o.Y - o.H, o.W, o.H); continue; }
                    if (o.Picture != null)
                    {
                        int id = next++;
                        images.Add((id, o));
                        content.AppendFormat(CultureInfo.InvariantCulture, "q {0:0.##} 0 0 {1:0.##} {2:0.##} {3:0.##} cm /Im{4} Do Q\n", o.W, o.H, o.X, page.Height - o.Y - o.H, id);
                        continue;
                    }
                    var f = o.Fmt;
                    int fi = 1 + (f.Bold ? 1 : 0) + (f.Italic ? 2 : 0);
                    float size = f.FontSize / 20f;
                    content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} rg BT /F{3} {4:0.##} Tf {5:0.##} {6:0.##} Td (", f.ForeColor.R / 255f, f.ForeColor.G / 255f, f.ForeColor.B / 255f, fi, size, o.X, page.Height - o.Y - size);
                    foreach (char ch in o.Text)
                    {
                        char c = ch > 255 ? '?' : ch;
                        if (c == '(' || c == ')' || c == '\\') content.Append('\\');
                        content.Append(c);
                    }
                    content.Append(") Tj ET\n");
                }
                string xobj = images.Count == 0 ? "" : " /XObject << " + string.Join(" ", images.Select(i => "/Im" + i.id + " " + i.id + " 0 R")) + " >>";
                Obj(pageId, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + page.Width + " " + page.Height + "] /Contents " + contentId + " 0 R /Resources << /Font << /F1 3 0 R /F2 4 0 R /F3 5 0 R /F4 6 0 R >>" + xobj + " >> >>");
                string stream = content.ToString();
                Obj(contentId, "<< /Length " + latin.GetByteCount(stream) + " >>\nstream\n" + stream + "endstream");
                foreach (var (id, op) in images)
                {
                    byte[] jpg;
                    using (var bmp = new Bitmap(op.Picture.Width, op.Picture.Height))
                    {
                        using (var g = Graphics.FromImage(bmp)) { g.Clear(Color.White); g.DrawImage(op.Picture, 0, 0, bmp.Width, bmp.Height); }
                        using (var js = new MemoryStream()) { bmp.Save(js, ImageFormat.Jpeg); jpg = js.ToArray(); }
                    }
                    while (offsets.Count < id) offsets.Add(0);
                    offsets[id - 1] = ms.Position;
                    W(id + " 0 obj\n<< /Type /XObject /Subtype /Image /Width " + op.Picture.Width + " /Height " + op.Picture.Height + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpg.Length + " >>\nstream\n");
                    ms.Write(jpg, 0, jpg.Length);
                    W("\nendstream\nendobj\n");
                }
                pageIds.Add(pageId);
            }
            Obj(2, "<< /Type /Pages /Kids [" + string.Join(" ", pageIds.Select(i => i + " 0 R")) + "] /Count " + pageIds.Count + " >>");
            Obj(1, "<< /Type /Catalog /Pages 2 0 R >>");
            long xref = ms.Position;
            W("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var o in offsets) W(o.ToString("0000000000") + " 00000 n \n");
            W("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return ms.ToArray();
        }
    }
}
