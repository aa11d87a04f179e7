/*
 * Drives point measurement from an instrument on a serial port. SetSerialSettings copies saved
 * settings onto a serial port manager. StartMeasure stores the context of the next reading,
 * reopens listening and sends a request. The measure-completed handler stores the reading, offers
 * to snap to a nearby point and, in polyline mode, grows a contour. StartDrawPoly starts a new
 * polyline, DrawPolyline continues the current one, and ClosePolyline closes it and resets the
 * polyline state.
 */
using System;
using System.Collections.Generic;
using Norrimex.LanguageRes;
using System.Threading;
using Norrimex.Properties;
using System.Collections.ObjectModel;

using AnJobs;

namespace Norrimex
{
	public class AnComunicationDataMng
	{
		/// <summary>
		/// Static, so every instance shares one manager; each constructor and the setter replace it
		/// for all of them.
		/// </summary>
		private static AnSerialPortManager m_spManager; // Serial port manager
		public AnSerialPortManager SerialPortManager
		{
			get { return m_spManager; }
			set
			{
				m_spManager = value;
			}
		}
		private string m_csPointName = ""; // Point name
		private string m_csCommento = "";
		private EventHandler<SerialDataEventArgs> cMeasureCompletedDataRecieved = null;

		/// <summary>
		/// Context of the pending reading. StartMeasure writes these fields and the receive handler
		/// reads them later, so a new StartMeasure before data arrives changes where the next
		/// reading goes.
		/// </summary>
		private AnStationCel m_cStationCelSel = null;
		private bool m_bIsDrawPoly = false;
		private long m_nPolyId = 0;
		/// <summary>
		/// Null until ResetPoly runs; StartDrawPoly and DrawPolyline create it before they turn
		/// polyline mode on.
		/// </summary>
		private ObservableCollection<AnGlobalPoint> m_cPointsPoly = null;
		private AnPolygon m_cPolyContorno = null;
		private double m_dHPrisma;
		// ********************************************************************
		// Costruttore
		// ********************************************************************
		public AnComunicationDataMng()
		{
			m_spManager = new AnSerialPortManager();

			//Then add an event handler that will fire when a measure is taken
			if (cMeasureCompletedDataRecieved == null)
			{
				cMeasureCompletedDataRecieved = new EventHandler<SerialDataEventArgs>(SpManagerMeasureCompletedDataRecieved);
				m_spManager.MeasureCompletedDataRecieved += cMeasureCompletedDataRecieved;
			}
		}

		/// <summary>
		/// The match ignores case because both names are upper-cased, so "com3" finds "COM3";
		/// csPortName must not be null, since ToUpper is called on it.
		/// </summary>
		public bool ExistPortName(string csPortName)
		{
			foreach (string t in m_spManager.CurrentSerialSettings.PortNameCollection)
				if (t.ToUpper() == csPortName.ToUpper())
					return true;

			return false;
		}

		/// <summary>
		/// Only writes and saves the stored settings; the manager picks them up the next time
		/// SetSerialSettings runs.
		/// </summary>
		public void SaveSerialSettings(string csPortName, string csPortOut,
			int nBoundRate, int nBitStop, int nDataBits, int nParity)
		{
			RealTimeSettings.Default.g_csPortName = csPortName;
			RealTimeSettings.Default.g_csPortNameWrite = csPortOut;
			RealTimeSettings.Default.g_nBoundRate = nBoundRate;
			RealTimeSettings.Default.g_nStopBits = nBitStop;
			RealTimeSettings.Default.g_nDataBits = nDataBits;
			RealTimeSettings.Default.g_nParity = nParity;
			RealTimeSettings.Default.Save();
		}

