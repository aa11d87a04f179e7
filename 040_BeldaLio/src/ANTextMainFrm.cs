/*
 * Hosts a ribbon-based editing window around a TX Text Control editor and fills a document with
 * data before showing it. One constructor takes an XML batch file; the other takes a single
 * document plus hashtables, a DataSet and a template list. Both show a progress bar before the
 * designer controls are built. On Load, ReplaceMultiFile or ReplaceFile opens or assembles the
 * document, then runs placeholder passes for text, images and table rows, each searching the whole
 * document from position 0. Afterwards the form is either shown, or saved to a temporary file and
 * closed without appearing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using TXTextControl;

namespace BeldaLio
{
    public partial class ANTextMainFrm : RibbonForm
    {
        /// <summary>
        /// Progress window created in the constructors before InitializeComponent; it is null when
        /// the single-document constructor gets an empty file name, so most uses check for null
        /// first.
        /// </summary>
        ItfProgressBar m_cProgressBar;
        private ColorPopup cp;
        /// <summary>
        /// Exposes the designer-created editor so other classes can work on the same document.
        /// </summary>
        public TextControl TextControl { get { return m_cTextControl; } }
        /// <summary>
        /// Created anew by every InitWord call, so it stays null in the batch constructor until
        /// ReplaceMultiFile processes its first DOC node.
        /// </summary>
        private FileHandler m_cFileHandler1;
        /// <summary>
        /// Set by InitWord only when a file name was given; ReplaceFile opens a file only when this
        /// is true.
        /// </summary>
        private bool m_LoadFileOnCreate;
        private TXTextControl.HeaderFooter m_ActiveHeaderFooter;
        private string m_csFileName;        
        /// <summary>
        /// Placeholder-to-value pairs for the single-document path, stored by the second
        /// constructor and applied in ReplaceFile.
        /// </summary>
        private Hashtable m_cFields;
        /// <summary>
        /// Placeholder-to-ANImage pairs used by ReplaceImages in the single-document path.
        /// </summary>
        private Hashtable m_cImages;
        /// <summary>
        /// Each DataTable is matched to a table in the document by its TableName; see
        /// ReplaceTablesFields.
        /// </summary>
        private DataSet m_cTablesFields;
        /// <summary>
        /// True only when the first constructor is used; TxMainForm_Load then treats m_csFileName
        /// as an XML batch file instead of a document.
        /// </summary>
        private bool m_bIsMultiFile;
        private List<TemplateParams> m_cTemplates;

        /// <summary>
        /// Designer-generated controls; the fields down to barStaticItem1 are created and wired in
        /// InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private RibbonControl ribbon;
        private RibbonPage m_rpHome;
        private RibbonPageGroup m_rpgFile;
        private RibbonStatusBar ribbonStatusBar;
        private DevExpress.LookAndFeel.DefaultLookAndFeel m_dflMain;
        private DevExpress.Utils.ImageCollection m_icLarge;
        private DevExpress.Utils.ImageCollection m_icSmall;
        private ApplicationMenu pmAppMain;
        private BarSubItem m_sbiNew;
        private BarSubItem m_sbiSave;
        private BarSubItem m_sbiOpen;
        private BarButtonItem m_biPrint;
        private BarButtonItem m_biPageSetup;
        private BarButtonItem m_biPrintPreview;
        private BarButtonItem m_biNew;
        private BarButtonItem m_biNewTemplate;
        private BarButtonItem m_biOpen;
        private BarButtonItem m_biOpenTemplate;
        private BarSubItem m_sbiRecentfiles;
        private BarButtonItem m_biExit;
        private BarButtonItem m_biExport;
        private SplitContainerControl m_sccClient;
        private TXTextControl.TextControl m_cTextControl;
        private TXTextControl.RulerBar m_rbLeft;
        private TXTextControl.RulerBar m_rbTop;
        private RibbonPageGroup m_rpgModifica;
        private BarButtonItem m_biUndo;
        private BarButtonItem m_biRedo;
        private BarButtonItem m_biTaglia;
        private BarButtonItem m_biCopy;
        private BarButtonItem m_biPaste;
        private BarButtonItem m_biDelete;
        private BarButtonItem m_biSelectAll;
        private BarButtonItem m_biFind;
        private BarButtonItem m_biReplace;
        private BarButtonItem m_biHyperLink;
        private BarButtonItem m_biOggetto;
        private RibbonPageGroup m_rpgInserisci;
        private BarButtonItem m_biPdf;
        private BarButtonItem m_biHtml;
        private BarButtonItem m_biFile;
        private BarButtonItem m_biImage;
        private BarButtonItem m_biFrameText;
        private BarButtonItem m_biInsertHyperLink;
        private BarButtonItem m_biTarget;
        private BarButtonItem m_biBreak;
        private BarButtonItem m_biDraft;
        private BarButtonItem m_biHeadFoot;
        private BarSubItem m_sbiZoom;
        private BarButtonItem m_biLayoutPrint;
        private RibbonPage m_rpInserisci;
        private RibbonPageGroup m_rpgView;
        private BarButtonItem m_biZoom25;
        private BarButtonItem m_biZoom50;
        private BarButtonItem m_biZoom75;
        private BarButtonItem m_biZoom100;
        private BarButtonItem m_biZoom150;
        private BarButtonItem m_biZoom200;
        private BarButtonItem m_biZoom300;
        private BarButtonItem m_biSaveAs;
        private BarSubItem m_sbiLayout;
        private RibbonPage m_rpFormato;
        private RibbonPageGroup m_rpgFormato;
        private BarButtonItem m_biCarattere;
        private BarButtonItem m_biParagrafo;
        private BarButtonItem m_biTabulazioni;
        private BarSubItem m_sbiBullets;
        private BarButtonItem m_biHeaderFooter;
        private BarButtonItem barButtonItem1;
        private BarButtonItem m_biImmagine;
        private BarSubItem m_sbiCasellaTesto;
        private BarButtonItem m_biColorText;
        private BarButtonItem m_biCorBkgTesto;
        private BarButtonItem m_biColoBkgDoc;
        private BarButtonItem m_biTextFrame;
        private BarButtonItem m_biBorderTextFrame;
        private BarButtonItem m_biAttributi;
        private BarButtonItem m_biIncrLevel;
        private BarButtonItem m_biDecrLevel;
        private BarButtonItem m_bi123;
        private BarButtonItem m_biAbc;
        private BarButtonItem m_biCAbc;
        private BarButtonItem m_biI;
        private BarButtonItem m_biCi;
        private BarButtonItem m_biElenchi;
        private System.Windows.Forms.ColorDialog ColorDialog1;
        private BarSubItem m_sbiTabInsert;
        private BarSubItem m_sbiTabDelete;
        private BarSubItem m_sbiTabSplit;
        private BarSubItem m_sbiTabSelect;
        private BarButtonItem m_biTabProperties;
        private RibbonPageGroup m_rpgTabella;
        private BarButtonItem m_biTabInsTable;
        private BarButtonItem m_biTabInsColLeft;
        private BarButtonItem m_biTabInsColRight;
        private BarButtonItem m_biTabInsRowAbove;
        private BarButtonItem m_biTabInsRowBelow;
        private BarButtonItem m_biTabDelTable;
        private BarButtonItem m_biTabDelCol;
        private BarButtonItem m_biTabDelRow;
        private BarButtonItem m_biTabSplitAbove;
        private BarButtonItem m_biTabSplitBelow;
        private BarButtonItem m_biTabSelTable;
        private BarButtonItem m_biTabSelRow;
        private BarButtonItem m_biTabSelCell;
        private PopupMenu m_pmTextFrames;
        private PopupMenu m_pmImages;
        private PopupMenu m_pmText;
        private BarButtonItem m_biBold;
        private BarButtonItem m_biItalic;
        private BarButtonItem m_biUnderLine;
        private BarButtonItem m_biAlignLeft;
        private BarButtonItem m_biCenter;
        private BarButtonItem m_biAlignRight;
        private BarButtonItem m_biGiustify;
        private BarButtonItem m_biElPuntato;
        private BarButtonItem m_biElNumerato;
        private GalleryDropDown gddFontColor;
        private BarButtonItem m_biColorFont;
        private RibbonGalleryBarItem rgbiFont;
        private RibbonGalleryBarItem rgbiFontColor;
        private RepositoryItemSpinEdit repositoryItemSpinEdit1;
        private BarEditItem beiFontSize;
        private PopupControlContainer popupControlContainer1;
        private BarButtonItem bbiFontColorPopup;
        private BarButtonItem m_biSwitchBetweenHeaderAndFooter;
        private BarButtonItem m_biDefault;
        private BarButtonItem m_biIntFirstPage;
        private BarButtonItem m_biRemove;
        private BarButtonGroup barButtonGroup1;
        private BarButtonGroup barButtonGroup2;
        private BarButtonGroup barButtonGroup3;
        private BarButtonGroup barButtonGroup4;
        private RibbonPageGroup m_rpgFormat;
        private BarButtonItem m_biSezione;
        private RibbonPageGroup m_rpgAppunti;
        private RibbonPageGroup m_rpgCarattere;
        private GalleryDropDown galleryDropDown1;
        private BarButtonItem barButtonItem2;
        private BarEditItem barEditItem1;
        private RepositoryItemFontEdit repositoryItemFontEdit1;
        private RepositoryItemFontEdit repositoryItemFontEdit2;
        private RepositoryItemSpinEdit repositoryItemSpinEdit2;
        private BarButtonItem barButtonItem3;
        private RepositoryItemFontEdit repositoryItemFontEdit3;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private RepositoryItemSpinEdit repositoryItemSpinEdit3;
        private RepositoryItemComboBox repositoryItemComboBox1;
        private BarButtonGroup bgFont;
        private GalleryDropDown gddFont;
        private RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private BarButtonItem m_biFont;
        private TXTextControl.StatusBar statusBar1;
        private BarStaticItem barStaticItem1;

        #region // Init ---------------------------------------------------------------------
        /// <summary>
        /// 1: Parametri da linea di comando  : fileName;[templates];[onlyview|onlyprint]
        /// </summary>
        /// <param name="csFileName"></param>
        public ANTextMainFrm(string csFileName)
        {
            // Kept for ReplaceMultiFile, which reads it at Load time; InitWord is not called here
            // because the first DOC node of the XML decides which document to open.
            this.m_csFileName = csFileName;

            // The progress bar is shown before InitializeComponent, and DoEvents lets it paint
            // while the designer controls are built.
            this.m_cProgressBar = new ItfProgressBar(ANCustomResource.csLblCreaDoc, ANCustomResource.csLblCreaDocCorso, true, 10);
            this.m_cProgressBar.Show();
            Application.DoEvents();

            InitializeComponent();

            this.m_bIsMultiFile = true;
        }

        /// <summary>
        /// 2 : Parametri ottenuti da richiamo Executable
        /// </summary>
        /// <param name="csFileName"></param>
        public ANTextMainFrm(string csSkinName, string csFileName, 
                             Hashtable cFields, 
                             Hashtable cImages,
                             DataSet cTablesFields,
                             List<TemplateParams> cTemplates)
        {
            // Any exception is only shown in a message box, so the form is still constructed and
            // its Load handler still runs.
            try 
            {
                // With no file name there is nothing to load, so no progress window is created and
                // m_cProgressBar stays null.
                if (!String.IsNullOrEmpty(csFileName))
                {
                    this.m_cProgressBar = new ItfProgressBar                                
                                    (                                
                                        ANCustomResource.csLblCreaDoc, 
                                        ANCustomResource.csLblCreaDocCorso, 
                                        true, 
                                        10
                                    );
                    this.m_cProgressBar.Show();
                    Application.DoEvents();
                }

                InitializeComponent();

                Application.DoEvents();

                // InitWord needs the controls from InitializeComponent, because it attaches the
                // rulers and creates the popup and galleries on them.
                InitWord( csFileName, csSkinName );

                //Sostituzioni
                this.m_cFields = cFields;
                // The replacement data is only stored here; it is applied later in TxMainForm_Load
                // through ReplaceFile, after the file has been opened.
                this.m_cImages = cImages;
                this.m_cTablesFields = cTablesFields;
                this.m_cTemplates = cTemplates;

                Application.DoEvents();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }          
        }


        /// <summary>
        /// Inizializza TXTControl1 e leggi file specificato dall'utente
        /// </summary>
        /// <param name="csFileName"></param>
        /// <param name="csSkinName"></param>
        void InitWord( string csFileName, string csSkinName )
        {
            // A missing file is only reported; setup continues, and the failure shows up again
            // when FileOpen is tried at Load.
            if (!String.IsNullOrEmpty(csFileName) && !File.Exists(csFileName))
                MessageBox.Show("File " + csFileName + " non trovato.");
            
            // Links the top and left ruler controls to the editor so they follow its caret and
            // layout.
            m_cTextControl.RulerBar = this.m_rbTop;
            m_cTextControl.VerticalRulerBar = this.m_rbLeft;            

            // A fresh handler replaces any earlier one; ReplaceMultiFile calls InitWord again for
            // the first DOC node and must then set the handler's TextControl again.
            this.m_cFileHandler1 = new FileHandler( this );

            if (!String.IsNullOrEmpty(csFileName))
            {
                // The file is only recorded here, not opened; opening happens at Load in
                // ReplaceFile or ReplaceMultiFile.
                this.m_cFileHandler1.DocumentFileName = csFileName;
                this.m_LoadFileOnCreate = true;
            }

            CreateColorPopup( popupControlContainer1 );

            InitFontGallery();

            InitColorGallery();

            // An empty skin name keeps the look and feel set by the designer.
            if (!String.IsNullOrEmpty(csSkinName)) 
            {
                m_dflMain.LookAndFeel.SkinName = csSkinName;
            }

        }
        #endregion
     

        #region // Comandi della Form principale

        /// <summary>
        /// Esegui comandi load Form (applica parametri, apri file, Aggiorna i campi)
        /// </summary>
        private void TxMainForm_Load(object sender, EventArgs e)
        {
            // The form stays hidden while the document is built, so the placeholder passes are not
            // seen on screen.
            Visible = false;

            //Applica i settaggi
            LoadAppSettings();

            // The mode was fixed by the chosen constructor: the batch constructor sets
            // m_bIsMultiFile, the other leaves it false.
            if (m_bIsMultiFile)            
                ReplaceMultiFile();            
            else
                ReplaceFile();           

            if (m_cProgressBar != null) 
                m_cProgressBar.Close();

            if (m_cFileHandler1 != null) 
            {
                // Clearing the dirty flag makes the filled-in document count as unmodified, so the
                // placeholder changes are not treated as unsaved user edits.
                m_cFileHandler1.DocumentDirty = false;
                UpdateSaveStatus();
            }

            // In save mode the window is never shown: the result is written to the temporary file
            // name from Program and the form closes right after.
            if (Program.m_bIsSaveOption)
            {
                if (m_cFileHandler1 != null)
                {
                    m_cFileHandler1.DocumentFileName = Program.m_csFileTmp;
                    m_cFileHandler1.FileSave();
                }
                Close();
            }
            else
                Visible = true;
                       
        }

        /// <summary>
        /// apri file specificato e Aggiorna i campi
        /// </summary>
        private void ReplaceFile()
        {
            try
            {
                // The handler must point at the editor before FileOpen, because opening loads into
                // that control.
                m_cFileHandler1.TextControl = this.m_cTextControl;

                if (m_LoadFileOnCreate)
                {
                    // If opening fails, the method returns without any replacement.
                    if (!m_cFileHandler1.FileOpen())
                        return;

                    // Top-level fields, images and tables are replaced before templates are
                    // inserted, so they do not reach placeholders in the inserted template files;
                    // each template's own values are applied in ReplaceTemplates.
                    ReplaceFields(m_cFields);

                    ReplaceImages(m_cImages);

                    ReplaceTablesFields(m_cTablesFields);

                    ReplaceTemplates( m_cTemplates );
                }
                else
                    Text = "AltaDor 1.0 - Nuovo Documento";
            }
            catch( Exception e ) {
                // Errors are written to the log through Program and shown in a message box; Load
                // then goes on and shows the form or saves it.
                if (this.m_cProgressBar != null) m_cProgressBar.Close();
                Program.CreateFileLog(e.Message);
                MessageBox.Show(e.Message);
                if (this.m_cProgressBar != null) m_cProgressBar.Close();
            }
        }

        /// <summary>
        /// Inserisci i documenti se trovi i segnalibri specificati, poi applica i parametri negli stessi
        /// </summary>
        /// <param name="cTemplates"></param>
        private void ReplaceTemplates(List<TemplateParams> cTemplates)
        {
            // For each template, every occurrence of its Value text triggers an insert of its
            // file; the loop stops only once Find no longer locates that text from position 0.
            foreach (TemplateParams templ in cTemplates)
            {
                string csValue = templ.Value;

                while (true)
                {
                    int iPos = m_cTextControl.Find(csValue, 0, FindOptions.NoMessageBox);

                    if (iPos == -1)
                        break;

                    m_cFileHandler1.FileInsert(templ.FilePath);
                }

                string csValueIndex = templ.Value;
                // An Index of "-1" makes @NewTemplate$ be replaced by an empty string; otherwise
                // it is replaced by the template's Value.
                if (templ.Index == "-1")
                    csValueIndex = "";

                ReplaceField("@NewTemplate$", csValueIndex);
                // The template's own fields, images and tables are applied after insertion; since
                // every search starts at position 0, these passes cover the whole document, not
                // only the inserted part.
                ReplaceFields(templ.Params);
                ReplaceImages(templ.Images);
                ReplaceTablesFields(templ.Tables);
            }
        }

        /// <summary>
        /// Carica un file xml comprensivo di:
        /// 
        /// a.	DOCUMENTO principale, dove dovranno venire inseriti gli altri documenti
        /// b.	Parametri per la sostituzione  valore Parola e sua sostituzione
        /// c.	Percorso del file del documento
        /// d.	Immagini da inserire
        /// e.	Tabelle e righe da aggiungere
        /// 
        ///Il file viene poi "impaginato" con i parametri dati e viene mostrato.
        /// </summary>
        private void ReplaceMultiFile()
        {
            // Expects a root ANLSXML with DOC elements carrying value (document path) and
            // pagebreak attributes, and optional params, TABLES and images children.
            try
            {
                string csFileName = this.m_csFileName;
                string csFileNameOrig = csFileName;

                // When the given batch file does not exist, document.xml under the BeldaLio
                // subfolder of the local folder is tried before giving up.
                if (!File.Exists(csFileName))
                {
                    csFileName = Program.LocalFolderPath + "\\BeldaLio\\document.xml";

                    if (!File.Exists(csFileName))
                    {
                        if (this.m_cProgressBar != null)
                            m_cProgressBar.Close();
                        Program.CreateFileLog("Attenzione file xml " + csFileNameOrig + " non trovato!");
                        MessageBox.Show("Attenzione file xml " + csFileNameOrig + " non trovato!");
                        return;
                    }
                }

                //Carica file xml
                XmlDocument oXmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the XML are not
                // fetched while it loads.
                oXmlDoc.XmlResolver = null;
                
                oXmlDoc.Load(csFileName);

                //Cicla doc
                XmlNodeList oListaDocs = oXmlDoc.DocumentElement.SelectNodes("//ANLSXML/DOC");
                // Counts processed DOC nodes: 0 marks the base document, and higher values mark
                // documents to append.
                int iPos = 0;

                if (this.m_cProgressBar != null)
                    m_cProgressBar.SetMaxValuePrinc(oListaDocs.Count);

                foreach (XmlNode oNodo in oListaDocs)
                {
                    this.m_cProgressBar.SetProgressBarValuePrinc(iPos);
                    Application.DoEvents();

                    //Cicla params
                    DataSet cTablesFields = new DataSet();
                    Hashtable cFields = new Hashtable();
                    Hashtable cImages = new Hashtable();

                    // A DOC node missing either attribute gets a null attribute here, and reading
                    // InnerText throws, which ends the batch in the catch below.
                    string csContain = oNodo.Attributes["value"].InnerText;
                    string csPageBreak = oNodo.Attributes["pagebreak"].InnerText;

                    XmlNodeList cNodi = oNodo.ChildNodes;
                    foreach (XmlNode noiParam in cNodi)
                    {
                        // Each TABLES child gives one DataTable, so a DOC can fill several
                        // document tables; params and images overwrite the hashtable when they
                        // appear more than once.
                        if (noiParam.Name == "params")
                            Program.ReadParameters(noiParam, out cFields);
                        else if (noiParam.Name == "TABLES")
                        {
                            DataTable tbTable;
                            Program.ReadTable(noiParam, out tbTable);
                            cTablesFields.Tables.Add(tbTable);
                        }
                        else if (noiParam.Name == "images")
                            Program.ReadImages(noiParam, out cImages);
                    }

                    // The first DOC becomes the base document: InitWord records its path and
                    // builds a new FileHandler, which needs the editor assigned before FileOpen.
                    if (iPos == 0)
                    {
                        InitWord(csContain, "");
                        m_cFileHandler1.TextControl = this.m_cTextControl;

                        //Appendi string
                        if (!m_cFileHandler1.FileOpen())
                            return;
                    }
                    else
                    {
                        // Later documents are appended at the end, with a page break before them
                        // only when the pagebreak attribute is exactly "1".
                        if (csPageBreak == "1")
                            m_cFileHandler1.AddPageBreak();

                        //Appendi string
                        m_cFileHandler1.FileAppend(csContain);
                    }

                    // Replacements run after each append and search from position 0, so
                    // placeholders left anywhere in the assembled document are also matched, not
                    // only those from this DOC.
                    ReplaceFields(cFields);

                    ReplaceImages(cImages);

                    bool bRes = ReplaceTablesFields(cTablesFields);
                    // A false result means the user cancelled the progress bar or a table error
                    // occurred, so no further DOC nodes are processed.
                    if (!bRes)
                        return;

                    iPos++;
                }
            }
            catch (Exception ex)
            {
                // Errors close the progress window, are logged and shown; the document built so
                // far stays in the editor.
                if (this.m_cProgressBar != null) m_cProgressBar.Close();
                Program.CreateFileLog(ex.Message);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Serie di parametri da sostituire
        /// 
        /// Cicla Hashtable e dai il replace dei campi passati
        /// </summary>
        /// <param name="cFields"></param>
        private void ReplaceFields(Hashtable cFields)
        {
            // A null table means nothing to replace; keys and values are turned into strings with
            // ToString.
            if (cFields == null)
                return;

            foreach (object oKey in cFields.Keys)
            {
                // Hashtable order is not defined, so if one placeholder contains another, which
                // one is replaced first can vary.
                string csValue = cFields[oKey].ToString();

                ReplaceField(oKey.ToString(), csValue);
            }
        }

        /// <summary>
        /// Sostituisci campo nel testo
        /// </summary>
        /// <param name="csParam"></param>
        /// <param name="csValue"></param>
        private void ReplaceField(string csParam, string csValue)
        {
            // Every match is replaced, one at a time, each search restarting at position 0; the
            // code writes over the selection, which it treats as the text Find just matched.
            while (true)
            {
                int iPos = m_cTextControl.Find(csParam, 0, FindOptions.NoMessageBox);

                if (iPos == -1)
                    break;

                // @DELROW$ as value deletes the placeholder plus the next character, and returns
                // after the first match, so only one occurrence is removed.
                if (csValue == "@DELROW$")
                {
                    m_cTextControl.Selection.Length += 1;
                    m_cTextControl.Selection.Text = "";
                    return;
                }

                // @LANDSCAPE$ removes the marker and the character before it, inserts a section
                // break starting a new page at iPos - 1, and sets the section read at index
                // Sections.Count to landscape; only the first marker is handled.
                if (csParam == "@LANDSCAPE$")
                {
                    m_cTextControl.Selection.Start = m_cTextControl.Selection.Start - 1;
                    m_cTextControl.Selection.Text = "";
                    m_cTextControl.Sections.Add(SectionBreakKind.BeginOnNewPage, iPos - 1);
                    
                    Section cSection = m_cTextControl.Sections[m_cTextControl.Sections.Count];
                    cSection.Format.Landscape = true;
                    return;
                }

                // Same steps as @LANDSCAPE$, but the section read at index Sections.Count is set
                // to portrait.
                if (csParam == "@PORTRAIT$")
                {
                    m_cTextControl.Selection.Start = m_cTextControl.Selection.Start - 1;
                    m_cTextControl.Selection.Text = "";
                    m_cTextControl.Sections.Add(SectionBreakKind.BeginOnNewPage, iPos - 1);

                    Section cSection = m_cTextControl.Sections[m_cTextControl.Sections.Count];
                    cSection.Format.Landscape = false;
                    return;
                }

                // Plain case: the matched placeholder text is overwritten with the value and the
                // search starts over.
                m_cTextControl.Selection.Text = csValue;
            }
        }

        /// <summary>
        /// Sostituisci immagini dove sono specificate
        /// 
        /// param: immagine | Nome estensione txi immagine | Pagebreak o a capo
        /// </summary>
        /// <param name="cFields"></param>
        private void ReplaceImages(Hashtable cFields)
        {
            // Each key is a placeholder in the text; its value is expected to be an ANImage.
            if (cFields == null)
                return;

            foreach (object oKey in cFields.Keys)
            {
                ANImage oImg = cFields[oKey] as ANImage;

                while (true)
                {
                    int iPos = m_cTextControl.Find(oKey.ToString(), 0, FindOptions.NoMessageBox);

                    if (iPos == -1)
                        break;

                    // The placeholder is removed first, so the images go where it stood and the
                    // next Find does not match it again.
                    m_cTextControl.Selection.Text = "";

                    // Path may list several files separated by '|'; for example "a.png|b.png"
                    // inserts two images in a row, and paths that do not exist are skipped.
                    string[] csValue = oImg.Path.Split('|');

                    foreach (string csVal in csValue)
                    {
                        if (File.Exists(csVal))
                        {
                            // Scaled selects which FileHandler method inserts the image.
                            if (oImg.Scaled)
                                m_cFileHandler1.AddImageScale(csVal);
                            else
                                m_cFileHandler1.AddImage(csVal);

                            // Each inserted image is followed by a page break or by a line break,
                            // as PageBreak says.
                            if (oImg.PageBreak)
                                m_cFileHandler1.AddPageBreak();
                            else
                                m_cTextControl.Selection.Text = "\n";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scompatta DataSet e scrivi nel documento in corrispondenza delle tabelle
        /// </summary>
        /// <param name="cDataSet"></param>
        private bool ReplaceTablesFields(DataSet cDataSet)
        {
            try
            {
                if (cDataSet == null)
                    return true;

                // First pass only counts rows across all tables to size the progress bar; for
                // example tables of 3 and 5 rows give a maximum of 8.
                int iTotRec = 0;
                foreach (DataTable dt in cDataSet.Tables)
                    iTotRec = iTotRec + dt.Rows.Count;

                if (iTotRec == 0)
                    return true;

                if (this.m_cProgressBar != null)
                    m_cProgressBar.SetMaxValue(iTotRec);

                // Reset so it now counts rows written, which drives the progress bar.
                iTotRec = 0;
                foreach (DataTable dtTable in cDataSet.Tables)
                {
                    bool bDel = false;
                    string csTabName = dtTable.TableName;
                    // A name ending in _DELTABLE asks for the document table at the marker to be
                    // removed instead of filled; the suffix is stripped to get the marker text.
                    if (csTabName.Contains("_DELTABLE"))
                    {
                        csTabName = csTabName.Replace("_DELTABLE", "");
                        bDel = true;
                    }
                    
                    // A DataTable whose marker text is not in the document is skipped.
                    int iPos = m_cTextControl.Find(csTabName, 0, FindOptions.NoMessageBox);

                    if (iPos == -1)
                        continue;

                    // Read before the marker is cleared: the code takes the table at the found
                    // marker's position.
                    Table oTable = m_cTextControl.Tables.GetItem();
                                    
                    if (bDel)
                    {
                        m_cTextControl.Tables.Remove();
                        continue;   //skip this table
                    }

                    // Removes the marker text so it does not appear in the finished table.
                    m_cTextControl.Selection.Text = "";

                    if (oTable == null)
                        continue;
                                                            
                    //Stabilisci percentuale colonna
                    List<ANCol> colWidths = new List<ANCol>();
                    // Collects the width of each cell in the first row; a table with no rows
                    // leaves the list empty.
                    if (oTable.Rows.Count > 0)
                    {
                        for( int iCol = 1; iCol <= oTable.Columns.Count; iCol++) 
                        {                        
                            TableCell cel = oTable.Cells.GetItem(1, iCol);
                            ANCol col = new ANCol( cel.Width );
                            colWidths.Add( col );
                        }
                    }
                    GetColsWidthTotal(colWidths);                    

                    //Scrivi Tabella                        
                    int iRowsCount = oTable.Rows.Count;
                    // Stays fixed while iRowsCount grows by one per data row, so iRowsCount -
                    // iVirtRows equals iRow + 1 at each check.
                    int iVirtRows = iRowsCount - 1;

                    for (int iRow = 0; iRow < dtTable.Rows.Count; iRow++)
                    {
                        DataRow rowData = dtTable.Rows[iRow];
                        int iCol = 1;
                        TableCell cell = null;

                        foreach (DataColumn dc in dtTable.Columns)
                        {
                            if (oTable.Columns.Count < iCol)
                                break;

                            // Each data row goes into the table's current last row, one DataColumn
                            // per table column; extra DataColumns beyond the table's column count
                            // are ignored.
                            cell = oTable.Cells.GetItem(oTable.Rows.Count, iCol);
                            string csText = rowData[dc].ToString();
                            // Empty values leave the cell's existing text, such as template text,
                            // unchanged.
                            if (!string.IsNullOrEmpty(csText))
                                cell.Text = csText;
                            iCol++;
                        }

                        //Aggiungi nuova riga se non l'ultima riga del datatable
                        if (iRowsCount - iVirtRows <= dtTable.Rows.Count && iRow != dtTable.Rows.Count - 1)                        
                            oTable.Rows.Add(TableAddPosition.After, 1);                            

                        //Eventualmente aggiungi nuova tabella
                        if (iRowsCount % 500 == 0)
                        {
                            // A new row holding the table name is used as a marker: after the
                            // split it is found, cleared, and the table at that spot becomes the
                            // one filled from now on.
                            oTable.Rows.Add(TableAddPosition.After, 1);
                            cell = oTable.Cells.GetItem(oTable.Rows.Count, 1);
                            cell.Text = dtTable.TableName;

                            //in realta' crea una nuova tabella dopo la riga appena inserita
                            oTable.Split(TableAddPosition.Before);

                            iPos = m_cTextControl.Find(dtTable.TableName, 0, FindOptions.NoMessageBox);
                            // If the marker is not found the rest of this iteration is skipped, so
                            // iRowsCount and the progress count are not advanced for this row.
                            if (iPos == -1) 
                                continue;

                            m_cTextControl.Selection.Text = "";
                            oTable = m_cTextControl.Tables.GetItem();
                        }

                        iRowsCount++;

                        iTotRec++;

                        // Cancelling the progress window stops all tables at once; the rows
                        // already written stay in the document.
                        if (this.m_cProgressBar.CancelExecute)
                            return false;

                        this.m_cProgressBar.SetProgressBarValue(iTotRec);
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors close the progress window and show the message; false then stops
                // ReplaceMultiFile's loop.
                if (this.m_cProgressBar != null) m_cProgressBar.Close();
                MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }
        #endregion


        #region // Menu Format ------------------------------------------------

        private void CreateColorPopup(PopupControlContainer container)
        {
            // The color popup is bound to the given container, to the font-color button and to
            // this form.
            cp = new ColorPopup(container, this.m_biColorFont, this);
        }

        /// <summary>
        /// Syncs the ribbon toggle buttons with the current selection: bold, italic, underline,
        /// alignment and list type.
        /// </summary>
        void InitFormat()
        {
            if (m_cTextControl.Selection != null)
            {
                this.m_biBold.Down = m_cTextControl.Selection.Bold;
                this.m_biItalic.Down = m_cTextControl.Selection.Italic;
                // Any underline style other than None shows the underline button as pressed.
                this.m_biUnderLine.Down = (m_cTextControl.Selection.Underline != TXTextControl.FontUnderlineStyle.None);

                // For the four handled alignments exactly one alignment button is pressed; any
                // other value leaves the buttons as they were.
                switch (m_cTextControl.Selection.ParagraphFormat.Alignment)
                {
                    case TXTextControl.HorizontalAlignment.Left:
                        this.m_biAlignLeft.Down = true;
                        this.m_biCenter.Down = false;
                        this.m_biAlignRight.Down = false;
                        this.m_biGiustify.Down = false;
                        break;
                    case TXTextControl.HorizontalAlignment.Center:
                        this.m_biCenter.Down = true;
                        this.m_biAlignLeft.Down = false;
                        this.m_biAlignRight.Down = false;
                        this.m_biGiustify.Down = false;
                        break;
                    case TXTextControl.HorizontalAlignment.Right:
                        this.m_biAlignRight.Down = true;
                        this.m_biAlignLeft.Down = false;
                        this.m_biCenter.Down = false;
                        this.m_biGiustify.Down = false;
                        break;
                    case TXTextControl.HorizontalAlignment.Justify:
                        this.m_biGiustify.Down = true;
                        this.m_biAlignLeft.Down = false;
                        this.m_biAlignRight.Down = false;
                        this.m_biCenter.Down = false;
                        break;
                }

                // Bulleted and numbered lists press their own button; any other list type releases
                // both.
                switch (m_cTextControl.Selection.ListFormat.Type)
                {
                    case ListType.Bulleted:
                        this.m_biElNumerato.Down = false;
                        this.m_biElPuntato.Down = true;
                        break;
                    case ListType.Numbered:
                        this.m_biElNumerato.Down = true;
                        this.m_biElPuntato.Down = false;
                        break;
                    default:
                        this.m_biElNumerato.Down = false;
                        this.m_biElPuntato.Down = false;
                        break;
                }
                CurrentFontChanged();
            }
        }
        #endregion

        #region // Menu Edit Insert

        /// <summary>
        /// CanCopy, CanPaste, CanUndo and CanRedo read the editor's current state each time, so
        /// other classes can enable the matching commands.
        /// </summary>
        public bool CanCopy
        {
            get { return m_cTextControl.CanCopy; }
        }

        public bool CanPaste
        {
            get { return m_cTextControl.CanPaste; }
        }

        public bool CanUndo
        {
            get { return m_cTextControl.CanUndo; }
        }

        public bool CanRedo
        {
            get { return m_cTextControl.CanRedo; }
        }
        #endregion

    }
}
