/*
 * Drives a dialog that creates a new category table or adds columns and blocks (tipologies) to an
 * existing one. The parameterless constructor opens an empty form for creation. The string
 * constructor checks the table, locks the name box and fills both lists from the database. Rows
 * whose Tag holds an SgField or SgTipology are the pending edits: the link and ItemActivate
 * handlers create or edit these objects through SgFieldMng and SgTipologyMngDlg, passing them the
 * current tagged list. On OK the tagged fields become full column names sent to SgSQLSupport, then
 * each tagged tipology is executed through the database layer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DorbeVan
{
  /// <summary>
  /// Nuova categoria - Modifica categoria
  /// </summary>
  public partial class SgCategoriaMngDlg : SgBaseDlg
  {
    /// <summary>
    /// false se sto creando una nuova categoria, true se sto modificando una categoria esistente
    /// </summary>
    bool m_bModify = false;

    /// <summary>
    /// numero di campi che sto inserendo / modificando
    /// </summary>
    int m_nFields = 0;
    /// <summary>
    /// stato di errore della classe
    /// </summary>
    public string CsErrorStatus { get { return m_csErrorStatus; } }
    /// <summary>
    /// Set by LoadTipologies when it fails, and used as the exception message by the modify
    /// constructor.
    /// </summary>
    string m_csErrorStatus = string.Empty;
    /// <summary>
    /// se il settore in cui si va a modificare esiste, memorizzo il nome, altrimenti a vuoto
    /// </summary>
    string m_csTableSelected = string.Empty;
    #region Form Designer
    /// <summary>
    /// Creation mode: m_bModify stays false and m_csTableSelected stays empty, so OK creates a new
    /// table named after the text typed in the name box.
    /// </summary>
    public SgCategoriaMngDlg()
    {
      InitializeComponent();
    }
    /// <summary>
    /// visualizza i dati di una categoria esistente
    /// </summary>
    /// <param name="csTableSelected">valore da caricare</param>
    public SgCategoriaMngDlg(string csTableSelected)
    {
      // The check runs before InitializeComponent, so an invalid name throws with SgDBUtility's
      // error text before any control is built; whoever opens the dialog this way must be ready to
      // catch the exception.
      if (SgDBUtility.IsValidTable(csTableSelected) == false)
      {
        throw new Exception(SgDBUtility.CsErrorStatus);
      }

      InitializeComponent();
      m_csTableSelected = csTableSelected;
      m_bModify = true;
      this.Text = "Modifica Categoria";
      m_cTxtCategoryCaption.Text = "Modifica Categoria";
      m_cTxtTblName.Text = csTableSelected;
      // The name is fixed in modify mode because OK adds columns to m_csTableSelected, and new
      // tipologies take their table name from this box.
      m_cTxtTblName.ReadOnly = true;
      // Tipologies load before fields; either load failing stops construction with an exception
      // instead of showing a half-filled form.
      if (!LoadTipologies())
      {
        throw new Exception(m_csErrorStatus);
      }

      if (!LoadRowsCat())
      {
        throw new Exception(m_csErrorStatus);
      }
    }

    #endregion
    #region Events of Buttons
    private void m_cLnkNewField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // inserire nuovo campo
      SgField cField = new SgField();
      // SgFieldMng receives every tagged field in the view together with the new empty SgField,
      // whose properties are read back below once the dialog closes.
      List<SgField> cFldList = GetFldListFromView(m_cLwFields);
      if (cFldList == null)
      {
        MessageBox.Show("cFldList is null");
        Close();
      }

      using (SgFieldMng cFieldMngDlg = new SgFieldMng(cFldList, cField))
      {
        // Cancel leaves the list untouched; any other result adds a row built from the values now
        // held in cField.
        if (cFieldMngDlg.ShowDialog() == DialogResult.Cancel)
        {
          return;
        }
      }

      // Sub-items are appended in column order: visible, writeable, mandatory, type label, maximum
      // length, with each flag shown as Si or No.
      ListViewItem cListViewItem = m_cLwFields.Items.Add(cField.CsLabel);
      if(cField.BVisible)
      {
        cListViewItem.SubItems.Add("Si");
      }
      else
      {
        cListViewItem.SubItems.Add("No");
      }
      if(cField.BWriteable)
      {
        cListViewItem.SubItems.Add("Si");
      }
      else
      {
        cListViewItem.SubItems.Add("No");
      }
      if(cField.BIsObb)
      {
        cListViewItem.SubItems.Add("Si");
      }
      else
      {
        cListViewItem.SubItems.Add("No");
      }

      // These type labels match the ones written by m_cLwFields_ItemActivate, so the two chains
      // must be changed together.
      if (cField.EType == SgField.eType.FLD_STRING)
      {
        cListViewItem.SubItems.Add("TESTO");
      }
      else if (cField.EType == SgField.eType.FLD_DOUBLE)
      {
        cListViewItem.SubItems.Add("NUMERICO");
      }
      else if (cField.EType == SgField.eType.FLD_INT)
      {
        cListViewItem.SubItems.Add("INTERO");
      }
      else if (cField.EType == SgField.eType.FLD_COLOR)
      {
        cListViewItem.SubItems.Add("COLORE");
      }
      else if (cField.EType == SgField.eType.FLD_BLOB)
      {
        cListViewItem.SubItems.Add("IMMAGINE");
      }

      cListViewItem.SubItems.Add(cField.NMaxLength.ToString());

      // The Tag marks the row as a pending new field; GetFldListFromView and SetListOfFields only
      // pick up rows that carry one.
      cListViewItem.Tag = cField;
    }

    /// <summary>
    /// Riporta i campi della vista in una lista di campi
    /// </summary>
    /// <param name="cFldList"></param>
    private void SetListOfFields(out List<SgField> cFldList)
    {
      // Only rows tagged with an SgField are converted, so columns loaded by LoadRowsCat, which
      // get no Tag, are never sent back to the database.
      cFldList = new List<SgField>();
      if (cFldList == null)
      {
        MessageBox.Show("Internal error, cFldList is null.");
        Close();
      }

      foreach (ListViewItem cItem in m_cLwFields.Items)
      {
        SgField cField = cItem.Tag as SgField;
        if (cField != null)
        {
          string sType = string.Empty;
          // Each type maps to a short code placed in front of CsField in the column name; any type
          // not listed falls back to c.
          switch (cField.EType)
          {
            case SgField.eType.FLD_STRING:
              sType = "cs";
              break;

            case SgField.eType.FLD_INT:
              sType = "n";
              break;

            case SgField.eType.FLD_DOUBLE:
              sType = "d";
              break;

            case SgField.eType.FLD_COLOR:
              sType = "CL";
              break;

            case SgField.eType.FLD_BLOB:
              sType = "BB";
              break;

            default:
              sType = "c";
              break;
          }

          // cFld and cField are the same object, so the composed name is written onto the SgField
          // held in the row's Tag. For table Auto and an FLD_INT field with CsField Km, maximum
          // length 10 and label Chilometri, the name is Auto_nKm_V_W_O_10_Chilometri, where V, W
          // and O are what GetV, GetW and GetObbligatory return.
          SgField cFld = cField;
          cFld.CsCompleteFieldName = m_cTxtTblName.Text + "_" + sType + cField.CsField + "_" + cField.GetV() + "_" +
                                            cField.GetW() + "_" + cField.GetObbligatory() + "_" + cField.NMaxLength.ToString() +
                                            "_" + cField.CsLabel;
          cFldList.Add(cField);
        }
      }
    }

    /// <summary>
    /// creazione di una nuova categoria
    /// assegnazione delle tipologie nella tabella temporanea della categoria
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_cBtnOK_Click(object sender, EventArgs e)
    {
      // At least one tipology row is required in both modes, and this is checked before any
      // database work.
      if (m_cLwTipologies.Items.Count == 0)
      {
        MessageBox.Show("Nessuna tipologia inserita.");
        return;
      }

      if (m_bModify == false)
      {
        // nuova tabella
        if (string.IsNullOrEmpty(m_cTxtTblName.Text))
        {
          MessageBox.Show("Il nome della categoria non deve essere vuoto");
          return;
        }

        // TableExist has three outcomes: ERROR shows SgSQLSupport's message, TRUE rejects a name
        // already in use, and any other result allows creation.
        SgSQLSupport.eSqlSuppResult eResult = SgSQLSupport.TableExist(m_cTxtTblName.Text);
        if (eResult == SgSQLSupport.eSqlSuppResult.ERROR)
        {
          MessageBox.Show(SgSQLSupport.CsErrorStatus);
          return;
        }
        else if (eResult == SgSQLSupport.eSqlSuppResult.TRUE)
        {
          MessageBox.Show("La categoria <" + m_cTxtTblName.Text + "> esiste già.");
          return;
        }
        else
        {
          // si può creare la tabella
          if (m_cLwFields.Items.Count == 0) // inserire qualche campo in più
          {
            MessageBox.Show("Nessun campo inserito.");
            return;
          }
          List<SgField> cFldList = null;
          SetListOfFields(out cFldList); // riporta i campi della vista in una lista di campi
          // A failed create returns before the tipology loop, so no tipologies are written for a
          // table that was not created.
          if (SgSQLSupport.CreateTableFromList(m_cTxtTblName.Text, cFldList) == false)
          {
            MessageBox.Show("Impossibile creare la categoria.");
            return;
          }
        }
        // tabella creata
      }
      else
      {
        // modifica tabella
        // raccolgo tutti i nomi dei campi della lista
        List<SgField> cFldList = null;
        // Only rows added in this session carry a Tag, so cFldList holds just the new columns;
        // when there are none, AddColumnsTo is not called.
        SetListOfFields(out cFldList); // riporta i campi della vista in una lista di campi
        if (cFldList.Count > 0)
        {
          // On failure the message is shown, but the method still goes on to the tipology loop and
          // closes the form.
          if (SgSQLSupport.AddColumnsTo(m_csTableSelected, cFldList) == false)
          {
            MessageBox.Show(SgSQLSupport.CsErrorStatus);
          }
        }
      }

      // assegnamento delle tipologie...
      foreach (ListViewItem cItem in m_cLwTipologies.Items)
      {
        SgTipology cTip = cItem.Tag as SgTipology;
        if (cTip != null)
        {
          // An ID of 0 marks a tipology not yet stored; it takes the table name from the name box,
          // while loaded tipologies keep their own.
          if (cTip.ID == 0) cTip.m_csTableName = m_cTxtTblName.Text;
          // A failed tipology shows the layer's error together with its name, and the loop moves
          // on to the next one.
          if (Program.GetDBLayer.ExecuteTipologyQuery(cTip) == false)
          {
            MessageBox.Show(Program.GetDBLayer.CsErrorStatus + "\n\nNome tipologia: " + cTip.Name);
          }
        }
      }

      // CHIUSURA FORM
      this.Tag = DialogResult.OK.ToString();
      // The outcome is given through Tag as the string form of DialogResult.OK, not through
      // DialogResult, so a caller has to check Tag to tell this close apart from Annulla.
      Close();
    }
    #endregion

    /// <summary>
    /// Modifica dei campi
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_cLwFields_ItemActivate(object sender, EventArgs e)
    {
      // ItemActivate can fire with nothing selected; MultiSelect is off, so index 0 is the only
      // selected row.
      if (m_cLwFields.SelectedItems.Count == 0)
      {
        return;
      }
      ListViewItem cLvItem = m_cLwFields.SelectedItems[0];
      SgField cField = cLvItem.Tag as SgField;

      // Rows loaded from an existing table have no Tag, so they end up here and cannot be edited.
      if (cField == null)
      {
        MessageBox.Show("Campo non modificabile");
        return;
      }
      
      List<SgField> cFldList = GetFldListFromView(m_cLwFields);
      if (cFldList == null)
      {
        MessageBox.Show("cFldList is null");
        Close();
      }

      // cField is the object held in the row's Tag and is also an element of cFldList; the values
      // the dialog leaves in it are read back below.
      using (SgFieldMng cFieldMngDlg = new SgFieldMng(cFldList, cField))
      {
        if (cFieldMngDlg.ShowDialog() == DialogResult.Cancel)
        {
          return;
        }
      }

      // Sub-item indexes 0 to 5 follow the column order Nome, Visibile, Scrivibile, Obbligatorio,
      // Tipo, Lunghezza set by the designer.
      cLvItem.SubItems[0].Text = cField.CsLabel;
      if (cField.BVisible)
      {
        cLvItem.SubItems[1].Text = "Si";
      }
      else
      {
        cLvItem.SubItems[1].Text = "No";
      }
      if (cField.BWriteable)
      {
        cLvItem.SubItems[2].Text = "Si";
      }
      else
      {
        cLvItem.SubItems[2].Text = "No";
      }
      if (cField.BIsObb)
      {
        cLvItem.SubItems[3].Text = "Si";
      }
      else
      {
        cLvItem.SubItems[3].Text = "No";
      }

      if (cField.EType == SgField.eType.FLD_STRING)
      {
        cLvItem.SubItems[4].Text = "TESTO";
      }
      else if (cField.EType == SgField.eType.FLD_DOUBLE)
      {
        cLvItem.SubItems[4].Text = "NUMERICO";
      }
      else if (cField.EType == SgField.eType.FLD_INT)
      {
        cLvItem.SubItems[4].Text = "INTERO";
      }
      else if (cField.EType == SgField.eType.FLD_COLOR)
      {
        cLvItem.SubItems[4].Text = "COLORE";
      }
      else if (cField.EType == SgField.eType.FLD_BLOB)
      {
        cLvItem.SubItems[4].Text = "IMMAGINE";
      }

      cLvItem.SubItems[5].Text = cField.NMaxLength.ToString();

      cLvItem.Tag = cField;
    }

    private void m_cTxtTblName_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Setting Handled to true discards the character, so a true result from ValidateOnlyText
      // keeps that key out of the name box.
      e.Handled = SgValidation.ValidateOnlyText(e.KeyChar);
    }

    /// <summary>
    /// Returns null only for a null view; rows without an SgField Tag are skipped, so an empty
    /// view, or one holding only loaded rows, gives an empty list.
    /// </summary>
    private List<SgField> GetFldListFromView(ListView cListView)
    {
      if (cListView == null)
      {
        return null;
      }

      List<SgField> cFldList = new List<SgField>();
      foreach( ListViewItem cItem in cListView.Items )
      {
        SgField cField = cItem.Tag as SgField;
        if (cField != null)
        {
          cFldList.Add(cField);
        }
      }
      return cFldList;
    }

    /// <summary>
    /// Works like GetFldListFromView, but collects SgTipology tags from the tipology view.
    /// </summary>
    private List<SgTipology> GetTipListFromView(ListView cListView)
    {
      if (cListView == null)
      {
        return null;
      }

      List<SgTipology> cFldList = new List<SgTipology>();
      foreach (ListViewItem cItem in cListView.Items)
      {
        SgTipology cField = cItem.Tag as SgTipology;
        if (cField != null)
        {
          cFldList.Add(cField);
        }
      }
      return cFldList;
    }


    private void m_cLnkNewTipology_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // inserire nuova tipologia
      SgTipology cNewTipology = new SgTipology();
      List<SgTipology> cFldList = GetTipListFromView(m_cLwTipologies);
      if (cFldList == null)
      {
        MessageBox.Show("cTipList is null");
        Close();
      }

      // Cancel leaves the list unchanged; otherwise the row below is built from the values now
      // held in cNewTipology.
      using (SgTipologyMngDlg cFieldMngDlg = new SgTipologyMngDlg(cFldList, cNewTipology))
      {
        if (cFieldMngDlg.ShowDialog() == DialogResult.Cancel)
        {
          return;
        }
      }

      string sDescLbl = cNewTipology.m_csDescr.ToString();
      ListViewItem cListViewItem = m_cLwTipologies.Items.Add(cNewTipology.Name);
      cListViewItem.SubItems.Add(sDescLbl);
      // Tagging the row makes m_cBtnOK_Click execute this tipology and adds it to the list passed
      // to later tipology dialogs.
      cListViewItem.Tag = cNewTipology;
    }

    private void m_cLwTipologies_ItemActivate(object sender, EventArgs e)
    {
      if (m_cLwTipologies.SelectedItems.Count == 0)
      {
        return;
      }
      ListViewItem cLvItem = m_cLwTipologies.SelectedItems[0];
      SgTipology cField = cLvItem.Tag as SgTipology;

      // Untagged rows are ignored without a message, unlike in the field list.
      if (cField == null)
      {
        return;
      }

      List<SgTipology> cFldList = GetTipListFromView(m_cLwTipologies);
      if (cFldList == null)
      {
        MessageBox.Show("cTipList is null");
        Close();
      }

      using (SgTipologyMngDlg cFieldMngDlg = new SgTipologyMngDlg(cFldList, cField))
      {
        if (cFieldMngDlg.ShowDialog() == DialogResult.Cancel)
        {
          return;
        }
      }

      cLvItem.SubItems[0].Text = cField.Name;
      cLvItem.SubItems[1].Text = cField.m_csDescr;

      cLvItem.Tag = cField;
    }

    /// <summary>
    /// carico le tipologie presenti nella categoria selezionata, delegate alla Mng della tipologia
    /// </summary>
    /// <returns></returns>
    private bool LoadTipologies()
    {
      List<SgTipology> cTipList = null;
      // Fills cTipList for m_csTableSelected; on failure SgSQLSupport's error is kept so the
      // constructor can throw with it.
      if (SgSQLSupport.GetTipologiesFromTable(m_csTableSelected, out cTipList) == false)
      {
        m_csErrorStatus = SgSQLSupport.CsErrorStatus;
        return false;
      }

      // Loaded tipologies are tagged, so unlike loaded fields they can be edited, and on OK they
      // are executed again with their stored IDs.
      m_cLwTipologies.Items.Clear();
      foreach (SgTipology cTip in cTipList)
      {
        string sDescLbl = cTip.m_csDescr.ToString();
        ListViewItem cListViewItem = m_cLwTipologies.Items.Add(cTip.Name);
        cListViewItem.SubItems.Add(sDescLbl);
        cListViewItem.Tag = cTip;
      }
      return true;
    }

    /// <summary>
    /// carico i campi esistenti della categoria
    /// </summary>
    /// <returns></returns>
    private bool LoadRowsCat()
    {
      List<DataColumn> cCols;
      // Each DataColumn that ParseToField accepts becomes a row; any column it rejects is left out
      // of the view.
      if (Program.GetDBLayer.GetColumnsFromTable(m_csTableSelected, out cCols) == false)
      {
        return false;
      }

      m_cLwFields.Items.Clear();
      foreach (System.Data.DataColumn cCol in cCols)
      {
        SgField cField = new SgField();
        if (cField.ParseToField(cCol))
        {
          // These rows show CsField and the raw EType name rather than the label text used for new
          // rows. They are coloured red and left without a Tag, so they stay read-only and are
          // never sent again.
          ListViewItem cSubItem = m_cLwFields.Items.Add(cField.CsField);
          cSubItem.SubItems.Add(cField.GetV());
          cSubItem.SubItems.Add(cField.GetW());
          cSubItem.SubItems.Add(cField.GetObbligatory());
          cSubItem.SubItems.Add(cField.EType.ToString());
          cSubItem.SubItems.Add(cField.NMaxLength.ToString());
          cSubItem.ForeColor = System.Drawing.Color.Red;
          // Counts only the columns that were parsed into fields and shown.
          ++m_nFields;
        }
      }
      return true;
    }
  }
}
