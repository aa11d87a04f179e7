/*
 * Lets the user pick a source folder, lists its immediate subfolders in a grid, reorders or
 * removes them, and then runs image processing on them through a shared CInfraPro object. Choosing
 * a source fills CInfraPro.ListPath, and LoadListDirectory rebuilds the grid from that list. Every
 * grid edit changes the list first and then rebuilds the grid, so row i always shows ListPath[i].
 * Registry settings load into the same object when the form loads. Processing shows a wait window,
 * calls ProcessImage, opens the output folder and records the source path.
 */
using ZenriTra.Class.InfraPro;
#region

using ZenriTra.Class;
using FolderSelect;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

#endregion

namespace ZenriTra.Dialogs
{
    public partial class CAnpInfraProDlg : Form
    {
        #region Members

        /// <summary>
        /// Holds the source path, the ordered folder list and the processing settings that every
        /// handler reads or changes.
        /// </summary>
        private CInfraPro m_cInfraProObj = new CInfraPro();
        private bool m_bStartPix4d = false;
        private DalvoVel.WinForms.CAnpInfraWait m_cWait = new DalvoVel.WinForms.CAnpInfraWait();

        #endregion

        #region Constructor

        public CAnpInfraProDlg()
        {
            InitializeComponent();
            m_lblOutInfoPath.Visible = false;
        }

        #endregion

        #region Private

        private bool LoadRegSetting()
        {
            // CreateSubKey opens the key, or creates it if it is missing. On a first run every
            // setting therefore falls back to the default given here, for example 5 for Each.
            var cRegKey = Registry.CurrentUser.CreateSubKey(@"Software\Melbelix Group\Norrimex018");
            if (cRegKey == null) return false;
            m_cInfraProObj.Each = Convert.ToInt32(cRegKey.GetValue("Each", 5));
            m_cInfraProObj.Jpeg = Convert.ToBoolean(cRegKey.GetValue("imgJpeg", true));
            m_cInfraProObj.Png = Convert.ToBoolean(cRegKey.GetValue("imgPng", false));
            m_cInfraProObj.Altitude = Convert.ToDouble(cRegKey.GetValue("Altitude", 50));
            m_cInfraProObj.SelOnVariation = Convert.ToBoolean(cRegKey.GetValue("SelOnVariation", false));
            m_cInfraProObj.BUseIronPalette = Convert.ToBoolean(cRegKey.GetValue("IronPalette", false));
            BStartPix4d = Convert.ToBoolean(cRegKey.GetValue("StartPix", true));
            return true;
        }

        private void m_btnSelectSource_Click(object sender, EventArgs e)
        {
            var cFolder = new FolderSelectDialog();
            if (!string.IsNullOrEmpty(m_cInfraProObj.SourcePath)) cFolder.InitialDirectory = m_cInfraProObj.SourcePath;
            if (!cFolder.ShowDialog()) return;
            // The old list is cleared once the user confirms a folder, even if the steps below
            // then throw.
            m_cInfraProObj.ListPath.Clear();
            try
            {
                var strPath = cFolder.FileName;
                // If the dialog returns a path that is not an existing directory, its parent
                // directory is used instead.
                if (!Directory.Exists(strPath)) strPath = Path.GetDirectoryName(strPath);
                m_cInfraProObj.SourcePath = strPath;
                m_cInfraProObj.OutputFolder = Path.Combine(strPath, @"ImgFlir");
                // The output folder is deleted recursively before the subfolders are enumerated,
                // so earlier output never appears as a source folder.
                if (Directory.Exists(m_cInfraProObj.OutputFolder))
                    Directory.Delete(m_cInfraProObj.OutputFolder, true);
                m_lblOutFolder.Text = m_cInfraProObj.OutputFolder;
                // Only direct subdirectories are listed, not deeper levels.
                m_cInfraProObj.ListPath.AddRange(Directory.EnumerateDirectories(strPath));
                if (LoadListDirectory() == InfraStatus.kBadParam)
                {
                    MessageBox.Show(@"There are no subfolders to process.");
                    return;
                }
                // The output path label is shown only after at least one subfolder is listed.
                m_lblOutInfoPath.Visible = true;
            }
            catch (UnauthorizedAccessException Ex)
            {
                MessageBox.Show(Ex.Message);
            }
            catch (PathTooLongException Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Clears the grid and adds one row per ListPath entry, in list order. It returns kBadParam
        /// when the list is empty and leaves the grid empty. The three image cells use image list
        /// entries 1, 2 and 3.
        /// </summary>
        private InfraStatus LoadListDirectory()
        {
            m_ListFolder.Rows.Clear();
            if (m_cInfraProObj.ListPath.Count == 0) return InfraStatus.kBadParam;
            foreach (var strPath in m_cInfraProObj.ListPath)
                m_ListFolder.Rows.Add(Path.GetFileNameWithoutExtension(strPath), m_cImgList.Images[1],
                    m_cImgList.Images[2], m_cImgList.Images[3]);
            return InfraStatus.kOk;
        }

        private void m_btnUp_Click(object sender, EventArgs e)
        {
        }

        private void m_btnDown_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Public

        public bool BStartPix4d
        {
            get { return m_bStartPix4d; }
            set { m_bStartPix4d = value; }
        }

        public delegate void InvokeDelegate();

        private void StartInvoke()
        {
            // BeginInvoke queues the wait window, and DoEvents pumps the message queue so the
            // window appears before the synchronous ProcessImage call blocks the UI thread.
            BeginInvoke(new InvokeDelegate(ShowWaitDialog));
            Application.DoEvents();
        }

        private void EndInvoke()
        {
            BeginInvoke(new InvokeDelegate(CloseWaitDialog));
        }

        public void ShowWaitDialog()
        {
            m_cWait.Show(this);
        }

        public void CloseWaitDialog()
        {
            m_cWait.Close();
            // A form opened with Show is disposed when it closes, so a fresh instance is created
            // for the next run.
            m_cWait = new DalvoVel.WinForms.CAnpInfraWait();
        }

        private void m_btnProcessImage_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_cInfraProObj.SourcePath))
            {
                MessageBox.Show(@"Select a folder to process");
                return;
            }
            StartInvoke();
            var strMaker = string.Empty;
            // If the key cannot be opened, the maker stays empty. If the value is missing, it
            // defaults to "Tau640".
            var cRegKey = Registry.CurrentUser.CreateSubKey(@"Software\Melbelix Group\Norrimex018");
            if (cRegKey != null)
                strMaker = cRegKey.GetValue("Maker", "Tau640").ToString();
            var cStatus = m_cInfraProObj.ProcessImage(strMaker);
            EndInvoke();
            if (cStatus != InfraStatus.kOk)
            {
                MessageBox.Show(@"Error processing image");
                return;
            }

