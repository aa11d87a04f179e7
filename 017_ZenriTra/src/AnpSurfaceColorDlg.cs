/*
 * Edits how a terrain surface is coloured, by elevation or by slope, and redraws that colouring in
 * the drawing. On load the form copies the surface's name, start and end colour indices, sampling
 * count, colour type and 2D flag into its controls, and the two link handlers write newly picked
 * colour indices straight back into the surface object. On OK the handler checks the name, builds
 * a gradient with as many colours as the sampling count, and asks the terrain manager to create
 * the coloured entities. It then groups those entities, records the group and settings as extended
 * data on the surface, closes, and refreshes the main palette.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows;
using ZenriTra;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
  public class AnpSurfaceColorDlg : ZenriTra.AnpBaseDlg
  {

    # region "Funzioni esportate"

    /// <summary>
    /// Costruttore
    /// </summary>
    /// <param name="cSurface">oggetto superficie</param>
    /// <param name="bIsNew">vero se la superficie è nuova e quindi editabile</param>
    public AnpSurfaceColorDlg(AnpSurface cSurface,bool bIsNew)
    {
      InitializeComponent();

      // Load and the OK handler both read and change this surface object, so it must be set before
      // the form is shown.
      m_cSurface = cSurface;
      m_bIsNew = bIsNew;
    }

    # endregion

    # region "Funzioni private"

    # region "Gestore eventi dialogo"

    /// <summary>
    /// Il dialogo è stato caricato
    /// </summary>
    private void AnpSurfaceColorDlg_Load(object sender, EventArgs e)
    {
      m_txtName.Text = m_cSurface.Name;

      m_btnColorEnd.BackColor = AnpUtil.GetColor(m_cSurface.ColorEnd);
      m_btnColorStart.BackColor = AnpUtil.GetColor(m_cSurface.ColorStart);
      // The designer sets the control's Minimum to 2, so a stored sampling count outside its range
      // makes this assignment throw ArgumentOutOfRangeException.
      m_NumCamp.Value = m_cSurface.Campionamento;

      //se non è nuova non si può modificare il nome
      if (!m_bIsNew) m_txtName.ReadOnly = true;

      // Any colour type other than slopes falls back to the elevation button.
      if (m_cSurface.TypeColor == AnpSurfaceColorType.PENDENZE)
        m_rbPendenze.Checked = true;
      else
        m_rbQuote.Checked = true;

      // The checkbox mirrors the stored 2D colouring flag, which SaveData later writes back as "1"
      // or "0".
      m_ck2dColor.Checked = m_cSurface.Color2D;
    }


    /// <summary>
    /// Cliccato sul pulsante ok
    /// </summary>
    private void m_btnOk_Click(object sender, EventArgs e)
    {
      // Either failed check only shows a warning and returns, so the dialog stays open and nothing
      // is drawn or saved.
      if (m_txtName.Text == "")
      {
        MessageBox.Show(AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      if (!AnpUtil.IsCorrectName(m_txtName.Text))
      {
        MessageBox.Show(AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // Colours are read from the surface object, not from the swatches, because the link handlers
      // already stored each pick there.
      Color cColorStart = AnpUtil.GetColor(m_cSurface.ColorStart);
      Color cColorEnd = AnpUtil.GetColor(m_cSurface.ColorEnd);
      int nCampionamento = (int)m_NumCamp.Value;
      Boolean bTypePendenza = m_rbPendenze.Checked;
      Boolean bDraw2d = m_ck2dColor.Checked;

      List<Color> cList;


      // With the designer default of 10, the gradient list is asked for 10 colours running from
      // the start colour to the end colour.
      AnpUtil.GetGradientColors(cColorStart, cColorEnd,  //colore inizio-fine
                              false, 0,          //vero se scarto il colore fisso e suo punto di partenza(nuvole di punti)
                              nCampionamento,         //numero dei colori del gradiente
                              out cList);         //restituisco la lista dei colori

      // A surface on layer TERRENO gets its colour entities on layer TERRENO_COLOR.
      string csLayerCurve = m_cSurface.LayerName + "_COLOR";



      // The wait cursor covers only the entity creation call and is reset right after it.
      Cursor = Cursors.WaitCursor;

      // CreateSurfaceColor fills this list through the ref parameter, and SaveData then puts the
      // entities into a group.
      List<AcadEntity> cEntitiesList = new List<AcadEntity>();
      AnpTerrainMng cMng = new AnpTerrainMng();
      // The colour type travels as a bool: true means slopes, false means elevations.
      cMng.CreateSurfaceColor(m_cSurface.ColoriGroupId, 
                              csLayerCurve,
                              m_cSurface.LayerName,
                              nCampionamento,   
                              cList,
                              bTypePendenza,bDraw2d,
                              ref cEntitiesList);

      Cursor = Cursors.Arrow;

      // These are the surface's current indices, including any pick made while the dialog was
      // open.
      short nOldColorS = m_cSurface.ColorStart;
      short nOldColorE = m_cSurface.ColorEnd;

      //Ora mi salvo nei dati applicati le informazioni relative ai dati della superficie
      //mi salvo il layer e il group che contiene le linee
      SaveData(cEntitiesList, csLayerCurve, nCampionamento, nOldColorS, nOldColorE,bDraw2d);

      // Closing comes after SaveData, so the palette refresh below sees the extended data just
      // written.
      Close();

      Program.MainPalette.InitializeControl();
    }


    /// <summary>
    /// Salva i dati dopo la creazione degli oggetti
    /// </summary>
    private void SaveData(List<AcadEntity> cEntitiesList, string csLayerCurve, int nCampionamento, short nColorS, short nColorE,Boolean bDraw2d)
    {
      //Creo il gruppo e ci salvo dentro le entità e mi salvo il gruppo
      AcadGroup cGroup = AnpGroupMng.CreateGroup(m_cSurface.Name + "_COLORI", cEntitiesList);
      // The COM object ID is wrapped into a managed ObjectId only to read its Handle, which is
      // stored because a handle stays valid when the drawing is reopened, unlike a session
      // ObjectId.
      ObjectId cGroupId = new ObjectId(new IntPtr(cGroup.ObjectID));

      //mi salvo il nome
      Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", m_cSurface.Name);
      //mi salvo il gruppo nella superficie
      string csGroupId = cGroupId.Handle.Value.ToString();
      // The handle is saved as decimal number text, so any reader must parse it back the same way.
      Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORIGPID", csGroupId);

      //mi salvo nell'oggetto superficie il layer dei colori
      Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERCOLORI", csLayerCurve);

      //mi salvo il colore iniziale e finale e il campionamento
      Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXSTART", nColorS.ToString());
      // Numbers are stored as text, so a colour index of 30 becomes "30".
      Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXEND", nColorE.ToString());
      Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_CAMPIONAMENTO", nCampionamento.ToString());
      if (bDraw2d)
        Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_2DCOLOR", "1");
      else
        Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_2DCOLOR", "0");

      //mi salvo il tipoColore
      if (m_rbPendenze.Checked)
        Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPECOLOR", AnpSurfaceColorType.PENDENZE.ToString());
      else
        Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPECOLOR", AnpSurfaceColorType.QUOTE.ToString());

      if (m_rbPendenze.Checked)
        Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPECOLOR", AnpSurfaceColorType.PENDENZE.ToString());
      else
        Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPECOLOR", AnpSurfaceColorType.QUOTE.ToString());
    }

    /// <summary>
    /// Cliccato sul pulsante colore iniziale
    /// </summary>
    private void m_LinkColorStart_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      global::Autodesk.AutoCAD.Windows.ColorDialog cColorDlg = new global::Autodesk.AutoCAD.Windows.ColorDialog();
      if (cColorDlg.ShowDialog() == DialogResult.OK)
      {
        // The picked index goes into the surface object at once, so it stays changed even if the
        // dialog is then cancelled.
        m_cSurface.ColorStart = cColorDlg.Color.ColorIndex;
        m_btnColorStart.BackColor = AnpUtil.GetColor(m_cSurface.ColorStart);
      }
    }

    /// <summary>
    /// Cliccato sul pulsante colore finale
    /// </summary>
    private void m_LinkColorEnd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      global::Autodesk.AutoCAD.Windows.ColorDialog cColorDlg = new global::Autodesk.AutoCAD.Windows.ColorDialog();
      if (cColorDlg.ShowDialog() == DialogResult.OK)
      {
        m_cSurface.ColorEnd = cColorDlg.Color.ColorIndex;
        m_btnColorEnd.BackColor = AnpUtil.GetColor(m_cSurface.ColorEnd);
      }

    }

    /// <summary>
    /// Premuto il pulsante video
    /// </summary>
    private void m_btnVideo_Click(object sender, EventArgs e)
    {
      AnpDownloadVideoMng.ShowVideo("SURFACETOT");
    }

    # endregion

    #endregion

    #region "Attributi privati"

    /// <summary>
    /// Every handler shares this object: the form reads its settings from it and writes colour
    /// picks back into it.
    /// </summary>
    private AnpSurface m_cSurface;
    /// <summary>
    /// Set by the constructor and checked on load to keep the name of an existing surface
    /// read-only.
    /// </summary>
    private bool m_bIsNew;               //la superficie è appena stata creata


    #endregion


    #region Componenti generati da Progettazione Windows Form

    /// <summary>
    /// Variabile di progettazione necessaria.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Pulire le risorse in uso.
    /// </summary>
    /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
    protected override void Dispose(bool disposing)
    {
      // components stays null unless the designer adds container-owned components, hence the
      // check.
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Codice generato da Progettazione Windows Form

    /// <summary>
    /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
    /// il contenuto del metodo con l'editor di codice.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceColorDlg));
      this.m_lblTitolo = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.m_ck2dColor = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.m_btnColorEnd = new System.Windows.Forms.PictureBox();
      this.m_LinkColorEnd = new System.Windows.Forms.LinkLabel();
      this.m_LblColorProj = new System.Windows.Forms.Label();
      this.m_btnColorStart = new System.Windows.Forms.PictureBox();
      this.m_LinkColorStart = new System.Windows.Forms.LinkLabel();
      this.m_NumCamp = new System.Windows.Forms.NumericUpDown();
      this.label4 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.m_txtName = new System.Windows.Forms.TextBox();
      this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
      this.label5 = new System.Windows.Forms.Label();
      this.m_rbQuote = new System.Windows.Forms.RadioButton();
      this.m_rbPendenze = new System.Windows.Forms.RadioButton();
      System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
      System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
      this.m_btnVideo = new System.Windows.Forms.Button();
      this.panel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_btnColorEnd)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_btnColorStart)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NumCamp)).BeginInit();
      this.SuspendLayout();
      // 
      // m_lblTitolo
      // 
      resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
      this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
      this.m_lblTitolo.Name = "m_lblTitolo";
      // 
      // panel2
      // 
      this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
      this.panel2.Controls.Add(this.m_ck2dColor);
      this.panel2.Controls.Add(this.label2);
      this.panel2.Controls.Add(this.m_btnColorEnd);
      this.panel2.Controls.Add(this.m_LinkColorEnd);
      this.panel2.Controls.Add(this.m_LblColorProj);
      this.panel2.Controls.Add(this.m_btnColorStart);
      this.panel2.Controls.Add(this.m_LinkColorStart);
      this.panel2.Controls.Add(this.m_NumCamp);
      this.panel2.Controls.Add(this.label4);
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // m_ck2dColor
      // 
      resources.ApplyResources(this.m_ck2dColor, "m_ck2dColor");
      this.m_ck2dColor.Name = "m_ck2dColor";
      this.m_ck2dColor.UseVisualStyleBackColor = true;
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.ForeColor = System.Drawing.Color.Black;
      this.label2.Name = "label2";
      // 
      // m_btnColorEnd
      // 
      this.m_btnColorEnd.BackColor = System.Drawing.Color.Sienna;
      this.m_btnColorEnd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_btnColorEnd.Cursor = System.Windows.Forms.Cursors.Hand;
      resources.ApplyResources(this.m_btnColorEnd, "m_btnColorEnd");
      this.m_btnColorEnd.Name = "m_btnColorEnd";
      this.m_btnColorEnd.TabStop = false;
      // 
      // m_LinkColorEnd
      // 
      this.m_LinkColorEnd.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      resources.ApplyResources(this.m_LinkColorEnd, "m_LinkColorEnd");
      this.m_LinkColorEnd.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      this.m_LinkColorEnd.Name = "m_LinkColorEnd";
      this.m_LinkColorEnd.TabStop = true;
      this.m_LinkColorEnd.VisitedLinkColor = System.Drawing.Color.Gray;
      this.m_LinkColorEnd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorEnd_LinkClicked);
      // 
      // m_LblColorProj
      // 
      resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
      this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
      this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
      this.m_LblColorProj.Name = "m_LblColorProj";
      // 
      // m_btnColorStart
      // 
      this.m_btnColorStart.BackColor = System.Drawing.Color.Khaki;
      this.m_btnColorStart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_btnColorStart.Cursor = System.Windows.Forms.Cursors.Hand;
      resources.ApplyResources(this.m_btnColorStart, "m_btnColorStart");
      this.m_btnColorStart.Name = "m_btnColorStart";
      this.m_btnColorStart.TabStop = false;
      // 
      // m_LinkColorStart
      // 
      this.m_LinkColorStart.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      resources.ApplyResources(this.m_LinkColorStart, "m_LinkColorStart");
      this.m_LinkColorStart.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
      this.m_LinkColorStart.Name = "m_LinkColorStart";
      this.m_LinkColorStart.TabStop = true;
      this.m_LinkColorStart.VisitedLinkColor = System.Drawing.Color.Gray;
      this.m_LinkColorStart.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorStart_LinkClicked);
      // 
      // m_NumCamp
      // 
      resources.ApplyResources(this.m_NumCamp, "m_NumCamp");
      this.m_NumCamp.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
      this.m_NumCamp.Name = "m_NumCamp";
      this.m_NumCamp.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // m_txtName
      // 
      this.m_txtName.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this.m_txtName, "m_txtName");
      this.m_txtName.Name = "m_txtName";
      this.m_txtName.ReadOnly = true;
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // m_rbQuote
      // 
      resources.ApplyResources(this.m_rbQuote, "m_rbQuote");
      this.m_rbQuote.Checked = true;
      this.m_rbQuote.Name = "m_rbQuote";
      this.m_rbQuote.TabStop = true;
      this.m_rbQuote.UseVisualStyleBackColor = true;
      // 
      // m_rbPendenze
      // 
      resources.ApplyResources(this.m_rbPendenze, "m_rbPendenze");
      this.m_rbPendenze.Name = "m_rbPendenze";
      this.m_rbPendenze.UseVisualStyleBackColor = true;
      // 
      // m_btnOk
      // 
      resources.ApplyResources(m_btnOk, "m_btnOk");
      m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      m_btnOk.Name = "m_btnOk";
      m_btnOk.UseVisualStyleBackColor = true;
      m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
      // 
      // m_btnCancel
      // 
      resources.ApplyResources(m_btnCancel, "m_btnCancel");
      m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      m_btnCancel.Name = "m_btnCancel";
      m_btnCancel.UseVisualStyleBackColor = true;
      // 
      // m_btnVideo
      // 
      this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
      resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
      this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
      this.m_btnVideo.Name = "m_btnVideo";
      this.m_btnVideo.Tag = "";
      this.m_btnVideo.UseVisualStyleBackColor = true;
      this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
      // 
      // AnpSurfaceColorDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = m_btnCancel;
      this.Controls.Add(this.m_btnVideo);
      this.Controls.Add(this.m_rbPendenze);
      this.Controls.Add(this.m_rbQuote);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.m_txtName);
      this.Controls.Add(m_btnOk);
      this.Controls.Add(m_btnCancel);
      this.Controls.Add(this.m_lblTitolo);
      this.Name = "AnpSurfaceColorDlg";
      this.ShowIcon = false;
      this.Load += new System.EventHandler(this.AnpSurfaceColorDlg_Load);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_btnColorEnd)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_btnColorStart)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_NumCamp)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #endregion

    private Label m_lblTitolo;
    private Panel panel2;
    private Label label2;
    /// <summary>
    /// A PictureBox serves as the end colour swatch, and its BackColor shows the chosen index.
    /// </summary>
    private PictureBox m_btnColorEnd;
    private LinkLabel m_LinkColorEnd;
    private Label m_LblColorProj;
    private PictureBox m_btnColorStart;
    private LinkLabel m_LinkColorStart;
    /// <summary>
    /// The sampling count sets the number of gradient colours and is also the value saved on the
    /// surface.
    /// </summary>
    private NumericUpDown m_NumCamp;
    private Label label4;
    private Label label1;
    private TextBox m_txtName;
    private System.Windows.Forms.ColorDialog m_ColorDlg;
    private Label label5;
    private RadioButton m_rbQuote;
    private RadioButton m_rbPendenze;
    private CheckBox m_ck2dColor;
    private Button m_btnVideo;
  }
}
