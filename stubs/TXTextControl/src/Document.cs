// Stand-in for TX Text Control's document engine: the document model behind TextControl. Text is one
// string: '\n' ends a paragraph, '\f' is a page break, '\uFFFC' stands for an embedded image or text
// frame, and a table is a run of whole lines (one per row, cells separated by '\t') anchored at its
// start. Every change goes through Replace, which keeps formats, anchors and objects in step.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace TXTextControl
{
    /// <summary>Character and paragraph attributes of one character (immutable, shared).</summary>
    public sealed class CharFmt
    {
        public string FontName = "Arial";
        public int FontSize = 240;            // twips
        public bool Bold, Italic;
        public FontUnderlineStyle Underline;
        public Color ForeColor = Color.Black;
        public Color BackColor = Color.Empty;
        public HorizontalAlignment Alignment;
        public ListType ListType;
        public NumberFormat NumberFormat;
        public int ListLevel = 1;
        public int LeftIndent, HangingIndent = 360;

        public static readonly CharFmt Default = new CharFmt();

        public CharFmt With(Action<CharFmt> change)
        {
            var c = (CharFmt)MemberwiseClone();
            change(c);
            return c;
        }

        public bool SameChar(CharFmt o) => o != null && FontName == o.FontName && FontSize == o.FontSize && Bold == o.Bold && Italic == o.Italic
                                           && Underline == o.Underline && ForeColor.ToArgb() == o.ForeColor.ToArgb() && BackColor.ToArgb() == o.BackColor.ToArgb();
    }

    internal class TableData
    {
        public int Start, Rows, Cols, Id;
        public List<int> Widths = new List<int>();   // twips per column
    }

    internal class SectionData
    {
        public int Start;
        public bool Landscape;
    }

    internal class LinkData
    {
        public int Start, Length;
        public string Target, Name;
        public int Kind;   // 0 hypertext link, 1 document link, 2 document target
    }

    internal class Document
    {
        public const char ObjectChar = '\uFFFC';
        public const char PageBreak = '\f';

        public StringBuilder Text = new StringBuilder();
        public List<CharFmt> Fmt = new List<CharFmt>();
        public List<TableData> Tables = new List<TableData>();
        public List<EmbeddedObject> Objects = new List<EmbeddedObject>();     // in the order of their ObjectChar
        public List<SectionData> Sections = new List<SectionData>();         // after the implicit first one
        public List<LinkData> Links = new List<LinkData>();
        public Dictionary<HeaderFooterType, string> HeadersFooters = new Dictionary<HeaderFooterType, string>();
        public bool FirstSectionLandscape;
        public int NextTableId = 10;

        /// <summary>Objects waiting for the ObjectChar that a pending Replace inserts.</summary>
        public readonly Queue<EmbeddedObject> Pending = new Queue<EmbeddedObject>();

        public int Length => Text.Length;

        public Document Clone()
        {
            var d = new Document
            {
                Text = new StringBuilder(Text.ToString()),
                Fmt = new List<CharFmt>(Fmt),
                Tables = Tables.Select(t => new TableData { Start = t.Start, Rows = t.Rows, Cols = t.Cols, Id = t.Id, Widths = new List<int>(t.Widths) }).ToList(),
                Objects = new List<EmbeddedObject>(Objects),
                Sections = Sections.Select(s => new SectionData { Start = s.Start, Landscape = s.Landscape }).ToList(),
                Links = Links.Select(l => new LinkData { Start = l.Start, Length = l.Length, Target = l.Target, Name = l.Name, Kind = l.Kind }).ToList(),
                HeadersFooters = new Dictionary<HeaderFooterType, string>(HeadersFooters),
                FirstSectionLandscape = FirstSectionLandscape,
                NextTableId = NextTableId
            };
            return d;
        }

        public CharFmt FmtAt(int pos)
        {
            if (Fmt.Count == 0) return CharFmt.Default;
            if (pos >= Fmt.Count) pos = Fmt.Count - 1;
            if (pos < 0) pos = 0;
            return Fmt[pos];
        }

        /// <summary>Replaces [start, start+length) by text in format fmt and moves everything anchored after it.</summary>
        public void Replace(int start, int length, string text, CharFmt fmt)
        {
            text = text ?? "";
            start = Math.Max(0, Math.Min(start, Length));
            length = Math.Max(0, Math.Min(length, Length - start));
            int end = start + length;
            // A table always starts a paragraph: the line end before it is kept.
            if (length > 0 && Tables.Any(t => t.Start == end && end > start && Text[end - 1] == '\n'))
            {
                end--;
                length--;
            }

            // Objects whose characters are removed leave the list; new ObjectChars take the pending ones.
            int objBefore = CountObjects(0, start);
            int objRemoved = CountObjects(start, length);
            Objects.RemoveRange(objBefore, objRemoved);
            int k = objBefore;
            foreach (char c in text)
                if (c == ObjectChar)
                    Objects.Insert(k++, Pending.Count > 0 ? Pending.Dequeue() : new EmbeddedObject());

            // A table whose whole text is removed goes with it.
            Tables.RemoveAll(t => t.Start >= start && TableEnd(t) <= end && length > 0 && t.Start < end);

            Text.Remove(start, length);
            Text.Insert(start, text);
            Fmt.RemoveRange(start, length);
            Fmt.InsertRange(start, Enumerable.Repeat(fmt ?? FmtAt(start - 1), text.Length));

            int delta = text.Length - length;
            bool insertsLine = text.EndsWith("\n");
            foreach (var t in Tables) t.Start = Shift(t.Start, start, end, delta, insertsLine);
            foreach (var s in Sections) s.Start = Shift(s.Start, start, end, delta, false);
            foreach (var l in Links)
            {
                int le = Shift(l.Start + l.Length, start, end, delta, false);
                l.Start = Shift(l.Start, start, end, delta, false);
                l.Length = Math.Max(0, le - l.Start);
            }
            Links.RemoveAll(l => l.Length == 0 && l.Kind != 2);
        }

        /// <summary>
        /// New place of an anchor. An anchor at the edit's start stays there (typing at the start of a
        /// table's first cell goes into the cell), unless whole lines are inserted before it.
        /// </summary>
        static int Shift(int anchor, int start, int end, int delta, bool insertsLine)
        {
            if (anchor < start) return anchor;
            if (anchor == start && !(insertsLine && end == start)) return anchor;
            if (anchor >= end) return anchor + delta;
            return start;
        }

        public int CountObjects(int start, int length)
        {
            int n = 0;
            for (int i = start; i < start + length && i < Text.Length; i++)
                if (Text[i] == ObjectChar) n++;
            return n;
        }

        public EmbeddedObject ObjectAt(int pos)
        {
            if (pos < 0 || pos >= Length || Text[pos] != ObjectChar) return null;
            return Objects[CountObjects(0, pos)];
        }

        public int LineEnd(int pos)
        {
            string s = Text.ToString();
            int i = s.IndexOf('\n', Math.Min(pos, s.Length));
            return i < 0 ? s.Length : i;
        }

        public int LineStart(int pos)
        {
            string s = Text.ToString();
            if (pos <= 0) return 0;
            int i = s.LastIndexOf('\n', Math.Min(pos, s.Length) - 1);
            return i + 1;
        }

        /// <summary>Start of row r (0-based) of a table.</summary>
        public int RowStart(TableData t, int r)
        {
            int p = t.Start;
            for (int i = 0; i < r; i++) p = LineEnd(p) + 1;
            return p;
        }

        /// <summary>End of the table's text, after the last row's line end.</summary>
        public int TableEnd(TableData t) => Math.Min(Length, LineEnd(RowStart(t, t.Rows - 1)) + 1);

        public TableData TableAt(int pos) => Tables.FirstOrDefault(t => pos >= t.Start && pos < TableEnd(t));

        /// <summary>Start and length of cell (row, col), 0-based.</summary>
        public void CellRange(TableData t, int row, int col, out int start, out int length)
        {
            int rs = RowStart(t, row), re = LineEnd(rs);
            string line = Text.ToString(rs, re - rs);
            int p = 0;
            for (int c = 0; c < col; c++)
            {
                int tab = line.IndexOf('\t', p);
                if (tab < 0) { p = line.Length; break; }
                p = tab + 1;
            }
            int e = line.IndexOf('\t', p);
            if (e < 0) e = line.Length;
            start = rs + p;
            length = e - p;
        }

        /// <summary>Row and column (0-based) of a position inside table t.</summary>
        public void CellOf(TableData t, int pos, out int row, out int col)
        {
            row = 0;
            int p = t.Start;
            while (row < t.Rows - 1 && LineEnd(p) < pos) { p = LineEnd(p) + 1; row++; }
            col = 0;
            for (int i = p; i < pos && i < Length; i++) if (Text[i] == '\t') col++;
        }

        public string CellText(TableData t, int row, int col)
        {
            CellRange(t, row, col, out int s, out int l);
            return Text.ToString(s, l);
        }

        /// <summary>Paragraph range [start, end) containing pos; end excludes the '\n'.</summary>
        public void ParagraphOf(int pos, out int start, out int end)
        {
            start = LineStart(pos);
            end = LineEnd(pos);
        }

        /// <summary>Applies change to the characters of [start, start+length), or to the paragraphs they touch.</summary>
        public void Format(int start, int length, bool paragraph, Action<CharFmt> change)
        {
            if (paragraph)
            {
                ParagraphOf(start, out int ps, out _);
                ParagraphOf(start + length, out _, out int pe);
                start = ps;
                length = Math.Min(Length, pe + 1) - ps;
            }
            for (int i = start; i < start + length && i < Fmt.Count; i++)
                Fmt[i] = Fmt[i].With(change);
        }

        public int PageCount => 1 + Sections.Count + Text.ToString().Count(c => c == PageBreak);
    }
}
