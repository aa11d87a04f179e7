/*
 * Collects an input folder of JPG images and an output folder, then hands both to
 * THProcess.DoProcess. Choosing the input folder also counts its top-level .jpg files into
 * m_nTotFiles for the progress caption. Process checks both paths, creates the output folder if
 * needed, confirms the converter executable exists, then runs the conversion in one blocking call.
 * Afterwards it opens the output folder in the shell and closes the dialog.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace ZenriTra.Dialogs.InfraPro;

public partial class CAnpInfraProPreprocessH20TDlg : Form
{
    public int m_nTotFiles { get; set; }
    public bool m_bProcessing { get; set; }

    private string? m_csSelectedPathIN;
    private string? m_csSelectedPathOUT;

    private int m_nFilesCount;

    public CAnpInfraProPreprocessH20TDlg()
    {
        InitializeComponent();
    }

    private void m_cBtnProcess_Click(object sender, EventArgs e)
    {
        // m_bProcessing is true only while DoProcess runs, so a second click during a run does
        // nothing.
        if (m_bProcessing) return;

        if (string.IsNullOrEmpty(m_csSelectedPathIN))
        {
            MessageBox.Show("Please, define Folder In");
            return;
        }

        if (string.IsNullOrEmpty(m_csSelectedPathOUT))
        {
            MessageBox.Show("Please, define Folder Out");
            return;
        }

        if (!Directory.Exists(m_csSelectedPathIN))
        {
            MessageBox.Show("Folder " + m_csSelectedPathIN + " doesn't exists.");
            return;
        }

        if (!Directory.Exists(m_csSelectedPathOUT))
        {
            if (!Directory.CreateDirectory(m_csSelectedPathOUT).Exists)
            {
                MessageBox.Show("Not able to create " + m_csSelectedPathOUT + " folder");
                return;
            }
        }

        // Resets the progress counter so each run starts again from 0.
        m_nFilesCount = 0;

        DoProcess();
    }

    private void DoProcess()
    {
        // Only the executable's presence under the jpg2tif folder next to the assembly is checked.
        string csAssemblyFN = Path.Combine(AnpCommon.ExecutingAssemblyFolderPath, "jpg2tif", "DjiThermalProcessor.exe");
        if (!File.Exists(csAssemblyFN))
        {
            MessageBox.Show("Please, you need to install the InfraPro H20T preprocessor.");
            return;
        }

        m_bProcessing = true;

        if (!THProcess.DoProcess(m_csSelectedPathIN, m_csSelectedPathOUT))
        {
            MessageBox.Show(THProcess.LastError);
        }

        // Puts back the caption that DoHasProcessed replaces with the progress text.
        m_cBtnProcess.Text = "Process";

        m_bProcessing = false;

        // Shell execution lets a folder path open in the file browser, and this happens whether or
        // not the conversion succeeded.
        ProcessStartInfo cDocProcessStartInfo = new();
        cDocProcessStartInfo.FileName = m_csSelectedPathOUT;
        cDocProcessStartInfo.UseShellExecute = true;
        Process.Start(cDocProcessStartInfo);

        Close();
    }

    private void DoHasProcessed(object cObj, string csFile)
    {
        // With 12 files counted, the third call shows "Process ... 3/12".
        m_nFilesCount++;
        m_cBtnProcess.Text = $"Process ... {m_nFilesCount}/{m_nTotFiles}";
    }

    private void m_btnSnapShot_Click(object sender, EventArgs e)
    {
        FolderBrowserDialog cFolderBrowserDialog = new();
        cFolderBrowserDialog.SelectedPath = m_csSelectedPathIN;
        cFolderBrowserDialog.ShowNewFolderButton = false;

        DialogResult result = cFolderBrowserDialog.ShowDialog();
        if (result != DialogResult.OK) return;

        m_csSelectedPathIN = cFolderBrowserDialog.SelectedPath;
        // The count covers only files directly in the folder that match *.jpg.
        string[] files = Directory.GetFiles(m_csSelectedPathIN, "*.jpg", SearchOption.TopDirectoryOnly);
        m_nTotFiles = files.Length;

        m_cFilesCount.Text = "[" + files.Length + "] jpg files";

        m_cTxtFolderIn.Text = m_csSelectedPathIN;
    }

    private void button1_Click(object sender, EventArgs e)
    {
        FolderBrowserDialog cFolderBrowserDialog = new();
        cFolderBrowserDialog.SelectedPath = m_csSelectedPathOUT;
        DialogResult result = cFolderBrowserDialog.ShowDialog();
        cFolderBrowserDialog.ShowNewFolderButton = true;
        if (result != DialogResult.OK) return;
        m_csSelectedPathOUT = cFolderBrowserDialog.SelectedPath;
        m_cTxtFolderOut.Text = m_csSelectedPathOUT;
    }
}
