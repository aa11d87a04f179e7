/*
 * A WPF dialog for editing one GPS station and its list of points. The constructor keeps the
 * caller's station object and fills the form through Initialize, which is called again whenever
 * the base is switched. OK writes the form fields back into that same object. The point-editing
 * handlers change the station's PointsList directly, or go through Program.EngineMng, and then
 * rebind the grid. The caller therefore sees those point edits even if the dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace Norrimex
{
	public partial class AnStationGPSDlg : System.Windows.Window
	{
		/// <summary>
		/// The station being edited. It is the caller's object, and it is swapped for another
		/// through the ref calls to EngineMng.
		/// </summary>
		AnGlobalStationGPS m_cStGps;
		AnGlobalStationGPS m_cStGpsPrec;
		/// <summary>
		/// Stations the user can merge into this one, passed straight to the selection dialog.
		/// </summary>
		List<AnGlobalStationGPS> m_cStationsOtherList;
		public AnGlobalStationGPS StationGps 
		{ 
			get { return m_cStGps; }
			set { m_cStGps = value; }	
		}
		public AnGlobalStationGPS StationGpsPrec
		{
			get { return m_cStGpsPrec; }
			set { m_cStGpsPrec = value; }
		}
		public AnStationGPSDlg(AnGlobalStationGPS cStGps, List<AnGlobalStationGPS> cStationsOtherList)
		{
			this.InitializeComponent();
			// Insert code required on object creation below this point.	
			m_cmbDOP.DisplayMemberPath = "Name";
			m_cmbDOP.ItemsSource = Program.DOPValues;
			m_cStGps = cStGps;
			// Both fields start out holding the same reference as the object passed in.
			m_cStGpsPrec = cStGps;
			m_cStationsOtherList = cStationsOtherList;
			Initialize(cStGps);
		}
		/// <summary>
		/// Copies every station field into the controls and rebuilds the points grid and the
		/// base-selection combo. It runs again after a base change, so it must fully overwrite the
		/// previous state.
		/// </summary>
		void Initialize(AnGlobalStationGPS cStGps)
		{
			m_txtNomeStazione.Text = cStGps.Name;
			m_txtCommStazione.Text = cStGps.Commento;
			m_txtHAnt.Text = cStGps.HAntenna.ToString();
			m_txtVertexBX.Text = cStGps.VertexBX.ToString();
			m_txtVertexBY.Text = cStGps.VertexBY.ToString();
			m_txtVertexBZ.Text = cStGps.VertexBZ.ToString();
			m_txtDataInizio.Text = cStGps.DataInizio;
			m_txtDataFine.Text = cStGps.DataFine;
			m_rbBaseline.IsChecked=cStGps.IsBaseline;
			// Empty dates are given the current time in the form day, month, four-digit year, a
			// dash, then hours:minutes.
			if (string.IsNullOrEmpty(m_txtDataInizio.Text)) m_txtDataInizio.Text = DateTime.Now.ToString("ddMMyyyy-HH:mm");
			if (string.IsNullOrEmpty(m_txtDataFine.Text)) m_txtDataFine.Text = DateTime.Now.ToString("ddMMyyyy-HH:mm");
			m_rbRTK.IsChecked=!cStGps.IsBaseline;
			m_rbMonoFreq.IsChecked=cStGps.IsMonoFreq;
			m_rbDoppiaFreq.IsChecked = !cStGps.IsMonoFreq;
			m_rbGDOP.IsChecked = cStGps.IsGDOP;
			m_rbPDOP.IsChecked = !cStGps.IsGDOP;
			// ValueDOP is 1-based and the combo index is 0-based, so a ValueDOP of 3 selects index
			// 2. The OK handler adds the 1 back.
			m_cmbDOP.SelectedIndex = cStGps.ValueDOP - 1;
			// Clearing ItemsSource first makes the grid rebind even when PointsList is the same
			// collection instance.
			m_dgPoints.ItemsSource = null;
			m_dgPoints.ItemsSource = m_cStGps.PointsList;
			// The combo lists the station itself first, followed by its points. Selecting index 0
			// therefore names the current station, so the selection handler returns without asking
			// anything.
			List<AnGlobalStationGPS> lst = new List<AnGlobalStationGPS>();
			lst.Add(cStGps);
			lst.AddRange(cStGps.PointsList);
			m_cmbNames.DisplayMemberPath = "Name";
			m_cmbNames.ItemsSource = lst;
			m_cmbNames.SelectedIndex = 0;
		}
		void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
			m_cStGps.Name = m_txtNomeStazione.Text;
			m_cStGps.Commento = m_txtCommStazione.Text;
			m_cStGps.HAntenna = AnUtility.ConvertToDouble(m_txtHAnt.Text);
			m_cStGps.VertexBX = AnUtility.ConvertToDouble(m_txtVertexBX.Text);
			m_cStGps.VertexBY = AnUtility.ConvertToDouble(m_txtVertexBY.Text);
			m_cStGps.VertexBZ = AnUtility.ConvertToDouble(m_txtVertexBZ.Text);
			m_cStGps.DataInizio = m_txtDataInizio.Text;
			m_cStGps.DataFine =m_txtDataFine.Text;
			// IsChecked is a nullable bool, so the cast assumes the radio buttons always hold true
			// or false.
			m_cStGps.IsBaseline=(bool)m_rbBaseline.IsChecked;
			m_cStGps.IsMonoFreq=(bool)m_rbMonoFreq.IsChecked;
			m_cStGps.IsGDOP=(bool)m_rbGDOP.IsChecked;
			m_cStGps.ValueDOP=m_cmbDOP.SelectedIndex+1;
			this.DialogResult = true;
			Close();
		}
		void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			Close();
		}
		/// <summary>
		/// Picking a point makes it the new base after the user confirms. EngineMng replaces
		/// m_cStGps through ref, and the form is then rebuilt. The SelectedIndex = 0 set inside
		/// Initialize then matches the new name, so the handler does not fire a second time.
		/// </summary>
		void m_cmbNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_cmbNames.SelectedItem == null) return;
			AnGlobalStationGPS fittizio = m_cmbNames.SelectedItem as AnGlobalStationGPS;
			if (fittizio.Name == m_cStGps.Name) return;
			if (!Program.MessageBox("Sicuro di cambiare la Base?",true)) return;
			Program.EngineMng.ChangeStationGPS(ref m_cStGps, fittizio.Name);
			Initialize(m_cStGps);
		}
		void m_btnAddPoints_Click(object sender, RoutedEventArgs e)
		{
			AnJobs.AnPoint3d pntSel;
			// Points are picked repeatedly until SelectPoint returns anything other than 0. Each
			// pick is measured as a GPS point of this station.
			while (true)
			{
				int result = Program.PromptMng.SelectPoint("Selezionare un punto:", false, null, out pntSel);
				if (result != 0) break;
				String test = "";
				Program.EngineMng.MeasureGPS(m_cStGps.Name, ref test, "", pntSel.X, pntSel.Y, pntSel.Z, 0.0, true);
			}
			System.Collections.ObjectModel.ObservableCollection<AnGlobalStationGPS> lst;
			// The list is reloaded from the engine so that the grid shows the points that were
			// just measured.
			Program.EngineMng.GetStationGpsPoints(m_cStGps.Name, out lst);
			m_cStGps.PointsList = lst;
			m_dgPoints.ItemsSource = m_cStGps.PointsList;
			m_dgPoints.Items.Refresh();
		}
		void m_btnRinomina_Click(object sender, RoutedEventArgs e)
		{
			if (m_dgPoints.SelectedItems.Count == 0) {
				Program.MessageBox("Attenzione nessun punto selezionato"); return;
			}
			// The next name is based on the text box, not on the stored station name, so it
			// reflects unsaved edits.
			String name = m_txtNomeStazione.Text;
			String statioStr= Program.EngineMng.GetNextPointName(name);
			AnRenamePointsDlg dlg = new AnRenamePointsDlg(statioStr, false);
			if (!Program.ShowDialog(dlg)) return;
			int id = dlg.PointName;
			int nCount = m_dgPoints.SelectedItems.Count;
			// Selected rows are numbered in sequence from the chosen starting id. For example, a
			// start of 100 with three rows selected gives 100, 101 and 102.
			for (int i = 0; i < nCount; i++)
			{
				AnGlobalStationGPS gpsPnt = m_dgPoints.SelectedItems[i] as AnGlobalStationGPS;
				gpsPnt.Name = id.ToString();
				++id;
			}
			m_dgPoints.ItemsSource = m_cStGps.PointsList;
			m_dgPoints.Items.Refresh();
		}
		void m_btnInsertPnt_Click(object sender, RoutedEventArgs e)
		{
			String idStation = m_cStGps.Name;
			String pointStr = Program.EngineMng.GetNextPointName(idStation);
			double dX = 0.0;
			double dY = 0.0;
			double dZ = 0.0;
			AnPointGpsInsDlg dlg = new AnPointGpsInsDlg(idStation, pointStr, dX, dY, dZ);
			if (!Program.ShowDialog(dlg)) return;
			// The new point is added only to the in-memory PointsList and is not sent to
			// EngineMng.
			AnGlobalStationGPS cStGpsPoint = new AnGlobalStationGPS(dlg.PointName);
			cStGpsPoint.Commento = dlg.Commento;
			cStGpsPoint.VertexBX = dlg.DX;
			cStGpsPoint.VertexBY = dlg.DY;
			cStGpsPoint.VertexBZ = dlg.DZ;
			m_cStGps.PointsList.Add(cStGpsPoint);
			m_dgPoints.ItemsSource = m_cStGps.PointsList;
		}
		void m_btnAddStation_Click(object sender, RoutedEventArgs e)
		{
			AnStaionsSelDlg dlg = new AnStaionsSelDlg(m_cStationsOtherList);
			if (!Program.ShowDialog(dlg)) return;
			List<AnGlobalStationGPS> stationsSelList = dlg.StationsSeList;
			// The selected stations are merged into this one. DelBasiGps is passed along, and
			// m_cStGps may be replaced.
			Program.EngineMng.StationGpsUnion(ref m_cStGps, stationsSelList, dlg.DelBasiGps);
			m_dgPoints.ItemsSource = m_cStGps.PointsList;
			return;
		}
		void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem mitem = e.Source as MenuItem;
			if (mitem == null) return;
			// The menu item's header text chooses the action, so these strings must match the menu
			// headers exactly.
			switch (mitem.Header.ToString())
			{
				case "Taglia": CutRows(); break;
				case "Copia": CopyRows(); break;
				case "Incolla": PasteRows(); break;
			}

		}
		void CopyRows()
		{
			String strData = "";
			if (m_dgPoints.SelectedItems.Count == 0) return;
			int nSelCount = m_dgPoints.SelectedItems.Count;
			for (int i = 0; i < nSelCount; i++)
			{
				AnGlobalStationGPS cPntRow = m_dgPoints.SelectedItems[i] as AnGlobalStationGPS;
				strData += cPntRow.ToString() + "\n";
			}
			DataObject dataObj = new DataObject();
			dataObj.SetData(strData);

			Clipboard.SetDataObject(dataObj, true);
		}
		void CutRows()
		{
			String strData = "";
			if (m_dgPoints.SelectedItems.Count == 0) return;
			int nSelCount = m_dgPoints.SelectedItems.Count;
			for (int i = 0; i < nSelCount; i++)
			{
				// Index 0 is read on every pass, with the aim of taking the current first selected
				// row after the previous row has been removed.
				AnGlobalStationGPS cPntRow = m_dgPoints.SelectedItems[0] as AnGlobalStationGPS;
				m_cStGps.PointsList.Remove(cPntRow);
				strData += cPntRow.ToString() + "\n";
			}
			DataObject dataObj = new DataObject();
			dataObj.SetData(strData);

			Clipboard.SetDataObject(dataObj, true);// copy to the clipboa
		}
		/// <summary>
		/// Each non-empty clipboard line that splits on '|' into exactly 15 fields becomes a new
		/// point. Other lines are skipped, and nothing is pasted unless a grid row is selected.
		/// </summary>
		void PasteRows()
		{
			DataObject clipData = Clipboard.GetDataObject() as DataObject;
			if (clipData == null) return;
			int nIndex = m_dgPoints.SelectedIndex;
			if (nIndex < 0) return;
			if (clipData.GetDataPresent(DataFormats.Text))
			{
				String strText = clipData.GetData(DataFormats.Text).ToString();
				String[] lst = strText.Split(new string[] { "\n" }, StringSplitOptions.None);
				foreach (String test in lst)
				{
					if (string.IsNullOrEmpty(test)) continue;
					String[] pntFields = test.Split('|');
					if (pntFields.Length != 15) continue;
					AnGlobalStationGPS cGpsStat = new AnGlobalStationGPS(pntFields[0], pntFields[1], null);
					cGpsStat.VertexBX = AnUtility.ConvertToDouble(pntFields[2]);
					cGpsStat.VertexBY = AnUtility.ConvertToDouble(pntFields[3]);
					cGpsStat.VertexBZ = AnUtility.ConvertToDouble(pntFields[4]);
					cGpsStat.HAntenna = AnUtility.ConvertToDouble(pntFields[5]);
					cGpsStat.RMS = AnUtility.ConvertToDouble(pntFields[6]);
					// Any text other than "True" leaves IsGDOP at its default.
					if (pntFields[7] == "True") cGpsStat.IsGDOP = true;
					cGpsStat.ValueDOP = (int)AnUtility.ConvertToDouble(pntFields[8]);
					cGpsStat.CovarianceXX = AnUtility.ConvertToDouble(pntFields[9]);
					cGpsStat.CovarianceXY = AnUtility.ConvertToDouble(pntFields[10]);
					cGpsStat.CovarianceXZ = AnUtility.ConvertToDouble(pntFields[11]);
					cGpsStat.CovarianceYY = AnUtility.ConvertToDouble(pntFields[12]);
					cGpsStat.CovarianceYZ = AnUtility.ConvertToDouble(pntFields[13]);
					cGpsStat.CovarianceZZ = AnUtility.ConvertToDouble(pntFields[14]);
					// Rows are inserted at the selected index, and the index is advanced after
					// each insert so the pasted lines keep their order. Once the index reaches the
					// end of the list, rows are appended instead.
					if (nIndex >= m_cStGps.PointsList.Count) m_cStGps.PointsList.Add(new AnGlobalStationGPS(cGpsStat));
					else m_cStGps.PointsList.Insert(nIndex++, new AnGlobalStationGPS(cGpsStat));
				}
			}
		}
	}
}
