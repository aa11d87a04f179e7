/*
 * Hosts a Chromium browser that loads an HTML map page from AnCommon.FileGEPatLibretto, with the
 * key put in, and drives it only through named script calls. Load reads a libretto from a
 * temporary XML file into a Libretto model and the tree view. The user then gives WGS84
 * coordinates to points by online lookup of fiducial names, map clicks, typed values or an edit
 * dialog, and those points live in m_cSelectedPoints and the list view. The libretto is then
 * turned into KML and sent to the page. Script calls made through the invoke_* helpers,
 * FindLocation and m_mnuLocal_Click wait for geIsReady, which turns true when the page posts an
 * "isready" message. That message also draws the libretto at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.ComponentModel;
using CefSharp;
using CefSharp.WinForms;
using Melbelix.Class;

namespace Melbelix
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
	public class AnpGoogleEarthLibrettoDlg : Form
	{
		// Classe che gestisce il libretto.
		private Libretto m_cLibretto;
		/// <summary>
		/// Points that have coordinates assigned. m_lvPoints is always rebuilt from this list, and
		/// AddRow keeps the point names unique in it.
		/// </summary>
		private List<AnPoint> m_cSelectedPoints = new List<AnPoint>();
		/// <summary>
		/// Last map position passed to geEvent, in decimal degrees. The latitude and longitude text
		/// boxes show the same values in DMS form.
		/// </summary>
		private double m_dLatitudineSelected;
		private double m_dLongitudeSelected;
		private string m_csGoogleKey;
		private AnWebServer cWebSErver;

		private ChromiumWebBrowser chromiumWebBrowser1;
		/// <summary>
		/// Stays false until the page reports that it is ready. Every invoke_* helper checks it, so
		/// nothing is sent before the page has set up its script functions.
		/// </summary>
		private bool geIsReady = false;

		private System.ComponentModel.IContainer components;

		private GradientPanel panel1;
		private System.Windows.Forms.ListView m_lvPoints;
		private System.Windows.Forms.ColumnHeader columnHeader14;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.TextBox m_txtLatitude;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem opzioniToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem layersToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem m_mnuStatusBar;
		private System.Windows.Forms.ToolStripMenuItem m_mnuGrid;
		private System.Windows.Forms.ToolStripMenuItem m_mnuAtmosph;
		private System.Windows.Forms.ToolStripMenuItem m_mnuNavigation;
		private System.Windows.Forms.ToolStripMenuItem m_mnuTerr;
		private System.Windows.Forms.ToolStripMenuItem m_mnuRoad;
		private System.Windows.Forms.ToolStripMenuItem m_mnuBuild;
		private System.Windows.Forms.ToolStripMenuItem m_mnuBorder;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem m_mnuModify;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox m_txtLongitude;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ToolStripMenuItem eliminaToolStripMenuItem;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		public GradientPanel m_pnlGoogle;
		private System.Windows.Forms.Label m_txtDescription;
		private System.Windows.Forms.Panel panel2;
		private GradientPanel m_pnlSearch;
		private System.Windows.Forms.TextBox m_txtLocation;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TreeView m_tvLibretto;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_txtName;
		private System.Windows.Forms.ToolStripMenuItem m_mnuAssCoordinatw;
		private System.Windows.Forms.Panel m_pnlInsertPoint;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem salvaKmlToolStripMenuItem;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.ToolStripMenuItem esciToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem m_mnuFindInGoogle;
		private System.Windows.Forms.ContextMenuStrip m_cMenuGps;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;

		/// <summary>
		/// Builds only the designer controls: chromiumWebBrowser1 stays null and m_pnlGoogle stays
		/// empty.
		/// </summary>
		public AnpGoogleEarthLibrettoDlg()
		{
			InitializeComponent();
		}

		public AnpGoogleEarthLibrettoDlg(string csGoogleKey)
		{
			InitializeComponent();
			m_csGoogleKey = csGoogleKey;

			// The start address is replaced almost at once, because LoadHtml below loads the
			// template as inline HTML.
			chromiumWebBrowser1 = new ChromiumWebBrowser("www.google.com");
			m_pnlGoogle.Controls.Add(chromiumWebBrowser1);

			// Load htm file
			string htmlString = File.ReadAllText(AnCommon.FileGEPatLibretto);
			// Replaces every literal <GOOGLE_API_KEY> placeholder. A template without one loads
			// unchanged.
			htmlString = htmlString.Replace("<GOOGLE_API_KEY>", m_csGoogleKey);
			chromiumWebBrowser1.LoadHtml(htmlString);
			chromiumWebBrowser1.JavascriptMessageReceived += ChromiumWebBrowser1_JavascriptMessageReceived;
		}

		/// <summary>
		/// Page messages are pipe-separated, with the command first, so "isready|x" gives the
		/// command "isready" and the status "x". Any other command is ignored. BeginInvoke queues
		/// IsReady on the form's UI thread because IsReady works with controls and the browser.
		/// </summary>
		private void ChromiumWebBrowser1_JavascriptMessageReceived(object sender, JavascriptMessageReceivedEventArgs e)
		{
			string message = (string)e.Message;
			string[] messages = message.Split('|');

			if (messages.Length == 0)
			{
				return;
			}

			if (messages[0] == "isready")
			{
				string status = messages[1];
				BeginInvoke((Action)(() => IsReady(status)));
			}
		}

		/// <summary>
		/// General wrapper for any page function. While the page is not ready, the call is dropped
		/// without notice.
		/// </summary>
		private void invoke_javascript(string function, object[] args)
		{
			if (geIsReady)
			{
				chromiumWebBrowser1.ExecuteScriptAsync(function, args);
			}
		}

		private void invoke_toggleGeOptions()
		{
			if (geIsReady)
			{
				// Seven positional values for the page's toggleGeOptions, in this order: status
				// bar, grid, two fixed false values, atmosphere, a fixed true, navigation. The
				// order must match the script's parameter list.
				object[] args = { m_mnuStatusBar.Checked, m_mnuGrid.Checked, false, false, m_mnuAtmosph.Checked, true, m_mnuNavigation.Checked };
				chromiumWebBrowser1.ExecuteScriptAsync("toggleGeOptions", args);
			}
		}

		private void invoke_toggleGeLayers()
		{
			if (geIsReady)
			{
				// The order is terrain, roads, borders, buildings. Borders come before buildings
				// here even though the menu lists buildings first.
				object[] args = { m_mnuTerr.Checked, m_mnuRoad.Checked, m_mnuBorder.Checked, m_mnuBuild.Checked };
				chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLayers", args);
			}
		}

		/// <summary>
		/// Sets the page ready and then takes the same path as the "Visualizza Libretto" button, so
		/// the libretto is drawn as soon as the map exists. The status text is not examined, and
		/// the option and layer menus are not pushed.
		/// </summary>
		public void IsReady(string status)
		{
			geIsReady = true;
			m_btnOk_Click(null, null);
		}

		/// <summary>
		/// Sends the KML to the page and then centres the view on the first &lt;longitude&gt; and
		/// &lt;latitude&gt; elements found at any depth, with 19 as the third toggleView argument.
		/// A missing element leaves its string empty when it reaches AnUtil.ConvertToDouble.
		/// LoadXml throws if the text is not well-formed XML, and by then the parse call has
		/// already been queued.
		/// </summary>
		private void invoke_loadStringKml(string csKml)
		{
			if (geIsReady)
			{
				// Empty KML, for example from a failed conversion, sends nothing to the page.
				if (csKml.Length == 0)
				{
					return;
				}
				
				// The whole KML document is passed as one string argument.
				chromiumWebBrowser1.ExecuteScriptAsync("parseKmlFromTextarea", csKml);

				string csLatitudine = "";
				string csLongitude = "";

				XmlDocument cXmlDoc = new XmlDocument();
				cXmlDoc.LoadXml(csKml);
				XmlNodeList xmlItems;

				xmlItems = cXmlDoc.GetElementsByTagName("longitude");
				if (xmlItems.Count > 0)
				{
					csLongitude = xmlItems[0].InnerText;
				}
				xmlItems = cXmlDoc.GetElementsByTagName("latitude");
				if (xmlItems.Count > 0)
				{
					csLatitudine = xmlItems[0].InnerText;
				}

				object[] args = { AnUtil.ConvertToDouble(csLatitudine), AnUtil.ConvertToDouble(csLongitude), 19 };
				chromiumWebBrowser1.ExecuteScriptAsync("toggleView", args);
			}
		}

		/// <summary>
		/// Takes a local file path, not a URL. The file is read twice: as text for the page, and by
		/// XmlDocument.Load to find the first coordinates. Those coordinates become DMS text joined
		/// by ", " and go to toggleGeLocation, the same page function that receives typed searches.
		/// </summary>
		private void invoke_loadNetworkLink(string uri)
		{
			if (geIsReady)
			{
				// A missing file returns without a message.
				if (!File.Exists(uri))
				{
					return;
				}

				StreamReader f_stream = new StreamReader(uri);
				string cs_xmlLibretto = f_stream.ReadToEnd();
				f_stream.Close();

				chromiumWebBrowser1.ExecuteScriptAsync("parseKmlFromTextarea", cs_xmlLibretto);

				string csLatitudine = "";
				string csLongitude = "";

				XmlDocument cXmlDoc = new XmlDocument();
				cXmlDoc.Load(uri);
				XmlNodeList xmlItems;

				xmlItems = cXmlDoc.GetElementsByTagName("longitude");
				if (xmlItems.Count > 0)
				{
					csLongitude = xmlItems[0].InnerText;
				}
				xmlItems = cXmlDoc.GetElementsByTagName("latitude");
				if (xmlItems.Count > 0)
				{
					csLatitudine = xmlItems[0].InnerText;
				}

				string csLat = AnConvertAngle.DegToDms(AnUtil.ConvertToDouble(csLatitudine));
				string csLong = AnConvertAngle.DegToDms(AnUtil.ConvertToDouble(csLongitude));
				string csLocalita = csLat + ", " + csLong;

				chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation", csLocalita);
			}
		}

		/// <summary>
		/// Order matters: Startgoogle creates m_cLibretto through ReadPoints, and most later
		/// handlers use it without a null check.
		/// </summary>
		private void AnGetPointsDlg_Load(object sender, EventArgs e)
		{
			Startgoogle();
			InitNavigate();
		}

		/// <summary>
		/// A non-GPS libretto looks up its fiducial points online. A GPS libretto hides the
		/// insertion panel and makes the tree 226 pixels taller, which is exactly
		/// m_pnlInsertPoint's height, so the tree fills the freed space (222 + 226 = 448).
		/// </summary>
		public void Startgoogle()
		{
			// When the XML file is missing, ReadPoints asks the form to close but leaves an empty
			// Libretto, so the IsGps call below still runs.
			ReadPoints();

			if (!m_cLibretto.IsGps())
			{
				StartSearchPF();
			}
			else
			{
				m_pnlInsertPoint.Visible = false;
				m_tvLibretto.Size = new Size(m_tvLibretto.Size.Width, m_tvLibretto.Size.Height + 226);
			}

			m_txtLocation.Focus();
		}

		/// <summary>
		/// Only processes pending window messages, so the form can paint before any further work.
		/// </summary>
		private void InitNavigate()
		{
			Application.DoEvents();
		}

		/// <summary>
		/// SearchPF blocks the UI thread. DoEvents lets the modeless progress window paint first,
		/// and Focus brings focus back to this form.
		/// </summary>
		private void StartSearchPF()
		{
			AnProgressBar2 cProgress = new AnProgressBar2("Caricamento Punti", "Ricerca Coordinate Punti Fiduciali in corso...");
			cProgress.Show(this);
			Application.DoEvents();
			Focus();

			int nFinded = SearchPF();

			cProgress.Close();

			// The count covers stations as well as points, so one station plus one point reaches
			// 2. If the page is not ready yet, the KML is built but not sent, and IsReady draws it
			// later.
			if (nFinded >= 2)
			{
				LoadPointsInGoogle();
			}
		}

		/// <summary>
		/// Unlike IsReady, this also pushes the current option and layer menu states before
		/// drawing. The version strings are ignored.
		/// </summary>
		public void geReady(string earthVersion, string pluginVersion, string apiVersion)
		{
			geIsReady = true;

			invoke_toggleGeOptions();
			invoke_toggleGeLayers();

			m_btnOk_Click(null, null);
		}

		public void geFailed()
		{
			MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
		}

		/// <summary>
		/// Only screenLat and screenLong are used. They are stored as degrees and shown as DMS in
		/// the two text boxes, where InsertPoint and m_mnuAssCoordinatw_Click read them back.
		/// </summary>
		public void geEvent(string time, string type, string sX, string sY, string cX, string cY, string screenLat, string screenLong, string screenAlt)
		{
			m_dLatitudineSelected = AnUtil.ConvertToDouble(screenLat);
			m_txtLatitude.Text = AnConvertAngle.DegToDms(m_dLatitudineSelected);

            m_dLongitudeSelected = AnUtil.ConvertToDouble(screenLong);
			m_txtLongitude.Text = AnConvertAngle.DegToDms(m_dLongitudeSelected);
		}

		/// <summary>
		/// These items use CheckOnClick, so a click flips Checked and raises this event. Each
		/// handler resends the whole option set, not only the flag that changed.
		/// </summary>
		private void m_mnuStatusBar_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		private void m_mnuGrid_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		private void m_mnuAtmosph_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		private void m_mnuNavigation_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		/// <summary>
		/// The layer items work the same way: any toggle resends all four layer flags.
		/// </summary>
		private void m_mnuTerr_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		private void m_mnuRoad_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		private void m_mnuBuild_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		private void m_mnuBorder_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		/// <summary>
		/// Rebuilds m_cLibretto from AnCommon.FileXmlTmpPath and fills the tree.
		/// GetElementsByTagName finds elements at any depth. Child names are matched exactly and
		/// case-sensitively, and unknown children are skipped, which leaves the object's defaults.
		/// Each object is added to its list before its fields are read, so an element with no
		/// children still gives an empty entry.
		/// </summary>
		private void ReadPoints()
		{
			m_cLibretto = new Libretto();

			string csFile = AnCommon.FileXmlTmpPath;

			// On a missing file, Close is only requested. Execution returns to Startgoogle, which
			// carries on with the empty libretto.
			if (!File.Exists(csFile))
			{
				AnUtil.AnpMessageError("Errore nella lettura dei punti impossibile continuare.");
				Close();
				return;
			}

			XmlDocument oXmlDoc = new XmlDocument();
			// XmlDocument.Load throws on malformed XML, and that exception is not caught here.
			oXmlDoc.Load(csFile);

			// legge le stazioni
			foreach (XmlNode oNode in oXmlDoc.GetElementsByTagName("Stazione"))
			{
				AnStazione cStazione = new AnStazione();
				m_cLibretto.Stazioni.Add(cStazione);

				foreach (XmlNode oNode2 in oNode.ChildNodes)
				{
					if (oNode2.Name == "Name")
					{
						cStazione.Name = oNode2.InnerText;
					}
					else if (oNode2.Name == "Commento")
					{
						cStazione.Commento = oNode2.InnerText;
					}
					else if (oNode2.Name == "X")
					{
						cStazione.X = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Y")
					{
						cStazione.Y = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Z")
					{
						cStazione.Z = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Punti")
					{
						// Every child node of Punti becomes one point, whatever its tag name.
						foreach (XmlNode oNode3 in oNode2.ChildNodes)
						{
							AnPoint cPoint = new AnPoint();
							cStazione.Points.Add(cPoint);
							foreach (XmlNode oNode4 in oNode3.ChildNodes)
							{
								if (oNode4.Name == "Name")
								{
									cPoint.Name = oNode4.InnerText;
								}
								else if (oNode4.Name == "Commento")
								{
									cPoint.Commento = oNode4.InnerText;
								}
								else if (oNode4.Name == "X")
								{
									cPoint.X = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Y")
								{
									cPoint.Y = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Z")
								{
									cPoint.Z = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
							}
						}
					}
				}
			}

			// legge le stazioni gps
			foreach (XmlNode oNode in oXmlDoc.GetElementsByTagName("StazioneGps"))
			{
				// GPS stations also carry GpsX/GpsY/GpsZ. m_tvLibretto_DoubleClick adds these to
				// its points' offsets.
				AnStazioneGps cStazione = new AnStazioneGps();
				m_cLibretto.StazioniGps.Add(cStazione);

				foreach (XmlNode oNode2 in oNode.ChildNodes)
				{
					if (oNode2.Name == "Name")
					{
						cStazione.Name = oNode2.InnerText;
					}
					else if (oNode2.Name == "Commento")
					{
						cStazione.Commento = oNode2.InnerText;
					}
					else if (oNode2.Name == "X")
					{
						cStazione.X = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Y")
					{
						cStazione.Y = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Z")
					{
						cStazione.Z = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "GpsX")
					{
						cStazione.GpsX = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "GpsY")
					{
						cStazione.GpsY = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "GpsZ")
					{
						cStazione.GpsZ = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "PuntiGps")
					{
						foreach (XmlNode oNode3 in oNode2.ChildNodes)
						{
							AnPointGps cPoint = new AnPointGps();
							cStazione.Points.Add(cPoint);

							foreach (XmlNode oNode4 in oNode3.ChildNodes)
							{
								if (oNode4.Name == "Name")
								{
									cPoint.Name = oNode4.InnerText;
								}
								else if (oNode4.Name == "Commento")
								{
									cPoint.Commento = oNode4.InnerText;
								}
								else if (oNode4.Name == "X")
								{
									cPoint.X = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Y")
								{
									cPoint.Y = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Z")
								{
									cPoint.Z = AnUtil.ConvertToDouble(oNode4.InnerText);
								}

								else if (oNode4.Name == "GpsX")
								{
									cPoint.GpsX = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "GpsY")
								{
									cPoint.GpsY = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "GpsZ")
								{
									cPoint.GpsZ = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
							}
						}
					}
				}
			}

			// legge gli allineamenti
			foreach (XmlNode oNode in oXmlDoc.GetElementsByTagName("Allineamento"))
			{
				// Alignments are stored in the libretto but never added to the tree view.
				AnAllineamento cAlline = new AnAllineamento();
				m_cLibretto.Allineamento.Add(cAlline);

				foreach (XmlNode oNode2 in oNode.ChildNodes)
				{
					if (oNode2.Name == "Name")
					{
						cAlline.Name = oNode2.InnerText;
					}
					else if (oNode2.Name == "Commento")
					{
						cAlline.Commento = oNode2.InnerText;
					}
					else if (oNode2.Name == "X")
					{
						cAlline.X = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Y")
					{
						cAlline.Y = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Z")
					{
						cAlline.Z = AnUtil.ConvertToDouble(oNode2.InnerText);
					}
					else if (oNode2.Name == "Punti")
					{
						foreach (XmlNode oNode3 in oNode2.ChildNodes)
						{
							AnPoint cAllPoint = new AnPoint();
							cAlline.Points.Add(cAllPoint);

							foreach (XmlNode oNode4 in oNode3.ChildNodes)
							{
								if (oNode4.Name == "Name")
								{
									cAllPoint.Name = oNode4.InnerText;
								}
								else if (oNode4.Name == "Commento")
								{
									cAllPoint.Commento = oNode4.InnerText;
								}
								else if (oNode4.Name == "X")
								{
									cAllPoint.X = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Y")
								{
									cAllPoint.Y = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Z")
								{
									cAllPoint.Z = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
							}
						}
					}
				}
			}

			// Poligoni
			foreach (XmlNode oNode in oXmlDoc.GetElementsByTagName("Poligono"))
			{
				AnPoligono cPoligono = new AnPoligono();
				m_cLibretto.Poligono.Add(cPoligono);

				foreach (XmlNode oNode2 in oNode.ChildNodes)
				{
					if (oNode2.Name == "Name")
					{
						cPoligono.Name = oNode2.InnerText;
					}
					else if (oNode2.Name == "Colore")
					{
						// Convert.ToInt32 throws FormatException on empty or non-integer colour
						// text.
						cPoligono.Colore = Convert.ToInt32(oNode2.InnerText);
					}
					else if (oNode2.Name == "Punti")
					{
						foreach (XmlNode oNode3 in oNode2.ChildNodes)
						{
							AnVertex cVertex = new AnVertex();
							cPoligono.Vertex.Add(cVertex);

							foreach (XmlNode oNode4 in oNode3.ChildNodes)
							{
								if (oNode4.Name == "Name")
								{
									cVertex.Name = oNode4.InnerText;
								}
								else if (oNode4.Name == "Commento")
								{
									cVertex.Commento = oNode4.InnerText;
								}
								else if (oNode4.Name == "X")
								{
									cVertex.X = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Y")
								{
									cVertex.Y = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
								else if (oNode4.Name == "Z")
								{
									cVertex.Z = AnUtil.ConvertToDouble(oNode4.InnerText);
								}
							}
						}
					}
				}
			}

			// Altri elementi del libretto
			XmlNodeList cOtherNodes = oXmlDoc.GetElementsByTagName("OtherEntities");
			// Only the first OtherEntities element is kept, as raw inner text.
			if (cOtherNodes.Count > 0)
			{
				m_cLibretto.KmlOthers = cOtherNodes[0].InnerText;
			}

			// inizializza il tree view delle stazioni
			TreeNode cRootNode = m_tvLibretto.Nodes[0];

			// GPS stations go under the root "Libretto" node first, then ordinary stations.
			// Stations use image index 0 and points index 2, following imageList1's key order, and
			// each node's key is its name, so duplicate names are allowed.
			if (m_cLibretto.IsGps())
			{
				foreach (AnStazioneGps cStazione in m_cLibretto.StazioniGps)
				{
					TreeNode cNode = cRootNode.Nodes.Add(cStazione.Name, cStazione.Name, 0, 0);
					// Tag holds the model object itself. m_tvLibretto_AfterSelect and
					// m_tvLibretto_DoubleClick read it back by type.
					cNode.Tag = cStazione;

					foreach (AnPointGps cPoint in cStazione.Points)
					{
						TreeNode cNodePt = cNode.Nodes.Add(cPoint.Name, cPoint.Name, 2, 2);
						cNodePt.Tag = cPoint;
					}
				}
			}

			foreach (AnStazione cStazione in m_cLibretto.Stazioni)
			{
				TreeNode cNode = cRootNode.Nodes.Add(cStazione.Name, cStazione.Name, 0, 0);
				cNode.Tag = cStazione;

				foreach (AnPoint cPoint in cStazione.Points)
				{
					TreeNode cNodePt = cNode.Nodes.Add(cPoint.Name, cPoint.Name, 2, 2);
					cNodePt.Tag = cPoint;
				}
			}
			m_tvLibretto.Nodes[0].Expand();
		}

		/// <summary>
		/// Inizializza la griglia
		/// </summary>
		private void InitGriglia()
		{
			// Each row's Tag is the AnPoint from m_cSelectedPoints, so editing a row's point
			// through Tag changes the list entry too.
			m_lvPoints.Items.Clear();

			foreach (AnPoint point in m_cSelectedPoints)
			{
				ListViewItem cTreeObject = new ListViewItem(point.Name);
				cTreeObject.SubItems.Add(AnConvertAngle.DegToDms(point.Latitude) + ", " + AnConvertAngle.DegToDms(point.Longitude));
				cTreeObject.Tag = point;
				m_lvPoints.Items.Add(cTreeObject);
			}
			m_lvPoints.Refresh();
		}

		/// <summary>
		/// For non-GPS libretti, counts listed points whose latitude and longitude are both
		/// nonzero. A point lying exactly on the equator or the prime meridian counts as missing.
		/// For example, points (45.1, 9.2), (45.0, 0) and (44.9, 9.3) count as 2, so drawing goes
		/// ahead. GPS libretti skip this check.
		/// </summary>
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			if (!m_cLibretto.IsGps())
			{
				// Conta i punti corretti
				int nPunti = 0;
				foreach (AnPoint point in m_cSelectedPoints)
				{
					if (point.Latitude != 0 && point.Longitude != 0)
					{
						nPunti++;
					}
				}

				if (nPunti < 2)
				{
					AnUtil.AnpMessageWarning("Attenzione inserire almeno due punti");
					return;
				}
			}
			LoadPointsInGoogle();
		}

		/// <summary>
		/// Gives m_cSelectedPoints to the libretto before conversion. The success flag from
		/// ConvertLibrettoToKml is ignored here; empty output simply makes invoke_loadStringKml
		/// return early.
		/// </summary>
		private void LoadPointsInGoogle()
		{
			m_cLibretto.ListPointCeliGPS = m_cSelectedPoints;
			// Convertire il libretto in un file kml
			string csKml = "";
			m_cLibretto.ConvertLibrettoToKml(ref csKml);
			invoke_loadStringKml(csKml);
		}

		/// <summary>
		/// Asks for a place in AnGeLocalitaDlg and passes the text to toggleGeLocation. Cancel, or
		/// a page that is not ready, leaves the map as it is.
		/// </summary>
		private void m_mnuLocal_Click(object sender, EventArgs e)
		{
            AnGeLocalitaDlg DlgLocalita = new AnGeLocalitaDlg();
			if (DlgLocalita.ShowDialog(this) == DialogResult.Cancel)
			{
				return;
			}

			string localita = DlgLocalita.Localita;
			if (geIsReady)
			{
				object[] args = { localita };
				chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation", args);
			}
		}

		private void m_mnuModify_Click(object sender, EventArgs e)
		{
			ModifyRow();
		}

		private void m_lvPoints_DoubleClick(object sender, EventArgs e)
		{
			ModifyRow();
		}

		private void m_lvPoints_KeyUp(object sender, KeyEventArgs e)
		{
			// 46 equals Keys.Delete in WinForms, so the Delete key removes the selected row.
			if (e.KeyValue == 46)
			{
				DeleteRow();
			}
		}

		private void eliminaToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DeleteRow();
		}

		/// <summary>
		/// Aggiunge un elemento alla griglia
		/// </summary>
		/// <param name="cPoint"></param>
		private void AddRow(AnPoint cPoint)
		{
			int nCount = m_cSelectedPoints.Count;
			for (int ii = 0; ii < nCount; ++ii)
			{
				AnPoint cDop = m_cSelectedPoints[ii];
				if (cPoint.Name == cDop.Name)
				{
					m_cSelectedPoints[ii] = cPoint;
					InitGriglia();
					return;
				}
			}
			// Aggiunge il punto
			m_cSelectedPoints.Add(cPoint);
			InitGriglia();
		}

		/// <summary>
		/// Modifica la riga selezionata
		/// </summary>
		private void ModifyRow()
		{
			if (m_lvPoints.SelectedItems.Count == 0)
			{
				return;
			}

			AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;
			if (cPoint == null) { return; }

			AnLatLongEditDlg cDlg = new AnLatLongEditDlg(cPoint.Latitude, cPoint.Longitude);
			if (cDlg.ShowDialog(this) == DialogResult.OK)
			{
				cPoint.Latitude = AnConvertAngle.DmsToDeg(cDlg.Latitudine);
				cPoint.Longitude = AnConvertAngle.DmsToDeg(cDlg.Longitudine);
			}

			AddRow(cPoint);
		}

		/// <summary>
		/// Cancella la riga selezionata
		/// </summary>
		private void DeleteRow()
		{
			if (m_lvPoints.SelectedItems.Count == 0)
			{
				return;
			}

			AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;
			m_cSelectedPoints.Remove(cPoint);
			InitGriglia();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			FindLocation();
		}

		private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				FindLocation();
			}
		}

		/// <summary>
		/// Free text, such as a place name or coordinates like the label's example, goes to
		/// toggleGeLocation unchanged. Empty text does nothing.
		/// </summary>
		private void FindLocation()
		{
			string csLocation = m_txtLocation.Text;

			if (string.IsNullOrEmpty(csLocation))
			{
				return;
			}

			if (geIsReady)
			{
				object[] args = { csLocation };
				chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation", args);
			}
		}


		/// <summary>
		/// The help text depends on the libretto mode, because only non-GPS libretti need at least
		/// two points registered by hand.
		/// </summary>
		private void panel1_MouseEnter(object sender, EventArgs e)
		{
			if (!m_cLibretto.IsGps())
			{
				m_txtDescription.Text = "Cliccare su 'Registra Punto' per assegnare le coordinate WGS84 ad un determinato punto." +
				"E' necessario inserire le coordinate per almeno due punti del libretto.\n" +
				"In seguito cliccare su 'Visualizza Libretto' per proiettare i punti in Google Maps.";
			}
			else
			{
				m_txtDescription.Text = "Cliccare su 'Visualizza Libretto' per proiettare i punti in Google Maps.";
			}
		}

		private void panel2_MouseEnter(object sender, EventArgs e)
		{
			if (m_cLibretto == null)
			{
				return;
			}

			if (!m_cLibretto.IsGps())
			{
				m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine e longitudine. \nIn seguito cliccare su un punto in Google Maps per catturare le relative coordinate WGS84.";
			}
			else
			{
				m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine e longitudine.";
			}
		}

		private void m_linkDeletePoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DeleteRow();
		}

		private void m_btnSearchPF_Click(object sender, EventArgs e)
		{
			SearchPF();
		}

		private void m_btnInsertPoint_Click(object sender, EventArgs e)
		{
			InsertPoint();
		}

		/// <summary>
		/// The target point is m_txtName.Tag, set by selecting a point in the tree, not the
		/// read-only name text. Both coordinate boxes must pass AnConvertAngle.IsDeg before
		/// anything changes. The coordinates are written into the tree's point object itself, and
		/// AddRow then adds or replaces it by name.
		/// </summary>
		private void InsertPoint()
		{
			// verifica i dati
			AnPoint cPoint = m_txtName.Tag as AnPoint;
			if (cPoint == null)
			{
				AnUtil.AnpMessageWarning("Attenzione selezionare un punto del libretto!");
				return;
			}

			if (!AnConvertAngle.IsDeg(m_txtLatitude.Text))
			{
				AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
				m_txtLatitude.Focus();
				return;
			}

			if (!AnConvertAngle.IsDeg(m_txtLongitude.Text))
			{
				AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
				m_txtLongitude.Focus();
				return;
			}

			Cursor = Cursors.WaitCursor;

			// Verifica se il punto è già inserito 
			int ncount = m_cSelectedPoints.Count;
			for (int ii = 0; ii < ncount; ++ii)
			{
				AnPoint cDop = m_cSelectedPoints[ii];
				if (cPoint.Name == cDop.Name)
				{
					// Any answer except No leaves the loop and overwrites the listed point. No
					// restores the cursor and makes no change.
					if (MessageBox.Show("Punto già inserito, eseguire la modifica delle coordinate?", "",
					   MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.No)
					{
						break;
					}
					Cursor = Cursors.Arrow;
					return;
				}
			}

			// assegna le coordinate
			cPoint.Latitude = AnConvertAngle.DmsToDeg(m_txtLatitude.Text);
			cPoint.Longitude = AnConvertAngle.DmsToDeg(m_txtLongitude.Text);

			AddRow(cPoint);
			Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Cerca i punti fiduciali sul web service di Melbelix
		/// </summary>
		private int SearchPF()
		{
			Cursor = Cursors.WaitCursor;

			AnFiducialiMng cDopMng = new AnFiducialiMng();

			// Verified connettion with web service
			if (!cDopMng.VerifyConnection())
			{
				Cursor = Cursors.Arrow;
				AnUtil.AnpMessageError("Attenzione connessione con il WebServer non riuscita. Nessuna connessione ad internet.");
				return 0;
			}

			int nFinded = 0;

			// assegna le coordinate alle stazioni
			foreach (AnStazione cStat in m_cLibretto.Stazioni)
			{
				double latitude;
				double longitude;
				if (cDopMng.GetLatLongByName(cStat.Name, out latitude, out longitude))
				{
					if (longitude != 0 && latitude != 0)
					{
						nFinded++;
						cStat.Longitude = longitude;
						cStat.Latitude = latitude;
					}
				}

				foreach (AnPoint cPoint in cStat.Points)
				{
					if (cDopMng.GetLatLongByName(cPoint.Name, out latitude, out longitude))
					{
						if (longitude != 0 && latitude != 0)
						{
							nFinded++;
							cPoint.Longitude = longitude;
							cPoint.Latitude = latitude;
						}
						AddRow(cPoint);
					}
				}
			}

			Cursor = Cursors.Arrow;
			return nFinded;
		}

		/// <summary>
		/// Only nodes whose Tag is an AnPoint update the selection. Clicking the root or a station
		/// keeps the previously chosen point in m_txtName.
		/// </summary>
		private void m_tvLibretto_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode cNode = m_tvLibretto.SelectedNode;

			if (cNode == null)
			{
				return;
			}

			AnPoint cPoint;
			cPoint = cNode.Tag as AnPoint;

			if (cPoint == null)
			{
				return;
			}

			m_txtName.Text = cPoint.Name;
			m_txtName.Tag = cPoint;
		}

		/// <summary>
		/// Same checks as InsertPoint but aimed at the grid's selected row. There is no duplicate
		/// prompt, because that point is already in the list.
		/// </summary>
		private void m_mnuAssCoordinatw_Click(object sender, EventArgs e)
		{
			if (m_lvPoints.SelectedItems.Count == 0)
			{
				return;
			}

			AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;
			if (cPoint == null) { return; }

			if (!AnConvertAngle.IsDeg(m_txtLatitude.Text))
			{
				AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
				m_txtLatitude.Focus();
				return;
			}

			if (!AnConvertAngle.IsDeg(m_txtLongitude.Text))
			{
				AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
				m_txtLongitude.Focus();
				return;
			}

			// assegna le coordinate
			cPoint.Latitude = AnConvertAngle.DmsToDeg(m_txtLatitude.Text);
			cPoint.Longitude = AnConvertAngle.DmsToDeg(m_txtLongitude.Text);

			AddRow(cPoint);
		}

		/// <summary>
		/// Works only for a GPS point node whose parent is a GPS station. The point's cartesian
		/// offsets are added to the station's GPS coordinates; for example, station GpsX 4500000
		/// plus point GpsX 12.5 gives 4500012.5. The sum is converted to WGS84 in radians, with
		/// longitude returned before latitude, then to degrees for toggleView with 30 as the third
		/// argument.
		/// </summary>
		private void m_tvLibretto_DoubleClick(object sender, EventArgs e)
		{
			TreeNode cNode = m_tvLibretto.SelectedNode;
			if (cNode == null)
			{
				return;
			}

			AnPointGps cPointGps;
			cPointGps = cNode.Tag as AnPointGps;

			if (cPointGps == null)
			{
				return;
			}

			// A point with both GpsX and GpsY at zero is skipped, even if GpsZ is set.
			if (cPointGps.GpsY == 0 && cPointGps.GpsX == 0)
			{
				return;
			}

			TreeNode cNodeParent = cNode.Parent;
			if (cNodeParent == null)
			{
				return;
			}

			AnStazioneGps cStGps = cNodeParent.Tag as AnStazioneGps;
			if (cStGps == null)
			{
				return;
			}

			double dLat = 0; double dLon = 0;

			double dX = cStGps.GpsX + cPointGps.GpsX;
			double dY = cStGps.GpsY + cPointGps.GpsY;
			double dZ = cStGps.GpsZ + cPointGps.GpsZ;

			// convert in latitude e longitude
			AnGpsUtil.ConvertCartesianeToWGS84(dX, dY, dZ, ref dLon, ref dLat);

			object[] args = { AnGpsUtil.Rad2Deg(dLat), AnGpsUtil.Rad2Deg(dLon), 30 };
			chromiumWebBrowser1.ExecuteScriptAsync("toggleView", args);
		}

		/// <summary>
		/// Writes ConvertLibrettoToKml's output to the chosen file, which StreamWriter overwrites.
		/// If the conversion fails, no file is written. The libretto's point list is whatever
		/// LoadPointsInGoogle last gave it.
		/// </summary>
		private void salvaKmlToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// salva il kml
			if (saveFileDialog1.ShowDialog() == DialogResult.Cancel) { return; }

			string csFile = saveFileDialog1.FileName;
			string csKml = "";
			if (!m_cLibretto.ConvertLibrettoToKml(ref csKml))
			{
				MessageBox.Show("Attenzione errore esportazione libretto!");
				return;
			}
			StreamWriter cSw = new StreamWriter(csFile);
			cSw.Write(csKml);
			cSw.Flush();
			cSw.Close();
		}

		private void esciToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void m_txtLocation_TextChanged(object sender, EventArgs e)
		{

		}

		private void m_mnuFindInGoogle_Click(object sender, EventArgs e)
		{
			if (m_lvPoints.SelectedItems.Count == 0)
			{
				return;
			}

			AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;
			if (cPoint == null)
			{
				return;
			}

			// A point with both coordinates zero has nothing to show, so the view is left where it
			// is.
			if (cPoint.Latitude == 0 && cPoint.Longitude == 0)
			{
				return;
			}

			object[] args = { cPoint.Latitude, cPoint.Longitude, 30 };
			chromiumWebBrowser1.ExecuteScriptAsync("toggleView", args);
		}

		private void m_tvLibretto_MouseUp(object sender, MouseEventArgs e)
		{

		}

		private void toolStripMenuItem2_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// base.Dispose also disposes child controls, including the browser added to m_pnlGoogle.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) { components.Dispose(); }
			base.Dispose(disposing);
		}

		/// <summary>
		/// The tree's single root node "Libretto", created here, is the Nodes[0] that ReadPoints
		/// fills. m_pnlInsertPoint's height of 226 is the amount Startgoogle adds to the tree. The
		/// four buttons are local variables wired only through Click.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Libretto");
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleEarthLibrettoDlg));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.salvaKmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.esciToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.opzioniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuStatusBar = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuGrid = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuAtmosph = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuNavigation = new System.Windows.Forms.ToolStripMenuItem();
			this.layersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTerr = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuRoad = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuBuild = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuBorder = new System.Windows.Forms.ToolStripMenuItem();
			System.Windows.Forms.Button button1 = new System.Windows.Forms.Button();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuFindInGoogle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuAssCoordinatw = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
			this.eliminaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panel2 = new System.Windows.Forms.Panel();
			this.m_pnlSearch = new Melbelix.GradientPanel();
			this.label8 = new System.Windows.Forms.Label();
			this.m_txtLocation = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.m_pnlGoogle = new Melbelix.GradientPanel();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.panel1 = new Melbelix.GradientPanel();
			this.m_pnlInsertPoint = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Button m_btnSearchPF = new System.Windows.Forms.Button();
			this.m_lvPoints = new System.Windows.Forms.ListView();
			this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.label6 = new System.Windows.Forms.Label();
			System.Windows.Forms.Button m_btnInsertPoint = new System.Windows.Forms.Button();
			this.m_txtLongitude = new System.Windows.Forms.TextBox();
			this.m_txtLatitude = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.m_txtName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.m_tvLibretto = new System.Windows.Forms.TreeView();
			this.m_txtDescription = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
			this.m_cMenuGps = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.m_pnlSearch.SuspendLayout();
			this.panel1.SuspendLayout();
			this.m_pnlInsertPoint.SuspendLayout();
			this.m_cMenuGps.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
			this.menuStrip1.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.opzioniToolStripMenuItem,
            this.layersToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.menuStrip1.Size = new System.Drawing.Size(978, 24);
			this.menuStrip1.TabIndex = 253;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.salvaKmlToolStripMenuItem,
            this.esciToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// salvaKmlToolStripMenuItem
			// 
			this.salvaKmlToolStripMenuItem.Name = "salvaKmlToolStripMenuItem";
			this.salvaKmlToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
			this.salvaKmlToolStripMenuItem.Text = "Salva Kml";
			this.salvaKmlToolStripMenuItem.Click += new System.EventHandler(this.salvaKmlToolStripMenuItem_Click);
			// 
			// esciToolStripMenuItem
			// 
			this.esciToolStripMenuItem.Name = "esciToolStripMenuItem";
			this.esciToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
			this.esciToolStripMenuItem.Text = "Esci";
			this.esciToolStripMenuItem.Click += new System.EventHandler(this.esciToolStripMenuItem_Click);
			// 
			// opzioniToolStripMenuItem
			// 
			this.opzioniToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuStatusBar,
            this.m_mnuGrid,
            this.m_mnuAtmosph,
            this.m_mnuNavigation});
			this.opzioniToolStripMenuItem.Name = "opzioniToolStripMenuItem";
			this.opzioniToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
			this.opzioniToolStripMenuItem.Text = "Opzioni";
			// 
			// m_mnuStatusBar
			// 
			this.m_mnuStatusBar.Checked = true;
			this.m_mnuStatusBar.CheckOnClick = true;
			this.m_mnuStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_mnuStatusBar.Name = "m_mnuStatusBar";
			this.m_mnuStatusBar.Size = new System.Drawing.Size(145, 22);
			this.m_mnuStatusBar.Text = "Barra di Stato";
			this.m_mnuStatusBar.CheckStateChanged += new System.EventHandler(this.m_mnuStatusBar_CheckStateChanged);
			// 
			// m_mnuGrid
			// 
			this.m_mnuGrid.CheckOnClick = true;
			this.m_mnuGrid.Name = "m_mnuGrid";
			this.m_mnuGrid.Size = new System.Drawing.Size(145, 22);
			this.m_mnuGrid.Text = "Griglia";
			this.m_mnuGrid.CheckStateChanged += new System.EventHandler(this.m_mnuGrid_CheckStateChanged);
			// 
			// m_mnuAtmosph
			// 
			this.m_mnuAtmosph.Checked = true;
			this.m_mnuAtmosph.CheckOnClick = true;
			this.m_mnuAtmosph.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_mnuAtmosph.Name = "m_mnuAtmosph";
			this.m_mnuAtmosph.Size = new System.Drawing.Size(145, 22);
			this.m_mnuAtmosph.Text = "Atmosfera";
			this.m_mnuAtmosph.CheckStateChanged += new System.EventHandler(this.m_mnuAtmosph_CheckStateChanged);
			// 
			// m_mnuNavigation
			// 
			this.m_mnuNavigation.Checked = true;
			this.m_mnuNavigation.CheckOnClick = true;
			this.m_mnuNavigation.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_mnuNavigation.Name = "m_mnuNavigation";
			this.m_mnuNavigation.Size = new System.Drawing.Size(145, 22);
			this.m_mnuNavigation.Text = "Navigazione";
			this.m_mnuNavigation.CheckStateChanged += new System.EventHandler(this.m_mnuNavigation_CheckStateChanged);
			// 
			// layersToolStripMenuItem
			// 
			this.layersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuTerr,
            this.m_mnuRoad,
            this.m_mnuBuild,
            this.m_mnuBorder});
			this.layersToolStripMenuItem.Name = "layersToolStripMenuItem";
			this.layersToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
			this.layersToolStripMenuItem.Text = "Layers";
			// 
			// m_mnuTerr
			// 
			this.m_mnuTerr.Checked = true;
			this.m_mnuTerr.CheckOnClick = true;
			this.m_mnuTerr.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_mnuTerr.Name = "m_mnuTerr";
			this.m_mnuTerr.Size = new System.Drawing.Size(178, 22);
			this.m_mnuTerr.Text = "Terreno";
			this.m_mnuTerr.CheckStateChanged += new System.EventHandler(this.m_mnuTerr_CheckStateChanged);
			// 
			// m_mnuRoad
			// 
			this.m_mnuRoad.Checked = true;
			this.m_mnuRoad.CheckOnClick = true;
			this.m_mnuRoad.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_mnuRoad.Name = "m_mnuRoad";
			this.m_mnuRoad.Size = new System.Drawing.Size(178, 22);
			this.m_mnuRoad.Text = "Strade";
			this.m_mnuRoad.CheckStateChanged += new System.EventHandler(this.m_mnuRoad_CheckStateChanged);
			// 
			// m_mnuBuild
			// 
			this.m_mnuBuild.CheckOnClick = true;
			this.m_mnuBuild.Name = "m_mnuBuild";
			this.m_mnuBuild.Size = new System.Drawing.Size(178, 22);
			this.m_mnuBuild.Text = "Edifici";
			this.m_mnuBuild.CheckStateChanged += new System.EventHandler(this.m_mnuBuild_CheckStateChanged);
			// 
			// m_mnuBorder
			// 
			this.m_mnuBorder.Checked = true;
			this.m_mnuBorder.CheckOnClick = true;
			this.m_mnuBorder.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_mnuBorder.Name = "m_mnuBorder";
			this.m_mnuBorder.Size = new System.Drawing.Size(178, 22);
			this.m_mnuBorder.Text = "Confini ed Etichette";
			this.m_mnuBorder.CheckStateChanged += new System.EventHandler(this.m_mnuBorder_CheckStateChanged);
			// 
			// button1
			// 
			button1.Anchor = System.Windows.Forms.AnchorStyles.Right;
			button1.BackColor = System.Drawing.Color.DarkGray;
			button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
			button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			button1.Location = new System.Drawing.Point(617, 6);
			button1.Name = "m_btnGo";
			button1.Size = new System.Drawing.Size(55, 23);
			button1.TabIndex = 1;
			button1.Text = "Vai";
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuFindInGoogle,
            this.m_mnuAssCoordinatw,
            this.m_mnuModify,
            this.eliminaToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(240, 92);
			// 
			// m_mnuFindInGoogle
			// 
			this.m_mnuFindInGoogle.Name = "m_mnuFindInGoogle";
			this.m_mnuFindInGoogle.Size = new System.Drawing.Size(239, 22);
			this.m_mnuFindInGoogle.Text = "Trova in Google Maps";
			this.m_mnuFindInGoogle.Click += new System.EventHandler(this.m_mnuFindInGoogle_Click);
			// 
			// m_mnuAssCoordinatw
			// 
			this.m_mnuAssCoordinatw.Name = "m_mnuAssCoordinatw";
			this.m_mnuAssCoordinatw.Size = new System.Drawing.Size(239, 22);
			this.m_mnuAssCoordinatw.Text = "Assegna coordinate selezionate";
			this.m_mnuAssCoordinatw.Click += new System.EventHandler(this.m_mnuAssCoordinatw_Click);
			// 
			// m_mnuModify
			// 
			this.m_mnuModify.Name = "m_mnuModify";
			this.m_mnuModify.Size = new System.Drawing.Size(239, 22);
			this.m_mnuModify.Text = "Modifica";
			this.m_mnuModify.Click += new System.EventHandler(this.m_mnuModify_Click);
			// 
			// eliminaToolStripMenuItem
			// 
			this.eliminaToolStripMenuItem.Name = "eliminaToolStripMenuItem";
			this.eliminaToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.eliminaToolStripMenuItem.Text = "Elimina";
			this.eliminaToolStripMenuItem.Click += new System.EventHandler(this.eliminaToolStripMenuItem_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "statio2_16x16.BMP");
			this.imageList1.Images.SetKeyName(1, "epiphany-bookmarks_16x16.png");
			this.imageList1.Images.SetKeyName(2, "point16x16.BMP");
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.Controls.Add(this.m_pnlSearch);
			this.panel2.Controls.Add(this.m_pnlGoogle);
			this.panel2.Location = new System.Drawing.Point(279, 25);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(699, 681);
			this.panel2.TabIndex = 281;
			this.panel2.MouseEnter += new System.EventHandler(this.panel2_MouseEnter);
			// 
			// m_pnlSearch
			// 
			this.m_pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_pnlSearch.BackColor = System.Drawing.Color.Gainsboro;
			this.m_pnlSearch.BorderColor = System.Drawing.Color.DarkGray;
			this.m_pnlSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_pnlSearch.BorderWidth = 1;
			this.m_pnlSearch.ColorA = System.Drawing.Color.WhiteSmoke;
			this.m_pnlSearch.ColorB = System.Drawing.Color.White;
			this.m_pnlSearch.Controls.Add(button1);
			this.m_pnlSearch.Controls.Add(this.label8);
			this.m_pnlSearch.Controls.Add(this.m_txtLocation);
			this.m_pnlSearch.Controls.Add(this.label4);
			this.m_pnlSearch.Location = new System.Drawing.Point(8, 9);
			this.m_pnlSearch.Name = "m_pnlSearch";
			this.m_pnlSearch.Size = new System.Drawing.Size(680, 36);
			this.m_pnlSearch.TabIndex = 282;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label8.ForeColor = System.Drawing.Color.DimGray;
			this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label8.Location = new System.Drawing.Point(3, 7);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(69, 18);
			this.label8.TabIndex = 279;
			this.label8.Text = "Località:";
			// 
			// m_txtLocation
			// 
			this.m_txtLocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.m_txtLocation.Location = new System.Drawing.Point(379, 7);
			this.m_txtLocation.Name = "m_txtLocation";
			this.m_txtLocation.Size = new System.Drawing.Size(232, 20);
			this.m_txtLocation.TabIndex = 0;
			this.m_txtLocation.TextChanged += new System.EventHandler(this.m_txtLocation_TextChanged);
			this.m_txtLocation.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_txtLocation_KeyUp);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label4.Location = new System.Drawing.Point(90, 9);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(277, 15);
			this.label4.TabIndex = 276;
			this.label4.Text = "Ad es. New York oppure 40°45\'15.81 -73°59\'11.27";
			// 
			// m_pnlGoogle
			// 
			this.m_pnlGoogle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_pnlGoogle.BorderColor = System.Drawing.Color.DarkGray;
			this.m_pnlGoogle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_pnlGoogle.BorderWidth = 1;
			this.m_pnlGoogle.ColorA = System.Drawing.Color.White;
			this.m_pnlGoogle.ColorB = System.Drawing.Color.White;
			this.m_pnlGoogle.Location = new System.Drawing.Point(8, 51);
			this.m_pnlGoogle.Name = "m_pnlGoogle";
			this.m_pnlGoogle.Size = new System.Drawing.Size(680, 620);
			this.m_pnlGoogle.TabIndex = 194;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.Filter = "Kml files|*.kml";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.panel1.BorderColor = System.Drawing.Color.DarkGray;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.BorderWidth = 1;
			this.panel1.ColorA = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
			this.panel1.ColorB = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.m_pnlInsertPoint);
			this.panel1.Controls.Add(this.m_tvLibretto);
			this.panel1.Controls.Add(this.m_txtDescription);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(m_btnOk);
			this.panel1.Location = new System.Drawing.Point(9, 34);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(269, 662);
			this.panel1.TabIndex = 193;
			this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
			// 
			// m_pnlInsertPoint
			// 
			this.m_pnlInsertPoint.BackColor = System.Drawing.Color.Transparent;
			this.m_pnlInsertPoint.Controls.Add(this.label2);
			this.m_pnlInsertPoint.Controls.Add(m_btnSearchPF);
			this.m_pnlInsertPoint.Controls.Add(this.m_lvPoints);
			this.m_pnlInsertPoint.Controls.Add(this.label6);
			this.m_pnlInsertPoint.Controls.Add(m_btnInsertPoint);
			this.m_pnlInsertPoint.Controls.Add(this.m_txtLongitude);
			this.m_pnlInsertPoint.Controls.Add(this.m_txtLatitude);
			this.m_pnlInsertPoint.Controls.Add(this.label3);
			this.m_pnlInsertPoint.Controls.Add(this.m_txtName);
			this.m_pnlInsertPoint.Controls.Add(this.label1);
			this.m_pnlInsertPoint.Location = new System.Drawing.Point(2, 255);
			this.m_pnlInsertPoint.Name = "m_pnlInsertPoint";
			this.m_pnlInsertPoint.Size = new System.Drawing.Size(261, 226);
			this.m_pnlInsertPoint.TabIndex = 291;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(6, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 16);
			this.label2.TabIndex = 287;
			this.label2.Text = "Punto Selez.";
			// 
			// m_btnSearchPF
			// 
			m_btnSearchPF.BackColor = System.Drawing.Color.DarkGray;
			m_btnSearchPF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			m_btnSearchPF.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
			m_btnSearchPF.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_btnSearchPF.Location = new System.Drawing.Point(32, 85);
			m_btnSearchPF.Name = "m_btnSearchPF";
			m_btnSearchPF.Size = new System.Drawing.Size(125, 23);
			m_btnSearchPF.TabIndex = 290;
			m_btnSearchPF.Text = "Ricarica PF dalla TAF";
			m_btnSearchPF.UseVisualStyleBackColor = true;
			m_btnSearchPF.Click += new System.EventHandler(this.m_btnSearchPF_Click);
			// 
			// m_lvPoints
			// 
			this.m_lvPoints.BackColor = System.Drawing.Color.White;
			this.m_lvPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader14,
            this.columnHeader5});
			this.m_lvPoints.ContextMenuStrip = this.contextMenuStrip1;
			this.m_lvPoints.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lvPoints.FullRowSelect = true;
			this.m_lvPoints.GridLines = true;
			this.m_lvPoints.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_lvPoints.HideSelection = false;
			this.m_lvPoints.Location = new System.Drawing.Point(5, 134);
			this.m_lvPoints.MultiSelect = false;
			this.m_lvPoints.Name = "m_lvPoints";
			this.m_lvPoints.Size = new System.Drawing.Size(253, 88);
			this.m_lvPoints.TabIndex = 258;
			this.m_lvPoints.UseCompatibleStateImageBehavior = false;
			this.m_lvPoints.View = System.Windows.Forms.View.Details;
			this.m_lvPoints.DoubleClick += new System.EventHandler(this.m_lvPoints_DoubleClick);
			this.m_lvPoints.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_lvPoints_KeyUp);
			// 
			// columnHeader14
			// 
			this.columnHeader14.Text = "Nome";
			this.columnHeader14.Width = 92;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Latitudine e Longitudine";
			this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader5.Width = 137;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label6.Location = new System.Drawing.Point(6, 112);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(135, 16);
			this.label6.TabIndex = 288;
			this.label6.Text = "Punti di appoggio GPS";
			// 
			// m_btnInsertPoint
			// 
			m_btnInsertPoint.BackColor = System.Drawing.Color.DarkGray;
			m_btnInsertPoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			m_btnInsertPoint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
			m_btnInsertPoint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_btnInsertPoint.Location = new System.Drawing.Point(163, 85);
			m_btnInsertPoint.Name = "m_btnInsertPoint";
			m_btnInsertPoint.Size = new System.Drawing.Size(95, 23);
			m_btnInsertPoint.TabIndex = 289;
			m_btnInsertPoint.Text = "Registra Punto";
			m_btnInsertPoint.UseVisualStyleBackColor = true;
			m_btnInsertPoint.Click += new System.EventHandler(this.m_btnInsertPoint_Click);
			// 
			// m_txtLongitude
			// 
			this.m_txtLongitude.BackColor = System.Drawing.Color.White;
			this.m_txtLongitude.Location = new System.Drawing.Point(85, 59);
			this.m_txtLongitude.Name = "m_txtLongitude";
			this.m_txtLongitude.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.m_txtLongitude.Size = new System.Drawing.Size(173, 20);
			this.m_txtLongitude.TabIndex = 3;
			// 
			// m_txtLatitude
			// 
			this.m_txtLatitude.BackColor = System.Drawing.Color.White;
			this.m_txtLatitude.Location = new System.Drawing.Point(85, 33);
			this.m_txtLatitude.Name = "m_txtLatitude";
			this.m_txtLatitude.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.m_txtLatitude.Size = new System.Drawing.Size(173, 20);
			this.m_txtLatitude.TabIndex = 2;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(6, 60);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(74, 16);
			this.label3.TabIndex = 270;
			this.label3.Text = "Longitudine";
			// 
			// m_txtName
			// 
			this.m_txtName.BackColor = System.Drawing.Color.White;
			this.m_txtName.Location = new System.Drawing.Point(85, 6);
			this.m_txtName.Name = "m_txtName";
			this.m_txtName.ReadOnly = true;
			this.m_txtName.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.m_txtName.Size = new System.Drawing.Size(173, 20);
			this.m_txtName.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(6, 34);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 265;
			this.label1.Text = "Latitudine";
			// 
			// m_tvLibretto
			// 
			this.m_tvLibretto.ImageIndex = 0;
			this.m_tvLibretto.ImageList = this.imageList1;
			this.m_tvLibretto.LineColor = System.Drawing.Color.DarkGray;
			this.m_tvLibretto.Location = new System.Drawing.Point(7, 30);
			this.m_tvLibretto.Name = "m_tvLibretto";
			treeNode14.ImageKey = "epiphany-bookmarks_16x16.png";
			treeNode14.Name = "Libretto";
			treeNode14.SelectedImageKey = "epiphany-bookmarks_16x16.png";
			treeNode14.Text = "Libretto";
			this.m_tvLibretto.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode14});
			this.m_tvLibretto.SelectedImageIndex = 0;
			this.m_tvLibretto.Size = new System.Drawing.Size(253, 222);
			this.m_tvLibretto.TabIndex = 0;
			this.m_tvLibretto.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_tvLibretto_AfterSelect);
			this.m_tvLibretto.DoubleClick += new System.EventHandler(this.m_tvLibretto_DoubleClick);
			this.m_tvLibretto.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_tvLibretto_MouseUp);
			// 
			// m_txtDescription
			// 
			this.m_txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_txtDescription.BackColor = System.Drawing.Color.Transparent;
			this.m_txtDescription.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_txtDescription.ForeColor = System.Drawing.Color.DimGray;
			this.m_txtDescription.Location = new System.Drawing.Point(6, 538);
			this.m_txtDescription.Name = "m_txtDescription";
			this.m_txtDescription.Size = new System.Drawing.Size(257, 122);
			this.m_txtDescription.TabIndex = 279;
			this.m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine " +
    "e longitudine.";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label7.ForeColor = System.Drawing.Color.DimGray;
			this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label7.Location = new System.Drawing.Point(6, 7);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(67, 18);
			this.label7.TabIndex = 278;
			this.label7.Text = "Libretto";
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label5.AutoSize = true;
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.ForeColor = System.Drawing.Color.DimGray;
			this.label5.Location = new System.Drawing.Point(6, 514);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(101, 18);
			this.label5.TabIndex = 273;
			this.label5.Text = "Guida rapida";
			// 
			// m_btnOk
			// 
			m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			m_btnOk.BackColor = System.Drawing.Color.DarkGray;
			m_btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
			m_btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_btnOk.Location = new System.Drawing.Point(136, 483);
			m_btnOk.Name = "m_btnOk";
			m_btnOk.Size = new System.Drawing.Size(124, 23);
			m_btnOk.TabIndex = 5;
			m_btnOk.Text = "Visualizza Libretto >>";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
			// 
			// m_cMenuGps
			// 
			this.m_cMenuGps.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem4});
			this.m_cMenuGps.Name = "contextMenuStrip1";
			this.m_cMenuGps.Size = new System.Drawing.Size(240, 70);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(239, 22);
			this.toolStripMenuItem1.Text = "Trova in Google Maps";
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(239, 22);
			this.toolStripMenuItem2.Text = "Assegna coordinate selezionate";
			this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(239, 22);
			this.toolStripMenuItem4.Text = "Elimina";
			// 
			// AnpGoogleEarthLibrettoDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(978, 705);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(986, 739);
			this.Name = "AnpGoogleEarthLibrettoDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
			this.Text = "Melbelix - Visualizza Libretto in Google Maps";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.AnGetPointsDlg_Load);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.m_pnlSearch.ResumeLayout(false);
			this.m_pnlSearch.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.m_pnlInsertPoint.ResumeLayout(false);
			this.m_pnlInsertPoint.PerformLayout();
			this.m_cMenuGps.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