            // These steps run only after successful processing. The output folder opens in the
            // shell, and the source path is stored both in the dictionary entry and in the static
            // ForceImgPath.
            Process.Start(m_cInfraProObj.OutputFolder);
            AnpPromptMng.WriteToDbDictionary(@"INFRAPATH", m_cInfraProObj.SourcePath);
            CInfraPro.ForceImgPath = m_cInfraProObj.SourcePath;
        }

        private InfraStatus LaunchPix4D()
        {
            var cRegKey = Registry.CurrentUser.CreateSubKey(@"Software\pix4d\Pix4D mapper");
            // Returns kBadParam when the key cannot be opened and kError when installDir is
            // missing or empty. Otherwise it starts the executable found in that directory.
            if (cRegKey == null) return InfraStatus.kBadParam;
            var cObject = cRegKey.GetValue("installDir");
            var strPix4D = string.Empty;
            if (cObject != null) strPix4D = cObject.ToString();
            if (string.IsNullOrEmpty(strPix4D)) return InfraStatus.kError;
            Process.Start(Path.Combine(strPix4D, @"pix4dmapper.exe"));
            return InfraStatus.kOk;
        }

        #endregion

        private void m_cSelImage_ValueChanged(object sender, EventArgs e)
        {
            var iCount = 0;
            // A failed parse leaves iCount at 0, so it is rejected by the zero check below.
            int.TryParse(m_cSelImage.Text, out iCount);
            // Example: with Each = 5, an entry of 7 shows the message and restores the last
            // accepted SelImage. An entry of 5 is accepted.
            if (iCount > m_cInfraProObj.Each)
            {
                MessageBox.Show(@"Select a value less than " + m_cInfraProObj.Each);
                m_cSelImage.Text = m_cInfraProObj.SelImage.ToString();
                m_cSelImage.Update();
                return;
            }
            if (iCount == 0)
            {
                MessageBox.Show(@"Select a value greater than 0");
                m_cSelImage.Text = m_cInfraProObj.SelImage.ToString();
                m_cSelImage.Update();
                return;
            }
            m_cInfraProObj.SelImage = iCount;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void m_ListFolder_ItemDrag(object sender, ItemDragEventArgs e)
        {
            m_ListFolder.DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void m_ListFolder_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        private void m_ListFolder_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void m_ListFolder_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
        }

        private void CAnpInfraProDlg_Load(object sender, EventArgs e)
        {
            LoadRegSetting();
        }

        private void m_ListFolder_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on a header cell (row -1) are ignored.
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex == 1)
            {
                //delete
                if (MessageBox.Show(@"Do you want remove selected folder?", "InfraPro", MessageBoxButtons.YesNo) ==
                    DialogResult.No) return;
                // The row and its folder are removed, then the grid is rebuilt from the list (left
                // empty once the last folder is gone).
                m_ListFolder.Rows.RemoveAt(e.RowIndex);
                m_cInfraProObj.ListPath.RemoveAt(e.RowIndex);
                LoadListDirectory();
            }
            else if (e.ColumnIndex == 3)
            {
                //up
                if (e.RowIndex == 0) return;
                // A click in column 3 moves the folder one place earlier. For example, with [A, B,
                // C], a click on row 2 gives [A, C, B], and the moved row (index 1) is selected
                // again.
                var strTmp = m_cInfraProObj.ListPath[e.RowIndex];
                m_cInfraProObj.ListPath.RemoveAt(e.RowIndex);
                m_cInfraProObj.ListPath.Insert(e.RowIndex - 1, strTmp);
                LoadListDirectory();
                m_ListFolder.Rows[e.RowIndex - 1].Cells[e.ColumnIndex].Selected = true;
                m_ListFolder.SelectAll();
            }
            // The column 3 branch also reaches this check and returns here, because only column 2
            // continues.
            if (e.ColumnIndex != 2) return;
            //down
            if (e.RowIndex + 1 == m_ListFolder.Rows.Count) return;
            var strTmpDiv = m_cInfraProObj.ListPath[e.RowIndex];
            m_cInfraProObj.ListPath.RemoveAt(e.RowIndex);
            // The folder moves one place later. For example, with [A, B, C], a click on row 0
            // gives [B, A, C].
            m_cInfraProObj.ListPath.Insert(e.RowIndex + 1, strTmpDiv);
            LoadListDirectory();
            m_ListFolder.Rows[e.RowIndex + 1].Cells[e.ColumnIndex].Selected = true;
            m_ListFolder.SelectAll();
        }
    }
}