		// ********************************************************************
		// Set della comunicazione
		// ********************************************************************
		public bool SetSerialSettings()
		{
			// Inicializing Serial settings
			string csPortName = RealTimeSettings.Default.g_csPortName;
			// If the saved input port is missing, it warns and returns false before changing any
			// manager setting.
			bool bRes = ExistPortName(csPortName);
			if (!bRes)
			{
				Program.MessageBox("Attenzione nome porta " + csPortName + " non trovato.");
				return false;
			}
			m_spManager.CurrentSerialSettings.PortName = csPortName;
			m_spManager.CurrentSerialSettings.BaudRate = RealTimeSettings.Default.g_nBoundRate;
			// The stored integers are cast straight to the enums, so they must hold valid AnParity
			// and AnStopBits values.
			m_spManager.CurrentSerialSettings.Parity = (AnParity)RealTimeSettings.Default.g_nParity;
			m_spManager.CurrentSerialSettings.DataBits = RealTimeSettings.Default.g_nDataBits; ;
			m_spManager.CurrentSerialSettings.StopBits = (AnStopBits)RealTimeSettings.Default.g_nStopBits;

			string csPortNameWrite = RealTimeSettings.Default.g_csPortNameWrite;
			// The output port is set only when it is given, differs from the input port and
			// exists; otherwise PortNameOut keeps its earlier value.
			if(!string.IsNullOrEmpty(csPortNameWrite) && 
				csPortNameWrite != csPortName)
			{
				if(ExistPortName(csPortNameWrite))
					m_spManager.CurrentSerialSettings.PortNameOut = csPortNameWrite;
			}

			return true;
		}

		public bool NewLavoro()
		{
			// Steps stop at the first failure, so settings already saved stay saved even if the
			// station insert fails.
			bool bRes = AnMenuController.FileNew();
			if (!bRes)
				return false;

			// Inizializzo la parametrizzazione delle default-properties
			Settings.Default.IsDislivello = false;
			Settings.Default.RadiusCerchiStazioni = 0.2;
			Settings.Default.HeightTestiStazioni = 0.2;
			Settings.Default.RadiusCerchiPunti = 0.1;
			Settings.Default.HeightTestiPunti = 0.1;
			Settings.Default.RadiusCerchiPF = 0.2;
			Settings.Default.HeightTestiPF = 0.2;
			Settings.Default.HeightTestiQuote = 0.1;
			Settings.Default.Save();
			Program.InitProperty();

			string csCaposaldo;
			// An empty station is inserted from an empty data list, and it returns the benchmark
			// name that is stored below with height 0.
			bRes = AnMenuController.InsertStationCelEmpty(new List<AnData>(), out csCaposaldo);
			if (!bRes)
				return false;

			Settings.Default.IsElabPianoQ = true;
			Settings.Default.Caposaldo = csCaposaldo;
			Settings.Default.QuotaCaposaldo = 0;
			Settings.Default.Save();

			return true; 
		}

