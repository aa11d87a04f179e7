/*
 * A dialog that shows the given profiles as a checked, name-sorted list and returns the ticked
 * ones in ProfilesSel. The constructor adds one row per profile and keeps the profile in the row's
 * Tag. OK collects those tags and accepts only two or more.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;

namespace ZenriTra;

public class AnpProfilesSelectDlg : AnpBaseDlg
{
    #region|***** Membri Privati *****|
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label2;
    private ListView m_cLVProfiles;
    private ColumnHeader m_cColNomeEntita;
    private Label m_lblTitolo;
    #endregion

    //Selezione filari, per l'unione in unica sezione
    public List<AnpProfile> ProfilesSel = new List<AnpProfile>();

    /// <summary>
    /// Costruttore
    /// </summary>
    public AnpProfilesSelectDlg(List<AnpProfile> cProfileList)
    {
        this.InitializeComponent();
        InizializeGriglia(cProfileList);
    }


    #region|***** Metodi Privati *****|

    /// <summary>
    /// Inizializzazione della griglia con i filari
    /// </summary>
    private void InizializeGriglia(List<AnpProfile> cProfileList)
    {
        this.m_cLVProfiles.Items.Clear(); 

        foreach (AnpProfile item in cProfileList)
        {
            var lvitem = this.m_cLVProfiles.Items.Add(item.Name);
            lvitem.Tag = item;
        }
    }
    #endregion

    #region|***** Eventi *****|
    private void m_btnOk_Click(object sender, System.EventArgs e)
    {
        // A fresh list on each press drops the picks from an earlier rejected attempt.
        ProfilesSel = new List<AnpProfile>();

        foreach (ListViewItem check in this.m_cLVProfiles.Items)
        {
            if (check.Checked)
            {
                ProfilesSel.Add(check.Tag as AnpProfile);
            }
        }

        // Zero or one ticked row leaves DialogResult unset, so OK is never returned for fewer than
        // two profiles.
        if (ProfilesSel.Count <= 1)
        {
            MessageBox.Show(AnpCustomResource.msgSelTwoProfiles);
            return;
        }

        DialogResult = DialogResult.OK;
        Close();
    }

    private void m_btnCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Codice generato da Progettazione Windows Form

    /// <summary>
    /// Layout and captions are fixed here rather than loaded from resources. The OK and Cancel
    /// buttons are locals, reached only through their click handlers.
    /// </summary>
    private void InitializeComponent()
    {
        label2 = new Label();
        m_cLVProfiles = new ListView();
        m_cColNomeEntita = new ColumnHeader();
        m_lblTitolo = new Label();
        Button m_btnOk = new Button();
        Button m_btnCancel = new Button();
        SuspendLayout();
        // 
        // m_btnOk
        // 
        m_btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
        m_btnOk.ImeMode = ImeMode.NoControl;
        m_btnOk.Location = new System.Drawing.Point(261, 339);
        m_btnOk.Name = "m_btnOk";
        m_btnOk.Size = new System.Drawing.Size(75, 23);
        m_btnOk.TabIndex = 178;
        m_btnOk.Text = "Seleziona";
        m_btnOk.UseVisualStyleBackColor = true;
        m_btnOk.Click += m_btnOk_Click;
        // 
        // m_btnCancel
        // 
        m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        m_btnCancel.DialogResult = DialogResult.Cancel;
        m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
        m_btnCancel.ImeMode = ImeMode.NoControl;
        m_btnCancel.Location = new System.Drawing.Point(342, 339);
        m_btnCancel.Name = "m_btnCancel";
        m_btnCancel.Size = new System.Drawing.Size(75, 23);
        m_btnCancel.TabIndex = 179;
        m_btnCancel.Text = "Annulla";
        m_btnCancel.UseVisualStyleBackColor = true;
        m_btnCancel.Click += m_btnCancel_Click;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.ForeColor = System.Drawing.Color.FromArgb(77, 77, 7);
        label2.ImeMode = ImeMode.NoControl;
        label2.Location = new System.Drawing.Point(16, 39);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(68, 13);
        label2.TabIndex = 183;
        label2.Text = "Elenco Profili";
        // 
        // m_cLVProfiles
        // 
        m_cLVProfiles.BackColor = System.Drawing.Color.White;
        m_cLVProfiles.CheckBoxes = true;
        m_cLVProfiles.Columns.AddRange(new ColumnHeader[] { m_cColNomeEntita });
        m_cLVProfiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
        m_cLVProfiles.ForeColor = System.Drawing.Color.DimGray;
        m_cLVProfiles.FullRowSelect = true;
        m_cLVProfiles.GridLines = true;
        m_cLVProfiles.HideSelection = false;
        m_cLVProfiles.Location = new System.Drawing.Point(19, 58);
        m_cLVProfiles.MultiSelect = false;
        m_cLVProfiles.Name = "m_cLVProfiles";
        m_cLVProfiles.Size = new System.Drawing.Size(398, 263);
        m_cLVProfiles.Sorting = SortOrder.Ascending;
        m_cLVProfiles.TabIndex = 182;
        m_cLVProfiles.UseCompatibleStateImageBehavior = false;
        m_cLVProfiles.View = View.Details;
        // 
        // m_cColNomeEntita
        // 
        m_cColNomeEntita.Text = "Nome";
        m_cColNomeEntita.Width = 339;
        // 
        // m_lblTitolo
        // 
        m_lblTitolo.AutoSize = true;
        m_lblTitolo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F);
        m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
        m_lblTitolo.ImeMode = ImeMode.NoControl;
        m_lblTitolo.Location = new System.Drawing.Point(15, 10);
        m_lblTitolo.Name = "m_lblTitolo";
        m_lblTitolo.Size = new System.Drawing.Size(130, 20);
        m_lblTitolo.TabIndex = 177;
        m_lblTitolo.Text = "Seleziona Profili";
        // 
        // AnpProfilesSelectDlg
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(432, 373);
        Controls.Add(label2);
        Controls.Add(m_cLVProfiles);
        Controls.Add(m_btnOk);
        Controls.Add(m_btnCancel);
        Controls.Add(m_lblTitolo);
        Name = "AnpProfilesSelectDlg";
        Text = "ZenriTra - Seleziona Profili";
        ResumeLayout(false);
        PerformLayout();

    }

    #endregion
}
