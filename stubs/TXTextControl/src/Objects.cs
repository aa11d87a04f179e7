// Stand-in for the TXTextControl object model around the text: images and text frames (embedded
// objects), sections, headers and footers, hypertext links, document links and targets, text
// fields, pages, ruler and status bars, and the event argument types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TXTextControl
{
    /// <summary>An object standing in the text as one ObjectChar.</summary>
    public class EmbeddedObject
    {
        public HorizontalAlignment Alignment { get; set; }
    }

    public class Image : EmbeddedObject
    {
        public Image() { }
        public Image(System.Drawing.Image image) { Picture = image; }
        public Image(string fileName, int filterIndex)
        {
            using (var tmp = System.Drawing.Image.FromFile(fileName)) Picture = new Bitmap(tmp);
            FileName = fileName;
        }

        [Browsable(false)] public System.Drawing.Image Picture { get; set; }
        public string FileName { get; set; }
        /// <summary>Scaling in percent.</summary>
        public int HorizontalScaling { get; set; } = 100;
        public int VerticalScaling { get; set; } = 100;
        /// <summary>Shown size in twips.</summary>
        public Size Size => Picture == null ? Size.Empty
            : new Size(Picture.Width * 1440 / 96 * HorizontalScaling / 100, Picture.Height * 1440 / 96 * VerticalScaling / 100);
    }

    public class TextFrame : EmbeddedObject
    {
        public TextFrame(Size size) { Size = size; }
        /// <summary>Size in twips.</summary>
        public Size Size { get; set; }
        public string Text { get; set; } = "";
    }

    public class ImageCollection
    {
        readonly TextControl m_tx;
        internal ImageCollection(TextControl tx) { m_tx = tx; }

        /// <summary>The image at the input position, or null.</summary>
        public Image GetItem() => m_tx.Doc.ObjectAt(m_tx.SelStart) as Image ?? m_tx.Doc.ObjectAt(m_tx.SelStart - 1) as Image;

        /// <summary>
        /// Inserts the image at textPosition (-1: the input position). An image without a picture asks
        /// for its file first; cancelling adds nothing.
        /// </summary>
        public bool Add(Image image, HorizontalAlignment alignment, int textPosition, ImageInsertionMode insertionMode)
        {
            if (image.Picture == null)
            {
                using (var dlg = new OpenFileDialog { Filter = "Immagini|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff|Tutti i file|*.*" })
                {
                    if (dlg.ShowDialog() != DialogResult.OK) return false;
                    using (var tmp = System.Drawing.Image.FromFile(dlg.FileName)) image.Picture = new Bitmap(tmp);
                    image.FileName = dlg.FileName;
                }
            }
            image.Alignment = alignment;
            int pos = textPosition < 0 ? m_tx.SelStart : textPosition;
            m_tx.Doc.Pending.Enqueue(image);
            m_tx.Edit(pos, textPosition < 0 ? m_tx.SelLength : 0, Document.ObjectChar.ToString());
            return true;
        }
    }

    public class TextFrameCollection
    {
        readonly TextControl m_tx;
        internal TextFrameCollection(TextControl tx) { m_tx = tx; }

        public TextFrame GetItem() => m_tx.Doc.ObjectAt(m_tx.SelStart) as TextFrame ?? m_tx.Doc.ObjectAt(m_tx.SelStart - 1) as TextFrame;

        public bool Add(TextFrame frame, HorizontalAlignment alignment, int textPosition, TextFrameInsertionMode insertionMode)
        {
            frame.Alignment = alignment;
            int pos = textPosition < 0 ? m_tx.SelStart : textPosition;
            m_tx.Doc.Pending.Enqueue(frame);
            m_tx.Edit(pos, textPosition < 0 ? m_tx.SelLength : 0, Document.ObjectChar.ToString());
            return true;
        }
    }

    public class SectionFormat
    {
        readonly TextControl m_tx;
        readonly int m_index;   // 0 = first section
        internal SectionFormat(TextControl tx, int index) { m_tx = tx; m_index = index; }

        public bool Landscape
        {
            get { return m_index == 0 ? m_tx.Doc.FirstSectionLandscape : m_tx.Doc.Sections[m_index - 1].Landscape; }
            set
            {
                if (m_index == 0) m_tx.Doc.FirstSectionLandscape = value;
                else m_tx.Doc.Sections[m_index - 1].Landscape = value;
                m_tx.OnChanged();
            }
        }
    }

    public class Section
    {
        internal Section(TextControl tx, int index) { Number = index + 1; Format = new SectionFormat(tx, index); }
        /// <summary>1-based section number.</summary>
        public int Number { get; }
        public SectionFormat Format { get; }
    }

    public class SectionCollection : IEnumerable<Section>
    {
        readonly TextControl m_tx;
        internal SectionCollection(TextControl tx) { m_tx = tx; }

        public int Count => 1 + m_tx.Doc.Sections.Count;

        /// <summary>Section by 1-based number.</summary>
        public Section this[int number] => number >= 1 && number <= Count ? new Section(m_tx, number - 1) : null;

        /// <summary>The section holding the input position.</summary>
        public Section GetItem()
        {
            var starts = m_tx.Doc.Sections.Select(s => s.Start).ToList();
            int idx = starts.Count(s => s <= m_tx.SelStart);
            return new Section(m_tx, idx);
        }

        /// <summary>Starts a new section at textPosition; sections stay in text order.</summary>
        public bool Add(SectionBreakKind kind, int textPosition)
        {
            int pos = Math.Max(0, Math.Min(textPosition, m_tx.Doc.Length));
            m_tx.Doc.Sections.Add(new SectionData { Start = pos });
            m_tx.Doc.Sections.Sort((a, b) => a.Start.CompareTo(b.Start));
            m_tx.OnChanged();
            return true;
        }

        public IEnumerator<Section> GetEnumerator() { for (int i = 1; i <= Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class HeaderFooter
    {
        readonly TextControl m_tx;
        internal HeaderFooter(TextControl tx, HeaderFooterType type) { m_tx = tx; Type = type; }
        public HeaderFooterType Type { get; }

        public string Text
        {
            get { return m_tx.Doc.HeadersFooters.TryGetValue(Type, out var s) ? s : ""; }
            set { m_tx.Doc.HeadersFooters[Type] = value ?? ""; m_tx.OnChanged(); }
        }

        /// <summary>Makes this the header or footer being edited: its text is asked in a box.</summary>
        public void Activate()
        {
            m_tx.RaiseHeaderFooterActivated(this);
            string text = Text;
            if (PropertyDialog.EditText(m_tx, Type.ToString(), ref text)) Text = text;
            m_tx.RaiseHeaderFooterDeactivated(this);
        }
    }

    public class HeaderFooterCollection
    {
        readonly TextControl m_tx;
        internal HeaderFooterCollection(TextControl tx) { m_tx = tx; }

        public int Count => m_tx.Doc.HeadersFooters.Count;
        public HeaderFooter GetItem(HeaderFooterType type) => m_tx.Doc.HeadersFooters.ContainsKey(type) ? new HeaderFooter(m_tx, type) : null;
        public bool Add(HeaderFooterType type)
        {
            foreach (HeaderFooterType t in new[] { HeaderFooterType.Header, HeaderFooterType.Footer, HeaderFooterType.FirstPageHeader, HeaderFooterType.FirstPageFooter })
                if (type.HasFlag(t) && !m_tx.Doc.HeadersFooters.ContainsKey(t)) m_tx.Doc.HeadersFooters[t] = "";
            m_tx.OnChanged();
            return true;
        }
        public void Remove(HeaderFooterType type)
        {
            foreach (var t in m_tx.Doc.HeadersFooters.Keys.Where(k => (k & type) != 0).ToList()) m_tx.Doc.HeadersFooters.Remove(t);
            m_tx.OnChanged();
        }
    }

    public class HypertextLink
    {
        readonly TextControl m_tx;
        internal readonly LinkData Data;
        internal HypertextLink(TextControl tx, LinkData d) { m_tx = tx; Data = d; }
        public HypertextLink(string text, string target) { Data = new LinkData { Name = text, Target = target, Kind = 0 }; }
        public string Text => m_tx == null ? Data.Name : m_tx.Doc.Text.ToString(Data.Start, Data.Length);
        public string Target { get { return Data.Target; } set { Data.Target = value; } }
    }

    public class DocumentLink
    {
        readonly TextControl m_tx;
        internal readonly LinkData Data;
        internal DocumentLink(TextControl tx, LinkData d) { m_tx = tx; Data = d; }
        public DocumentLink(string text, DocumentTarget target) { Data = new LinkData { Name = text, Target = target.Name, Kind = 1 }; }

        /// <summary>Moves the input position to the target the link points at.</summary>
        public void ScrollTo()
        {
            var t = m_tx.Doc.Links.FirstOrDefault(l => l.Kind == 2 && l.Name == Data.Target);
            if (t != null) m_tx.SetSelection(t.Start, 0);
        }
    }

    public class DocumentTarget
    {
        internal LinkData Data;
        public DocumentTarget(string name) { Data = new LinkData { Name = name, Kind = 2 }; }
        internal DocumentTarget(LinkData d) { Data = d; }
        public string Name { get { return Data.Name; } set { Data.Name = value; } }
    }

    public class HypertextLinkCollection
    {
        readonly TextControl m_tx;
        internal HypertextLinkCollection(TextControl tx) { m_tx = tx; }
        public bool CanAdd => true;
        public HypertextLink GetItem()
        {
            var d = m_tx.Doc.Links.FirstOrDefault(l => l.Kind == 0 && m_tx.SelStart >= l.Start && m_tx.SelStart < l.Start + l.Length);
            return d == null ? null : new HypertextLink(m_tx, d);
        }
        /// <summary>Inserts the link's text at the input position as a link.</summary>
        public bool Add(HypertextLink link)
        {
            int pos = m_tx.SelStart;
            m_tx.Edit(pos, m_tx.SelLength, link.Data.Name ?? link.Target);
            link.Data.Start = pos;
            link.Data.Length = (link.Data.Name ?? link.Target).Length;
            m_tx.Doc.Links.Add(link.Data);
            return true;
        }
    }

    public class DocumentLinkCollection
    {
        readonly TextControl m_tx;
        internal DocumentLinkCollection(TextControl tx) { m_tx = tx; }
        public DocumentLink GetItem()
        {
            var d = m_tx.Doc.Links.FirstOrDefault(l => l.Kind == 1 && m_tx.SelStart >= l.Start && m_tx.SelStart < l.Start + l.Length);
            return d == null ? null : new DocumentLink(m_tx, d);
        }
        public bool Add(DocumentLink link)
        {
            int pos = m_tx.SelStart;
            m_tx.Edit(pos, m_tx.SelLength, link.Data.Name ?? "");
            link.Data.Start = pos;
            link.Data.Length = (link.Data.Name ?? "").Length;
            m_tx.Doc.Links.Add(link.Data);
            return true;
        }
    }

    public class DocumentTargetCollection
    {
        readonly TextControl m_tx;
        internal DocumentTargetCollection(TextControl tx) { m_tx = tx; }
        public bool CanAdd => GetItem() == null;
        public DocumentTarget GetItem()
        {
            var d = m_tx.Doc.Links.FirstOrDefault(l => l.Kind == 2 && l.Start == m_tx.SelStart);
            return d == null ? null : new DocumentTarget(d);
        }
        /// <summary>Puts the target at the input position.</summary>
        public bool Add(DocumentTarget target)
        {
            target.Data.Start = m_tx.SelStart;
            target.Data.Length = 0;
            m_tx.Doc.Links.Add(target.Data);
            return true;
        }
    }

    public class TextField
    {
        public int ID { get; set; }
        public string Text { get; set; }
    }

    public class Page
    {
        /// <summary>1-based number of the section the page belongs to.</summary>
        public int Section { get; internal set; }
        public int Number { get; internal set; }
    }

    public class PageCollection
    {
        readonly List<Page> m_pages = new List<Page>();

        /// <summary>Pages follow page breaks and section starts.</summary>
        internal PageCollection(TextControl tx)
        {
            var doc = tx.Doc;
            var breaks = new List<(int pos, bool section)>();
            for (int i = 0; i < doc.Length; i++) if (doc.Text[i] == Document.PageBreak) breaks.Add((i, false));
            breaks.AddRange(doc.Sections.Select(s => (s.Start, true)));
            breaks.Sort((a, b) => a.pos.CompareTo(b.pos));
            int section = 1;
            m_pages.Add(new Page { Section = 1, Number = 1 });
            foreach (var b in breaks)
            {
                if (b.section) section++;
                m_pages.Add(new Page { Section = section, Number = m_pages.Count + 1 });
            }
        }

        public int Count => m_pages.Count;
        /// <summary>Page by 1-based number.</summary>
        public Page this[int number] => m_pages[number - 1];
    }

    /// <summary>Ruler beside the text; shows the page width (top) or height (left) in centimetres.</summary>
    public class RulerBar : Control
    {
        public RulerBarAlignment Alignment { get; set; }
        internal void Attach(TextControl tx) { Invalidate(); }

        public RulerBar() { Size = new Size(25, 25); DoubleBuffered = true; }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            bool top = Alignment == RulerBarAlignment.Top;
            int len = top ? Width : Height;
            float cm = 96 / 2.54f;
            using (var pen = new Pen(SystemColors.ControlDark))
                for (int i = 0; i * cm < len; i++)
                {
                    float p = i * cm;
                    if (top) e.Graphics.DrawLine(pen, p, Height - (i % 5 == 0 ? 10 : 5), p, Height);
                    else e.Graphics.DrawLine(pen, Width - (i % 5 == 0 ? 10 : 5), p, Width, p);
                }
            base.OnPaint(e);
        }
    }

    /// <summary>Status line showing page, line and column of the input position.</summary>
    public class StatusBar : Label
    {
        public StatusBar() { Dock = DockStyle.Bottom; Height = 20; TextAlign = ContentAlignment.MiddleLeft; }

        internal void Update(TextControl tx)
        {
            var doc = tx.Doc;
            string s = doc.Text.ToString(0, Math.Min(tx.SelStart, doc.Length));
            int line = s.Count(c => c == '\n') + 1;
            int col = tx.SelStart - doc.LineStart(tx.SelStart) + 1;
            int page = 1 + s.Count(c => c == Document.PageBreak) + doc.Sections.Count(x => x.Start <= tx.SelStart);
            Text = "Pagina " + page + "/" + doc.PageCount + "   Riga " + line + "   Col " + col;
        }
    }

    public class HeaderFooterEventArgs : EventArgs { public HeaderFooter HeaderFooter { get; } public HeaderFooterEventArgs(HeaderFooter hf) { HeaderFooter = hf; } }
    public delegate void HeaderFooterEventHandler(object sender, HeaderFooterEventArgs e);
    public class DocumentLinkEventArgs : EventArgs { public DocumentLink DocumentLink { get; } public DocumentLinkEventArgs(DocumentLink l) { DocumentLink = l; } }
    public delegate void DocumentLinkEventHandler(object sender, DocumentLinkEventArgs e);
    public class HypertextLinkEventArgs : EventArgs { public HypertextLink HypertextLink { get; } public HypertextLinkEventArgs(HypertextLink l) { HypertextLink = l; } }
    public delegate void HypertextLinkEventHandler(object sender, HypertextLinkEventArgs e);
    public class TextFrameEventArgs : EventArgs { public TextFrame TextFrame { get; } public TextFrameEventArgs(TextFrame f) { TextFrame = f; } }
    public delegate void TextFrameEventHandler(object sender, TextFrameEventArgs e);
    public class ImageEventArgs : EventArgs { public Image Image { get; } public ImageEventArgs(Image i) { Image = i; } }
    public delegate void ImageEventHandler(object sender, ImageEventArgs e);

    /// <summary>Page setup shown by SectionFormatDialog.</summary>
    internal class SectionSetup
    {
        readonly TextControl m_tx;
        public SectionSetup(TextControl tx) { m_tx = tx; }
        public int TopMargin { get { return m_tx.PageMargins.Top; } set { m_tx.PageMargins.Top = value; } }
        public int BottomMargin { get { return m_tx.PageMargins.Bottom; } set { m_tx.PageMargins.Bottom = value; } }
        public int LeftMargin { get { return m_tx.PageMargins.Left; } set { m_tx.PageMargins.Left = value; } }
        public int RightMargin { get { return m_tx.PageMargins.Right; } set { m_tx.PageMargins.Right = value; } }
        public bool Landscape { get { return m_tx.Sections.GetItem().Format.Landscape; } set { m_tx.Sections.GetItem().Format.Landscape = value; } }
    }
}
