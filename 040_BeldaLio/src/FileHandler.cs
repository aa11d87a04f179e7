using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using RecentFile;
using TXTextControl;

namespace BeldaLio
{
    /// <summary>
    /// File commands of the editor: open, save, save as, export, insert and append documents, and
    /// images and page breaks at the input position. The format follows the file extension.
    /// </summary>
    public class FileHandler
    {
        private const string csOpenFilter = "Documenti (*.tx;*.txd;*.rtf;*.doc;*.txt;*.htm;*.html)|*.tx;*.txd;*.rtf;*.doc;*.txt;*.htm;*.html|Tutti i file (*.*)|*.*";
        private const string csSaveFilter = "Documento (*.txd)|*.txd|Rich Text Format (*.rtf)|*.rtf|Word (*.doc)|*.doc|Testo (*.txt)|*.txt";
        private const string csExportFilter = "Adobe PDF (*.pdf)|*.pdf|HTML (*.htm)|*.htm|Rich Text Format (*.rtf)|*.rtf|Testo (*.txt)|*.txt";

        private ANTextMainFrm m_cForm;
        private TextControl m_cTextControl;
        private string m_csDocumentFileName = "";
        private bool m_bDocumentDirty;
        private RecentFileList m_cRecentFiles;

        public FileHandler(ANTextMainFrm cForm)
        {
            m_cForm = cForm;
            m_cTextControl = cForm.TextControl;
            m_cRecentFiles = new RecentFileList(Program.LocalFolderPath + "\\BeldaLio\\recent.txt");
        }

        public TextControl TextControl
        {
            get { return m_cTextControl; }
            set { m_cTextControl = value; }
        }

        public string DocumentFileName
        {
            get { return m_csDocumentFileName; }
            set { m_csDocumentFileName = value ?? ""; }
        }

        public bool DocumentDirty
        {
            get { return m_bDocumentDirty; }
            set { m_bDocumentDirty = value; }
        }

        /// <summary>
        /// After an HTML or PDF export the file is opened with its program.
        /// </summary>
        public bool HtmlOpenAfterExport { get; set; }
        public bool PdfOpenAfterExport { get; set; }

        /// <summary>
        /// Format of a file from its extension; documents of this editor (.tx, .txd) use the
        /// internal format.
        /// </summary>
        public static StreamType GetStreamType(string csFileName)
        {
            switch (Path.GetExtension(csFileName).ToLowerInvariant())
            {
                case ".rtf": return StreamType.RichTextFormat;
                case ".doc": return StreamType.MSWord;
                case ".txt": return StreamType.PlainText;
                case ".htm":
                case ".html": return StreamType.HTMLFormat;
                case ".pdf": return StreamType.AdobePDF;
                default: return StreamType.InternalFormat;
            }
        }