		// ********************************************************************
		// Start lettura delle battute
		// ********************************************************************
		public bool StartMeasure(string csPointName, string csComm, double dHprisma, AnStationCel cStationCel)
		{
			try
			{
				m_csPointName = csPointName;
				m_csCommento = csComm;
				m_dHPrisma = dHprisma;
				// Plain measurement by default; the polyline starters set this to true only after
				// this method returns true.
				m_bIsDrawPoly = false;
				m_cStationCelSel = cStationCel;

				// Apro\chiudo una sessione di comunicazione seriale con la stazione totale.
				// Se i dati di comunicazione salvati non sono validi non si va avanti.
				bool bRes = SetSerialSettings();
				if (!bRes)
					return false;

				// Stopping first means each call reopens the port with the settings just applied.
				m_spManager.StopListening();
				string csErr;
				bRes = m_spManager.StartListening(out csErr);
				if (!bRes)
				{
					Program.MessageBox(csErr);
					return false;
				}

				// True only means the request was sent; the reading arrives later through the
				// measure-completed event.
				bRes = m_spManager.SendData("a\r\n");
				return bRes;
			}
			catch (Exception e)
			{
				// Any exception is shown and reported as false, and the context fields assigned
				// above stay set.
				Program.MessageBox(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Forgets the contour reference and its points but deletes nothing already drawn.
		/// </summary>
		private void ResetPoly()
		{
			m_cPolyContorno = null;
			m_nPolyId = 0; 
			m_cPointsPoly = new ObservableCollection<AnGlobalPoint>();
		}

		public bool StartDrawPoly(string csPointName, string csComm, double dHprisma, AnStationCel cStationCel)
		{
			// Always starts a fresh polyline, whereas DrawPolyline keeps adding to the current
			// one.
			ResetPoly();

			bool bRes = StartMeasure(csPointName, csComm, dHprisma, cStationCel);
			if (!bRes)
				return false;
			m_bIsDrawPoly = true;

			return true;
		}

		// Disegna la spezzata sulla base dei punti battuti
		internal bool DrawPolyline(string csPointName, string csComm, double dHprisma, AnStationCel cStationCel)
		{
			// Continues the existing point list and creates one only when none exists yet.
			if (m_cPointsPoly == null)
				ResetPoly();

			bool bRes = StartMeasure(csPointName, csComm, dHprisma, cStationCel);
			if (!bRes)
				return false;
			m_bIsDrawPoly = true;

			return true;
		}

		// ********************************************************************
		// GESTIONE DELLA RICEZIONE DATI
		// ********************************************************************
		private void SpManagerMeasureCompletedDataRecieved(object sender, SerialDataEventArgs e)
		{
			// The event can come from a non-UI thread. The call is re-posted asynchronously to the
			// main palette's dispatcher and returns, so the body below runs only on the UI thread.
			if (Program.m_cMainPalette.Dispatcher.Thread != Thread.CurrentThread)
			{
				Program.m_cMainPalette.Dispatcher.BeginInvoke(
					new EventHandler<SerialDataEventArgs>(SpManagerMeasureCompletedDataRecieved),
					sender, e);
				return;
			}
			
			double dAngHo = e.AngleH;
			double dAngVe = e.AngleV;
			double dSloDi = e.DistIncl;
			// A slope distance of 0 is taken as a failed reading, and nothing is stored.
			if (dSloDi == 0)
			{
				Program.MessageBox("Errore nella Lettura della Distanza Inclinata.");
				return;
			}

			// Aggiungo il punto sul database
			// Gestico l'aggancio
			string csPoint = m_csPointName;
			// The point is stored from its polar readings first, and the engine then supplies its
			// coordinates.
			Program.EngineMng.AddPointCel(
				m_cStationCelSel, csPoint, m_csCommento,
				dAngHo, dAngVe, dSloDi, m_dHPrisma);

			double dX, dY, dZ;
			int nErr;
			Program.EngineMng.GetCoord(csPoint, out dX, out dY, out dZ, out nErr);

			string csPointExist;
			double dXe, dYe, dZe;
			// Looks for an existing point within 0.025 of the new one. If the user accepts, the
			// new point is deleted and the existing point's name and coordinates are used instead.
			bool bRes = Analist.GetPointNear3D(Program.EngineMng.m_hEngine,
				csPoint, dX, dY, dZ, 0.025,
				out csPointExist, out dXe, out dYe, out dZe);
			if (bRes && Program.MessageBox(
				"Attenzione il Punto " + csPointExist +
				" è vicino a quello battuto, vuoi aggangiarti al Punto esistente?", true))
			{
				Program.EngineMng.DeletePoint(csPoint);
				csPoint = csPointExist;
				dX = dXe;
				dY = dYe;
				dZ = dZe;
			}

			if (m_bIsDrawPoly)
			{
				// Disegno la spezzata sulla base dei punti che conosco
				AnGlobalPoint cPoint = new AnGlobalPoint(
					csPoint, new AnPoint3d(dX, dY, dZ));
				
				m_cPointsPoly.Add(cPoint);
				// A contour needs two points, so the first reading is only stored. The second
				// inserts the contour, and each later reading rebuilds it from the full list.
				if (m_cPointsPoly.Count > 1)
				{
					Program.PromptMng.DeleteEntity(m_nPolyId);
					if (m_cPolyContorno == null)
						m_cPolyContorno = Program.EngineMng.InsertContorno("", m_cPointsPoly);
					else
						Program.EngineMng.ModifyContorno(m_cPolyContorno, "", m_cPointsPoly);
				}
			}

			// Runs after every accepted reading, whether or not a polyline is being drawn.
			Program.PromptMng.Regen();
			Program.InitializeControls();
		}

		// ********************************************************************
		// Chiusura della spezzata
		// ********************************************************************
		internal bool ClosePolyline()
		{
			// Fails when no contour exists yet, that is with fewer than two polyline points, or
			// when closing fails; the state is reset only on success.
			if (m_cPolyContorno == null)
				return false;

			bool bRes = Program.EngineMng.CloseContorno(m_cPolyContorno);
			if (!bRes)
				return false;

			ResetPoly();
			Program.EngineMng.DrawLibretto(true, true, true);
			Program.InitializeControls();

			return true;
		}
	}
}
