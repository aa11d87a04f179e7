using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GeoCalc
{
    /// <summary>
    /// Finestra di GeoCalc: elenco dei punti, tipo di conversione, calcolo e salvataggio dei risultati
    /// </summary>
    public class GcMainForm : Form
    {
        #region Variabili Private

        private string m_csFolder;
        private BindingList<GcPunto> m_cPunti;
        private List<GcInversa> m_cInverse = new List<GcInversa>();

        private ComboBox m_cmbConversione = new ComboBox();
        private NumericUpDown m_numFuso = new NumericUpDown();
        private Button m_btnCalcola = new Button();
        private Button m_btnSalva = new Button();
        private Button m_btnNuovo = new Button();
        private DataGridView m_grdPunti = new DataGridView();
        private DataGridView m_grdInversa = new DataGridView();

        #endregion

        #region Proprietà

        /// <summary>
        /// Punti mostrati e convertiti
        /// </summary>
        public IList<GcPunto> Punti
        {
            get { return m_cPunti; }
        }

        /// <summary>
        /// Risultati dell'ultimo calcolo inverso
        /// </summary>
        public List<GcInversa> Inverse
        {
            get { return m_cInverse; }
        }

        /// <summary>
        /// Conversione selezionata
        /// </summary>
        public GcConversionType Conversione
        {
            get { return (GcConversionType)m_cmbConversione.SelectedItem; }
            set { m_cmbConversione.SelectedItem = value; }
        }

        /// <summary>
        /// Fuso UTM usato dalle conversioni UTM
        /// </summary>
        public int FusoUtm
        {
            get { return (int)m_numFuso.Value; }
            set { m_numFuso.Value = value; }
        }

        #endregion

        /// <summary>
        /// costruttore: csFolder è la cartella in cui salvare i risultati
        /// </summary>
        public GcMainForm(string csFolder, List<GcPunto> punti, GcConversionType eTipo)
        {
            m_csFolder = string.IsNullOrEmpty(csFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : csFolder;
            m_cPunti = new BindingList<GcPunto>(punti ?? new List<GcPunto>());

            Text = "GeoCalc";
            Width = 900;
            Height = 600;

            m_cmbConversione.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbConversione.Items.AddRange(Enum.GetValues(typeof(GcConversionType)).Cast<object>().ToArray());
            m_cmbConversione.SetBounds(10, 10, 200, 24);
            m_numFuso.Minimum = 1;
            m_numFuso.Maximum = 60;
            m_numFuso.SetBounds(220, 10, 60, 24);
            m_btnCalcola.Text = "Calcola";
            m_btnCalcola.SetBounds(290, 10, 90, 24);
            m_btnCalcola.Click += (s, e) => Calcola();
            m_btnSalva.Text = "Salva...";
            m_btnSalva.SetBounds(390, 10, 90, 24);
            m_btnSalva.Click += (s, e) => m_btnSalva_Click();
            m_btnNuovo.Text = "Nuovo punto";
            m_btnNuovo.SetBounds(490, 10, 90, 24);
            m_btnNuovo.Click += (s, e) => m_cPunti.Add(new GcPunto());

            m_grdPunti.SetBounds(10, 44, 860, 330);
            m_grdPunti.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            m_grdPunti.AllowUserToAddRows = false;
            m_grdPunti.DataSource = m_cPunti;
            m_grdInversa.SetBounds(10, 384, 860, 160);
            m_grdInversa.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            m_grdInversa.ReadOnly = true;

            Controls.AddRange(new Control[] { m_cmbConversione, m_numFuso, m_btnCalcola, m_btnSalva, m_btnNuovo, m_grdPunti, m_grdInversa });

            Conversione = eTipo;
            GcPunto cPrimo = m_cPunti.FirstOrDefault();
            FusoUtm = cPrimo != null && cPrimo.Longitudine != 0 ? GcCalcolo.FusoUtm(cPrimo.Longitudine) : 32;
        }

        /// <summary>
        /// Esegue la conversione selezionata su tutti i punti e aggiorna le griglie
        /// </summary>
        public void Calcola()
        {
            m_grdPunti.EndEdit();
            m_cInverse = GcCalcolo.Calcola(m_cPunti, Conversione, FusoUtm);
            m_cPunti.ResetBindings();
            m_grdInversa.DataSource = null;
            m_grdInversa.DataSource = m_cInverse;
        }

        /// <summary>
        /// Scrive punti e risultati in un file di testo separato da punto e virgola
        /// </summary>
        public void Salva(string csFile)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            List<string> cRighe = new List<string>() { "Nome;Codice;Latitudine;Longitudine;Altitudine;Est;Nord;Quota" };
            foreach (GcPunto p in m_cPunti)
                cRighe.Add(string.Join(";", p.Nome, p.Codice, p.Latitudine.ToString("F9", ci), p.Longitudine.ToString("F9", ci), p.Altitudine.ToString("F3", ci),
                    p.Est.ToString("F3", ci), p.Nord.ToString("F3", ci), p.Quota.ToString("F3", ci)));

            if (m_cInverse.Count > 0)
            {
                cRighe.Add("Da;A;Distanza;Azimut;Dislivello");
                foreach (GcInversa i in m_cInverse)
                    cRighe.Add(string.Join(";", i.Da, i.A, i.Distanza.ToString("F3", ci), i.Azimut.ToString("F6", ci), i.Dislivello.ToString("F3", ci)));
            }

            File.WriteAllLines(csFile, cRighe);
        }

        private void m_btnSalva_Click()
        {
            using (SaveFileDialog dlg = new SaveFileDialog() { InitialDirectory = m_csFolder, Filter = "GeoCalc (*.csv)|*.csv", FileName = "GeoCalc.csv" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    Salva(dlg.FileName);
            }
        }
    }
}
