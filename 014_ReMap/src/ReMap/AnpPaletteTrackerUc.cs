/*
 * Runs a GPS tracking palette inside AutoCAD. Most actions first read two calibration points
 * (latitude/longitude in degrees plus drawing X/Y) through Program.GetCoordinates and rebuild the
 * shared Program.GetTrasformer from them. Its Wgs2Loc and Loc2Wgs then convert between GPS and
 * drawing coordinates. Start launches the GPS reader and hooks OnTimerEvent to
 * Program.GpsMng.Timer, which redraws one position circle on each tick until StopGps unhooks it.
 * OnTimerEvent never rebuilds the transformer, so it depends on Start having built it first. Other
 * actions import a track file as a polyline, show the latitude/longitude of picked drawing points,
 * edit the calibration points and list waypoints.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
	public partial class AnpPaletteTrackerUc : UserControl
	{
		/// <summary>
		/// Holds the id of the circle drawn at the last GPS fix. OnTimerEvent deletes the entity
		/// with this id, then stores the id of the new circle. On the first tick it still holds its
		/// default value.
		/// </summary>
		private ObjectId cCircleId;
		private SaveFileDialog saveFileDialog1;
		private OpenFileDialog openFileDialog1;
		private GroupBox groupBox2;
		private GroupBox groupBox4;
		private TreeView m_TreeViewMenu;
        private LinkLabel m_linkStart;
        private LinkLabel linkLabel4;
        private LinkLabel m_linkStop;
        private LinkLabel linkLabel5;
        private PictureBox pictureBox4;
        private PictureBox m_btnStop;
        private PictureBox m_btnStart;
        private PictureBox pictureBox5;
        private GroupBox groupBox3;
        private LinkLabel m_linkDelPoint;
        private ListView m_cLVPoints;
        private ColumnHeader columnHeader1;
        private ColumnHeader m_cColLat;
        private ColumnHeader m_cColLong;
        private LinkLabel m_linkSelPoints;
        private PictureBox m_btnPosition;
        private LinkLabel m_linkViewPos;
        private GroupBox groupBox6;
        private GroupBox groupBox5;
        private GroupBox groupBox8;
        private GroupBox groupBox7;
        private GroupBox groupBox1;
        private PictureBox m_btnGetCoord;
        private LinkLabel m_linkGetCoord;
        /// <summary>
        /// Created here and never set to null in this class, so StopGps and OnTimerEvent always
        /// find an instance. Start and GpsPosition replace it with a new dialog.
        /// </summary>
        private AnPositionDlg m_cPositionDlg = new AnPositionDlg();
        private LinkLabel m_linkWaypnts;
        private GroupBox groupBox9;
        private PictureBox pictureBox1;
        private AnpToolsBarUc anpToolsBarUc1;
        public AnpPaletteTrackerUc()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Replaces the list contents with exactly two rows, labelled "1" and "2", with latitude
		/// and longitude sub-items. The strings are stored as given, without parsing. Each Tag
		/// joins the pair with a space: for example "45.1" and "9.2" give Tag "45.1 9.2".
		/// </summary>
		public void SetGrigliaCoordinates(string csLat1, string csLong1, string csLat2, string csLong2)
		{
			m_cLVPoints.Items.Clear();

			ListViewItem cListViewItem1 = m_cLVPoints.Items.Add("1");
			cListViewItem1.SubItems.Add(csLat1);
			cListViewItem1.SubItems.Add(csLong1);
			cListViewItem1.Tag = csLat1 + " " + csLong1;
			ListViewItem cListViewItem2 = m_cLVPoints.Items.Add("2");
			cListViewItem2.SubItems.Add(csLat2);
			cListViewItem2.SubItems.Add(csLong2);
			cListViewItem2.Tag = csLat2 + " " + csLong2;
		}

       private void m_btnStart_Click(object sender, EventArgs e)
       {
            Start();
       }

        public void Start()
        {
            double dAnLat1 = 0;
            double dAnLong1 = 0;
            double dAnLat2 = 0;
            double dAnLong2 = 0;
            double dAnX1 = 0;
            double dAnY1 = 0;
            double dAnX2 = 0;
            double dAnY2 = 0;
            // A return of 1 or 2 shows the message for the first or second calibration point and
            // aborts. Any other value continues with the filled-in values.
            int nRet = Program.GetCoordinates(ref dAnLat1, ref dAnLong1, ref dAnLat2, ref dAnLong2, ref dAnX1, ref dAnY1, ref dAnX2, ref dAnY2);
            if (nRet == 1)
            {
                MessageBox.Show(AnpCustomResource.msgPoint1NotSel);
                return;
            }
            if (nRet == 2)
            {
                MessageBox.Show(AnpCustomResource.msgPoint2NotSel);
                return;
            }
            // The interval is in seconds. OnTimerEvent later sets Timer.Interval to 1000 times
            // this value, so a setting of 5 becomes 5000 ms.
            int nInterval = (int)ReMap.Properties.Settings.Default.g_GpsInterval;

            // The wait cursor is restored to the arrow on both the failure and success branches.
            this.Cursor = Cursors.WaitCursor;
            bool bStart = Program.GpsMng.StartGpsBabel(nInterval);
            if (!bStart)
            {
                MessageBox.Show(AnpCustomResource.msgDispError);
                this.Cursor = Cursors.Arrow;
                return;
            }
            else
            {
                this.Cursor = Cursors.Arrow;

                ObjectId cMyLayerId = ObjectId.Null;
                // Makes sure the layer that OnTimerEvent draws the position circle on exists
                // before the first tick. The transformer is then rebuilt with the calibration
                // angles converted from degrees to radians.
                AnpLayerMng.Create(SgCommon.PointPositionLayerName, true, null, false, out cMyLayerId);

                // solo per convertire gradi in radianti e fare il convert 
                Program.GetTrasformer.Create(
                    AnpConvertAngle.GetRadianti(dAnLat1),
                    AnpConvertAngle.GetRadianti(dAnLong1),
                    AnpConvertAngle.GetRadianti(dAnLat2),
                    AnpConvertAngle.GetRadianti(dAnLong2),
                    dAnX1,
                    dAnY1,
                    dAnX2,
                    dAnY2,
                    0, 0);

                // A fresh dialog is placed 20 units right and 40 down from the document window's
                // device-independent location. It is shown modeless so the drawing stays usable
                // while each tick updates it.
                m_cPositionDlg = new AnPositionDlg();
                System.Windows.Point point = Program.Document.ActiveDocument.Window.DeviceIndependentLocation;
                m_cPositionDlg.Location = new Point((int)point.X + 20, (int)point.Y + 40); ;
                m_cPositionDlg.Visible = true;
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(m_cPositionDlg);
                // The control states are swapped so only Stop and View position are active while
                // tracking runs.
                m_linkStart.Enabled = false;
                m_linkStop.Enabled = true;
                m_linkViewPos.Enabled = true;
                m_btnStart.Enabled = false;
                m_btnStop.Enabled = true;
                m_btnPosition.Enabled = true;
                // Removing before adding keeps OnTimerEvent subscribed once even if Start runs
                // twice. A new delegate for the same instance and method compares equal, so the
                // removal finds the earlier one.
                Program.GpsMng.Timer.Tick -= new EventHandler(OnTimerEvent);
                Program.GpsMng.Timer.Tick += new EventHandler(OnTimerEvent);
                
            }
        }

        /// <summary>
        /// Asks for confirmation first. Answering No returns and leaves tracking running; StopGps
        /// is the path with no prompt.
        /// </summary>
        public void Stop()
        {
            if (MessageBox.Show(AnpCustomResource.msgSureIntOp, "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                return;
            StopGps();
        }
        private void m_btnStop_Click(object sender, EventArgs e)
        {
            Stop();
        }
        /// <summary>
        /// When g_GpsSaveTrack is set, the save dialog is shown before StopGpsBabel is called.
        /// Cancelling it only skips the save, and tracking still stops.
        /// </summary>
        public void StopGps()
        {
            bool bSaveTracking = ReMap.Properties.Settings.Default.g_GpsSaveTrack;
            if (bSaveTracking)
            {
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    Program.GpsMng.SaveFile(saveFileDialog1.FileName);
            }
            Program.GpsMng.StopGpsBabel();
            // After unhooking, no further circles are drawn. The last circle drawn stays in the
            // drawing because nothing here deletes cCircleId.
            Program.GpsMng.Timer.Tick -= new EventHandler(OnTimerEvent);

            m_linkStart.Enabled = true;
            m_btnStart.Enabled = true;
            m_linkStop.Enabled = false;
            m_btnStop.Enabled = false;
            m_linkViewPos.Enabled = false;
            m_btnPosition.Enabled = false;
            // The dialog is only hidden, not replaced. Because GpsPosition checks Visible, the
            // next GpsPosition call then creates a new dialog.
            m_cPositionDlg.Visible = false;
        }

        /// <summary>
        /// Runs on each timer tick and writes to the drawing database from outside a command.
        /// AutoCAD requires the document lock for that, so all work happens inside it.
        /// </summary>
        public void OnTimerEvent(Object source, EventArgs e)
		{
            Autodesk.AutoCAD.ApplicationServices.Document cDocumento = Program.Document.ActiveDocument;
            using (cDocumento.LockDocument())
            {
                int nColor = ReMap.Properties.Settings.Default.g_GpsColorIndex;
                int nRaggio = (int)ReMap.Properties.Settings.Default.g_GpsRaggio;
                int nInterval = (int)ReMap.Properties.Settings.Default.g_GpsInterval;
                // The interval is rewritten on every tick, so a changed g_GpsInterval applies from
                // the next tick: a value of 3 gives 3000 ms.
                Program.GpsMng.Timer.Interval = 1000 * nInterval;

                double dLatitudine = 0;
                double dLongitudine = 0;
                // Reads the latest fix in degrees and shows it in the position dialog before it is
                // converted for drawing.
                Program.GpsMng.GetCoordinate(ref dLatitudine, ref dLongitudine);
                m_cPositionDlg.SetGpsPosition(dLatitudine, dLongitudine);

                // CONVERT LAT/LONG TO CAD X,Y
                double dX = 0, dY = 0, dZ = 0;
                // Degrees are converted to radians and altitude is passed as 0. Z comes back from
                // the transformer.
                Program.GetTrasformer.Wgs2Loc(AnpUtil.GetRadianti(dLatitudine), AnpUtil.GetRadianti(dLongitudine), 0, ref dX, ref dY, ref dZ);
                Point3d cPoint3d = new Point3d(dX, dY, dZ);
                // CANCELLO IL VECCHIO 
                AnpPromptMng.DeleteEntity(cCircleId);
                // Each tick deletes the previous circle and adds a new one. The radius is the
                // g_GpsRaggio setting truncated to an integer, so 2.7 becomes 2. Colour index and
                // line weight are also set here.
                Circle cCircle = new Circle();
                cCircle.Center = cPoint3d;
                cCircle.Radius = (double)nRaggio;
                cCircle.LineWeight = LineWeight.LineWeight100;
                cCircle.ColorIndex = nColor;
                // The new id is stored so the next tick deletes this circle.
                AnpPromptMng.AddEntityToDatabase(cCircle, SgCommon.PointPositionLayerName, out cCircleId);
                SgPromptMng.UpdateScreen();
            }
		}

        private void m_btnTracciato_Click(object sender, EventArgs e)
        {
            int nFreqTracciato = (int)ReMap.Properties.Settings.Default.g_GpsFreqTracciato;
            double dAnLat1 = 0;
            double dAnLong1 = 0;
            double dAnLat2 = 0;
            double dAnLong2 = 0;
            double dAnX1 = 0;
            double dAnY1 = 0;
            double dAnX2 = 0;
            double dAnY2 = 0;
            int nRet = Program.GetCoordinates(ref dAnLat1, ref dAnLong1, ref dAnLat2, ref dAnLong2, ref dAnX1, ref dAnY1, ref dAnX2, ref dAnY2);
            if (nRet == 1)
            {
                MessageBox.Show(AnpCustomResource.msgPoint1NotSel);
                return;
            }
            if (nRet == 2)
            {
                MessageBox.Show(AnpCustomResource.msgPoint2NotSel);
                return;
            }

            // Cancelling the file choice returns before the transformer is rebuilt.
            if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
                return;

            string csFileName = openFileDialog1.FileName;
            Program.GetTrasformer.Create(
                    AnpConvertAngle.GetRadianti(dAnLat1),
                    AnpConvertAngle.GetRadianti(dAnLong1),
                    AnpConvertAngle.GetRadianti(dAnLat2),
                    AnpConvertAngle.GetRadianti(dAnLong2),
                    dAnX1,
                    dAnY1,
                    dAnX2,
                    dAnY2,
                    0, 0);
            List<Point3d> arPoint3d = new List<Point3d>();
            using (StreamReader streamReader = new StreamReader(csFileName))
            {
                int nCont = -1;
                String curRow;
                while ((curRow = streamReader.ReadLine()) != null)
                {
                    nCont++;
                    if ((nCont % nFreqTracciato) != 0)
                        continue;
                    double dLat = 0;
                    double dLon = 0;
                    // Rejected lines are skipped but still counted by nCont, so sampling counts
                    // raw file lines, not valid fixes.
                    bool bRet = Program.GpsMng.GetCoordinateFromLine(curRow, ref dLat, ref dLon);
                    if (!bRet)
                    {
                        continue;
                    }
                    double dX = 0, dY = 0, dZ = 0;
                    Program.GetTrasformer.Wgs2Loc(AnpUtil.GetRadianti(dLat), AnpUtil.GetRadianti(dLon), 0, ref dX, ref dY, ref dZ);
                    Point3d cPoint3d = new Point3d(dX, dY, dZ);
                    arPoint3d.Add(cPoint3d);
                }
            }

            // All converted points go into one polyline, in file order.
            AnpPromptMng.DrawPolyline(arPoint3d, "");
        }

        /// <summary>
        /// After a Yes answer, Program.DeleteCoordinates and then Program.LoadCoordinates are
        /// called, in that order.
        /// </summary>
        private void m_linkDelPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (MessageBox.Show(AnpCustomResource.msgSelpointsSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            Program.DeleteCoordinates();
            Program.LoadCoordinates();
        }

        /// <summary>
        /// This class reads settings fresh at each use, so values such as the interval or circle
        /// colour take effect at the next Start or timer tick.
        /// </summary>
        private void m_btnConfiguration_Click(object sender, EventArgs e)
        {
            AnConfigTrackerDlg dlg = new AnConfigTrackerDlg();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            double dAnLat1 = 0;
            double dAnLong1 = 0;
            double dAnLat2 = 0;
            double dAnLong2 = 0;
            double dAnX1 = 0;
            double dAnY1 = 0;
            double dAnX2 = 0;
            double dAnY2 = 0;
            // The return code is ignored. The dialog opens with whatever values GetCoordinates
            // left, which stay 0 if it did not set them. LoadCoordinates runs only when the dialog
            // is not cancelled.
            int nRet = Program.GetCoordinates(ref dAnLat1, ref dAnLong1, ref dAnLat2, ref dAnLong2, ref dAnX1, ref dAnY1, ref dAnX2, ref dAnY2);
            AnPuntiCalibrazioneDlg dlg = new AnPuntiCalibrazioneDlg();
            dlg.SetLatLong1(dAnLat1, dAnLong1);
            dlg.SetLatLong2(dAnLat2, dAnLong2);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.Cancel)
                return;

            Program.LoadCoordinates();
        }

        private void m_linkSelPoints_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            double dAnLat1 = 0;
            double dAnLong1 = 0;
            double dAnLat2 = 0;
            double dAnLong2 = 0;
            double dAnX1 = 0;
            double dAnY1 = 0;
            double dAnX2 = 0;
            double dAnY2 = 0;
            // Same flow as button1_Click: the return code is ignored, and the calibration dialog
            // opens prefilled before coordinates are reloaded on confirmation.
            int nRet = Program.GetCoordinates(ref dAnLat1, ref dAnLong1, ref dAnLat2, ref dAnLong2, ref dAnX1, ref dAnY1, ref dAnX2, ref dAnY2);
            AnPuntiCalibrazioneDlg dlg = new AnPuntiCalibrazioneDlg();
            dlg.SetLatLong1( dAnLat1, dAnLong1);
            dlg.SetLatLong2(dAnLat2, dAnLong2);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.Cancel)
                return;

            Program.LoadCoordinates();
        }

        private void linkLabel2_Click(object sender, EventArgs e)
        {
            GpsPosition();
        }

        /// <summary>
        /// Returns early while a dialog is visible, so repeated clicks do not open duplicates.
        /// Otherwise a new dialog is placed with the same offset as in Start.
        /// </summary>
        public void GpsPosition()
        {
            if (m_cPositionDlg != null && m_cPositionDlg.Visible)
                return;

            m_cPositionDlg = new AnPositionDlg();
            System.Windows.Point point = Program.Document.ActiveDocument.Window.DeviceIndependentLocation;
            m_cPositionDlg.Location = new Point((int)point.X + 20, (int)point.Y + 40); ;
            m_cPositionDlg.Visible = true;
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(m_cPositionDlg);
        }

        public void GetCoordinate()
        {
            // Only coordinate type 0 rebuilds the transformer from the calibration points. Any
            // other type uses the transformer exactly as last built.
            if (ReMap.Properties.Settings.Default.g_nCoordType == 0)     // Autocad
            {
                double dAnLat1 = 0;
                double dAnLong1 = 0;
                double dAnLat2 = 0;
                double dAnLong2 = 0;
                double dAnX1 = 0;
                double dAnY1 = 0;
                double dAnX2 = 0;
                double dAnY2 = 0;
                int nRet = Program.GetCoordinates(ref dAnLat1, ref dAnLong1, ref dAnLat2, ref dAnLong2, ref dAnX1, ref dAnY1, ref dAnX2, ref dAnY2);
                if (nRet == 1)
                {
                    MessageBox.Show(AnpCustomResource.msgPoint1NotSel);
                    return;
                }
                if (nRet == 2)
                {
                    MessageBox.Show(AnpCustomResource.msgPoint2NotSel);
                    return;
                }
                Program.GetTrasformer.Create(
                    AnpConvertAngle.GetRadianti(dAnLat1),
                    AnpConvertAngle.GetRadianti(dAnLong1),
                    AnpConvertAngle.GetRadianti(dAnLat2),
                    AnpConvertAngle.GetRadianti(dAnLong2),
                    dAnX1, dAnY1, dAnX2, dAnY2,
                    0, 0);
            }
            AnLatLongDlg dlg = new AnLatLongDlg(true);
            System.Windows.Point windowPoint = Program.Document.ActiveDocument.Window.DeviceIndependentLocation;
            System.Windows.Size windowSize = Program.Document.ActiveDocument.Window.DeviceIndependentSize;
            double dX = windowSize.Width;
            // Aligns the dialog's right edge with the window's right edge. With the window at X
            // 100, width 1200 and dialog width 300, X is 1000 and Y is the window top plus 40.
            dlg.Location = new Point((int)(windowPoint.X + dX - dlg.Size.Width), (int)(windowPoint.Y + 40)); ;
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(dlg);

            // Both controls stay disabled during the picking loop and are re-enabled at the end.
            // EnableBottonCoord can also re-enable them from outside.
            m_linkGetCoord.Enabled = false;
            m_btnGetCoord.Enabled = false;
            // Points are picked until SelectPoint returns non-zero or the dialog is closed.
            // Visibility is checked after the pick, so a point picked after closing the dialog is
            // discarded.
            while (true)
            {
                Point3d pt;
                int nRet1 = AnpPromptMng.SelectPoint(out pt, "\nSelezionare un punto");
                if (nRet1 != 0)
                    break;
                if (!dlg.Visible)
                    break;
                double dPx = 0.0D;
                double dPy = 0.0D;
                double dPz = 0.0D;
                // Z is passed as 0 whatever pt.Z is. The first output goes to Latitudine and the
                // second to Longitudine.
                Program.GetTrasformer.Loc2Wgs(pt.X, pt.Y, 0, ref dPx, ref dPy, ref dPz);
                dlg.Latitudine = dPx;
                dlg.Longitudine = dPy;
                // DoEvents lets the modeless dialog repaint and process its own close between
                // picks.
                System.Windows.Forms.Application.DoEvents();
            }
            // The dialog is closed only if the user has not already closed it.
            if (dlg.Visible)
                dlg.Close();
            m_linkGetCoord.Enabled = true;
            m_btnGetCoord.Enabled = true;
        }

        private void m_linkGetCoord_Click(object sender, EventArgs e)
        {
            GetCoordinate();
        }

        public void EnableBottonCoord()
        {
            m_linkGetCoord.Enabled = true;
            m_btnGetCoord.Enabled = true;
        }

        private void m_linkWaypnts_Click(object sender, EventArgs e)
        {
            ImportFromGarmin();
        }

        /// <summary>
        /// Fetches the waypoints from the GPS manager. An empty result shows a message; otherwise a
        /// modal dialog lists them with an empty track list.
        /// </summary>
        public void ImportFromGarmin()
        {
            List<TrWayPoint> arWP = new List<TrWayPoint>();
            Program.GpsMng.GetWayPoints(out arWP);
            if (arWP.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.msgNoWayPointsFound);
            }
            else
            {
                AnWayPointsDlg dlg = new AnWayPointsDlg(arWP, new List<TrTrack>());
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg);
            }
        }

    }
}
