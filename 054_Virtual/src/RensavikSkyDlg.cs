/*
 * Edits the sky settings (cumulus, cirrus and stratus cloud layers, wind, precipitation, location,
 * date, time and time zone) kept as XData under the "VIRTUAL" application name on an anonymous
 * block in the land document's database. When the form loads, LoadParameter fills the controls
 * from LoadSkyFromDb; if nothing is stored, the designer defaults stay and only the time zone list
 * is bound. The button runs SaveXData, which writes one string per control, and then closes the
 * dialog with OK. Save and load must agree on key names and encodings, such as densities scaled by
 * 100 and enum values stored as numbers.
 */
using System;
using System.Windows.Forms;
using System.Data;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    public partial class RensavikSkyDlg : System.Windows.Forms.Form
    {
        public RensavikSkyDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before the form is first shown, so the controls already hold the stored sky when
        /// the user sees them.
        /// </summary>
        private void RensavikSkyDlg_Load(object sender, EventArgs e)
        {
            LoadParameter();
        }

        #region Functions
        /// <summary>
        /// Every value is written as a string under its own key. When CreateAnonymousBlock returns
        /// false, no key is written at all.
        /// </summary>
        private void SaveXData()
        {
            ObjectId SkyId;
            if (RensavikPromptMng.CreateAnonymousBlock(RensavikCommon.SkyBlockName, out SkyId))
            {
                // Cumulus type code: Congestus 0, Mediocris 1, Cumulonimbus 2. LoadParameter reads
                // it back against RensavikCloudCumulusTypes, so the codes must follow that enum's
                // order.
                int conv = 0;
                if (m_rbMediocris.Checked)
                    conv = 1;
                else if (m_rbCumuloni.Checked)
                    conv = 2;

                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCUMULUST", conv.ToString());
                // Stored density is the control value divided by 100; for example, 35 in the
                // control is stored as "0.35". LoadParameter multiplies by 100 to undo this.
                Decimal val = m_numCumDens.Value / 100;
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCUMULUSD", val.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCUMULUSA", m_numCumAlt.Value.ToString());

                // Enabled flags are stored as "1" or "0", and LoadParameter compares against the
                // string "1" only.
                if (m_ckCumEnabled.Checked)
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCUMULUSE", "1");
                else
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCUMULUSE", "0");

                // Cirrus type code is 0 for the cumulus-style button and 1 for fibratus, matching
                // the two values LoadParameter tests.
                if (m_rbCirroCum.Checked)
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCIRRUST", "0");
                else
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCIRRUST", "1");
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCIRRUSA", m_numCirroAlt.Value.ToString());

                if (m_ckCirroEnabled.Checked)
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCIRRUSE", "1");
                else
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYCIRRUSE", "0");

                val = m_numStartusDens.Value / 100;
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYSTRATUSD", val.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYSTRATUSA", m_numStartusAlt.Value.ToString());
                
                if (m_ckStratusEnabled.Checked)
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYSTRATUSE", "1");
                else
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYSTRATUSE", "0");

                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYWINDS", m_numWindSpeed.Value.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYWINDI", m_numWindDirect.Value.ToString());

                // With no selection the type falls back to "0", the first combo item. Otherwise
                // the selected index is saved, so the meaning of each number depends on item order
                // in the resources.
                if (m_cmbPrecType.SelectedItem != null)
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYPRECIPITATIONT", m_cmbPrecType.SelectedIndex.ToString());
                else
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYPRECIPITATIONT", "0");
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYPRECIPITATIONI", m_numPrecInt.Value.ToString());

                // The designer limits these to ±90 and ±180 with two decimal places, so the saved
                // text stays within those ranges.
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYLOCATIONLAT", m_numLatitude.Value.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYLOCATIONLONG", m_numLongitude.Value.ToString());

                // The date comes from the date picker and the time from the time picker, saved as
                // six separate integer fields.
                System.DateTime dateTime = m_dtDate.Value;
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMEDY", dateTime.Year.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMEDM", dateTime.Month.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMEDD", dateTime.Day.ToString());

                dateTime = m_dtTime.Value;
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMETH", dateTime.Hour.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMETM", dateTime.Minute.ToString());
                Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMETS", dateTime.Second.ToString());

                RensavikTimeZoneTypes timezone;
                if (m_cmbTimeZone.SelectedItem != null)
                {
                    // SelectedValue holds a RensavikTimeZoneTypes because LoadTimeZoneCmb types the
                    // "Value" column that way.
                    timezone = (RensavikTimeZoneTypes)m_cmbTimeZone.SelectedValue;
                    // GetHashCode on an enum returns its underlying integer, so the time zone is
                    // saved as a number, not a name.
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMETYPE", timezone.GetHashCode().ToString());
                }
                else
                    Program.LandDocument.Database.SetXData(SkyId, "VIRTUAL", "SKYDATETIMETYPE", RensavikTimeZoneTypes.GMT.ToString());
            }
        }

        private void LoadParameter()
        {
            RensavikSky SkyParam;
            // When nothing is stored, every control keeps its designer default and only the time
            // zone list is bound.
            if (!Program.LandDocument.Database.LoadSkyFromDb(out SkyParam))
            {
                LoadTimeZoneCmb();
                return;
            }

            // Assigning a NumericUpDown a value outside its Minimum/Maximum throws
            // ArgumentOutOfRangeException, so stored values must fit the designer ranges; for
            // example, a stored altitude above 5000 would fail for the cumulus control.
            m_numCumDens.Value = SkyParam.CumulusDensity * 100;
            m_numCumAlt.Value = SkyParam.CumulusAltitude;
            // Checkboxes are only ever set here, never cleared; any value other than "1" leaves
            // the designer's unchecked state.
            if (SkyParam.CumulusEnabled == "1")
                m_ckCumEnabled.Checked = true;
            // Checking one radio button clears the others in the same container, so one assignment
            // is enough. A type matching none of the three leaves Congestus, the designer default.
            if (SkyParam.CumulusType == 0)
                m_rbCongestus.Checked = true;
            else if (SkyParam.CumulusType == RensavikCloudCumulusTypes.CUMULUS_MEDIOCRIS)
                m_rbMediocris.Checked = true;
            else if (SkyParam.CumulusType == RensavikCloudCumulusTypes.CUMULONIMBUS_CAPPILATUS)
                m_rbCumuloni.Checked = true;

            m_numCirroAlt.Value = SkyParam.CirrusAltitude;
            if (SkyParam.CirrusEnabled == "1")
                m_ckCirroEnabled.Checked = true;
            // Cirrus type 0 selects the cumulus-style button; any other value except fibratus
            // keeps the designer default, which is also that button.
            if (SkyParam.CirrusType == 0)
                m_rbCirroCum.Checked = true;
            else if (SkyParam.CirrusType == RensavikCloudCirrusTypes.CIRRUS_FIBRATUS)
                m_rbCirroFibr.Checked = true;

            m_numStartusDens.Value = SkyParam.StratusDensity * 100;
            m_numStartusAlt.Value = SkyParam.StratusAltitude;
            if (SkyParam.StratusEnabled == "1")
                m_ckStratusEnabled.Checked = true;

            m_numWindSpeed.Value = SkyParam.WindSpeed;
            m_numWindDirect.Value = SkyParam.WindDirection;
            m_numPrecInt.Value = SkyParam.PrecipitationIntensity;
            // The enum's integer value is used directly as the combo index, so enum order must
            // match the five resource items. An index of 5 or more throws
            // ArgumentOutOfRangeException.
            m_cmbPrecType.SelectedIndex = SkyParam.PrecipitationType.GetHashCode();

            m_numLatitude.Value = SkyParam.Latitude;
            m_numLongitude.Value = SkyParam.Longitude;

            // One DateTime is built from the six stored parts and given to both pickers; each
            // picker's format shows only its own half. An invalid part, such as month 13, makes
            // the constructor throw.
            DateTime skyDT = new DateTime(SkyParam.Year, SkyParam.Month, SkyParam.Day, SkyParam.Hour, SkyParam.Minute, SkyParam.Second);
            m_dtDate.Value = skyDT;
            m_dtTime.Value = skyDT;

            // The list must be bound before SelectedValue is set, because SelectedValue is matched
            // through ValueMember against the bound "Value" column.
            LoadTimeZoneCmb();
            m_cmbTimeZone.SelectedValue = SkyParam.TimeZone;
        }

        /// <summary>
        /// Binds the time zone combo to a two-column table. "Name" is the text shown, and "Value"
        /// is the RensavikTimeZoneTypes value returned by SelectedValue.
        /// </summary>
        private void LoadTimeZoneCmb()
        {
            // Each call builds a new table, and the order in which rows are added is the order
            // shown in the drop-down.
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Value", typeof(RensavikTimeZoneTypes));

            DataRow dr = dt.NewRow();
            dr[0] = "GMT";
            dr[1] = RensavikTimeZoneTypes.GMT;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "CET";
            dr[1] = RensavikTimeZoneTypes.CET;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "EET";
            dr[1] = RensavikTimeZoneTypes.EET;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "BT";
            dr[1] = RensavikTimeZoneTypes.BT;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "CCT";
            dr[1] = RensavikTimeZoneTypes.CCT;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "JST";
            dr[1] = RensavikTimeZoneTypes.JST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "GST";
            dr[1] = RensavikTimeZoneTypes.GST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "IDLE";
            dr[1] = RensavikTimeZoneTypes.IDLE;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "WAT";
            dr[1] = RensavikTimeZoneTypes.WAT;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "AT";
            dr[1] = RensavikTimeZoneTypes.AT;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "AST";
            dr[1] = RensavikTimeZoneTypes.AST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "EST";
            dr[1] = RensavikTimeZoneTypes.EST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "CST";
            dr[1] = RensavikTimeZoneTypes.CST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "MST";
            dr[1] = RensavikTimeZoneTypes.MST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "PST";
            dr[1] = RensavikTimeZoneTypes.PST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "YST";
            dr[1] = RensavikTimeZoneTypes.YST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "AHST";
            dr[1] = RensavikTimeZoneTypes.AHST;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "NT";
            dr[1] = RensavikTimeZoneTypes.NT;
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[0] = "IDLW";
            dr[1] = RensavikTimeZoneTypes.IDLW;
            dt.Rows.Add(dr);

            // ValueMember names the typed column, so SelectedValue comes back as a
            // RensavikTimeZoneTypes that SaveXData can cast directly.
            m_cmbTimeZone.DataSource = dt;
            m_cmbTimeZone.DisplayMember = "Name";
            m_cmbTimeZone.ValueMember = "Value";
        }

        #endregion
        /// <summary>
        /// A wait cursor is shown while the XData is written, and the arrow is restored before the
        /// form closes with OK.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            SaveXData();
            this.Cursor = Cursors.Arrow;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
