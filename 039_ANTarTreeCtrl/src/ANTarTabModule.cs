using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AnTakeOffData;

namespace ANTarTreeCtrl
{
    /// <summary>
    /// Tariffari aperti: one tab per price list (an ANTarModule each), opened from an XML price-list file.
    /// AddVoice passes on the item chosen in any of them.
    /// </summary>
    public class ANTarTabModule : UserControl
    {
        private readonly TabControl TarTabControl = new TabControl();
        private readonly Button BtnOpen = new Button();

        public event EventHandler<TarVoiceEventArgs> AddVoice;

        public string LastError { get; private set; }

        public ANTarTabModule()
        {
            SuspendLayout();
            BtnOpen.Name = "BtnOpen";
            BtnOpen.Text = "Apri tariffario...";
            BtnOpen.Location = new Point(3, 3);
            BtnOpen.Size = new Size(120, 24);
            BtnOpen.Click += BtnOpen_Click;
            TarTabControl.Name = "TarTabControl";
            TarTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TarTabControl.Location = new Point(3, 30);
            TarTabControl.Size = new Size(268, 418);
            Controls.Add(BtnOpen);
            Controls.Add(TarTabControl);
            Name = "ANTarTabModule";
            Size = new Size(274, 451);
            ResumeLayout(false);
        }

        /// <summary>Opens the price list in a new tab named after the file; false (and LastError) when it can't be read.</summary>
        public bool LoadArchive(string csFile)
        {
            var module = new ANTarModule { Dock = DockStyle.Fill };
            if (!module.LoadArchive(csFile))
            {
                LastError = module.LastError;
                module.Dispose();
                return false;
            }
            module.AddVoice += (s, e) => AddVoice?.Invoke(s, e);
            var page = new TabPage(Path.GetFileNameWithoutExtension(csFile));
            page.Controls.Add(module);
            TarTabControl.TabPages.Add(page);
            TarTabControl.SelectedTab = page;
            return true;
        }

        private void BtnOpen_Click(object sender, EventArgs e)
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = "Tariffario (*.xml)|*.xml";
            if (ofd.ShowDialog() != DialogResult.OK) return;
            if (!LoadArchive(ofd.FileName))
                MessageBox.Show(LastError);
        }
    }
}