        /// <summary>
        /// Opens DocumentFileName, or asks for a file when it is empty. Returns false when nothing
        /// was opened.
        /// </summary>
        public bool FileOpen()
        {
            if (String.IsNullOrEmpty(m_csDocumentFileName))
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter = csOpenFilter;
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return false;
                    m_csDocumentFileName = dlg.FileName;
                }
            }
            try
            {
                m_cTextControl.Load(m_csDocumentFileName, GetStreamType(m_csDocumentFileName));
            }
            catch (Exception ex)
            {
                Program.CreateFileLog(ex.Message);
                MessageBox.Show("Impossibile aprire " + m_csDocumentFileName + ": " + ex.Message, "ANWord Words");
                return false;
            }
            m_cForm.Text = m_csDocumentFileName;
            m_cRecentFiles.Add(m_csDocumentFileName);
            m_bDocumentDirty = false;
            return true;
        }

        /// <summary>
        /// Saves to DocumentFileName; without a name it asks for one.
        /// </summary>
        public void FileSave()
        {
            if (String.IsNullOrEmpty(m_csDocumentFileName))
            {
                FileSaveAs();
                return;
            }
            m_cTextControl.Save(m_csDocumentFileName, GetStreamType(m_csDocumentFileName));
            m_cRecentFiles.Add(m_csDocumentFileName);
            m_bDocumentDirty = false;
        }

        /// <summary>
        /// Asks for a name and saves; cancelling leaves the name unchanged.
        /// </summary>
        public void FileSaveAs()
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = csSaveFilter;
                dlg.FileName = m_csDocumentFileName;
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                m_csDocumentFileName = dlg.FileName;
            }
            FileSave();
        }

        /// <summary>
        /// Writes a copy in another format; the document keeps its own file name.
        /// </summary>
        public void Export()
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = csExportFilter;
                if (!String.IsNullOrEmpty(m_csDocumentFileName))
                    dlg.FileName = Path.ChangeExtension(Path.GetFileName(m_csDocumentFileName), ".pdf");
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                ExportTo(dlg.FileName);
            }
        }

        public void ExportTo(string csFileName)
        {
            StreamType eType = GetStreamType(csFileName);
            m_cTextControl.Save(csFileName, eType);
            if ((eType == StreamType.AdobePDF && PdfOpenAfterExport) || (eType == StreamType.HTMLFormat && HtmlOpenAfterExport))
                System.Diagnostics.Process.Start(csFileName);
        }

        /// <summary>
        /// Asks for a document and inserts it at the input position.
        /// </summary>
        public void Insert()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = csOpenFilter;
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                FileInsert(dlg.FileName);
            }
        }

        /// <summary>
        /// Puts the file's contents in place of the selection.
        /// </summary>
        public void FileInsert(string csFileName)
        {
            m_cTextControl.Selection.Load(csFileName, GetStreamType(csFileName));
            m_bDocumentDirty = true;
        }

        /// <summary>
        /// Adds the file's contents at the end of the document.
        /// </summary>
        public void FileAppend(string csFileName)
        {
            m_cTextControl.Append(csFileName, GetStreamType(csFileName), AppendSettings.None);
            m_bDocumentDirty = true;
        }

        /// <summary>
        /// Ends the document with a page break, so that what is appended next starts on a new page.
        /// </summary>
        public void AddPageBreak()
        {
            m_cTextControl.Selection.Start = m_cTextControl.Text.Length;
            m_cTextControl.Selection.Length = 0;
            m_cTextControl.Selection.Text = "\f";
        }

        /// <summary>
        /// Inserts the image at its own size at the input position.
        /// </summary>
        public void AddImage(string csFileName)
        {
            TXTextControl.Image cImage = new TXTextControl.Image(csFileName, 0);
            m_cTextControl.Images.Add(cImage, TXTextControl.HorizontalAlignment.Left, -1, ImageInsertionMode.AsCharacter);
        }

        /// <summary>
        /// Inserts the image scaled to the width between the page margins, keeping its proportions;
        /// a smaller image keeps its size.
        /// </summary>
        public void AddImageScale(string csFileName)
        {
            TXTextControl.Image cImage = new TXTextControl.Image(csFileName, 0);
            // Page width 21 cm (8.27 in) less the margins, in twips; margins are in hundredths of an inch.
            int nTextWidth = (827 - m_cTextControl.PageMargins.Left - m_cTextControl.PageMargins.Right) * 1440 / 100;
            if (cImage.Size.Width > nTextWidth)
            {
                int nScale = (int)(100L * nTextWidth / cImage.Size.Width);
                cImage.HorizontalScaling = nScale;
                cImage.VerticalScaling = nScale;
            }
            m_cTextControl.Images.Add(cImage, TXTextControl.HorizontalAlignment.Left, -1, ImageInsertionMode.AsCharacter);
        }

        /// <summary>
        /// Fills the recent-files submenu of the ribbon: one item per file, opening it.
        /// </summary>
        public void InitRecentFiles()
        {
            BarSubItem cMenu = m_cForm.Ribbon.Items.OfType<BarSubItem>().FirstOrDefault(i => i.Name == "m_sbiRecentfiles");
            if (cMenu == null)
                return;
            cMenu.ItemLinks.Clear();
            foreach (string csFile in m_cRecentFiles.Files)
            {
                BarButtonItem cItem = new BarButtonItem();
                cItem.Caption = csFile;
                string csPath = csFile;
                cItem.ItemClick += delegate
                {
                    m_csDocumentFileName = csPath;
                    FileOpen();
                };
                cMenu.ItemLinks.Add(cItem);
            }
        }
    }
}
