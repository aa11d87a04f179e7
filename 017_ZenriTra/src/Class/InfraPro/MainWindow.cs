using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZenriTra.Class.InfraPro
{
    /// <summary>
    /// Sfoglia foto delle zone InfraPRO: elenco delle immagini aggiunte con Add e anteprima di
    /// quella scelta; a ogni immagine mostrata OnCallback riceve il suo percorso.
    /// </summary>
    public partial class MainWindow : Form
    {
        private readonly List<string> m_cImages = new List<string>();

        public event MyCallbackDelegate OnCallback;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Aggiunge un'immagine all'elenco.
        /// </summary>
        public void Add(string csImagePath)
        {
            if (string.IsNullOrEmpty(csImagePath)) return;
            m_cImages.Add(csImagePath);
            m_lstImages.Items.Add(Path.GetFileName(csImagePath));
            if (m_lstImages.SelectedIndex < 0)
                m_lstImages.SelectedIndex = 0;
        }

        private void m_lstImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            int n = m_lstImages.SelectedIndex;
            if (n < 0) return;
            string csPath = m_cImages[n];
            Image cOld = m_picImage.Image;
            m_picImage.Image = null;
            cOld?.Dispose();
            if (File.Exists(csPath))
            {
                // L'immagine viene copiata in memoria perché il file resti libero
                using (Image cImage = Image.FromFile(csPath))
                    m_picImage.Image = new Bitmap(cImage);
            }
            m_lblPath.Text = csPath;
            OnCallback?.Invoke(csPath);
        }
    }
}
