/*
 * Edits sky settings (cumulus, cirrus and stratus clouds, wind, precipitation, location, date,
 * time and time zone) and stores them as extended data on an anonymous block in the drawing.
 * LoadFrame keeps the host form and fills the controls from the sky already stored in the
 * database, or leaves the designer defaults if none can be read. The button handler then writes
 * every control's value, as a string under the "VIRTUAL" application name with one key per
 * setting, onto a newly created block. LoadFrame must run before the button is used, because
 * saving sets the cursor on the stored form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using DOTNETARX;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Virtual
{
    public partial class RensavikSkyUc : UserControl
    {
        /// <summary>
        /// Host form whose cursor shows a wait state while saving; it stays null until LoadFrame is
        /// called.
        /// </summary>
        Form m_cParent = null;

        public RensavikSkyUc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Entry point after construction: the constructor only builds the controls, and this call
        /// both records the host form and loads the stored sky into them.
        /// </summary>
        public void LoadFrame(Form cParent)
        {
            m_cParent = cParent;

            LoadParameter();
        }

        /// <summary>
        /// The cursor goes to WaitCursor before SaveXData and back to Arrow after it. This uses
        /// m_cParent, so LoadFrame must already have run.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            m_cParent.Cursor = Cursors.WaitCursor;

            SaveXData();

            m_cParent.Cursor = Cursors.Arrow;
        }

        private void SaveXData()
        {
            ObjectId obId;

            // A new anonymous block named by RensavikCommon.SkyBlockName receives the data. If
            // creating it fails, nothing is written and the control values are simply left as they
            // are.
            if (RensavikPromptMng.CreateAnonymousBlock(RensavikCommon.SkyBlockName, out obId))
            {
                // Cumulus type code: 0 when Congestus is checked (or no other button is), 1 for
                // Mediocris, 2 for Cumulonimbus.
                int iValue;

                // CUMULUS Type
                iValue = 0;
                if (m_rbMediocris.Checked)
                {
                    iValue = 1;   //MEDIOCRIS
                }
                else if (m_rbCumuloni.Checked)
                {
                    iValue = 2;   //CUMULONIMBUS
                }
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCUMULUST", iValue.ToString());

                // CUMULUS Density
                decimal dValue;                
                // The control shows density as a whole percentage, but the stored value is a
                // fraction. For example, 45 in the control is stored as "0.45", and LoadParameter
                // multiplies by 100 to get 45 back.
                dValue = m_numCumDens.Value / 100;
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCUMULUSD", dValue.ToString());

                // CUMULUS Altitude
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCUMULUSA", m_numCumAlt.Value.ToString());

                // CUMULUS Enable
                if (m_ckCumEnabled.Checked == true)
                {
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCUMULUSE", "1");
                }
                else
                {
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCUMULUSE", "0");
                }

                // CIRRUS Type
                if (m_rbCirroCum.Checked)
                {
                    // Cirrus type code: "0" for Cirrocumulus, otherwise "1". Because the two radio
                    // buttons share a container, the else branch covers Fibratus.
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCIRRUST", "0");
                }
                else    //m_rbCirroFibr.Checked
                {
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCIRRUST", "1");
                }

                // CIRRUS Altitude
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCIRRUSA", m_numCirroAlt.Value.ToString());

                // CIRRUS Enabled
                if (m_ckCirroEnabled.Checked == true)
                {
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCIRRUSE", "1");
                }
                else
                {
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYCIRRUSE", "0");
                }

                // STRATUS Density
                dValue = m_numStartusDens.Value / 100;
                // Same percentage-to-fraction scaling as cumulus density: 80 becomes "0.8".
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYSTRATUSD", dValue.ToString());

                // STRATUS Altitude
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYSTRATUSA", m_numStartusAlt.Value.ToString());

                // STRATUS Enabled
                if (m_ckStratusEnabled.Checked == true)
                {
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYSTRATUSE", "1");
                }
                else
                {
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYSTRATUSE", "0");
                }

                // WIND Speed
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYWINDS", m_numWindSpeed.Value.ToString());

                // WIND Direction
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYWINDI", m_numWindDirect.Value.ToString());

                // PRECIPITATION Type
                if (m_cmbPrecType.SelectedItem != null)
                {
                    // The stored code is the combo's position, not its text. LoadParameter relies
                    // on this when it turns the enum back into a SelectedIndex.
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYPRECIPITATIONT", m_cmbPrecType.SelectedIndex.ToString());
                }
                else
                {
                    // With nothing selected, code "0", the first combo entry, is written.
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYPRECIPITATIONT", "0");
                }

                // PRECIPITATION Intensity
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYPRECIPITATIONI", m_numPrecInt.Value.ToString());

                // LOCATION Latitude
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYLOCATIONLAT", m_numLatitude.Value.ToString());

                // LOCATION Longitude
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYLOCATIONLONG", m_numLongitude.Value.ToString());

                // DATETIME DateYear
                DateTime myDate = m_dtDate.Value;
                // Year, month and day come from the date picker, while hour, minute and second
                // come from the separate time picker. For example, date 2008-09-01 with time
                // 14:30:05 writes 2008, 9, 1, 14, 30, 5 as six separate keys.
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMEDY", myDate.Year.ToString());

                // DATETIME DateMonth
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMEDM", myDate.Month.ToString());

                // DATETIME DateDay
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMEDD", myDate.Day.ToString());

                // DATETIME TimeHour
                myDate = m_dtTime.Value;
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMETH", myDate.Hour.ToString());

                // DATETIME TimeMinute
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMETM", myDate.Minute.ToString());

                // DATETIME TimeSecond
                Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMETS", myDate.Second.ToString());

                // DATETIME TimeZone
                if (m_cmbTimeZone.SelectedItem != null)
                {
                    // SelectedValue comes from the enum-typed "Value" column built in
                    // LoadTimeZoneCmb, so the cast yields the enum value for the chosen row. Its
                    // hash code is what gets written.
                    RensavikTimeZoneTypes tz = (RensavikTimeZoneTypes)m_cmbTimeZone.SelectedValue;
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMETYPE", tz.GetHashCode().ToString());
                }
                else
                {
                    // With no time zone selected, the string form of RensavikTimeZoneTypes.GMT is
                    // written under the same key.
                    Program.LandDocument.Database.SetXData(obId, "VIRTUAL", "SKYDATETIMETYPE", RensavikTimeZoneTypes.GMT.ToString());
                }
            }
        }

        /// <summary>
        /// Copies a stored sky into the controls. NumericUpDown throws ArgumentOutOfRangeException
        /// for values outside its Minimum and Maximum, so stored values must fit those ranges.
        /// Examples are altitudes up to 5000 for cumulus and stratus, 10000 for cirrus, wind
        /// direction up to 360, intensity up to 30, latitude within ±90 and longitude within ±180.
        /// </summary>
        private void LoadParameter()
        {
            // If LoadSkyFromDb fails, the controls keep their designer defaults and the time zone
            // combo is still filled.
            RensavikSky RensavikSky;
            bool bResult = Program.LandDocument.Database.LoadSkyFromDb(out RensavikSky);
            if (!bResult)
            {
                LoadTimeZoneCmb();
                return;
            }

            // CUMULUS
            m_numCumDens.Value = RensavikSky.CumulusDensity * 100;
            m_numCumAlt.Value = RensavikSky.CumulusAltitude;
            // Check boxes are only ever turned on here. Any value other than "1" leaves the box at
            // its designer state, which is unchecked.
            if (RensavikSky.CumulusEnabled == "1")
            {
                m_ckCumEnabled.Checked = true;
            }
            // If the stored type matches none of the three cases, Congestus stays checked, which
            // is the designer default.
            if (RensavikSky.CumulusType == RensavikCloudCumulusTypes.CUMULUS_CONGESTUS)
            {
                m_rbCongestus.Checked = true;
            }
            else if (RensavikSky.CumulusType == RensavikCloudCumulusTypes.CUMULUS_MEDIOCRIS)
            {
                m_rbMediocris.Checked = true;
            }
            else if (RensavikSky.CumulusType == RensavikCloudCumulusTypes.CUMULONIMBUS_CAPPILATUS)
            {
                m_rbCumuloni.Checked = true;
            }

            // CIRRO
            m_numCirroAlt.Value = RensavikSky.CirrusAltitude;
            if (RensavikSky.CirrusEnabled == "1")
            {
                m_ckCirroEnabled.Checked = true;
            }
            // An unmatched cirrus type leaves Cirrocumulus checked, which is the designer default.
            if (RensavikSky.CirrusType == RensavikCloudCirrusTypes.CIRROCUMULUS)
            {
                m_rbCirroCum.Checked = true;
            }
            else if (RensavikSky.CirrusType == RensavikCloudCirrusTypes.CIRRUS_FIBRATUS)
            {
                m_rbCirroFibr.Checked = true;
            }

            // STRATUS
            m_numStartusDens.Value = RensavikSky.StratusDensity * 100;
            m_numStartusAlt.Value = RensavikSky.StratusAltitude;
            if (RensavikSky.StratusEnabled == "1")
            {
                m_ckStratusEnabled.Checked = true;
            }

            // WIND
            m_numWindSpeed.Value  = RensavikSky.WindSpeed;
            m_numWindDirect.Value = RensavikSky.WindDirection;

            // PREC
            m_numPrecInt.Value = RensavikSky.PrecipitationIntensity;            
            // The enum's hash code becomes the combo index. For example, a type whose hash code is
            // 2 selects the third item.
            RensavikPrecipitationTypes vt = RensavikSky.PrecipitationType;
            int pt = vt.GetHashCode();
            // The combo's item order must match the numeric values of RensavikPrecipitationTypes,
            // because the enum's integer value is used directly as the list index.
            m_cmbPrecType.SelectedIndex = pt;

            // LOCATION
            m_numLatitude.Value  = RensavikSky.Latitude;
            m_numLongitude.Value = RensavikSky.Longitude;

            // DATE
            DateTime dt = new DateTime(RensavikSky.Year, RensavikSky.Month, RensavikSky.Day, RensavikSky.Hour, RensavikSky.Minute, RensavikSky.Second);            
            m_dtDate.Value = dt;

            // TIME
            m_dtTime.Value = dt;

            // TIMEZONE
            LoadTimeZoneCmb();
            // SelectedValue can only match a row once DataSource and ValueMember are set, which is
            // why the list is rebuilt just before this line.
            m_cmbTimeZone.SelectedValue = RensavikSky.TimeZone;
        }

        /// <summary>
        /// Rebuilds the time zone list on every call. The "Value" column is typed as
        /// RensavikTimeZoneTypes so that SelectedValue can be compared with, and cast to, the enum.
        /// </summary>
        private void LoadTimeZoneCmb()
        {
            // Table with a display-name column and an enum-valued column. Its nineteen rows are
            // added in a fixed order, and that order is the order shown in the combo.
            System.Data.DataTable dTable = new System.Data.DataTable();
            dTable.Columns.Add("Name");
            dTable.Columns.Add("Value", typeof(RensavikTimeZoneTypes));

            // Row 1
            System.Data.DataRow dRow = dTable.NewRow();
            dRow[0] = "GMT";
            dRow[1] = RensavikTimeZoneTypes.GMT;
            dTable.Rows.Add(dRow);

            // Row 2
            dRow = dTable.NewRow();
            dRow[0] = "CET";
            dRow[1] = RensavikTimeZoneTypes.CET;
            dTable.Rows.Add(dRow);

            // Row 3
            dRow = dTable.NewRow();
            dRow[0] = "EET";
            dRow[1] = RensavikTimeZoneTypes.EET;
            dTable.Rows.Add(dRow);

            // Row 4
            dRow = dTable.NewRow();
            dRow[0] = "BT";
            dRow[1] = RensavikTimeZoneTypes.BT;
            dTable.Rows.Add(dRow);

            // Row 5
            dRow = dTable.NewRow();
            dRow[0] = "CCT";
            dRow[1] = RensavikTimeZoneTypes.CCT;
            dTable.Rows.Add(dRow);

            // Row 6
            dRow = dTable.NewRow();
            dRow[0] = "JST";
            dRow[1] = RensavikTimeZoneTypes.JST;
            dTable.Rows.Add(dRow);

            // Row 7
            dRow = dTable.NewRow();
            dRow[0] = "GST";
            dRow[1] = RensavikTimeZoneTypes.GST;
            dTable.Rows.Add(dRow);

            // Row 8
            dRow = dTable.NewRow();
            dRow[0] = "IDLE";
            dRow[1] = RensavikTimeZoneTypes.IDLE;
            dTable.Rows.Add(dRow);

            // Row 9
            dRow = dTable.NewRow();
            dRow[0] = "WAT";
            dRow[1] = RensavikTimeZoneTypes.WAT;
            dTable.Rows.Add(dRow);

            // Row 10
            dRow = dTable.NewRow();
            dRow[0] = "AT";
            dRow[1] = RensavikTimeZoneTypes.AT;
            dTable.Rows.Add(dRow);

            // Row 11
            dRow = dTable.NewRow();
            dRow[0] = "AST";
            dRow[1] = RensavikTimeZoneTypes.AST;
            dTable.Rows.Add(dRow);

            // Row 12
            dRow = dTable.NewRow();
            dRow[0] = "EST";
            dRow[1] = RensavikTimeZoneTypes.EST;
            dTable.Rows.Add(dRow);

            // Row 13
            dRow = dTable.NewRow();
            dRow[0] = "CST";
            dRow[1] = RensavikTimeZoneTypes.CST;
            dTable.Rows.Add(dRow);

            // Row 14
            dRow = dTable.NewRow();
            dRow[0] = "MST";
            dRow[1] = RensavikTimeZoneTypes.MST;
            dTable.Rows.Add(dRow);

            // Row 15
            dRow = dTable.NewRow();
            dRow[0] = "PST";
            dRow[1] = RensavikTimeZoneTypes.PST;
            dTable.Rows.Add(dRow);

            // Row 16
            dRow = dTable.NewRow();
            dRow[0] = "YST";
            dRow[1] = RensavikTimeZoneTypes.YST;
            dTable.Rows.Add(dRow);

            // Row 17
            dRow = dTable.NewRow();
            dRow[0] = "AHST";
            dRow[1] = RensavikTimeZoneTypes.AHST;
            dTable.Rows.Add(dRow);

            // Row 18
            dRow = dTable.NewRow();
            dRow[0] = "NT";
            dRow[1] = RensavikTimeZoneTypes.NT;
            dTable.Rows.Add(dRow);

            // Row 19
            dRow = dTable.NewRow();
            dRow[0] = "IDLW";
            dRow[1] = RensavikTimeZoneTypes.IDLW;
            dTable.Rows.Add(dRow);

            // DataSource is assigned before DisplayMember and ValueMember. After the last line,
            // SelectedValue returns the "Value" cell of the chosen row.
            m_cmbTimeZone.DataSource = dTable;
            m_cmbTimeZone.DisplayMember = "Name";
            m_cmbTimeZone.ValueMember = "Value";
        }
    }
}
