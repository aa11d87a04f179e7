/*
 * Shows a thermal image with its colour scale and lets the user place, drag and remove spot and
 * rectangle measurements on it. Each spot is classified by how far its temperature is from the
 * average of the last rectangle, using rows held in a grid. Load fills the grid from the shared
 * classification list, opens the image, restores saved measurements and reads survey fields from
 * the drawing dictionary, keyed by the image file name. The mouse handlers share _tracker,
 * _currentTool and the add and remove flags: a button sets a flag, and the next mouse down acts on
 * it. Mouse move either hit-tests or drags. Files and fields are written only when the dialog
 * closes after OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Cyotek.Windows.Forms;
using System.IO;
using System.Xml;
using Flir.Atlas.Image;
using Flir.Atlas.Image.Palettes;
using Flir.Atlas.Image.Measurements;

namespace ZenriTra.Dialogs
{
    public partial class CAnpInfraProClassifyHotSpotDlg : AnpBaseDlg
    {
        /// <summary>
        /// Full path of the image given to the constructor. Its file name is the prefix of every
        /// per-image dictionary key, and its folder receives the measurement file and the two JPEG
        /// snapshots.
        /// </summary>
        string m_csSelectedImage;
        /// <summary>
        /// Set by the add-measure and add-reference buttons. The next mouse down reads it and
        /// clears it once it has placed a spot or a rectangle, so one click adds exactly one
        /// measurement.
        /// </summary>
        public bool BAddMeasure { get => m_bAddMeasure; set => m_bAddMeasure = value; }
        /// <summary>
        /// Set by the remove button. The next mouse down removes whatever spot or rectangle it
        /// hits, then clears the flag and resets the tool whether or not anything was hit.
        /// </summary>
        public bool BRemoveMeasure { get => m_bRemoveMeasure; set => m_bRemoveMeasure = value; }
        public bool BRefTemperature { get => m_bRefTemperature; set => m_bRefTemperature = value; }
        /// <summary>
        /// Reference temperature that every spot is compared against. It is refreshed from the
        /// average of the last rectangle on load, when a rectangle is added, and on mouse move
        /// while a tool is active; -1 means no reference.
        /// </summary>
        public double DRefTemperature { get => m_dRefTemperature; set => m_dRefTemperature = value; }
        /// <summary>
        /// The add-reference button refuses to start while this is not -1, and removing the
        /// reference puts it back to -1.
        /// </summary>
        public int NIndexRefTemp { get => m_nIndexRefTemp; set => m_nIndexRefTemp = value; }
        /// <summary>
        /// Tool used by the next click, or the tool of the measurement being dragged. None lets the
        /// mouse pan the image instead of editing measurements.
        /// </summary>
        MeasurmentTool _currentTool = MeasurmentTool.None;
        /// <summary>
        /// Drag state shared by MouseDown, MouseMove, MouseUp, TrackSymbol and ComputeDelta. It
        /// holds the measurement index and tool, the grabbed handle, and prevPos and hitPos, all in
        /// image pixel coordinates.
        /// </summary>
        MeasTracker _tracker = new MeasTracker();
        /// <summary>
        /// Tooltip that follows the cursor and shows the temperature under it.
        /// </summary>
        ToolTip m_cTooltip = new ToolTip();

        int m_nIndexRefTemp;
        bool m_bRefTemperature;

        bool m_bAddMeasure;
        /// <summary>
        /// True only between the OK click and FormClosing, so the files and fields are saved only
        /// on that path.
        /// </summary>
        bool m_bOk;
        /// <summary>
        /// The thermal image. Its Measurements collection holds the spots and rectangles, and its
        /// Image and Scale supply the bitmaps that are displayed.
        /// </summary>
        ThermalImageFile m_cThermalImage = new ThermalImageFile();
        /// <summary>
        /// Last cursor position converted to image pixels by MouseMove. MouseDown uses these two
        /// values rather than its own event location, so a click acts where the last move left
        /// them.
        /// </summary>
        double m_dPanX;
        double m_dPanY;
        bool m_bRemoveMeasure;
        double m_dRefTemperature;

        /// <summary>
        /// The event must be hooked here, before Load opens the file and adds saved measurements,
        /// so that those additions already trigger a redraw.
        /// </summary>
        public CAnpInfraProClassifyHotSpotDlg(string csImage) : base()
        {
            InitializeComponent();
            m_csSelectedImage = csImage;
            BAddMeasure = false;
            BRefTemperature = false;
            BRemoveMeasure = false;
            NIndexRefTemp = -1;
            DRefTemperature = -1;
            m_dPanX = m_dPanY = 0;
            RegisterMeasurementEvent();
            // Without the grid's blank new-row placeholder, Rows holds only real classification
            // rows. That keeps row indexes usable as class numbers and keeps an empty row out of
            // SaveThermalClassification.
            m_cGridViewClass.AllowUserToAddRows = false;
        }

        /// <summary>
        /// Subscribes once. From then on every addition, removal or edit reported by the collection
        /// re-renders m_pctImage with its overlay.
        /// </summary>
        void RegisterMeasurementEvent()
        {
            m_cThermalImage.Measurements.Changed += MeasurementCollection_Changed;
        }
        private void MeasurementCollection_Changed(object sender, MeasurementEventArgs e)
        {
            m_pctImage.Image = Image();
        }
        /// <summary>
        /// Rebuilds the colour bar at the picture box's client size and refreshes the min and max
        /// labels to two decimals. The palette strip is stretched to twice the bitmap's width and
        /// clipped by the bitmap, so the box shows only its left half. Nearest-neighbour sampling
        /// keeps the colour bands sharp.
        /// </summary>
        void UpdateScale()
        {

            Bitmap scale = new Bitmap(m_pctBoxScale.ClientSize.Width, m_pctBoxScale.ClientSize.Height);
            Bitmap smallImage = m_cThermalImage.Scale.Image;
            using (Graphics graphics = Graphics.FromImage(scale))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                graphics.DrawImage(smallImage, 0, 0, scale.Width * 2, scale.Height);
            }
            m_pctBoxScale.Image = scale;
            labelMax.Text = m_cThermalImage.Scale.Range.Maximum.ToString("F02");
            labelMin.Text = m_cThermalImage.Scale.Range.Minimum.ToString("F02");
        }
        /// <summary>
        /// Takes the bitmap from m_cThermalImage.Image and draws the measurement overlay (spots and
        /// rectangles) onto it with a Graphics on that same bitmap, then returns it for display.
        /// </summary>
        Bitmap Image()
        {
            Bitmap image = null;
            image = m_cThermalImage.Image;
            using (Graphics graphics = Graphics.FromImage(image))
            {
                Overlay overlay = new Overlay(m_cThermalImage);
                overlay.Draw(graphics);
            }

            return image;
        }
        /// <summary>
        /// The order matters here. The grid is filled first so that ShowInfoTemperature has rows to
        /// count into. The image must be open before the palette, the measurements and the render
        /// use it. The survey fields are read last.
        /// </summary>
        private void CAnpInfraProSelectImageDlg_Load(object sender, EventArgs e)
        {
            LoadThermalClassification();
            m_cThermalImage.Open(m_csSelectedImage);
            m_cThermalImage.Palette = PaletteManager.Palettes.Find(foo => foo.Name == "Iron");
            LoadMeasure();
            m_pctImage.Image = Image();
            UpdateScale();
            ShowInfoTemperature();
            LoadDataFromDwg();
        }

        /// <summary>
        /// Fills the survey fields. Zone, row, column and position take a per-image value if one
        /// exists, otherwise the one-shot CUR_ values. Flight code, date, plant code and drone code
        /// appear only when their global INFRA_ key exists, and a per-image value then overrides
        /// the global one.
        /// </summary>
        void LoadDataFromDwg()
        {

            string csZone = string.Empty;
            string csRow = string.Empty;
            string csColumn = string.Empty;
            string csPosition = string.Empty;
            AnpPromptMng.ReadFromDbDictionary("CUR_ZONE", ref csZone);
            AnpPromptMng.ReadFromDbDictionary("CUR_ROW", ref csRow);
            AnpPromptMng.ReadFromDbDictionary("CUR_COL", ref csColumn);
            AnpPromptMng.ReadFromDbDictionary("CUR_POS", ref csPosition);

            // Each CUR_ entry is deleted right after it is read, so it seeds only this opening of
            // the dialog. The next dialog starts without it unless something writes it again.
            AnpPromptMng.DeleteFromDbDictionary("CUR_ZONE");
            AnpPromptMng.DeleteFromDbDictionary("CUR_ROW");
            AnpPromptMng.DeleteFromDbDictionary("CUR_COL");
            AnpPromptMng.DeleteFromDbDictionary("CUR_POS");

            // Keys use only the file name, so two images with the same name in different folders
            // read and write the same entries.
            string csKeySelectImage = System.IO.Path.GetFileName(m_csSelectedImage);

            string csTemp = string.Empty;
            // When the per-image value is missing, a non-empty CUR_ZONE is used. When both are
            // missing, the text box keeps its empty designer value. The three blocks below follow
            // the same pattern.
            if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_ZONE", ref csTemp))
            {
                m_txtZone.Text = csTemp;
            }
            else
            {
                if (!string.IsNullOrEmpty(csZone))
                    m_txtZone.Text = csZone;
            }

            if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_ROW", ref csTemp))
            {
                m_txtRow.Text = csTemp;
            }
            else
            {
                if (!string.IsNullOrEmpty(csRow))
                    m_txtRow.Text = csRow;
            }

            if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_COL", ref csTemp))
            {
                m_txtColumn.Text = csTemp;
            }
            else
            {
                if (!string.IsNullOrEmpty(csColumn))
                    m_txtColumn.Text = csColumn;
            }

            if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_POS", ref csTemp))
            {
                m_txtPosition.Text = csTemp;
            }
            else
            {
                if (!string.IsNullOrEmpty(csPosition))
                    m_txtPosition.Text = csPosition;
            }

            // The per-image flight code is consulted only inside this block. If INFRA_FLIGHTCODE
            // is absent, the field stays empty even when a per-image value was saved.
            if (AnpPromptMng.ReadFromDbDictionary("INFRA_FLIGHTCODE", ref csTemp))
            {
                string csFlight = string.Empty;
                if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_FLIGHTCODE", ref csFlight))
                {
                    csTemp = csFlight;
                }
                m_txtFlightCode.Text = csTemp;
            }

            if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_NOTE1", ref csTemp))
            {
                m_txtNote1.Text = csTemp;
            }
            else
            {
                // With no saved Note 1, the field defaults to the image name without its
                // extension; for example, IMG_0042.jpg gives IMG_0042.
                m_txtNote1.Text = Path.GetFileNameWithoutExtension(csKeySelectImage);
            }

            if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_NOTE", ref csTemp))
            {
                m_txtNote.Text = csTemp;
            }


            if (AnpPromptMng.ReadFromDbDictionary("INFRA_DATA", ref csTemp))
            {
                string csFlightData = string.Empty;
                if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_FLIGHTDATA", ref csFlightData))
                {
                    csTemp = csFlightData;
                }

                DateTime c = DateTime.FromOADate(Convert.ToDouble(csTemp));
                m_cFlightDate.Value = c;
            }

            if (AnpPromptMng.ReadFromDbDictionary("INFRA_PLANTCODE", ref csTemp))
            {
                string csPlantCode = string.Empty;
                if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_PLANTCODE", ref csPlantCode))
                {
                    csTemp = csPlantCode;
                }

                m_txtPlantCode.Text = csTemp;
            }

            if (AnpPromptMng.ReadFromDbDictionary("INFRA_DRONECODE", ref csTemp))
            {
                string csDroneCode = string.Empty;
                if (AnpPromptMng.ReadFromDbDictionary(csKeySelectImage + "_DRONECODE", ref csDroneCode))
                {
                    csTemp = csDroneCode;
                }

                m_txtDroneCode.Text = csTemp;
            }

        }

        /// <summary>
        /// Writes each field under a per-image key, then writes the flight date, plant code, drone
        /// code and flight code under the global INFRA_ keys too. That makes LoadDataFromDwg's
        /// gates pass next time and gives images without their own entries these values as
        /// defaults. Zone, row, column, position and both notes stay per-image only.
        /// </summary>
        void SaveDataToDwg()
        {
            //save in dictionary
            string csKeySelectImage = System.IO.Path.GetFileName(m_csSelectedImage);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_ZONE", m_txtZone.Text);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_ROW", m_txtRow.Text);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_COL", m_txtColumn.Text);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_POS", m_txtPosition.Text);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_FLIGHTCODE", m_txtFlightCode.Text);
            // Only the Date part is stored, so the time of day is dropped before conversion to a
            // day count.
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_FLIGHTDATA", m_cFlightDate.Value.Date.ToOADate().ToString());
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_PLANTCODE", m_txtPlantCode.Text);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_NOTE", m_txtNote.Text);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_DRONECODE", m_txtDroneCode.Text);

            //se non ho mai letto i dati non ci sono
            AnpPromptMng.WriteToDbDictionary("INFRA_DATA", m_cFlightDate.Value.Date.ToOADate().ToString());
            AnpPromptMng.WriteToDbDictionary("INFRA_PLANTCODE", m_txtPlantCode.Text);
            AnpPromptMng.WriteToDbDictionary("INFRA_DRONECODE", m_txtDroneCode.Text);
            AnpPromptMng.WriteToDbDictionary("INFRA_FLIGHTCODE", m_txtFlightCode.Text);
            AnpPromptMng.WriteToDbDictionary(csKeySelectImage + "_NOTE1", m_txtNote1.Text);

        }

        private void m_btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void m_btnSelHotSpot_Click(object sender, EventArgs e)
        {

        }

        private void M_pctImage_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// With no tool active, this restores the ImageBox panning that MouseMove switches off
        /// while a tool is active. In every case it ends any drag. _currentTool is not cleared
        /// after a drag, so the tool stays active for later moves.
        /// </summary>
        private void M_pctImage_MouseUp(object sender, MouseEventArgs e)
        {
            if (_currentTool == MeasurmentTool.None)
            {
                m_pctImage.IsPanning = false;
                m_pctImage.AutoPan = true;
                _tracker.Reset();
                return;
            }

            _tracker.Reset();
        }

        /// <summary>
        /// Runs on every mouse move. It repaints, converts the cursor to image pixels, and shows
        /// the temperature there. While a tool is active it updates the cursor shape or drags the
        /// grabbed measurement, re-reads the reference and reclassifies the spots. Finally it shows
        /// the coordinate.
        /// </summary>
        private void M_pctImage_MouseMove(object sender, MouseEventArgs e)
        {
            this.Invalidate();                      // Notify to form, to repaint the indicators
            this.Update();
            this.Refresh();

            bool isPanning = m_pctImage.IsPanning;
            bool splitterPan = m_pctImage.AutoPan;
            Point panningPos = e.Location;
            GainOffset gainOffset = new GainOffset(m_pctImage.ClientRectangle,m_cThermalImage);

            double posX = Convert.ToDouble(e.X);
            double posY = Convert.ToDouble(e.Y);
            // AutoScrollPosition is zero or negative, so subtracting it adds the scrolled
            // distance; the viewport origin is then removed and the result divided by the zoom
            // percentage. Example: e.X 250, scroll -100, viewport X 10, zoom 200 gives (250 + 100
            // - 10) * 100 / 200 = 170.
            posX = posX - Convert.ToDouble(m_pctImage.AutoScrollPosition.X) - m_pctImage.GetImageViewPort().X;
            posX = posX * 100 / Convert.ToDouble(m_pctImage.Zoom); 


            posY = posY - Convert.ToDouble(m_pctImage.AutoScrollPosition.Y) - m_pctImage.GetImageViewPort().Y ;
            posY = posY * 100 / Convert.ToDouble(m_pctImage.Zoom);

            m_dPanX = posX;
            m_dPanY = posY;

            // Convert.ToInt32 on a double rounds halves to the even integer, so 170.5 becomes 170
            // and 171.5 becomes 172.
            Point coord = new Point(Convert.ToInt32(m_dPanX), Convert.ToInt32(m_dPanY));


            ThermalValue t_value = m_cThermalImage.GetValueAt(new Point(Convert.ToInt32(m_dPanX), Convert.ToInt32(m_dPanY)));
            int nOffsetX = 10;
            int nOffsetY = -20;
            // The tooltip is drawn 10 pixels right of and 20 pixels above the cursor, so it does
            // not sit under the pointer.
            panningPos.Offset(new Point(nOffsetX, nOffsetY));
            m_cTooltip.Show(t_value.Value.ToString("F02"), m_pctImage, panningPos);

            // With a tool active, panning is switched off so that the drag moves measurements
            // instead of the view. When no drag is under way, HitTest is called only for its side
            // effect on the cursor shape, and its outputs are discarded.
            if (_currentTool != MeasurmentTool.None)
            {
                m_pctImage.AutoPan = false;
                m_pctImage.IsPanning = false;
                
                if (_tracker.isTracking == false)
                {
                    int index = 0;
                    MeasurmentTool measureType = MeasurmentTool.None;
                    TrackerHit tracker = TrackerHit.hitNothing;
                    HitTest(coord, ref index, ref measureType, ref tracker);
                }
                else
                {
                    TrackSymbol(coord);
                }

                // The reference follows the last rectangle on every move, so dragging or resizing
                // the reference area updates the classification live.
                if(m_cThermalImage.Measurements.MeasurementRectangles.Count() > 0)
                DRefTemperature = m_cThermalImage.Measurements.MeasurementRectangles[m_cThermalImage.Measurements.MeasurementRectangles.Count - 1].Average.Value;

                ShowInfoTemperature();
            }


            // Puts back the panning state read at the start, so the tool branch's override lasts
            // only for this handler; AutoPan stays off.
            m_pctImage.IsPanning = isPanning;
            m_lblInfoCoord.Text = "Coordinate: X " + m_dPanX.ToString("F0") + " Y " + m_dPanY.ToString("F0");
            m_lblInfoCoord.Update();
        }

        /// <summary>
        /// Arms the spot tool. The next click in the image adds a spot at the last mouse-move
        /// position.
        /// </summary>
        private void m_btnAddMeasure_Click(object sender, EventArgs e)
        {
            _currentTool = MeasurmentTool.Spot;
            this.BAddMeasure = true;
        }

        /// <summary>
        /// Arms removal. The tool is set to Spot, but MouseDown removes either a spot or a
        /// rectangle, depending on what HitTest finds.
        /// </summary>
        private void m_btnRemoveMeasure_Click(object sender, EventArgs e)
        {
            _currentTool = MeasurmentTool.Spot;
            this.BRemoveMeasure = true;
        }


        /// <summary>
        /// Half-open test: the left and top edges are inside, the right and bottom edges are not.
        /// For a rectangle (0,0,640,512), the point (639,511) is inside and (640,0) is not.
        /// </summary>
        static bool IsInsideRect(Rectangle rect, Point pt)
        {
            bool bInside = false;

            if (pt.X >= rect.X && pt.X < (rect.X + rect.Width)
                && pt.Y >= rect.Y && pt.Y < (rect.Y + rect.Height))
            {
                bInside = true;
            }

            return bInside;
        }

        /// <summary>
        /// Returns how far to shift a box spanning upperLeft to lowerRight for a cursor at pos,
        /// measured from _tracker.prevPos. If the cursor is outside the image, the box is snapped
        /// against the edge or corner nearest the cursor. Finally, any axis whose motion has not
        /// yet passed the drag's grab point is zeroed.
        /// </summary>
        Point ComputeDelta(Point upperLeft, Point lowerRight, Point pos)
        {
            Point delta = new Point();
            Rectangle rectPic = new Rectangle(0, 0, m_cThermalImage.Width, m_cThermalImage.Height);

            bool isInside = IsInsideRect(rectPic, pos);

            // Location OK
            if (isInside)
            {
                // Cursor inside the image: the delta is the motion since the last applied
                // position. It is corrected per axis only if either shifted corner would leave the
                // image.
                delta = SubPoints(pos, _tracker.prevPos);
                bool isInside1 = IsInsideRect(rectPic, AddPoints(upperLeft, delta));
                bool isInside2 = IsInsideRect(rectPic, AddPoints(lowerRight, delta));

                // Out of the range ?
                if (isInside1 == false || isInside2 == false)
                {
                    Point topLeft = new Point(0, 0);
                    Point bottomRight = new Point(m_cThermalImage.Width - 1, m_cThermalImage.Height - 1);     // Image maximum resolution

                    // When the shifted left edge would go below 0, this becomes the larger of 0
                    // and a negative sum, which is 0. For example, upperLeft.X 2 and delta.X -5
                    // give Max(0, -3) = 0, so the box stays put on X.
                    if ((topLeft.X > (upperLeft.X + delta.X)))
                    {
                        delta.X = Math.Max(topLeft.X, upperLeft.X + delta.X);
                    }

                    if ((topLeft.Y > (upperLeft.Y + delta.Y)))
                    {
                        delta.Y = Math.Max(topLeft.Y, upperLeft.Y + delta.Y);
                    }

                    // When the shifted right edge would pass the last column, the sum is positive,
                    // so Min(0, sum) sets delta.X to 0. On a 640-wide image, lowerRight.X 637 plus
                    // 5 gives 642 > 639, so delta.X = 0.
                    if ((bottomRight.X) < (lowerRight.X + delta.X))
                    {
                        delta.X = Math.Min(0, lowerRight.X + delta.X);
                    }

                    if ((bottomRight.Y) < (lowerRight.Y + delta.Y))
                    {
                        delta.Y = Math.Min(0, lowerRight.Y + delta.Y);
                    }
                }
            }
            // Some else's position
            else
            {
                // Cursor outside the image: it is sorted into four corner regions and four side
                // regions. Corners snap the box flush into that corner. Sides clamp the motion
                // along the side and snap the other axis flush to it. Comparisons are strict, so a
                // position such as X < 0 with Y exactly 0 matches no branch and delta stays (0,0).
                Point topLeft = new Point(0, 0);
                Point bottomRight = new Point(m_cThermalImage.Width - 1, m_cThermalImage.Height - 1);     // Image maximum resolution

                // Position in the range outside of the left top corner
                if (pos.X < topLeft.X && pos.Y < topLeft.Y)
                {
                    // Top-left region: the delta moves upperLeft exactly onto (0,0).
                    delta = SubPoints(topLeft, upperLeft);
                }
                // Top side out of the range
                else if (pos.X > topLeft.X && pos.X < bottomRight.X && pos.Y < topLeft.Y)
                {
                    // Top side: horizontal motion is kept, but clamped so that neither end passes
                    // the left or right edge. The box is pulled up so its top row is row 0.
                    delta = SubPoints(pos, _tracker.prevPos);

                    if ((upperLeft.X + delta.X) < topLeft.X)
                    {
                        delta.X = topLeft.X - upperLeft.X;
                    }

                    if ((lowerRight.X + delta.X) > bottomRight.X)
                    {
                        delta.X = bottomRight.X - lowerRight.X;
                    }

                    delta.Y = topLeft.Y - upperLeft.Y; ;
                }
                // Position in the range outside of the right top corner
                else if (pos.X > bottomRight.X && pos.Y < topLeft.Y)
                {
                    delta.X = bottomRight.X - lowerRight.X;
                    delta.Y = topLeft.Y - upperLeft.Y;
                }
                // Right side out of the range
                else if (pos.X > bottomRight.X && pos.Y > topLeft.Y && pos.Y < bottomRight.Y)
                {
                    // Right side: vertical motion is kept, but clamped to the top and bottom
                    // edges. The box is pushed so its last column is Width - 1.
                    delta = SubPoints(pos, _tracker.prevPos);

                    if ((upperLeft.Y + delta.Y) < topLeft.Y)
                    {
                        delta.Y = topLeft.Y - upperLeft.Y;
                    }

                    if ((lowerRight.Y + delta.Y) > bottomRight.Y)
                    {
                        delta.Y = bottomRight.Y - lowerRight.Y;
                    }

                    delta.X = bottomRight.X - lowerRight.X;
                }
                // Position in the range outside of the right bottom corner
                else if (pos.X > bottomRight.X && pos.Y > bottomRight.Y)
                {
                    delta = SubPoints(bottomRight, lowerRight);
                }
                // Bottom side out of the range
                else if (pos.X > topLeft.X && pos.X < bottomRight.X && pos.Y > bottomRight.Y)
                {
                    // Bottom side: mirror of the top case. Horizontal motion is clamped and the
                    // last row is snapped to Height - 1.
                    delta = SubPoints(pos, _tracker.prevPos);

                    if ((upperLeft.X + delta.X) < topLeft.X)
                    {
                        delta.X = topLeft.X - upperLeft.X;
                    }

                    if ((lowerRight.X + delta.X) > bottomRight.X)
                    {
                        delta.X = bottomRight.X - lowerRight.X;
                    }

                    delta.Y = bottomRight.Y - lowerRight.Y;
                }
                // Position in the range outside of the left bottom corner
                else if (pos.X < topLeft.X && pos.Y > bottomRight.Y)
                {
                    delta.X = topLeft.X - upperLeft.X;
                    delta.Y = bottomRight.Y - lowerRight.Y;
                }
                // Left side out of the range
                else if (pos.X < topLeft.X && pos.Y > topLeft.Y && pos.Y < bottomRight.Y)
                {
                    // Left side: mirror of the right case. Vertical motion is clamped and the
                    // first column is snapped to 0.
                    delta = SubPoints(pos, _tracker.prevPos);

                    if ((upperLeft.Y + delta.Y) < topLeft.Y)
                    {
                        delta.Y = topLeft.Y - upperLeft.Y;
                    }

                    if ((lowerRight.Y + delta.Y) > bottomRight.Y)
                    {
                        delta.Y = bottomRight.Y - lowerRight.Y;
                    }

                    delta.X = topLeft.X - upperLeft.X;
                }
            }

            // hitPos moves with the box, so it marks the grabbed point. After the box has been
            // held at an edge, it does not move back until the cursor returns past that point,
            // which keeps the grab point under the cursor.
            bool isPassingX = IsPassingMoveBoundaryX(pos);
            bool isPassingY = IsPassingMoveBoundaryY(pos);

            if (isPassingX == false)
            {
                delta.X = 0;
            }

            if (isPassingY == false)
            {
                delta.Y = 0;
            }

            return delta;
        }

        /// <summary>
        /// The direction is taken from prevPos, and no horizontal motion counts as leftward.
        /// Example: prevPos.X 50, pos.X 55 and hitPos.X 52 return true; with hitPos.X 60 they
        /// return false.
        /// </summary>
        bool IsPassingMoveBoundaryX(Point pos)
        {
            if (pos.X > _tracker.prevPos.X)		// To move right
            {
                if (pos.X > _tracker.hitPos.X)		// If passing its mouse drag started position, allow to move X point
                {
                    return true;
                }
            }
            else								// To move left
            {
                if (pos.X < _tracker.hitPos.X)		// If passing its mouse drag started position, allow to move X point
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same as the X test for the vertical axis; no vertical motion counts as downward.
        /// </summary>
        bool IsPassingMoveBoundaryY(Point pos)
        {
            if (pos.Y < _tracker.prevPos.Y)		// To move up
            {
                if (pos.Y < _tracker.hitPos.Y)		// If passing its mouse drag started position, allow to move Y point
                {
                    return true;
                }
            }
            else								// To move down
            {
                if (pos.Y > _tracker.hitPos.Y)		// If passing its mouse drag started position, allow to move Y point
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clamps to the pixel range of the image. On a 640x512 image, (-4, 700) becomes (0, 511).
        /// </summary>
        Point ClipPoint(Point pos)
        {
            return new Point(Math.Min(Math.Max(pos.X, 0), m_cThermalImage.Width - 1),
                Math.Min(Math.Max(pos.Y, 0), m_cThermalImage.Height - 1));
        }

        static Point AddPoints(Point pt1, Point pt2)
        {
            return new Point(pt1.X + pt2.X, pt1.Y + pt2.Y);
        }

        static Point SubPoints(Point pt1, Point pt2)
        {
            return new Point(pt1.X - pt2.X, pt1.Y - pt2.Y);
        }

        /// <summary>
        /// Applies a drag step to the measurement chosen by _tracker. Spots follow the cursor,
        /// clipped to the image. Rectangles move or resize according to the grabbed handle, limited
        /// by ComputeDelta. Lines move one endpoint or shift as a whole.
        /// </summary>
        void TrackSymbol(Point point)
        {
            // Returns early when the cursor is on the same pixel, so repeated move events with no
            // pixel change cost nothing and leave prevPos unchanged.
            if (_tracker.prevPos.X == point.X && _tracker.prevPos.Y == point.Y)
            {
                return;
            }

            Rectangle rectPic = new Rectangle(0, 0, m_cThermalImage.Width, m_cThermalImage.Height);

            if (_tracker.tool == MeasurmentTool.Spot)
            {
                MeasurementSpot Spot = m_cThermalImage.Measurements.MeasurementSpots[_tracker.index];

                if (IsInsideRect(rectPic, point))
                {
                    Spot.X = point.X;
                    Spot.Y = point.Y;
                }
                else
                {
                    Point p = ClipPoint(point);
                    Spot.X = p.X;
                    Spot.Y = p.Y;
                }
            }
            else if (_tracker.tool == MeasurmentTool.Area)
            {
                if (m_cThermalImage.Measurements.MeasurementRectangles.Count == 0)
                    return;

                MeasurementRectangle Rect = m_cThermalImage.Measurements.MeasurementRectangles[_tracker.index];
                // lowerRight is the last pixel inside the rectangle. Location (10,20) with size
                // 30x40 gives (39,59).
                Point lowerRight = new Point(Rect.Location.X + Rect.Width - 1, Rect.Location.Y + Rect.Height - 1);
                Point delta = ComputeDelta(Rect.Location, lowerRight, point);


                // Top-left handle: Location moves by the delta and the size shrinks by the same
                // amount, which keeps the bottom-right corner fixed. Example: Location (10,10),
                // size 20x20 and delta (5,-3) give Location (15,7) and size 15x23.
                if (_tracker.tracker == TrackerHit.hitTopLeft)
                {
                    Rect.Location = new Point(Rect.Location.X + delta.X, Rect.Location.Y + delta.Y);
                    Rect.Width -= delta.X;
                    Rect.Height -= delta.Y;

                    // When the drag crosses the opposite edges, the size is made positive and the
                    // handle switches to the mirrored one, so further motion keeps resizing from
                    // the other side. Each corner and edge case below follows the same rule.
                    if (Rect.Width < 0 && Rect.Height < 0)		// Changed both to left top side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitBottomRight;
                    }
                    else if (Rect.Width < 0)								// Changed width only to left side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        _tracker.tracker = TrackerHit.hitTopRight;
                    }
                    else if (Rect.Height < 0)								// Changed height only to top side
                    {
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitBottomLeft;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitTop)
                {
                    Rect.Location = new Point(Rect.Location.X, Rect.Location.Y + delta.Y);
                    Rect.Height -= delta.Y;

                    if (Rect.Height < 0)								// Changed height only to top side
                    {
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitBottom;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitTopRight)
                {
                    Rect.Location = new Point(Rect.Location.X, Rect.Location.Y + delta.Y);
                    Rect.Width += delta.X;
                    Rect.Height -= delta.Y;

                    if (Rect.Width < 0 && Rect.Height < 0)		// Changed both to left top side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitBottomLeft;
                    }
                    else if (Rect.Width < 0)								// Changed width only to left side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        _tracker.tracker = TrackerHit.hitTopLeft;
                    }
                    else if (Rect.Height < 0)								// Changed height only to top side
                    {
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitBottomRight;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitRight)
                {
                    Rect.Width += delta.X;
                    if (Rect.Width < 0)									// Changed width only to right side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        _tracker.tracker = TrackerHit.hitLeft;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitBottomRight)
                {
                    Rect.Width += delta.X;
                    Rect.Height += delta.Y;

                    if (Rect.Width < 0 && Rect.Height < 0)		// Changed both to left top side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitTopLeft;
                    }
                    else if (Rect.Width < 0)								// Changed width only to left side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        _tracker.tracker = TrackerHit.hitBottomLeft;
                    }
                    else if (Rect.Height < 0)								// Changed height only to top side
                    {
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitTopRight;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitBottom)
                {
                    Rect.Height += delta.Y;
                    if (Rect.Height < 0)							// Changed height only to bottom side
                    {
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitTop;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitBottomLeft)
                {
                    Rect.Location = new Point(Rect.Location.X + delta.X, Rect.Location.Y);
                    Rect.Width -= delta.X;
                    Rect.Height += delta.Y;

                    if (Rect.Width < 0 && Rect.Height < 0)		// Changed both to left top side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitTopRight;
                    }
                    else if (Rect.Width < 0)								// Changed width only to left side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        _tracker.tracker = TrackerHit.hitBottomRight;
                    }
                    else if (Rect.Height < 0)								// Changed height only to top side
                    {
                        Rect.Height = Math.Abs(Rect.Height);
                        _tracker.tracker = TrackerHit.hitTopLeft;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitLeft)
                {
                    Rect.Location = new Point(Rect.Location.X + delta.X, Rect.Location.Y);
                    Rect.Width -= delta.X;
                    if (Rect.Width < 0)									// Changed width only to left side
                    {
                        Rect.Width = Math.Abs(Rect.Width);
                        _tracker.tracker = TrackerHit.hitRight;
                    }
                }
                else if (_tracker.tracker == TrackerHit.hitMiddle)
                {
                    // Middle hit: the whole rectangle is shifted and its size is unchanged.
                    Rect.Location = new Point(Rect.Location.X + delta.X, Rect.Location.Y + delta.Y);
                }

                // hitPos is shifted by the applied delta so it stays on the same point of the
                // rectangle, which is what the passing-boundary tests compare against.
                _tracker.hitPos = AddPoints(_tracker.hitPos, delta);
            }
            else if (_tracker.tool == MeasurmentTool.Line)
            {
                MeasurementLine line = m_cThermalImage.Measurements.MeasurementLines[_tracker.index];

                if (_tracker.tracker == TrackerHit.hitStart)
                {
                    line.Start = ClipPoint(point);
                }
                else if (_tracker.tracker == TrackerHit.hitEnd)
                {
                    line.End = ClipPoint(point);
                }
                else
                {
                    // The line's bounding box, from the smaller coordinates to the larger.
                    // ComputeDelta limits the shift so both endpoints stay inside the image, and
                    // the same delta is applied to both ends.
                    Point lt = new Point(Math.Min(line.Start.X, line.End.X), Math.Min(line.Start.Y, line.End.Y));
                    Point rb = new Point(lt.X + Math.Abs(line.Start.X - line.End.X), lt.Y + Math.Abs(line.Start.Y - line.End.Y));
                    Point delta = ComputeDelta(lt, rb, point);
                    Point pt1 = new Point(line.Start.X + delta.X, line.Start.Y + delta.Y);
                    Point pt2 = new Point(line.End.X + delta.X, line.End.Y + delta.Y);
                    line.Start = pt1;
                    line.End = pt2;
                    _tracker.hitPos = AddPoints(_tracker.hitPos, delta);
                }
            }

            // Recorded only after a step has been applied, so the next ComputeDelta measures
            // motion from this pixel.
            _tracker.prevPos = point;
            this.Update();
        }

        /// <summary>
        /// A 6x6 grab square around a handle. With the half-open test, (100,50) covers x 97 to 102
        /// and y 47 to 52.
        /// </summary>
        static Rectangle PadHitArea(Point pt)
        {
            return new Rectangle(pt.X - 3, pt.Y - 3, 6, 6);
        }

        /// <summary>
        /// Finds what lies under a point: each spot's 10x10 box (X-5 to X+4) first, then for each
        /// rectangle the handles in the order top-left, top, top-right, right, bottom-right,
        /// bottom, bottom-left, left, and finally its interior. The first match sets the cursor,
        /// hit, tool and index and returns true. With no match it returns false and sets index to
        /// -1.
        /// </summary>
        bool HitTest(Point point, ref int index, ref MeasurmentTool cTool, ref TrackerHit hit)
        {
            index = 0;
            foreach (MeasurementSpot Spot in m_cThermalImage.Measurements.MeasurementSpots)
            {
                if (IsInsideRect(
                    new Rectangle(new Point(Spot.X - 5, Spot.Y - 5), new Size(10, 10)), point))
                {
                    this.Cursor = Cursors.SizeAll;
                    hit = TrackerHit.hitMiddle;
                    cTool = MeasurmentTool.Spot;
                    index = index;
                    return true;
                }
                ++index;
            }

            // The index restarts because it addresses MeasurementRectangles, not MeasurementSpots.
            // Callers must pick the list that matches cTool.
            index = 0;
            foreach (MeasurementRectangle Rect in m_cThermalImage.Measurements.MeasurementRectangles)
            {
                if (IsInsideRect(PadHitArea(Rect.Location), point))
                {
                    this.Cursor = Cursors.SizeNWSE;
                    index = index;
                    hit = TrackerHit.hitTopLeft;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                if (IsInsideRect(PadHitArea(new Point(Rect.Location.X + Rect.Width / 2, Rect.Location.Y)), point))
                {
                    this.Cursor = Cursors.SizeNS;
                    index = index;
                    hit = TrackerHit.hitTop;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                // The right-side handles sit at Location.X + Width, one column past the last pixel
                // that TrackSymbol computes as lowerRight.
                if (IsInsideRect(PadHitArea(new Point(Rect.Location.X + Rect.Width, Rect.Location.Y)), point))
                {
                    this.Cursor = Cursors.SizeNESW;
                    index = index;
                    hit = TrackerHit.hitTopRight;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                if (IsInsideRect(PadHitArea(new Point(Rect.Location.X + Rect.Width, Rect.Location.Y + Rect.Height / 2)), point))
                {
                    this.Cursor = Cursors.SizeWE;
                    index = index;
                    hit = TrackerHit.hitRight;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                if (IsInsideRect(PadHitArea(new Point(Rect.Location.X + Rect.Width, Rect.Location.Y + Rect.Height)), point))
                {
                    this.Cursor = Cursors.SizeNWSE;
                    index = index;
                    hit = TrackerHit.hitBottomRight;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                if (IsInsideRect(PadHitArea(new Point(Rect.Location.X + Rect.Width / 2, Rect.Location.Y + Rect.Height)), point))
                {
                    this.Cursor = Cursors.SizeNS;
                    index = index;
                    hit = TrackerHit.hitBottom;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                if (IsInsideRect(PadHitArea(new Point(Rect.Location.X, Rect.Location.Y + Rect.Height)), point))
                {
                    this.Cursor = Cursors.SizeNESW;
                    index = index;
                    hit = TrackerHit.hitBottomLeft;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                if (IsInsideRect(PadHitArea(new Point(Rect.Location.X, Rect.Location.Y + Rect.Height / 2)), point))
                {
                    this.Cursor = Cursors.SizeWE;
                    index = index;
                    hit = TrackerHit.hitLeft;
                    cTool = MeasurmentTool.Area;
                    return true;
                }

                // The interior is tested only after all eight handles, so a press near an edge
                // resizes instead of moving. On a small rectangle the handles overlap, and the
                // earlier handle in the order wins.
                if (IsInsideRect(new Rectangle(Rect.Location, new Size(Rect.Width, Rect.Height)), point))
                {
                    this.Cursor = Cursors.SizeAll;
                    index = index;
                    hit = TrackerHit.hitMiddle;
                    cTool = MeasurmentTool.Area;
                    return true;
                }
                ++index;
            }


            // Nothing found
            this.Cursor = Cursors.Arrow;
            hit = TrackerHit.hitNothing;
            index = -1;
            return false;
        }

        /// <summary>
        /// First saves the grid into the shared classification list so that edits take effect, then
        /// zeroes every count cell. For each spot it compares the spot's temperature with the
        /// reference, stores the results under per-image keys, and adds one to the count of the
        /// class returned. Each spot overwrites the same keys, so the last spot's values remain.
        /// </summary>
        public void ShowInfoTemperature()
        {
            SaveThermalClassification();
            for (int i = 0; i < m_cGridViewClass.Rows.Count; i++)
            {
                m_cGridViewClass.Rows[i].Cells[0].Value = 0;
            }

            int nClassNum = -1;
            double dTemperature = 0;
            string csTemperature = string.Empty;
            string csClass = string.Empty;
            // Runs only with more than one measurement in total. One spot plus the reference
            // rectangle qualifies; a single measurement leaves all counts at 0.
            if ( m_cThermalImage.Measurements.Count > 1)
            {
                for (int i = 0; i < m_cThermalImage.Measurements.MeasurementSpots.Count(); i++)
                {
                    dTemperature = m_cThermalImage.Measurements.MeasurementSpots[i].Value.Value;

                    // Example: spot 68.40 and reference 41.15 give a delta of 27.25. With no
                    // reference (-1), a 30.00 spot gives 31.00.
                    double dThermalDelta = Math.Abs(dTemperature - DRefTemperature);

                    m_lblMediumTemperature.Text = "Medium Temperature: " + DRefTemperature.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);


                    string csKeyImage = Path.GetFileName(m_csSelectedImage);
                    AnpPromptMng.WriteToDbDictionary(csKeyImage + "_DT", dThermalDelta.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    AnpPromptMng.WriteToDbDictionary(csKeyImage + "_MEDIA", DRefTemperature.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    AnpPromptMng.WriteToDbDictionary(csKeyImage + "_HS", dTemperature.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));

                    // The class name is stored and counted only when ClassifyByDeltaTemp reports
                    // success.
                    if (AnpPromptMng.ClassifyByDeltaTemp(dThermalDelta, ref csTemperature, ref nClassNum, ref csClass))
                    {
                        AnpPromptMng.WriteToDbDictionary(csKeyImage + "_CLASS", csClass);
                        // nClassNum is used directly as a grid row index, so it must be below
                        // Rows.Count. The cell may hold 0 or a numeric string, and Convert.ToInt32
                        // accepts both.
                        int nValue = Convert.ToInt32(m_cGridViewClass.Rows[nClassNum].Cells[0].Value);
                        nValue += 1;
                        m_cGridViewClass.Rows[nClassNum].Cells[0].Value = nValue.ToString();
                    }
                }
                m_lblInfoClass.Text = string.Empty;
            }
            else
            {
                m_lblInfoClass.Text = "";
            }
                

        }

        /// <summary>
        /// Acts at the last mouse-move pixel, not at e.Location. The steps run in order: pending
        /// add, hit test to start a drag, pending removal, then refresh of the classification, the
        /// image and the scale.
        /// </summary>
        private void m_pctImage_MouseDown(object sender, MouseEventArgs e)
        {
            Point point = e.Location;
            GainOffset gainOffset = new GainOffset(m_pctImage.ClientRectangle,m_cThermalImage);

            Point pos = new Point(Convert.ToInt32(m_dPanX), Convert.ToInt32(m_dPanY));

            if (this.BAddMeasure)
            {
                switch (_currentTool)
                {
                    case MeasurmentTool.Spot:
                        {
                            // The spot is added at the click pixel. Clearing the flag makes later
                            // clicks select or drag instead of adding.
                            m_cThermalImage.Measurements.Add(pos);
                            this.BAddMeasure = false;

                        }
                        break;
                    case MeasurmentTool.Area:
                        {
                            // The reference area starts as a 1x1 rectangle at the click, and its
                            // average becomes the reference at once. Unless a spot lies within 5
                            // pixels, the HitTest below then lands on the new rectangle's top-left
                            // handle, so the same press starts a resize drag.
                            if (!_tracker.isTracking)
                            {
                                Rectangle rect = new Rectangle(pos, new Size(1, 1));
                                m_cThermalImage.Measurements.Add(rect);
                                DRefTemperature = m_cThermalImage.Measurements.MeasurementRectangles[m_cThermalImage.Measurements.MeasurementRectangles.Count - 1].Average.Value;
                                this.BAddMeasure = false;
                            }
                        }
                        break;
                }
            }

            int index = 0;
            MeasurmentTool measureType = MeasurmentTool.None;
            TrackerHit tracker = TrackerHit.hitNothing;
            // Starts a drag. prevPos and hitPos both begin at the press pixel, and _currentTool
            // takes the hit's tool so MouseMove treats the drag as active.
            if (HitTest(pos, ref index, ref measureType, ref tracker))
            {
                _tracker.isTracking = true;
                _tracker.index = index;
                _tracker.tool = measureType;
                _tracker.tracker = tracker;
                _tracker.prevPos = pos;
                _tracker.hitPos = pos;
                _currentTool = measureType;
            }

            // Removal mode ends after one click even when HitTest finds nothing. The index
            // returned is a position in the list that matches the type found.
            if (this.BRemoveMeasure)
            {
                if (HitTest(pos, ref index, ref measureType, ref tracker))
                {
                    if (measureType == MeasurmentTool.Spot)
                    {
                        m_cThermalImage.Measurements.Remove(m_cThermalImage.Measurements.MeasurementSpots[index]);
                    }
                    else if (measureType == MeasurmentTool.Area)
                    {
                        m_cThermalImage.Measurements.Remove(m_cThermalImage.Measurements.MeasurementRectangles[index]);
                    }
                }
                _currentTool = MeasurmentTool.None;
                this.BRemoveMeasure = false;
                m_pctImage.Image = Image();
                m_pctImage.Update();

            }
            ShowInfoTemperature();
            m_pctImage.Image = Image();
            UpdateScale();
            this.Update();
        }

        /// <summary>
        /// Saves the grid, marks the OK path so FormClosing writes the outputs, and then closes the
        /// dialog.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            SaveThermalClassification();
            m_bOk = true;
            Close();
        }



        /// <summary>
        /// Sets the tool to Area before the check, so the tool changes even when the message is
        /// shown. Otherwise the next click adds the reference rectangle.
        /// </summary>
        private void m_btnAddRefTemp_Click(object sender, EventArgs e)
        {
            _currentTool = MeasurmentTool.Area;
            if (NIndexRefTemp != -1)
            {
                MessageBox.Show("Reference temperature already exist");
                return;
            }



            this.BRefTemperature = true;
            this.BAddMeasure = true;
        }

        /// <summary>
        /// Removes the last rectangle, the one the reference is read from, and resets the reference
        /// to -1. The removal fires Changed, which redraws the image.
        /// </summary>
        private void m_btnRemoveTempRef_Click(object sender, EventArgs e)
        {
            if (m_cThermalImage.Measurements.MeasurementRectangles.Count == 0)
            {
                MessageBox.Show("First add the reference temperature");
                return;
            }

            m_cThermalImage.Measurements.Remove(m_cThermalImage.Measurements.MeasurementRectangles[m_cThermalImage.Measurements.MeasurementRectangles.Count - 1]);
            this.BRefTemperature = true;
            this.BRemoveMeasure = false;
            NIndexRefTemp = -1;
            DRefTemperature = -1;

        }

        /// <summary>
        /// Rebuilds the grid with one row per classification: an empty count cell, which
        /// ShowInfoTemperature sets to 0, the name, and the temperature with two decimals in
        /// invariant culture. Rows.Clear keeps repeated calls from adding duplicate rows.
        /// </summary>
        void LoadThermalClassification()
        {
            m_cGridViewClass.Rows.Clear();
            foreach (Class.InfraPro.CIPClassificationObj cInfoSupport in AnpPromptMng.m_cListClassifications)
            {
                DataGridViewRow row = new DataGridViewRow();
                DataGridViewTextBoxCell dataGridViewHotSpot = new DataGridViewTextBoxCell();
                row.Cells.Add(dataGridViewHotSpot);
                dataGridViewHotSpot = new DataGridViewTextBoxCell();
                row.Cells.Add(dataGridViewHotSpot);

                dataGridViewHotSpot = new DataGridViewTextBoxCell();
                row.Cells.Add(dataGridViewHotSpot);

                row.Cells[1].Value = cInfoSupport.Name;
                row.Cells[2].Value = cInfoSupport.Temperature.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);

                m_cGridViewClass.Rows.Add(row);
            }
        }

        /// <summary>
        /// Replaces the shared list with every grid row that has both a name and a temperature; a
        /// row missing either is skipped. The list is then persisted. This runs on every
        /// ShowInfoTemperature call as well as on OK.
        /// </summary>
        void SaveThermalClassification()
        {
            AnpPromptMng.m_cListClassifications.Clear();
            foreach (DataGridViewRow dataGridViewRow in m_cGridViewClass.Rows)
            {
                if (dataGridViewRow.Cells[1].Value != null && dataGridViewRow.Cells[2].Value != null)
                {
                    Class.InfraPro.CIPClassificationObj classificationObj = new Class.InfraPro.CIPClassificationObj();

                    classificationObj.Name = dataGridViewRow.Cells[1].Value.ToString();
                    classificationObj.Temperature = AnpCommon.ConvertToDouble(dataGridViewRow.Cells[2].Value.ToString());

                    AnpPromptMng.m_cListClassifications.Add(classificationObj);
                }
            }
            AnpPromptMng.SaveThermalClassification();
        }

        /// <summary>
        /// Writes the measurements as XML to the image's folder under its name plus _classify.dat;
        /// for example, IMG_1.jpg gives IMG_1_classify.dat, and FileMode.Create overwrites any
        /// older file. The layout is IMAGE with a NAME attribute, then SPOTS with X and Y per SPOT,
        /// then AREAS with X, Y, WIDTH and HEIGHT per AREA.
        /// </summary>
        void SaveMeasure()
        {
            string csName = System.IO.Path.GetFileName(m_csSelectedImage);
            string csNameWithout = System.IO.Path.GetFileNameWithoutExtension(m_csSelectedImage);
            System.IO.FileStream fileStream = new System.IO.FileStream(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_csSelectedImage), csNameWithout + "_classify.dat"), FileMode.Create);
            System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(fileStream, System.Text.Encoding.UTF8);

            //save spot
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("IMAGE");
            xmlTextWriter.WriteAttributeString("NAME", csName);
            xmlTextWriter.WriteStartElement("SPOTS");

            for (int i = 0; i < m_cThermalImage.Measurements.MeasurementSpots.Count(); i++)
            {
                xmlTextWriter.WriteStartElement("SPOT");
                xmlTextWriter.WriteAttributeString("X", m_cThermalImage.Measurements.MeasurementSpots[i].X.ToString());
                xmlTextWriter.WriteAttributeString("Y", m_cThermalImage.Measurements.MeasurementSpots[i].Y.ToString());
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement("AREAS");
            for (int i = 0; i < m_cThermalImage.Measurements.MeasurementRectangles.Count(); i++)
            {
                xmlTextWriter.WriteStartElement("AREA");
                xmlTextWriter.WriteAttributeString("X", m_cThermalImage.Measurements.MeasurementRectangles[i].Rectangle.X.ToString());
                xmlTextWriter.WriteAttributeString("Y", m_cThermalImage.Measurements.MeasurementRectangles[i].Rectangle.Y.ToString());
                xmlTextWriter.WriteAttributeString("WIDTH", m_cThermalImage.Measurements.MeasurementRectangles[i].Rectangle.Width.ToString());
                xmlTextWriter.WriteAttributeString("HEIGHT", m_cThermalImage.Measurements.MeasurementRectangles[i].Rectangle.Height.ToString());
                xmlTextWriter.WriteEndElement();
            }

            // These two calls close AREAS and IMAGE, and Flush pushes the buffered XML into the
            // stream before it closes.
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.Flush();
            fileStream.Close();
        }

        /// <summary>
        /// Adds the saved points as spots and the saved rectangles as areas. Each addition fires
        /// Changed. When rectangles exist, the last one's average becomes the reference
        /// temperature.
        /// </summary>
        void LoadMeasure()
        {
            List<Point> points = null;
            List<Rectangle> rectangles = null;

            if (Class.CIPReportMngr.LoadMeasure(m_csSelectedImage, ref points, ref rectangles))
            {
                foreach (Point point in points)
                {
                    m_cThermalImage.Measurements.Add(point);
                }

                foreach (Rectangle rectangle in rectangles)
                {
                    m_cThermalImage.Measurements.Add(rectangle);
                }

                if (m_cThermalImage.Measurements.MeasurementRectangles.Count() > 0)
                    DRefTemperature = m_cThermalImage.Measurements.MeasurementRectangles[m_cThermalImage.Measurements.MeasurementRectangles.Count - 1].Average.Value;
            }
        }

        /// <summary>
        /// Runs on every close, but saves only after OK: the measurement file, a JPEG of the
        /// visible image region (_thumb.jpg), a JPEG of the colour bar (_Temp.jpg) and the survey
        /// fields. Cancel or the title-bar close writes nothing.
        /// </summary>
        private void CAnpInfraProClassifyHotSpotDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bOk)            //true solo se ho premuto il pulsante OK
            {
                //salvo le misure lette to dialog close
                SaveMeasure();

                string csName = System.IO.Path.GetFileName(m_csSelectedImage);
                string csNameWithout = System.IO.Path.GetFileNameWithoutExtension(m_csSelectedImage);

                string csDir = System.IO.Path.GetDirectoryName(m_csSelectedImage);
                string csOutFilePeque = System.IO.Path.Combine(csDir, csNameWithout + "_thumb.jpg");
                string csScaleFile = System.IO.Path.Combine(csDir, csNameWithout + "_Temp.jpg");

                // GetSourceImageRegion gives the part of the image currently in view at the
                // present zoom and scroll, in image pixels. It is copied at 1:1, so the thumbnail
                // matches that region's pixel size.
                Rectangle rect = m_pctImage.GetSourceImageRegion();

                using (Bitmap bitmap = new Bitmap(rect.Width, rect.Height))
                {

                    Rectangle rectOrigCopy = new Rectangle(0, 0, rect.Width, rect.Height);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.DrawImage(m_pctImage.Image,
                            rectOrigCopy,                      // destination rectangle
                            rect.X, rect.Y,          // upper-left corner of source rectangle
                            rectOrigCopy.Width,      // width of source rectangle
                            rectOrigCopy.Height,      // height of source rectangle
                            GraphicsUnit.Pixel);
                    }

                    bitmap.Save(csOutFilePeque, ImageFormat.Jpeg);
                }






                // The colour bar is copied at its own pixel size from UpdateScale's bitmap.
                rect = new Rectangle(0, 0, m_pctBoxScale.Image.Width, m_pctBoxScale.Image.Height);

                using (Bitmap bitmap = new Bitmap(rect.Width, rect.Height))
                {

                    Rectangle rectScale = new Rectangle(0, 0, rect.Width, rect.Height);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.DrawImage(m_pctBoxScale.Image,
                            rectScale,                      // destination rectangle
                            0, 0,          // upper-left corner of source rectangle
                            rect.Width,      // width of source rectangle
                            rect.Height,      // height of source rectangle
                            GraphicsUnit.Pixel);
                    }

                    bitmap.Save(csScaleFile, ImageFormat.Jpeg);
                }


                //save data to dwg
                SaveDataToDwg();


                m_bOk = false;
                e.Cancel = false;
            }
        }

        /// <summary>
        /// The new row has count, name and temperature all set to 0. Since none is null,
        /// SaveThermalClassification keeps it as a class named 0 at 0.00.
        /// </summary>
        private void m_btnAddRow_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewTextBoxCell dataGridViewHotSpot = new DataGridViewTextBoxCell();
            dataGridViewHotSpot.Value = 0;
            row.Cells.Add(dataGridViewHotSpot);

            dataGridViewHotSpot = new DataGridViewTextBoxCell();
            dataGridViewHotSpot.Value = 0;
            row.Cells.Add(dataGridViewHotSpot);

            dataGridViewHotSpot = new DataGridViewTextBoxCell();
            dataGridViewHotSpot.Value = 0;
            row.Cells.Add(dataGridViewHotSpot);
            dataGridViewHotSpot.Value = 0;

            m_cGridViewClass.Rows.Add(row);
        }

        /// <summary>
        /// Removes only whole selected rows. The shared list follows on the next
        /// SaveThermalClassification, which rebuilds it from the grid.
        /// </summary>
        private void m_btnDeleteRow_Click(object sender, EventArgs e)
        {
            if (m_cGridViewClass.SelectedRows.Count == 0)
            {
                MessageBox.Show("First select rows");
                return;
            }

            foreach (DataGridViewRow row in m_cGridViewClass.SelectedRows)
            {
                m_cGridViewClass.Rows.Remove(row);
            }
        }
    }

}
