/*
 * Shows a report dialog for an IrRectArrayMngr. The constructor lists each zone that has hotspots
 * in a tree, fills the code fields from saved settings and writes a summary note in English or
 * Italian. The screen capture button has the user pick two drawing points and saves that area as a
 * PNG. Print copies the text fields and the last PNG path into the manager and calls CreateReport,
 * so a capture has to finish before Print for the image path to be set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZenriTra.AcadUtility;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Class.InfraPro;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace ZenriTra.Dialogs.InfraPro
{
    public partial class CAnpInfraProReportHotspotDlg : Form
    {
        private List<AnpHotspotZone> ZoneList;
        private IrRectArrayMngr CurRectArray;
        /// <summary>
        /// Set only by DoCaptureScreen and passed on as ScreenPath at print time; it stays null
        /// until a capture completes.
        /// </summary>
        private string m_csPngFile;

        public CAnpInfraProReportHotspotDlg()
        {
            InitializeComponent();
        }

        public CAnpInfraProReportHotspotDlg(IrRectArrayMngr cCurRectArray)
        {
            CurRectArray = cCurRectArray;
            
            InitializeComponent();

            CurRectArray.GetReportDataSource();

            ZoneList = CurRectArray.ZoneList;

            int l = 0;
            string cs = string.Empty;

            // Zones with no hotspots get no node, so the number of roots can be lower than
            // ZoneList.Count().
            m_treeZone.BeginUpdate();
            
            foreach (var Zone in ZoneList)
            {
                if (Zone.HotSpots.Count() > 0)
                {
                    cs = Zone.HotSpots.Count() > 1 ? "Hotspots" : "Hotspot";

                    TreeNode root = new("Zone " + Zone.Zone + " - " + Zone.HotSpots.Count().ToString() + " " + cs + " sampled")
                    {
                        Tag = Zone.Zone,
                        ImageIndex = 0
                    };
                    m_treeZone.Nodes.Add(root);
                    
                    // l counts only the roots added so far, so Nodes[l] is the root just added.
                    // For zones with 3, 0 and 2 hotspots, the roots sit at index 0 and 1, and the
                    // second reads "Zone … - 2 Hotspots sampled".
                    HotspotFillTreeView(Zone, m_treeZone.Nodes[l]);
                    
                    l++;
                }
            }
            m_treeZone.EndUpdate();

            cs = Settings.Default.g_csLastImplantCode;
            if (!string.IsNullOrEmpty(cs))
            {
                m_txtImplantCode.Text = cs;
            }
            if (string.IsNullOrEmpty(cs))
            {
                m_txtImplantCode.Focus();
            }

            cs = Settings.Default.g_csLastFlightCode;
            if (!string.IsNullOrEmpty(cs))
            {
                m_txtFlightCode.Text = cs;
            }

            try
            {
                // The date box gets the current time only when reading the saved date throws;
                // otherwise it keeps its design-time text.
                var c = Settings.Default.g_cLastFlightDate;
            }
            catch (Exception)
            {
                m_cFlightDate.Text = DateTime.Now.ToString();
            }

            bool IsItalian = false;
            if (Settings.Default.g_csInfraProReportLanguage.ToUpper() == "IT")
            {
                IsItalian = true;
            }

            // Any count up to 1, zero included, takes the singular: "Zone" in English, "Zona" in
            // Italian. "Zone" is also the Italian plural.
            string csZone = ZoneList.Count() > 1 ? "Zones" : "Zone";
            if (IsItalian) csZone = ZoneList.Count() > 1 ? "Zone" : "Zona"; 

            int HotSpotSampled = CurRectArray.GetCountHotspotSampled();

            cs = HotSpotSampled > 1 ? "Hot Spots" : "Hot Spot";
            // In Italian the label stays "Hot Spot" whatever the count.
            if (IsItalian) cs = "Hot Spot";

            string csNote;
            if(IsItalian)
            {
                csNote =
                       "L'impianto fotovoltaico è diviso in " + ZoneList.Count().ToString() + " " + csZone +
                       ". \n" + "Sono stati campionati " + HotSpotSampled.ToString() + " " + cs + ".";
                // The extra sentence about other anomalies is added only when Singularity has
                // entries.
                if (CurRectArray.Singularity.Count > 0)
                {
                    csNote = csNote +
                       "\nSono state individuate " + CurRectArray.Singularity.Count.ToString() + " altre anomalie.";
                }
            }
            else
            {
                csNote =
                       "Solar Panel Farm divide in " + ZoneList.Count().ToString() + " " + csZone +
                       ". \n" + HotSpotSampled.ToString() + " " + cs + " sampled.";
                if (CurRectArray.Singularity.Count > 0)
                {
                    csNote = csNote +
                       "\nSampled n°" + CurRectArray.Singularity.Count.ToString() + " others anomalies.";
                }
            }

            m_txtNote.Text = csNote;
            m_txtNote.Focus();
        }

        private void HotspotFillTreeView(AnpHotspotZone cZone, TreeNode treeNode)
        {
            cZone.SortHotSpot();

            // csClass is declared outside the loop, so an AnomalyLevel other than "1" to "4" keeps
            // the previous hotspot's class, or "1" for the first one. Only level "3" gives class
            // 2. For example, levels "3" then "5" both show class 2.
            string csClass = "1";
            foreach (var cHotSpots in cZone.HotSpots)
            {
                if (cHotSpots.AnomalyLevel == "4") csClass = "1";
                if (cHotSpots.AnomalyLevel == "3") csClass = "2";
                if (cHotSpots.AnomalyLevel == "2") csClass = "1";
                if (cHotSpots.AnomalyLevel == "1") csClass = "1";

                TreeNode tNode = new("Row:" + cHotSpots.Row +
                                     " Column:" + cHotSpots.Column +
                                     " Hotspot: " + cHotSpots.HotSpot.ToString() +
                                     "° AVG: " + cHotSpots.Average.ToString() +
                                     "° Delta: " + cHotSpots.Delta.ToString() +
                                     "° Anomaly Class:" + csClass);

                // The node text is for display; the hotspot's Oid goes in Tag, while each zone
                // root holds its zone value instead.
                tNode.Tag = cHotSpots.Oid;
                tNode.ImageIndex = 1;

                treeNode.Nodes.Add(tNode);
            }
        }

        private void m_buttonReport_Click(object sender, EventArgs e)
        {
            CurRectArray.PlantCode  = m_txtImplantCode.Text;
            CurRectArray.FlightCode = m_txtFlightCode.Text;
            CurRectArray.ReportDate = m_cFlightDate.Text;
            CurRectArray.ReportNote = m_txtNote.Text;
            // If no capture was taken, ScreenPath gets null here.
            CurRectArray.ScreenPath = m_csPngFile;

            // Only a failure is reported to the user; a successful report shows no message.
            if (CurRectArray.CreateReport() != AnpCommon.Status.Ok)
            {
                MessageBox.Show("Error on print Report: " + CurRectArray.LastError);
            }
        }
        private void m_btnScreenCapture_Click(object sender, EventArgs e)
        {
            DoCaptureScreen();
        }
        private void DoCaptureScreen()
        {
            // Any nonzero prompt result, such as a cancel, stops here, so the previous PNG path is
            // kept.
            if (AnpPromptMng.SelectPoint(out Point3d ptFrom, "\nFrom Point: ") != 0)
                return;

            if (AnpPromptMng.SelectCorner("\nTo Point: ", ptFrom, out Point3d ptTo) != 0)
                return;

            // The PNG path is the temp file name with ".png" added, for example "tmp1A.tmp"
            // becomes "tmp1A.tmp.png".
            m_csPngFile = Path.GetTempFileName() + ".png";

            AnpGraphMng.SnapshotRectToFile(ptFrom, ptTo, m_csPngFile, VisualStyleType.Wireframe2D, 4096);
        }
    }
}
