// Stand-in for TXTextControl.TextControl: the word-processing control. The document model
// (Document) is shown and edited in a RichTextBox; the control's collections and the selection work
// on the model, and what the user types in the box is carried back into it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TXTextControl
{
    public class TextControl : Control
    {
        internal Document Doc = new Document();
        readonly RichTextBox m_view = new RichTextBox { Dock = DockStyle.Fill, HideSelection = false, AcceptsTab = true, WordWrap = true, DetectUrls = false };
        readonly Stack<Document> m_undo = new Stack<Document>();
        readonly Stack<Document> m_redo = new Stack<Document>();
        int m_silent;
        int m_selStart, m_selLength;
        string m_shown = "";
        RulerBar m_ruler, m_vruler;
        StatusBar m_status;
        int m_zoom = 100;

        public TextControl()
        {
            Selection = new Selection(this);
            Tables = new TableCollection(this);
            Images = new ImageCollection(this);
            TextFrames = new TextFrameCollection(this);
            Sections = new SectionCollection(this);
            HeadersAndFooters = new HeaderFooterCollection(this);
            HypertextLinks = new HypertextLinkCollection(this);
            DocumentLinks = new DocumentLinkCollection(this);
            DocumentTargets = new DocumentTargetCollection(this);
            Controls.Add(m_view);
            m_view.TextChanged += View_TextChanged;
            m_view.SelectionChanged += View_SelectionChanged;
            m_view.MouseDown += (s, e) => OnMouseDown(e);
            m_view.MouseUp += View_MouseUp;
            m_view.GotFocus += (s, e) => OnGotFocus(e);
        }

        #region Events
        public event EventHandler Changed;
        public event EventHandler InputPositionChanged;
        public event HeaderFooterEventHandler HeaderFooterActivated;
        public event HeaderFooterEventHandler HeaderFooterDeactivated;
        public event DocumentLinkEventHandler DocumentLinkClicked;
        public event HypertextLinkEventHandler HypertextLinkClicked;
        public event TextFrameEventHandler TextFrameRightClicked;
        public event ImageEventHandler ImageRightClicked;

        internal void RaiseHeaderFooterActivated(HeaderFooter hf) => HeaderFooterActivated?.Invoke(this, new HeaderFooterEventArgs(hf));
        internal void RaiseHeaderFooterDeactivated(HeaderFooter hf) => HeaderFooterDeactivated?.Invoke(this, new HeaderFooterEventArgs(hf));
        #endregion

        #region Properties
        public Selection Selection { get; }
        public TableCollection Tables { get; }
        public ImageCollection Images { get; }
        public TextFrameCollection TextFrames { get; }
        public SectionCollection Sections { get; }
        public HeaderFooterCollection HeadersAndFooters { get; }
        public HypertextLinkCollection HypertextLinks { get; }
        public DocumentLinkCollection DocumentLinks { get; }
        public DocumentTargetCollection DocumentTargets { get; }
        public IEnumerable<TextField> TextFields => Enumerable.Empty<TextField>();
        public PageMargins PageMargins { get; } = new PageMargins();

        public BackgroundStyle BackgroundStyle { get; set; }
        public BorderStyle BorderStyle
        {
            get { return m_view.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyle.None : BorderStyle.FixedSingle; }
            set { m_view.BorderStyle = value == BorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        public ViewMode ViewMode { get; set; } = ViewMode.PageView;
        public bool DocumentTargetMarkers { get; set; }
        public bool TextFrameMarkerLines { get; set; }
        public HeaderFooterActivationStyle HeaderFooterActivationStyle { get; set; }

        /// <summary>Zoom in percent (10..400).</summary>
        public int ZoomFactor
        {
            get { return m_zoom; }
            set { m_zoom = Math.Max(10, Math.Min(400, value)); try { m_view.ZoomFactor = m_zoom / 100f; } catch (Exception) { } }
        }

        public override Color BackColor { get { return m_view.BackColor; } set { m_view.BackColor = value; } }

        public RulerBar RulerBar { get { return m_ruler; } set { m_ruler = value; m_ruler?.Attach(this); } }
        public RulerBar VerticalRulerBar { get { return m_vruler; } set { m_vruler = value; m_vruler?.Attach(this); } }
        public StatusBar StatusBar { get { return m_status; } set { m_status = value; m_status?.Update(this); } }

        public int Pages => Doc.PageCount;
        public PageCollection GetPages() => new PageCollection(this);

        public bool CanCopy => m_selLength > 0;
        public bool CanPaste => Clipboard.ContainsText();
        public bool CanUndo => m_undo.Count > 0;
        public bool CanRedo => m_redo.Count > 0;

        /// <summary>The whole text, as plain text.</summary>
        public override string Text { get { return Doc.Text.ToString(); } set { ResetContents(); Edit(0, 0, value ?? ""); } }
        #endregion

        #region Selection and editing
        internal int SelStart => m_selStart;
        internal int SelLength => m_selLength;

        /// <summary>Typing format at a collapsed selection.</summary>
        internal CharFmt InputFmt;

        internal void SetSelection(int start, int length)
        {
            start = Math.Max(0, Math.Min(start, Doc.Length));
            length = Math.Max(0, Math.Min(length, Doc.Length - start));
            m_selStart = start;
            m_selLength = length;
            InputFmt = null;
            m_silent++;
            try { m_view.Select(start, length); }
            finally { m_silent--; }
            InputPositionChanged?.Invoke(this, EventArgs.Empty);
            m_status?.Update(this);
        }

        internal void SaveUndo()
        {
            m_undo.Push(Doc.Clone());
            if (m_undo.Count > 100)
            {
                var keep = m_undo.Take(100).Reverse().ToList();
                m_undo.Clear();
                foreach (var d in keep) m_undo.Push(d);
            }
            m_redo.Clear();
        }

        /// <summary>Replaces [start, start+length) by text, updating the view; the selection ends after the new text.</summary>
        internal void Edit(int start, int length, string text, CharFmt fmt = null)
        {
            SaveUndo();
            fmt = fmt ?? InputFmt ?? (length > 0 ? Doc.FmtAt(start) : Doc.FmtAt(start - 1));
            Doc.Replace(start, length, text, fmt);
            m_silent++;
            try
            {
                m_view.Select(start, length);
                m_view.SelectedText = text;
                m_shown = m_view.Text;
                if (m_shown != Doc.Text.ToString()) RefreshView();
                else ApplyFormat(start, text.Length);
            }
            finally { m_silent--; }
            SetSelection(start + text.Length, 0);
            OnChanged();
        }

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        /// <summary>Shows the whole model again.</summary>
        internal void RefreshView()
        {
            m_silent++;
            try
            {
                m_view.Text = Doc.Text.ToString();
                m_shown = m_view.Text;
                ApplyFormat(0, Doc.Length);
                m_view.Select(Math.Min(m_selStart, Doc.Length), 0);
            }
            finally { m_silent--; }
        }

        /// <summary>Shows the model's formats of [start, start+length) in the view, run by run.</summary>
        internal void ApplyFormat(int start, int length)
        {
            m_silent++;
            try
            {
                int i = start, end = Math.Min(Doc.Length, start + length);
                while (i < end)
                {
                    var f = Doc.Fmt[i];
                    int j = i + 1;
                    while (j < end && Doc.Fmt[j].SameChar(f) && Doc.Fmt[j].Alignment == f.Alignment) j++;
                    var style = (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0) | (f.Underline != FontUnderlineStyle.None ? FontStyle.Underline : 0);
                    // The view only shows the formats, which the model keeps: a run the box cannot
                    // show (Mono's RichTextBox fails on some line ends) stays plain there.
                    try
                    {
                        m_view.Select(i, j - i);
                        m_view.SelectionFont = new Font(f.FontName, Math.Max(1f, f.FontSize / 20f), style);
                        m_view.SelectionColor = f.ForeColor;
                        m_view.SelectionAlignment = (System.Windows.Forms.HorizontalAlignment)(f.Alignment == HorizontalAlignment.Right ? 1 : f.Alignment == HorizontalAlignment.Center ? 2 : 0);
                    }
                    catch (Exception) { }
                    i = j;
                }
                try { m_view.Select(m_selStart, m_selLength); } catch (Exception) { }
            }
            finally { m_silent--; }
        }

        void View_TextChanged(object sender, EventArgs e)
        {
            if (m_silent > 0) return;
            string now = m_view.Text, old = Doc.Text.ToString();
            if (now == old) return;
            int p = 0, max = Math.Min(now.Length, old.Length);
            while (p < max && now[p] == old[p]) p++;
            int s = 0;
            while (s < max - p && now[now.Length - 1 - s] == old[old.Length - 1 - s]) s++;
            SaveUndo();
            var fmt = InputFmt ?? Doc.FmtAt(p - 1);
            Doc.Replace(p, old.Length - s - p, now.Substring(p, now.Length - s - p), fmt);
            m_shown = now;
            m_selStart = m_view.SelectionStart;
            m_selLength = m_view.SelectionLength;
            OnChanged();
        }

        void View_SelectionChanged(object sender, EventArgs e)
        {
            if (m_silent > 0) return;
            m_selStart = m_view.SelectionStart;
            m_selLength = m_view.SelectionLength;
            InputFmt = null;
            InputPositionChanged?.Invoke(this, EventArgs.Empty);
            m_status?.Update(this);
        }

        void View_MouseUp(object sender, MouseEventArgs e)
        {
            int pos = m_view.GetCharIndexFromPosition(e.Location);
            var obj = Doc.ObjectAt(pos);
            if (e.Button == MouseButtons.Right)
            {
                if (obj is Image img) ImageRightClicked?.Invoke(this, new ImageEventArgs(img));
                else if (obj is TextFrame tf) TextFrameRightClicked?.Invoke(this, new TextFrameEventArgs(tf));
                return;
            }
            var link = Doc.Links.FirstOrDefault(l => l.Kind != 2 && pos >= l.Start && pos < l.Start + l.Length);
            if (link != null && ModifierKeys.HasFlag(Keys.Control))
            {
                if (link.Kind == 0) HypertextLinkClicked?.Invoke(this, new HypertextLinkEventArgs(new HypertextLink(this, link)));
                else DocumentLinkClicked?.Invoke(this, new DocumentLinkEventArgs(new DocumentLink(this, link)));
            }
        }

        /// <summary>Finds text from start; selects it and returns its position, or -1.</summary>
        public int Find(string text, int start, FindOptions options)
        {
            if (string.IsNullOrEmpty(text)) return -1;
            var cmp = options.HasFlag(FindOptions.MatchCase) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string s = Doc.Text.ToString();
            int pos = options.HasFlag(FindOptions.Reverse)
                ? (start <= 0 ? -1 : s.LastIndexOf(text, Math.Min(start, s.Length) - 1, cmp))
                : (start > s.Length ? -1 : s.IndexOf(text, Math.Max(0, start), cmp));
            while (pos >= 0 && options.HasFlag(FindOptions.MatchWholeWord) && !WholeWord(s, pos, text.Length))
                pos = s.IndexOf(text, pos + 1, cmp);
            if (pos < 0)
            {
                if (!options.HasFlag(FindOptions.NoMessageBox))
                    MessageBox.Show("\"" + text + "\" not found.", "Find");
                return -1;
            }
            SetSelection(pos, text.Length);
            return pos;
        }

        static bool WholeWord(string s, int pos, int len)
            => (pos == 0 || !char.IsLetterOrDigit(s[pos - 1])) && (pos + len >= s.Length || !char.IsLetterOrDigit(s[pos + len]));

        public void Find() { new FindReplaceDialog(this, false).Show(FindForm()); }
        public void Replace() { new FindReplaceDialog(this, true).Show(FindForm()); }

        public void SelectAll() => SetSelection(0, Doc.Length);
        public void Clear() { if (m_selLength > 0) Edit(m_selStart, m_selLength, ""); }
        public void Cut() { if (m_selLength > 0) { Copy(); Clear(); } }
        public void Copy() { if (m_selLength > 0) Clipboard.SetText(Doc.Text.ToString(m_selStart, m_selLength).Replace(Document.ObjectChar.ToString(), "")); }
        public void Paste() { if (Clipboard.ContainsText()) Edit(m_selStart, m_selLength, Clipboard.GetText().Replace("\r\n", "\n")); }

        public void Undo()
        {
            if (m_undo.Count == 0) return;
            m_redo.Push(Doc);
            Doc = m_undo.Pop();
            RefreshView();
            SetSelection(Math.Min(m_selStart, Doc.Length), 0);
            OnChanged();
        }

        public void Redo()
        {
            if (m_redo.Count == 0) return;
            m_undo.Push(Doc);
            Doc = m_redo.Pop();
            RefreshView();
            SetSelection(Math.Min(m_selStart, Doc.Length), 0);
            OnChanged();
        }

        /// <summary>Empties the document.</summary>
        public void ResetContents()
        {
            Doc = new Document();
            m_undo.Clear();
            m_redo.Clear();
            RefreshView();
            SetSelection(0, 0);
            OnChanged();
        }
        #endregion

        #region Files
        /// <summary>Replaces the document with the file's contents.</summary>
        public void Load(string fileName, StreamType type)
        {
            var doc = DocumentIO.Read(File.ReadAllBytes(fileName), type);
            Doc = doc;
            m_undo.Clear();
            m_redo.Clear();
            RefreshView();
            SetSelection(0, 0);
            OnChanged();
        }

        public void Save(string fileName, StreamType type)
        {
            File.WriteAllBytes(fileName, DocumentIO.Write(Doc, type, PageMargins));
        }

        /// <summary>Adds the file's contents at the end of the document.</summary>
        public void Append(string fileName, StreamType type, AppendSettings settings)
        {
            var other = DocumentIO.Read(File.ReadAllBytes(fileName), type);
            int at = Doc.Length;
            string sep = settings == AppendSettings.StartWithNewSection ? "\n" : "";
            if (sep.Length > 0) Edit(at, 0, sep);
            InsertDocument(Doc.Length, 0, other);
            if (settings == AppendSettings.StartWithNewSection)
                Doc.Sections.Add(new SectionData { Start = at + sep.Length, Landscape = other.FirstSectionLandscape });
        }

        /// <summary>Puts another document's contents in place of [start, start+length).</summary>
        internal void InsertDocument(int start, int length, Document other)
        {
            SaveUndo();
            foreach (var o in other.Objects) Doc.Pending.Enqueue(o);
            Doc.Replace(start, length, "", null);
            // Insert with the other document's formats, then re-anchor its tables, sections and links.
            Doc.Replace(start, 0, other.Text.ToString(), CharFmt.Default);
            for (int i = 0; i < other.Length; i++) Doc.Fmt[start + i] = other.Fmt[i];
            foreach (var t in other.Tables)
                Doc.Tables.Add(new TableData { Start = t.Start + start, Rows = t.Rows, Cols = t.Cols, Id = Doc.NextTableId++, Widths = new List<int>(t.Widths) });
            foreach (var s in other.Sections) Doc.Sections.Add(new SectionData { Start = s.Start + start, Landscape = s.Landscape });
            foreach (var l in other.Links) Doc.Links.Add(new LinkData { Start = l.Start + start, Length = l.Length, Target = l.Target, Name = l.Name, Kind = l.Kind });
            RefreshView();
            SetSelection(start + other.Length, 0);
            OnChanged();
        }
        #endregion

        #region Printing and dialogs
        public void Print(string docName)
        {
            using (var pd = DocumentIO.CreatePrintDocument(Doc, PageMargins, docName))
            using (var dlg = new PrintDialog { Document = pd, UseEXDialog = true })
                if (dlg.ShowDialog() == DialogResult.OK) pd.Print();
        }

        public void PrintPreview(string docName)
        {
            using (var pd = DocumentIO.CreatePrintDocument(Doc, PageMargins, docName))
            using (var dlg = new PrintPreviewDialog { Document = pd })
                dlg.ShowDialog();
        }

        public void FontDialog()
        {
            using (var dlg = new System.Windows.Forms.FontDialog { ShowColor = true })
            {
                var f = Doc.FmtAt(m_selStart);
                try { dlg.Font = new Font(f.FontName, f.FontSize / 20f, (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0)); } catch (ArgumentException) { }
                dlg.Color = f.ForeColor;
                if (dlg.ShowDialog() != DialogResult.OK) return;
                Selection.FontName = dlg.Font.Name;
                Selection.FontSize = (int)(dlg.Font.Size * 20);
                Selection.Bold = dlg.Font.Bold;
                Selection.Italic = dlg.Font.Italic;
                Selection.Underline = dlg.Font.Underline ? FontUnderlineStyle.Single : FontUnderlineStyle.None;
                Selection.ForeColor = dlg.Color;
            }
        }

        public void ParagraphFormatDialog() => PropertyDialog.Show(this, "Paragrafo", Selection.ParagraphFormat);
        public void ListFormatDialog() => PropertyDialog.Show(this, "Elenchi", Selection.ListFormat);
        public void TabDialog() => PropertyDialog.Show(this, "Tabulazioni", Selection.ParagraphFormat);
        public void FormattingStylesDialog() => PropertyDialog.Show(this, "Stili", Selection);
        public void SectionFormatDialog(int page) => PropertyDialog.Show(this, "Imposta pagina", new SectionSetup(this));
        public void TableFormatDialog() { var t = Tables.GetItem(); if (t != null) PropertyDialog.Show(this, "Tabella", t); }
        public void ImageAttributesDialog() { var i = Images.GetItem(); if (i != null) PropertyDialog.Show(this, "Immagine", i); }
        public void TextFrameAttributesDialog() { var f = TextFrames.GetItem(); if (f != null) PropertyDialog.Show(this, "Casella di testo", f); }
        #endregion
    }

    public enum AppendSettings { None, StartWithNewParagraph, StartWithNewSection }

    public class PageMargins
    {
        /// <summary>Hundredths of an inch.</summary>
        public int Top { get; set; } = 100;
        public int Bottom { get; set; } = 100;
        public int Left { get; set; } = 100;
        public int Right { get; set; } = 100;
    }
}
