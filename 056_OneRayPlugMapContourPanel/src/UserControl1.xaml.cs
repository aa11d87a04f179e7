/*
 * A WPF pane that lets the user pick an elevation raster, runs contour generation through
 * AnGdalNet into a DXF file written beside it, and inserts that DXF into the current AutoCAD
 * drawing on its own layer. The raster must be chosen with Load DSM before Create contours runs,
 * since both share m_csCurFile. Generation runs on the UI thread, so the progress callback pumps
 * the dispatcher to keep the bar repainting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using AnGdalNet;
using AcadSupport;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace OneRayPlugMapContourPanel
{
    public partial class UserControl1 : OneRayPlug.OneRayUC
    {

        private String m_csCurFile;

        /// <summary>
        /// The signature follows GDAL's progress callback: a completed fraction from 0 to 1, a
        /// message and a user pointer; returning 0 asks the operation to stop.
        /// </summary>
        delegate int GDALProgressFunc(double dfComplete,string pszMessage,IntPtr pProgressArg);
        #region Constructors


        public UserControl1()
        {
            this.InitializeComponent();

        }

        public UserControl1(OneRayPlug.OneRayContext cContext) : this()
        {

            this.Context = cContext;
            this.Name = "MAPGIS_TOOLS_CONTOUR";


        }

        #endregion

        #region Event Handling

        #endregion
        #region Window Events

        /// <summary>
        /// A nested frame runs until ExitFrame, queued at Background priority, executes, so every
        /// pending higher-priority item such as rendering and input is processed first.
        /// </summary>
        public void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        public object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }


        /// <summary>
        /// A fraction of 0.37 sets the bar to 37; any exception while updating returns 0, which
        /// ends the generation.
        /// </summary>
        private int OnGDALProgressFunc(double dfComplete, string pszMessage, IntPtr pProgressArg)
        {
            try
            {
                m_cProg.Value = ((int)(dfComplete * 100));
                DoEvents();
            }
            catch (Exception )
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Sceglie il DSM (raster delle quote) da cui "Create contours" ricava le curve di livello.
        /// </summary>
        private void m_cLoadDSM_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = "Load DSM";
            dlg.Filter = "DSM (*.tif;*.tiff;*.asc;*.dem;*.img)|*.tif;*.tiff;*.asc;*.dem;*.img|Tutti i file (*.*)|*.*";
            if (dlg.ShowDialog() == true)
                m_csCurFile = dlg.FileName;
        }

        private void m_cCreateContour_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_cProg.Visibility = Visibility.Visible;
                m_lblProg.Visibility = Visibility.Visible;

                GDALProgressFunc callback = OnGDALProgressFunc;
                      
                // Output goes next to the input, for example "dem.tif" gives "dem.tif.dxf"; any
                // nonzero result is treated as failure.
                int nRes = AnGdalNet.AnGdalNet.ContourCreate(m_csCurFile, m_csCurFile + ".dxf", "dxf", 1.0,5.0, 0, callback);
                if (nRes != 0)
                {
                    MessageBox.Show("Error on processing "+m_csCurFile);
                    // Returning here skips DoClose, so the pane stays open after a failed run.
                    return;
                }
                Database BD = AnRasterAcad.AcadGetDatabase();
                ObjectId blkId = default(ObjectId);
                Point3d CointainerPos = new Point3d();
                List<long> apRemoveLayers = new List<long>();
                string csNewLayerName = "AN_CONTOURS";
                Color cColor = Color.FromColor(System.Drawing.Color.Yellow);
                // All inserted contours go on a yellow layer named "AN_CONTOURS".
                AnRasterAcad.Create(csNewLayerName, true, cColor, false, ref blkId);

                // The block is named after the raster without its extension, "dem.tif" giving
                // "dem", and a ".txt" path built the same way as the DXF path is passed along with
                // it.
                AnBlockMng.DxfInsert(Path.GetFileNameWithoutExtension(m_csCurFile),
                            m_csCurFile + ".dxf", m_csCurFile + ".txt", csNewLayerName, ref CointainerPos, ref apRemoveLayers, true);


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        
            // Reached after a successful insert or after an exception, but not after a nonzero
            // generation result.
            OneRayPlug.OneRayContext.DoClose();
        }


        #endregion
    }
}
