// Stand-in for TXTextControl.Selection, ParagraphFormat and ListFormat: the current selection of a
// TextControl and its character, paragraph and list attributes, read from and written to the model.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace TXTextControl
{
    public class Selection
    {
        readonly TextControl m_tx;
        internal Selection(TextControl tx)
        {
            m_tx = tx;
            ParagraphFormat = new ParagraphFormat(tx);
            ListFormat = new ListFormat(tx);
        }

        /// <summary>Start of the selection; setting it keeps the length.</summary>
        public int Start { get { return m_tx.SelStart; } set { m_tx.SetSelection(value, m_tx.SelLength); } }
        public int Length { get { return m_tx.SelLength; } set { m_tx.SetSelection(m_tx.SelStart, value); } }

        /// <summary>The selected text; setting it replaces the selection, which then ends after the new text.</summary>
        public string Text
        {
            get { return m_tx.Doc.Text.ToString(m_tx.SelStart, m_tx.SelLength); }
            set { m_tx.Edit(m_tx.SelStart, m_tx.SelLength, (value ?? "").Replace("\r\n", "\n")); }
        }

        [Browsable(false)] public ParagraphFormat ParagraphFormat { get; }
        [Browsable(false)] public ListFormat ListFormat { get; }

        internal CharFmt Current => m_tx.InputFmt ?? (m_tx.SelLength > 0 ? m_tx.Doc.FmtAt(m_tx.SelStart) : m_tx.Doc.FmtAt(m_tx.SelStart - 1));

        /// <summary>Changes the selected characters, or the typing format when nothing is selected.</summary>
        internal void Set(Action<CharFmt> change)
        {
            if (m_tx.SelLength == 0)
            {
                m_tx.InputFmt = Current.With(change);
                return;
            }
            m_tx.SaveUndo();
            m_tx.Doc.Format(m_tx.SelStart, m_tx.SelLength, false, change);
            m_tx.ApplyFormat(m_tx.SelStart, m_tx.SelLength);
            m_tx.OnChanged();
        }

        public bool Bold { get { return Current.Bold; } set { Set(f => f.Bold = value); } }
        public bool Italic { get { return Current.Italic; } set { Set(f => f.Italic = value); } }
        public FontUnderlineStyle Underline { get { return Current.Underline; } set { Set(f => f.Underline = value); } }
        public string FontName { get { return Current.FontName; } set { Set(f => f.FontName = value); } }
        /// <summary>Size in twips (twentieths of a point).</summary>
        public int FontSize { get { return Current.FontSize; } set { Set(f => f.FontSize = value); } }
        public Color ForeColor { get { return Current.ForeColor; } set { Set(f => f.ForeColor = value); } }
        public Color TextBackColor { get { return Current.BackColor; } set { Set(f => f.BackColor = value); } }

        /// <summary>Puts a file's contents in place of the selection.</summary>
        public void Load(string fileName, StreamType type)
        {
            var other = DocumentIO.Read(File.ReadAllBytes(fileName), type);
            m_tx.InsertDocument(m_tx.SelStart, m_tx.SelLength, other);
        }
    }

    public class ParagraphFormat
    {
        readonly TextControl m_tx;
        internal ParagraphFormat(TextControl tx) { m_tx = tx; }

        internal static void SetPara(TextControl tx, Action<CharFmt> change)
        {
            tx.SaveUndo();
            tx.Doc.Format(tx.SelStart, tx.SelLength, true, change);
            if (tx.InputFmt != null) tx.InputFmt = tx.InputFmt.With(change);
            tx.Doc.ParagraphOf(tx.SelStart, out int ps, out _);
            tx.Doc.ParagraphOf(tx.SelStart + tx.SelLength, out _, out int pe);
            tx.ApplyFormat(ps, pe - ps);
            tx.OnChanged();
        }

        internal static CharFmt Of(TextControl tx)
        {
            tx.Doc.ParagraphOf(tx.SelStart, out int ps, out _);
            return tx.InputFmt ?? tx.Doc.FmtAt(ps);
        }

        public HorizontalAlignment Alignment { get { return Of(m_tx).Alignment; } set { SetPara(m_tx, f => f.Alignment = value); } }
    }

    public class ListFormat
    {
        readonly TextControl m_tx;
        internal ListFormat(TextControl tx) { m_tx = tx; }

        public ListType Type { get { return ParagraphFormat.Of(m_tx).ListType; } set { ParagraphFormat.SetPara(m_tx, f => f.ListType = value); } }
        public NumberFormat NumberFormat { get { return ParagraphFormat.Of(m_tx).NumberFormat; } set { ParagraphFormat.SetPara(m_tx, f => f.NumberFormat = value); } }
        /// <summary>List level, 1 to 10.</summary>
        public int Level { get { return ParagraphFormat.Of(m_tx).ListLevel; } set { ParagraphFormat.SetPara(m_tx, f => f.ListLevel = Math.Max(1, Math.Min(10, value))); } }
        /// <summary>Indents in twips.</summary>
        public int LeftIndent { get { return ParagraphFormat.Of(m_tx).LeftIndent; } set { ParagraphFormat.SetPara(m_tx, f => f.LeftIndent = value); } }
        public int HangingIndent { get { return ParagraphFormat.Of(m_tx).HangingIndent; } set { ParagraphFormat.SetPara(m_tx, f => f.HangingIndent = value); } }
    }
}
