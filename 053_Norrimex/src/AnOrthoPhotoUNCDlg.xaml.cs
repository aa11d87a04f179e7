/*
 * Converts an image as soon as the dialog loads. A background worker first copies the image to a
 * new numbered file beside it. It then calls the GDAL wrapper's CreateCopy with the copy and the
 * original path. Progress from that call comes back through a callback, which advances the AutoCAD
 * progress meter and prints a percentage, running on the dialog's thread. A return of 0 closes the
 * dialog with true. An exception is shown as a message and closes it with false. WindowWrapper
 * presents a raw handle as a WinForms IWin32Window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.ComponentModel;

namespace Norrimex
{
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        private IntPtr _hwnd;
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
    /// <summary>
    /// Logica di interazione per AnOrthoPhotoUNCDlg.xaml
    /// </summary>
    public partial class AnOrthoPhotoUncDlg : Window
    {
        /// <summary>
        /// Makes RemoveMenu treat its second argument as a position, not a command id.
        /// </summary>
        private const int MF_BYPOSITION = 0x400;
        private string              m_csImageFile;
        public String               ImageFile { get { return m_csImageFile; }      set { m_csImageFile = value; } }

        //dichiarazione delegate
        private delegate int GDALProgressFunc(double dfComplete, string pszMessage, IntPtr pProgressArg);

        /// <summary>
        /// Created together with the dialog and started in ProcessOrthoPhoto.
        /// </summary>
        private Autodesk.AutoCAD.Runtime.ProgressMeter m_cProg = new Autodesk.AutoCAD.Runtime.ProgressMeter();

        [DllImport("User32")]
        public static extern int RemoveMenu(IntPtr hMenu, int nPosition, int wFlags);

        [DllImport("User32")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("User32")]
        public static extern int GetMenuItemCount(IntPtr hWnd);

        /// <summary>
        /// Classe di gestione della finestra di conversione delle ortofoto.
        /// </summary>
        public AnOrthoPhotoUncDlg()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Rimuove il tasto di chiusura dalla barra del titolo.
        /// </summary>
        public void RemoveCloseButton()
        {
            try
            {
                IntPtr hMenu;
                int    menuItemCount;

                // The interop handle is zero until the window has been created, so call this
                // method after the window is shown.
                hMenu = GetSystemMenu(new System.Windows.Interop.WindowInteropHelper(this).Handle, false);

                menuItemCount = GetMenuItemCount(hMenu);

                // Removes the last system menu entry, which on a standard system menu is Close.
                RemoveMenu(hMenu, menuItemCount - 1, MF_BYPOSITION);

            }
            catch (Exception ex)
            {
                throw ex;

            }

        }

        /// <summary>
        /// Chiude la finestra annullando l'operazione.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            this.Close();
        }

        /// <summary>
        /// Chiude la finestra confermando l'operazione.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;

            this.Close();
        }

        public void DoEvents()
        {
            // Pushes a nested frame and queues ExitFrame at Background priority. All pending work
            // of higher priority, such as input and rendering, runs before the frame ends.
            DispatcherFrame  frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        public object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }

        /// <summary>
        /// Returns 1 after a normal update, and 0 when updating the UI throws.
        /// </summary>
        private int OnGDALProgressFunc(double dfComplete, string pszMessage, IntPtr pProgressArg)
        { 
            try
            {
                // At exactly 1.0 the meter is stopped instead of advanced.
                if (dfComplete == 1.0)
                {
                    this.Dispatcher.Invoke(new Action(() => m_cProg.Stop()));

                    return 1;
                }

                // Each call advances the meter by one step and prints the truncated percentage.
                // For example, 0.374 becomes 37%.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_cProg.MeterProgress();
                    Program.PromptMng.EditorWriteMessage(((int)(dfComplete * 100)).ToString() + "%");

                    DoEvents();
                }));

                return 1;
            }
            catch (Exception exc)
            {
                return 0;
            }
        }

        private void ProcessOrthoPhoto()
        {
            // For "a.tif" the first candidate is "a_1.tif". If it exists, the part after the last
            // underscore is read as an Int16 and increased, giving "a_2.tif", and so on.
            string      csExt    = Path.GetExtension(ImageFile);
            string      csTmp    = Path.GetDirectoryName(ImageFile) + "\\" + Path.GetFileNameWithoutExtension(ImageFile) + "_1" + csExt;
            GDALProgressFunc pOnGDALProgressFunc;

            // Copia il file originale per esportarlo 
            while (File.Exists(csTmp))
            {
                // The suffix is bumped until a name that does not exist yet is found.
                string[] aSplittedFileName = Path.GetFileNameWithoutExtension(csTmp).Split(new string[] { "_" }, StringSplitOptions.None);
                int nValue = Convert.ToInt16(aSplittedFileName[aSplittedFileName.Count()-1]);

                nValue++;

                csTmp = Path.GetDirectoryName(ImageFile) + "\\" + Path.GetFileNameWithoutExtension(ImageFile) + '_' + nValue.ToString() + csExt;
            }
            
            // Overwrite is allowed, though the loop above has already picked a name that does not
            // exist.
            File.Copy(ImageFile, csTmp, true);

            pOnGDALProgressFunc = new GDALProgressFunc(OnGDALProgressFunc);

            m_cProg.Start("Conversion in progress");            
            // The meter's limit is set to 100.
            m_cProg.SetLimit(100);

            // Converte l'immagine
            int nRet = AnGdalNet.AnGdalNet.CreateCopy(csTmp, ImageFile, 1, pOnGDALProgressFunc);

            DoEvents();

            // Only a return of 0 closes the dialog here. Failures by exception are handled in
            // RunWorkerCompleted.
            if (nRet == 0)
            {
                // DialogResult must be set on the dialog's thread, while this method runs in the
                // background worker.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.DialogResult = true;
                    this.Close();
                }));
            }
        }

        private void m_txtValue_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter acts as the OK button.
            if (e.Key == System.Windows.Input.Key.Enter)
                m_btnOk_Click(null, null);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The conversion runs off the UI thread, so the dialog and progress updates keep
            // working.
            BackgroundWorker         worker = new BackgroundWorker();
            worker.DoWork += (s, _in) =>
            {
                ProcessOrthoPhoto();
            }; 
            worker.RunWorkerCompleted += (s, _out) =>
            {
                // Only an error closes the dialog here. Success closes it from ProcessOrthoPhoto.
                if (_out.Error != null)
                {
                    Program.MessageBox(_out.Error.Message);
                    this.DialogResult = false;
                    this.Close();
                }
            };
            worker.RunWorkerAsync();
        }
    }
}
