/*
 * Drives the entry and editing of one reflectance hotspot, whose values end up as extended data on
 * a drawing entity. AnpPromptMng steps exchange values with the dialog through CUR_REFLECTANCE_*
 * keys in a database dictionary. In new mode the user runs Sample, which fills the location and
 * temperature boxes and enables Classify. Classify then fills the average, delta and anomaly
 * boxes. Save checks the fields, writes them onto the target entity and clears the keys, while
 * Cancel deletes the entities whose ids sit in those keys before clearing them. Edit mode loads an
 * existing hotspot through CIPReportMngr and allows hand edits only.
 */
using ZenriTra.Class;
using ZenriTra.Class.InfraPro;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.InfraPro
{
    public partial class CAnpInfraProIrReflectClassifyTemperatureDlg : Form
    {
        /// <summary>
        /// Is in edit mode? true = edit mode, false = new mode 
        /// </summary>
        private bool m_bIsEditMode { get; set; }
        /// <summary>
        /// Object Id of HotSpot
        /// </summary>
        private string m_csHotspotOid { get; set; }

        /// <summary>
        /// Class constructor
        /// </summary>
        public CAnpInfraProIrReflectClassifyTemperatureDlg
            (string csHotspotOid = "",
            bool bIsEditMode = false)
        {
            // Both values are stored before InitializeComponent so the mode branch below can read
            // them.
            m_bIsEditMode = bIsEditMode;
            m_csHotspotOid = csHotspotOid;

            InitializeComponent();

            // New mode prefills the codes and date from the user settings that m_btnSave_Click
            // writes after a successful save, so consecutive hotspots reuse them.
            if (!m_bIsEditMode)
            {
                // Search for last implant
                string csLastImplantCode = Settings.Default.g_csLastImplantCode;
                if (!string.IsNullOrEmpty(csLastImplantCode)) m_txtImplantCode.Text = csLastImplantCode;

                // Search for last flight
                string csLastFlightCode = Settings.Default.g_csLastFlightCode;
                if (!string.IsNullOrEmpty(csLastFlightCode)) m_txtFlightCode.Text = csLastFlightCode;

                // Search for last date flight
                try
                {
                    // The date box is a plain TextBox, so the stored text is shown unchanged; if
                    // reading the setting throws, the current local time as text is used instead.
                    string cLastFlightCode = Settings.Default.g_cLastFlightDate;
                    m_cFlightDate.Text = cLastFlightCode;
                }
                catch (Exception)
                {
                    m_cFlightDate.Text = DateTime.Now.ToString();
                }
            }
            else
            {
                // A form cannot close itself from its constructor before it is shown, so Close is
                // attached to Load; the dialog shuts as soon as it would appear, and return skips
                // the remaining setup.
                if (string.IsNullOrEmpty(m_csHotspotOid)) { MessageBox.Show("It is not possible to edit the Hotspot", "InfraPro"); Load += (s, e) => Close(); return; }

                AnpHotspot cAnpHotspot = null;
                // Any status other than Ok from the lookup takes the same deferred-close path as
                // an empty id.
                if (CIPReportMngr.GetHotSpotByObjectIdAsString(m_csHotspotOid, out cAnpHotspot) != AnpCommon.Status.Ok)
                {
                    MessageBox.Show("It is not possible load the Hotspot", "InfraPro");
                    Load += (s, e) => Close();
                    return;
                }
                // Copies every stored field into its box, overwriting anything set by
                // InitializeComponent.
                DoPublishValueFromHotSpot(cAnpHotspot);

                // In edit mode the classification boxes can be typed into, while Sample and
                // Classify stay off, so values change only by hand.
                m_txtAVG.Enabled = true;
                m_txtDelta.Enabled = true;
                m_txtAnomaly.Enabled = true;

                m_btnSample.Enabled = false;
                m_btnClassify.Enabled = false;
            }
        }

        /// <summary>
        /// This function display the information
        /// </summary>
        private AnpCommon.Status DoPublishValueFromHotSpot(AnpHotspot cAnpHotspot)
        {
            // A null hotspot returns InvalidInput and leaves every box untouched.
            if (cAnpHotspot == null) return AnpCommon.Status.InvalidInput;

            // Top
            m_txtImplantCode.Text = cAnpHotspot.ImplantCode;
            m_txtFlightCode.Text = cAnpHotspot.FlightCode;
            m_txtNote.Text = cAnpHotspot.Note;

            // Classify
            m_txtPosition.Text = cAnpHotspot.Position;
            m_txtRow.Text = cAnpHotspot.Row;
            // Temperature, delta, average and date are converted with ToString, so their text
            // follows the current culture; HotSpotSave later writes this text back unchanged.
            m_txtTemperature.Text = cAnpHotspot.HotSpot.ToString();
            m_txtColumn.Text = cAnpHotspot.Column;
            m_txtDelta.Text = cAnpHotspot.Delta.ToString();
            m_txtAVG.Text = cAnpHotspot.Average.ToString();
            m_txtZone.Text = cAnpHotspot.Zone;
            m_txtAnomaly.Text = cAnpHotspot.AnomalyLevel;
            m_cFlightDate.Text = cAnpHotspot.Date.ToString();

            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Cancel
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // Runs on the Cancel button, and on Escape because the designer sets this button as
            // the form's CancelButton.
            Cancel();
        }

        /// <summary>
        /// Save HotSpot to DB
        /// </summary>
        private void m_btnSave_Click(object sender, EventArgs e)
        {
            // Check
            string csError = string.Empty;
            // On failure the message is shown and the dialog stays open; HotSpotSave has already
            // focused the offending box when a field was empty.
            if (HotSpotSave(out csError) != AnpCommon.Status.Ok)
            {
                MessageBox.Show(csError);
                return;
            }
            // Reset
            resetContext();

            // Save
            Settings.Default.g_csLastImplantCode = m_txtImplantCode.Text;
            // Reached only after a successful save and after resetContext, so these settings feed
            // the prefill of the next new-mode dialog.
            Settings.Default.g_csLastFlightCode = m_txtFlightCode.Text;
            Settings.Default.g_cLastFlightDate = m_cFlightDate.Text;
            Settings.Default.Save();

            // Tells the caller of ShowDialog that the hotspot was written.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Sample HotSpot
        /// </summary>
        private void m_btnSample_Click(object sender, EventArgs e)
        {
            // Hide main form
            Hide();

            // The form is hidden before the call so the user can work in the drawing; it is shown
            // again on both the failure and the success path.
            string csError = string.Empty;
            if (HotSpotSample(out csError) != AnpCommon.Status.Ok)
            {
                MessageBox.Show(csError);

                Show();
                return;
            }

            Show();
        }

        /// <summary>
        /// Classify HotSpot 
        /// </summary>
        private void m_btnClassify_Click(object sender, EventArgs e)
        {
            // Hide main form
            Hide();

            string csError = string.Empty;
            if (HotSpotClassify(out csError) != AnpCommon.Status.Ok)
            {
                MessageBox.Show(csError);

                Show();
                return;
            }

            Show();
        }

        /// <summary>
        /// Sample HotSpot
        /// </summary>
        private AnpCommon.Status HotSpotSample(out string csError)
        {
            // The out parameter must be assigned on every path, so it starts as "Success" and is
            // replaced only on failure.
            csError = "Success";

            // Sample
            if (AnpPromptMng.SampleIrReflectance() != AnpCommon.Status.Ok)
            {
                csError = "Error on sample HotSpot";
                return AnpCommon.Status.Error;
            }

            // One buffer is reused for all five reads; unlike HotSpotClassify, none of these reads
            // is checked for an empty value, so whatever the buffer holds after each call goes
            // into its box.
            string csTest = string.Empty;

            // Temperature
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_TEMPERATURE", ref csTest);
            m_txtTemperature.Text = csTest;

            // Position
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_POS", ref csTest);
            m_txtPosition.Text = csTest;

            // Column
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_COL", ref csTest);
            m_txtColumn.Text = csTest;

            // Row
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_ROW", ref csTest);
            m_txtRow.Text = csTest;

            // Zone
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_ZONE", ref csTest);
            m_txtZone.Text = csTest;

            // Classify is enabled only here, after a successful sample, which enforces the
            // sample-then-classify order in new mode.
            m_txtAVG.Enabled = true;
            m_txtDelta.Enabled = true;
            m_txtAnomaly.Enabled = true;
            m_btnClassify.Enabled = true;

            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Classify HotSpot
        /// </summary>
        private AnpCommon.Status HotSpotClassify(out string csError)
        {
            csError = "Success";

            // As with sampling, the dialog only reads back what this step leaves in the
            // dictionary.
            if (AnpPromptMng.ClassifyIrReflectance() != AnpCommon.Status.Ok)
            {
                csError = "Error on classify HotSpot";
                return AnpCommon.Status.Error;
            }

            string csTest = string.Empty;

            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_AVG", ref csTest);
            // Each of the three values must be non-empty, and the first empty one stops the
            // method; for example, with an average present but no delta, m_txtAVG is updated, the
            // delta and anomaly boxes keep their old text, and the error is "Invalid Delta".
            if (string.IsNullOrEmpty(csTest))
            {
                csError = "Invalid Average";
                return AnpCommon.Status.Error;
            }
            m_txtAVG.Text = csTest;

            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_DELTA", ref csTest);
            if (string.IsNullOrEmpty(csTest))
            {
                csError = "Invalid Delta";
                return AnpCommon.Status.Error;
            }
            m_txtDelta.Text = csTest;

            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_CLASS", ref csTest);
            if (string.IsNullOrEmpty(csTest))
            {
                csError = "Invalid Anomaly level";
                return AnpCommon.Status.Error;
            }
            m_txtAnomaly.Text = csTest;

            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Save HotSpot to DB
        /// </summary>
        private AnpCommon.Status HotSpotSave(out string csError)
        {
            // Fields are checked in this order: implant, flight, zone, row, column, position,
            // temperature; the first empty one sets the message and, except for temperature, takes
            // focus.
            csError = "Success";

            // Check field
            if (string.IsNullOrEmpty(m_txtImplantCode.Text))
            {
                csError = "Insert a Plant code";
                m_txtImplantCode.Focus();
                return AnpCommon.Status.Error;
            }
            if (string.IsNullOrEmpty(m_txtFlightCode.Text))
            {
                csError = "Insert a Flight code";
                m_txtFlightCode.Focus();
                return AnpCommon.Status.Error;
            }
            // Check field
            if (string.IsNullOrEmpty(m_txtZone.Text))
            {
                csError = "Insert a Zone";
                m_txtZone.Focus();
                return AnpCommon.Status.Error;
            }
            // Check field
            if (string.IsNullOrEmpty(m_txtRow.Text))
            {
                csError = "Insert a Row";
                m_txtRow.Focus();
                return AnpCommon.Status.Error;
            }
            // Check field
            if (string.IsNullOrEmpty(m_txtColumn.Text))
            {
                csError = "Insert a Column";
                m_txtColumn.Focus();
                return AnpCommon.Status.Error;
            }
            // Check field
            if (string.IsNullOrEmpty(m_txtPosition.Text))
            {
                csError = "Insert a Position";
                m_txtPosition.Focus();
                return AnpCommon.Status.Error;
            }
            // Check field
            if (string.IsNullOrEmpty(m_txtTemperature.Text))
            {
                // In new mode only sampling fills the temperature box, so an empty box means no
                // sample has been taken; average, delta and anomaly are not checked and can be
                // saved empty.
                csError = "First sample an HotSpot";
                return AnpCommon.Status.Error;
            }

            ObjectId cCircleId = ObjectId.Null;
            // In new mode the target is the circle from sampling, whose id is stored as decimal
            // text; a parse failure leaves 0, so "abc" fails the <= 0 check with the parse error,
            // and a positive value is wrapped in an IntPtr to build the ObjectId.
            if (!m_bIsEditMode)
            {
                // Circle entity id
                string csCircleEntityID = string.Empty;
                AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_CIRCLE_ID", ref csCircleEntityID);
                if (string.IsNullOrEmpty(csCircleEntityID))
                {
                    csError = "Error on save HotSpot: read ObjectID";
                    return AnpCommon.Status.Error;
                }
                long lCircleEntityId = 0;
                long.TryParse(csCircleEntityID, out lCircleEntityId);
                if (lCircleEntityId <= 0)
                {
                    csError = "Error on save HotSpot: parse ObjectID";
                    return AnpCommon.Status.Error;
                }
                cCircleId = new ObjectId(new IntPtr(lCircleEntityId));
            }
            else
            {
                ObjectId cGraphicalObjectId = ObjectId.Null;
                // In edit mode the hotspot id string is converted with Convert.ToInt64, which
                // throws on non-numeric text, and is resolved as a handle to the entity that
                // receives the data.
                AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(m_csHotspotOid), out cGraphicalObjectId);
                cCircleId = cGraphicalObjectId;
            }

            // Zone
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_ZONE", m_txtZone.Text);

            // Row
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_ROW", m_txtRow.Text);

            // Column
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_COL", m_txtColumn.Text);
            
            // Position
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_POS", m_txtPosition.Text);

            // HotSpot
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_HOTSPOT", m_txtTemperature.Text);

            // AVG
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_AVG", m_txtAVG.Text);

            // Delta
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_DELTA", m_txtDelta.Text);

            // Level
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_LEVEL", m_txtAnomaly.Text);

            // Plant code
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_PLANTCODE", m_txtImplantCode.Text);

            // Flight code
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_FLIGHTCODE", m_txtFlightCode.Text);

            // Flight date
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_FLIGHTDATA", m_cFlightDate.Text);

            // Note
            Program.AnpDocument.Database.SetXData(cCircleId, "INFRAPRO", "REFLECTANCE_NOTE", m_txtNote.Text);

            // Reached after the twelve SetXData calls above, one per field, each stored as text
            // under the INFRAPRO application name on the same entity.
            return AnpCommon.Status.Ok;
        }
        
        /// <summary>
        /// It obbey to Cancel operation
        /// </summary>
        private void Cancel()
        {
            // Delete circle
            string csEntityID = string.Empty;
            // Removes the entities created during sampling (circle, label text, rectangle and
            // average text), each found by the id in its dictionary key; a key with no value is
            // skipped.
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_CIRCLE_ID", ref csEntityID);
            if (!string.IsNullOrEmpty(csEntityID))
            {
                long lCircleEntityId = 0;
                long.TryParse(csEntityID, out lCircleEntityId);
                AnpPromptMng.DeleteEntity(lCircleEntityId);
            }

            // Delete text
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_TEXT_ID", ref csEntityID);
            if (!string.IsNullOrEmpty(csEntityID))
            {
                long lTextEntityId = 0;
                long.TryParse(csEntityID, out lTextEntityId);
                AnpPromptMng.DeleteEntity(lTextEntityId);
            }

            // Delete rectangle
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_RECTANGLE_ID", ref csEntityID);
            if (!string.IsNullOrEmpty(csEntityID))
            {
                long lRetEntityId = 0;
                long.TryParse(csEntityID, out lRetEntityId);
                AnpPromptMng.DeleteEntity(lRetEntityId);
            }

            // Delete avg text
            AnpPromptMng.ReadFromDbDictionary("CUR_REFLECTANCE_AVG_TEXT_ID", ref csEntityID);
            if (!string.IsNullOrEmpty(csEntityID))
            {
                long lAvgTextEntityId = 0;
                long.TryParse(csEntityID, out lAvgTextEntityId);
                AnpPromptMng.DeleteEntity(lAvgTextEntityId);
            }

            // Reset
            resetContext();

            // Marks the result as Cancel for the caller of ShowDialog before closing.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Reset context
        /// </summary>
        private void resetContext()
        {
            // Runs after both save and cancel, so the next Sample starts without stale values;
            // once the id keys are gone, Cancel can no longer find those entities, which is why a
            // saved hotspot's drawing entities stay in place.
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_COL");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_ROW");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_ZONE");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_POS");

            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_TEMPERATURE");

            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_CIRCLE_ID");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_TEXT_ID");

            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_TEMPERATURE");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_DELTA");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_CLASS");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_RECTANGLE_ID");
            AnpPromptMng.DeleteFromDbDictionary("CUR_REFLECTANCE_AVG_TEXT_ID");
        }

    }
}
