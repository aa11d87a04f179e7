/*
 * Builds a dialog that shows one input control per table field and either inserts a new record
 * through block insertion or edits an existing one. The two-argument constructor asks SgSQLSupport
 * for stored values and switches to edit setup when any come back. Both paths go through Create,
 * which sets the table name, builds the designer controls, binds the typology list and adds the
 * field controls in order. LoadRecord then fills those controls and sets m_bModify, which the Save
 * handler reads to choose between inserting blocks and updating the row, recoloring the entity and
 * replacing its hatch. Failures are kept in m_csErrorStatus, and the constructors throw with that
 * text.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;

namespace DorbeVan
{
    /// <summary>
    /// Dialog box per creare un nuovo record
    /// </summary>
    public partial class SgNewRecordDlg : SgBaseDlg
    {
        /// <summary>
        /// Last error text; the constructors throw with it and CsErrorStatus exposes it to callers.
        /// </summary>
        string m_csErrorStatus = string.Empty;
        /// <summary>
        /// AutoCAD color chosen in the picker. It stays null until one is picked, and in edit mode
        /// the Save handler then falls back to the entity's own color.
        /// </summary>
        Autodesk.AutoCAD.Colors.Color m_cColorPolySelected;
        string m_csTableName;

        /// <summary>
        /// Set by LoadRecord; true sends Save down the update branch, false down the block
        /// insertion branch.
        /// </summary>
        bool m_bModify;

        public string CsErrorStatus   {
            get {
                return m_csErrorStatus;
            }
        }

    #region  COSTRUTTORI
    /// <summary>
    /// Costruttore
    /// </summary>
    public SgNewRecordDlg()
    {
      // Builds only the designer layout. No table, typologies or field controls are loaded,
      // because that work is done inside Create.
      InitializeComponent();
    }

            /// <summary>
            /// Costruttore
            /// </summary>
            /// <param name="csTable">Nome della tabella su cui operare</param>
            /// <param name="cElements">Array dei campi da inserire</param>
        public SgNewRecordDlg(string csTable, List<SgField> cElements)
        {
            if (string.IsNullOrEmpty(csTable))
            {
                m_csErrorStatus = "csTable is null";
                throw new System.Exception(m_csErrorStatus);
            }

            if (cElements == null)
            {
                m_csErrorStatus = "cElements is null";
                throw new System.Exception(m_csErrorStatus);
            }
            List<SgFieldValue> cRetValues;

            // Any returned value switches to edit setup; a null or empty list builds a plain
            // insert form.
            SgSQLSupport.LoadValues(csTable, out cRetValues);

            if (cRetValues != null && cRetValues.Count > 0)
            {
                if (!CreateInModifyMode(csTable, cElements, cRetValues))
                    throw new System.Exception(m_csErrorStatus);
            }
            else
            {
                if (!Create(csTable, cElements))
                    throw new System.Exception(m_csErrorStatus);
            }
        }

            /// <summary>
            /// Costruttore
            /// </summary>
            /// <param name="csTable">Nome della tabella su cui operare</param>
            /// <param name="cElements">Array dei campi da inserire</param>
            /// <param name="cListValues">Array degli oggetti da modificare</param>
        public SgNewRecordDlg(string csTable, List<SgField> cElements, List<SgFieldValue> cListValues)
    {
      // A null cListValues still builds the form but leaves it in insert mode.
      if (!this.CreateInModifyMode(csTable, cElements, cListValues))
        throw new Exception(m_csErrorStatus);
    }
    #endregion

            /// <summary>
            /// Metodo per la modifica di un oggetto esistente
            /// </summary>
            /// <param name="csTable">Nome della tabella su cui operare</param>
            /// <param name="cElements">Array dei campi da inserire</param>
            /// <param name="cListValues">Array degli oggetti da modificare</param>
            /// <returns>True in caso di successo nella modifica, false in caso di fallimento</returns>
        private bool CreateInModifyMode(string csTable, List<SgField> cElements, List<SgFieldValue> cListValues)
    {
      if (string.IsNullOrEmpty(csTable))
      {
        m_csErrorStatus = "csTable is null";
        return false;
      }

      if (cElements == null)
      {
        m_csErrorStatus = "cElements is null";
        return false;
      }

      // Create throws on bad input instead of returning false. On a false return, an empty error
      // text is given a default message.
      if (!Create(csTable, cElements))
      {
        if (string.IsNullOrEmpty(m_csErrorStatus))
          m_csErrorStatus = "SgNewRecordDlg.Create() Failed";
        return false;
      }

      // The color panel is shown only when the shared VALUE variable equals the POLY name; any
      // other value, null or empty hides it.
      string csValue = (string)SgDBVars.Get(SgDefaultVariables.VALUE.ToString());

      bool bToPoly = false;

      if (!string.IsNullOrEmpty(csValue))
      {
        if (csValue == SgDefaultValues.POLY.ToString())
          bToPoly = true;
      }

      m_cPnlColor.Visible = bToPoly;

      if (cListValues == null)
      {
        m_bModify = false;
      }
      else
      {
        if (!this.LoadRecord(cListValues))
          return false;
      }
      return true;
    }

            /// <summary>
            /// Metodo per ottenere la scelta dell'utente
            /// </summary>
            /// <param name="cListValues">Array degli oggetti da modificare</param>
            /// <returns>True in caso di scelta utente, false in caso di errore o scelta annullata</returns>
        private bool LoadRecord(List<SgFieldValue> cListValues)
    {
      bool bFound = false;

      if (cListValues == null)
      {
        m_csErrorStatus = "cListValues is null";
        return false;
      }

      int nIndex = 0;

      // Controls come in the order Create added them. nIndex advances only when an untagged value
      // is used, so once the value at nIndex has a tag, every later control is also filled by tag
      // lookup.
      foreach (SgTextBoxUc cTxtBoxItem in this.m_cFlowPanel.Controls)
      {
        if (cTxtBoxItem == null)
          m_csErrorStatus = "cTxtBoxItem is null";
        else
        {
          if (cListValues[nIndex].cTag == null)
          {
            // Binary values set both the stored image bytes and the preview. A binary value with
            // no blob falls through to the text branch.
            if (cListValues[nIndex].IsBinary && cListValues[nIndex].CBlob != null)
            {
              cTxtBoxItem.CImageData = cListValues[nIndex].CBlob;
              cTxtBoxItem.m_cPicture.Image = SgImageMng.ByteArrayToImage(cListValues[nIndex].CBlob);
            }
            else
              cTxtBoxItem.m_cTxtValue.Text = cListValues[nIndex].CsValue;
                        nIndex++;
          }
          else
          {
            // A tagged value marks the list as a set of options rather than a stored row, so the
            // form stays in insert mode.
            bFound = true;

            foreach (SgFieldValue cListValue in cListValues)
            {
              if (cTxtBoxItem.CsTableFieldName == cListValue.cTag as string)
              {
                // A colon-separated value becomes a drop-down: for "A:B" the combo gets "", "A"
                // and "B" with the blank selected, and the text box is hidden. A value without a
                // colon goes into the text box.
                string[] csArray = cListValue.CsValue.Split(':');

                if (csArray.Length > 1)
                {
                  cTxtBoxItem.m_cCmbValue.Items.Add("");
                  foreach (string cSelectedValue in csArray)
                  {
                            cTxtBoxItem.m_cCmbValue.Items.Add(cSelectedValue);
                  }
                  cTxtBoxItem.m_cCmbValue.Visible = true;
                  cTxtBoxItem.m_cCmbValue.SelectedIndex = 0;
                  cTxtBoxItem.m_cTxtValue.Visible = false;
                }
                else
                  cTxtBoxItem.m_cTxtValue.Text = cListValue.CsValue;
                        }
            }
          }
        }
      }

      // Only a list with no tagged values is treated as an existing record to edit.
      if (!bFound)
      {
        m_bModify = true;
        m_cChkToPoly.Visible = false;
        // The second value holds the typology id, e.g. "7" gives 7; a non-numeric string makes
        // Convert throw FormatException.
        int nTypologyId = System.Convert.ToInt32(cListValues[1].CsValue);
        SgTipology cTypology = new SgTipology();

            if (!SgSQLSupport.GetTipologyById(nTypologyId, out cTypology))
        {
          System.Windows.Forms.MessageBox.Show(SgSQLSupport.CsErrorStatus);
        }
        else
        {
                    // The items are the SgTipology objects bound in LoadTipologies. The combo is
                    // then disabled so the typology can't be changed while editing.
                    foreach (SgTipology itemTipCollection in this.m_cCmbTipologies.Items)
          {
            if (itemTipCollection.ID == cTypology.ID)
            {
              this.m_cCmbTipologies.SelectedItem = itemTipCollection;
            }
          }

          this.m_cCmbTipologies.Enabled = false;
        }

            this.Text = "Modifica oggetto";
            this.label1.Text = "Tipologia:";
            this.m_cBtnSave.Text = "OK";
      }
      else
        this.m_bModify = false;

      return true;
    }

            /// <summary>
            /// Metodo per creare la ComboBox e caricarci le tipologie disponibili
            /// </summary>
            /// <returns></returns>
        private bool LoadTipologies()
    {
      List<SgTipology> colTipologies = null;

      if (!SgSQLSupport.GetTipologiesFromTable(m_csTableName, out colTipologies))
      {
        m_csErrorStatus = SgSQLSupport.CsErrorStatus;
        return false;
      }

      // No ValueMember is set, so SelectedValue returns the SgTipology item itself, which
      // GetTipologySelected relies on.
      m_cCmbTipologies.DisplayMember = "Name";
      m_cCmbTipologies.DataSource = colTipologies;
      return true;
    }

            /// <summary>
            /// Setter per gli elementi Lable e TextBox della DLG
            /// </summary>
            /// <param name="csTable">Nome della tabella su cui operare</param>
            /// <param name="cElements">Array dei campi da inserire</param>
            /// <returns>True in caso di successo, False in caso di fallimento</returns>
        private bool Create(string csTable, List<SgField> cElements)
    {
      if (string.IsNullOrEmpty(csTable))
        throw new Exception("csTable is null");

      if (cElements == null)
        throw new Exception("cElements is null");

      // At least two fields are needed because the second control and the second value serve as
      // the typology id field.
      if (cElements.Count < 2)
        throw new Exception("cElements has less of 2 elements");

      // Set before LoadTipologies, which reads it to pick the table.
      m_csTableName = csTable;
            InitializeComponent();

      if (!LoadTipologies())
        throw new Exception(m_csErrorStatus);

      this.Text = this.Text + m_csTableName;

      foreach (SgField element in cElements)
      {
        try
        {
                    // Controls are added in field order, which the load and save logic depend on.
                    // If a control's constructor fails, the build stops and its message becomes
                    // the error text.
                    SgTextBoxUc control = new SgTextBoxUc(element);
                    this.m_cFlowPanel.Controls.Add(control);
        }
        catch (Exception ex)
        {
          m_csErrorStatus = ex.Message;
          return false;
        }
      }
      return true;
    }

            /// <summary>
            /// Metodo per gestire il click su Save/OK
            /// </summary>
            /// <param name="sender"> Oggetto chiamante</param>
            /// <param name="e">Evento Click</param>
        private void m_cBtnSave_Click(object sender, EventArgs e)
    {
      if (!VerifyFields())
        return;

      // The color is stored before either branch runs, even when it is null.
      SgDBVars.Set(SgDefaultVariables.COLOR.ToString(), m_cColorPolySelected);

      if (!m_bModify)
      {

                SgTipology cSelectedTypology = GetTipologySelected();

        if (cSelectedTypology == null)
        {
          System.Windows.Forms.MessageBox.Show("Nessuna tipologia selezionata");
          return;
        }

        string csPhysicPath = "";
        bool bRes = cSelectedTypology.GetPhysicBlock(out csPhysicPath);

        if (!bRes)
        {
          System.Windows.Forms.MessageBox.Show("Impossibile ottenere il percorso fisico del blocco.");
          return;
        }

        // The second field control receives the selected typology id before the blocks are
        // inserted.
        SgTextBoxUc cIdTipologyControl = this.m_cFlowPanel.Controls[1] as SgTextBoxUc;

        if (cIdTipologyControl == null)
        {
          System.Windows.Forms.MessageBox.Show("Impossibile trovare il campo ID TIPOLOGIA.");
          return;
        }

       cIdTipologyControl.m_cTxtValue.Text = cSelectedTypology.ID.ToString();

        SgBlockMng cBlockManager = new SgBlockMng();

                // The dialog is made transparent while InsertBlocks runs and then made visible
                // again. This branch returns without closing, so the dialog stays open.
                Opacity = 0.0;
                cBlockManager.InsertBlocks(cSelectedTypology, csPhysicPath, m_csTableName, cIdTipologyControl, m_cFlowPanel, m_cChkToPoly.Checked);
                Opacity = 100.0;
                return;
      }
      else
      {
        List<SgField> cValues;

        if (!SgUtil.ControlsToFields(this.m_cFlowPanel.Controls, out cValues))
          return;

        // A failed update only shows the error; the entity recolor below still runs.
        if (!Program.GetDBLayer.ExecuteFieldQuery(m_csTableName, cValues, true))
          System.Windows.Forms.MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
        ObjectId cObjId = (ObjectId)SgDBVars.Get(SgDefaultVariables.OBJ_ID.ToString());

        DBObject cDbObj;

        // Without a picked color, the entity's current color is reused, so its hatch is redrawn in
        // the same color. If neither color exists, the dialog closes.
        if (m_cColorPolySelected == null && SgPromptMng.GetEntityById(cObjId, out cDbObj))
        {
          Entity cEntity = cDbObj as Entity;

          if (cEntity != null)
            m_cColorPolySelected = cEntity.Color;
        }

        if (m_cColorPolySelected == null)
        {
          Close();
          return;
        }

        if (SgPromptMng.SetColorEntity(cObjId, m_cColorPolySelected.ColorIndex))
        {
                    string csHandleStr = string.Empty;
                    ObjectId cHatchObj = ObjectId.Null;

                    // The object's XData holds the handle of its previous hatch. That hatch is
                    // deleted, a new ANSI31 hatch is drawn and its handle is written back, so the
                    // XData points at the latest hatch.
                    if (Program.Document.Database.GetXData(cObjId, SgCommon.AppXDataName, SgCommon.SgHatchParam, out csHandleStr))
          {
            if (SgPromptMng2.GetObjectIdByHandle(csHandleStr, out cHatchObj))
              SgPromptMng2.DeleteEntity(cHatchObj);
          }

                    AcadHatch cAcadHatch = SgPromptMng.DrawHatch(cObjId, SgCommon.SgLayerTratteggi, m_cColorPolySelected.ColorIndex, "ANSI31");

                    Program.Document.Database.SetXData(cObjId, SgCommon.AppXDataName, SgCommon.SgHatchParam, cAcadHatch.Handle);
        }
      }
            Close();
    }

            /// <summary>
            /// Metodo che verifica se tutti i campi siano validi
            /// </summary>
            /// <returns>True se tutti i campi sono compilati correttamente, false altrimenti</returns>
        private bool VerifyFields()
    {
      string csErrorMessage = string.Empty;

      // Obligatory blob fields need image bytes; other obligatory fields need non-empty text.
      // Missing names are joined one per line, so two missing fields give the header, a blank line
      // and both names.
      foreach (SgTextBoxUc item in this.m_cFlowPanel.Controls)
      {
        if (item.BObbligatory)
        {
          if (item.BIsBlob)
          {
            if (item.CImageData == null)
              csErrorMessage = csErrorMessage + item.CsFieldName + "\n";
          }
          else if (item.m_cTxtValue.Text == string.Empty)
            csErrorMessage = csErrorMessage + item.CsFieldName + "\n";
        }
      }

      if (!String.IsNullOrEmpty(csErrorMessage))
      {
        csErrorMessage = "Questi campi sono obbligatori:" + "\n\n" + csErrorMessage;
        System.Windows.Forms.MessageBox.Show(csErrorMessage);
        return false;
      }

      return true;
    }

            /// <summary>
            /// Metodo che restituisce la tipologia selezionata dall'utente
            /// </summary>
            /// <returns></returns>
        private SgTipology GetTipologySelected()
    {
            // -1 means no row is selected, as with an empty list.
            if (this.m_cCmbTipologies.SelectedIndex == -1)
                return null;

            SgTipology cCollItem =  this.m_cCmbTipologies.SelectedValue as SgTipology;

      if (cCollItem == null)
        return null;

      return cCollItem;
    }

            /// <summary>
            /// Metodo per leggere l'elemento della lista delle tipologie (combobox)
            /// </summary>
            /// <param name="sender">Oggetto chiamante</param>
            /// <param name="e">Evento Selezione</param>
        private void m_cCmbTipologies_SelectedIndexChanged(object sender, EventArgs e)
    {
            SgTipology cCollItem = GetTipologySelected();

      if (cCollItem == null)
        return;

      // A typology without a photo leaves the previous preview in place.
      Image cPhoto = cCollItem.CPhoto;

      if (cPhoto == null)
        return;

      pictureBox1.Image = cPhoto;
    }

            /// <summary>
            /// Metodo per gestire il click per la selezione del colore
            /// </summary>
            /// <param name="sender">Oggetto chiamante</param>
            /// <param name="e">Evento Click</param>
        private void m_cBtnColorPicker_Click(object sender, EventArgs e)
    {
            Autodesk.AutoCAD.Windows.ColorDialog cColorPicker = 
                new Autodesk.AutoCAD.Windows.ColorDialog();

            if (cColorPicker.ShowDialog() != DialogResult.OK)
                return;

            // The label shows the picked color's RGB value, while the AutoCAD color is kept for
            // the save.
            m_cLblColor.ForeColor = cColorPicker.Color.ColorValue;
            m_cColorPolySelected = cColorPicker.Color;
    }

            /// <summary>
            /// Metodo per gestire l'evento di check, Def: "disegna un poligono in corrispondenza del simbolo inserito?"
            /// </summary>
            /// <param name="sender">Oggetto chiamante</param>
            /// <param name="e">Evento Check</param>
        private void m_cChkToPoly_CheckedChanged(object sender, EventArgs e)
    {
      // The color panel's visibility follows the check box.
      if (m_cChkToPoly.Checked)
        m_cPnlColor.Visible = true;
      else
        m_cPnlColor.Visible = false;
    }
  }
}
