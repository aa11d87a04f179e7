using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AECC.Interop.UiLand;
using System;
using System.Globalization;
using System.Threading;

namespace Virtual
{
	/// <summary>
	/// Classe principale di gestione della libreria.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Shared by every command and event handler; the setter lets Initialize recreate it if it
		/// was cleared.
		/// </summary>
		static RensavikLandDocument m_cLandDocument = new RensavikLandDocument();
		/// <summary>
		/// Cleared while a modeless dialog is open or a navigation runs, so Initialize refuses to
		/// start another command until EnableMainPanel sets it back.
		/// </summary>
		static public bool    Enabled = true;

		private static Autodesk.AutoCAD.Windows.PaletteSet ps;
		public static UCMain          UCPanelMain   = new UCMain();
		public static RensavikScenePanel   UCScenaPanel  = new RensavikScenePanel();
		public static RensavikHelpPanel    UCHelpPanel   = new RensavikHelpPanel();

		/// <summary>
		/// Property per la gestione del LandDocument.
		/// </summary>
		public static RensavikLandDocument LandDocument
		{
			get 
			{ 
				return m_cLandDocument;
			}
			set 
			{ 
				m_cLandDocument = value;
			}
		}


		#region "VARIABILI PRIVATE"
		#endregion

		/// <summary>
		/// Order matters: the licence is checked before the Enabled flag, and the palette, default
		/// settings, language and document events are set up only once, guarded by ps being null.
		/// </summary>
		static bool Initialize()
		{
			if (VerifyLicense() == false) return false;
			
			if (Enabled == false) return false;
			
			if(LandDocument == null)
			{
				LandDocument = new RensavikLandDocument();
			}
			
			// Runs on every command, not only the first, so each command reconnects to the active
			// drawing.
			bool bInit = LandDocument.ConnectToCivil();
			
			if(bInit == false)
			{
				return false;
			}
				
			if( ps == null )
			{
				// The fixed GUID lets AutoCAD restore this palette set's position and state
				// between sessions.
				ps = new Autodesk.AutoCAD.Windows.PaletteSet("R3dPalette", 
					new System.Guid("309912F5-E0EE-4b97-A059-FA908EE1D413"));

				ps.Load += new Autodesk.AutoCAD.Windows.PalettePersistEventHandler(ps_Load);
				ps.Save += new Autodesk.AutoCAD.Windows.PalettePersistEventHandler(ps_Save);

				ps.Style = PaletteSetStyles.NameEditable   | 
					PaletteSetStyles.ShowCloseButton | PaletteSetStyles.ShowAutoHideButton |
					PaletteSetStyles.ShowPropertiesMenu;

				ps.MinimumSize  = new System.Drawing.Size(210,462);

				ps.Add("Real3D", UCScenaPanel);
				ps.Add(RensavikCustomResource.lblInformation, UCHelpPanel);
				
				//Verifico se è stato setato un pathTrees di default
				if(string.IsNullOrEmpty(Properties.Settings.Default.g_csPathTrees))
				{
					// An empty tree path falls back to the add-in's own folder and is saved at
					// once, so this runs only on first use.
					Properties.Settings.Default.g_csPathTrees = RensavikCommon.ExecutingAssemblyFolderPath;
					Properties.Settings.Default.Save();
				}
				
				InitializeLanguage();
				
				// Register events for document activation, document destroy
				Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentActivated += new Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
				Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentDestroyed += new Autodesk.AutoCAD.ApplicationServices.DocumentDestroyedEventHandler(DocumentManager_DocumentDestroyed);
			}
			return true;
		}
	
		[CommandMethod("r3dPalette")]
		static public void CmdPalette()
		{
			if (!Initialize()) return;
			
			LandDocument.Database.LoadSurfacesFromDb();
			UCScenaPanel.InizializeControl();
			
			ps.Visible = true;
		}
		
		/// <summary>
		/// Visualizza il dialog di gestione delle superfici.
		/// </summary>
		[CommandMethod("r3dSurface")]
		static public void CmdSurfaces()
		{
			if (!Initialize()) return;
			LandDocument.Database.LoadSurfacesFromDb();
			ManageSurfaces(false);
		}
		
		/// <summary>
		/// Visualizza il dialog di gestione delle superfici.
		/// </summary>
		static public void CmdSurfacesDlg()
		{
			if (!Initialize()) return;
			LandDocument.Database.LoadSurfacesFromDb();
			ManageSurfaces(true);
		}
		
		/// <summary>
		/// Visualizza il dialog di gestione delle telecamere.
		/// </summary>
		[CommandMethod("r3dCamera")]
		static public void CmdCameras()
		{
			if (!Initialize()) return;

			RensavikCamerasDlg frmCameras = new RensavikCamerasDlg();
			
			// Shown modeless over the main panel; commands stay blocked until something calls
			// EnableMainPanel.
			frmCameras.Show(UCPanelMain);
			DisableMainPanel();
		}
		
		/// <summary>
		/// Visualizza il dialog di gestione delle scene.
		/// </summary>
		[CommandMethod("r3dScene")]
		static public void CmdScene()
		{
			if (!Initialize()) return;
			LandDocument.Database.LoadSurfacesFromDb();
			UCScenaPanel.InizializeControl();
			ps.Visible = true;
		}
		
		
		/// <summary>
		/// Esegue lo start del filmato.
		/// </summary>
		[CommandMethod("r3dNavigate")]
		static public void CmdNavigate()
		{
			if (!Initialize()) return;
			DisableMainPanel();
			
			LandDocument.Database.LoadSurfacesFromDb();
			// Runs synchronously, so the panel is blocked only for the length of this call.
			LandDocument.LoadVirtualFile(true);
			
			EnableMainPanel();
		}

		/// <summary>
		/// Apre il manuale utente.
		/// </summary>
		[CommandMethod("r3dInfo")]
		static public void CmdInfo()
		{
			if (!Initialize()) return;
			// Path is the assembly folder concatenated directly with the file name, so
			// ExecutingAssemblyFolderPath must end with a separator.
			System.Diagnostics.Process.Start(RensavikCommon.ExecutingAssemblyFolderPath+"Manuale Real3Drev1.pdf");
		}
		
		/// <summary>
		/// Visualizza il dialog con la configurazione.
		/// </summary>
		[CommandMethod("r3dConfig")]
		static public void CmdConfiguration()
		{
			if (!Initialize()) return;
			RensavikConfigurationDlg frmReal3DConfig = new RensavikConfigurationDlg();
			frmReal3DConfig.Show(UCPanelMain);
			DisableMainPanel();
		}

		/// <summary>
		/// Funzione per la verifica della licenza.
		/// </summary>
		/// <returns></returns>
		private static bool VerifyLicense()
		{
			try
			{

				// A false result cancels the command silently; only an exception shows a message
				// box, and it is then rethrown.
				if (!MasterActivationKeyCode.EutronModule.CheckActivation(59, (int)1,(MasterActivationKeyCode.ProductType)14, "Software\\Melbelix Group\\Real3D\\CurrentVersion", "SOFTWARE\\Microsoft\\Windows\\R3D1.00Inch\\DataInst"))
				{
					return false;
				}
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "Real3D");
				throw ex;
			}
			return true;
		}
		
		/// <summary>
		/// Esegue l'inizializzazione del connect to Civil 3D.
		/// </summary>
		/// <returns></returns>
		public static bool ExistSurfaces()
		{
			bool bInit = LandDocument.ConnectToCivil();

			if(bInit == false)
			{
				if(!string.IsNullOrEmpty(LandDocument.GetErrorMsg()))
				{
					System.Windows.Forms.MessageBox.Show(LandDocument.GetErrorMsg());
				}
				return false;
			}
		
			ObjectId[] ids;
			RensavikPromptMng.GetTINSurfaces(out ids);
			
			if (ids.Length==0)
			{
				MessageBox.Show(RensavikCustomResource.msgNotExistSurfaces);
				// Given null, as in ManageSurfaces, so listeners are notified even though no
				// surface dialog was ever opened.
				LandDocument.FormSurfacesClosedEvent(null);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Esegue l'inizializzazione del connect to Civil 3D.
		/// </summary>
		/// <returns></returns>
		public static bool ManageSurfaces(bool bDialog)
		{
			bool bInit = LandDocument.ConnectToCivil();

			if(bInit == false)
			{
				MessageBox.Show(LandDocument.GetErrorMsg());
				return false;
			}
		
			// Uses the surfaces already loaded from the database, so callers must call
			// LoadSurfacesFromDb first.
			if (LandDocument.Database.Surfaces.Count == 0)
			{
				MessageBox.Show(RensavikCustomResource.msgNotExistSurfaces);
				LandDocument.FormSurfacesClosedEvent(null);
				return false;
			}

			// Civil 3D and plain AutoCAD get different dialogs; both are modal.
			if (LandDocument.IsCivil3DApplication)
			{
				RensavikSurfacesCreateDlg frmSurfaces = new RensavikSurfacesCreateDlg(bDialog);
				frmSurfaces.ShowDialog(UCPanelMain);
			}
			else
			{
				RensavikSurfacesCreateAcadDlg frmSurfaces = new RensavikSurfacesCreateAcadDlg(bDialog);
				frmSurfaces.ShowDialog(UCPanelMain);
			}
			
			//Questo serve per non far perdere il riferimento
			//alla main panel.
			if(bDialog)
			{
				// Only the dialog variant leaves the main panel disabled after the modal form
				// closes.
				DisableMainPanel();
			}
			return true;
		}
		
		/// <summary>
		/// Esegue l'inizializzazione delle lingua con default il sistema in uso.
		/// </summary>
		public static void InitializeLanguage()
		{
			string strLangCode = Properties.Settings.Default.g_csCurrentCulture;
			
			// A saved culture wins; with none, the system culture maps to Spanish, Italian or, by
			// default, English.
			if(string.IsNullOrEmpty(strLangCode) && string.IsNullOrEmpty(strLangCode))
			{
				//Prendere i settaggi della lingua corrente.
				CultureInfo culture = CultureInfo.CurrentCulture;

				if(culture.Name.StartsWith("es"))
				{
					strLangCode = "es-ES";
				}
				else if(culture.Name.StartsWith("it"))
				{
					strLangCode = "it-IT";
				}
				else
				{
					strLangCode = "en-US";
				}
			}
			
			CultureInfo ci = new CultureInfo(strLangCode,false);
			
			// Forces invariant-style numbers whatever the language, so 1234.5 prints as
			// "1234.500000", with no group separator and six decimals.
			ci.NumberFormat.NumberDecimalSeparator = ".";
			ci.NumberFormat.NumberGroupSeparator = "";
			ci.NumberFormat.NumberDecimalDigits = 6;
			
			Thread.CurrentThread.CurrentCulture = ci;
			Thread.CurrentThread.CurrentUICulture = ci;
			
			// The chosen code is saved so later sessions skip the system-culture mapping.
			Properties.Settings.Default.g_csCurrentCulture = strLangCode;
			Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Disabilita il panel principale.
		/// </summary>
		public static void DisableMainPanel()
		{
			Enabled = false;
		}
		
		/// <summary>
		/// Abilita il panel principale.
		/// </summary>
		public static void EnableMainPanel()
		{
			Enabled = true;
		}
		
		/// <summary>
		/// Eventi generati all'attivazione.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void DocumentManager_DocumentActivated(Object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
		{
			// Reset before reconnecting so the newly active drawing is not treated as closed.
			LandDocument.DocumentDestroyed = false;
			LandDocument.ConnectToCivil();
			LandDocument.DocumentDestroyedEvent(sender);
			
			LandDocument.Database.LoadSurfacesFromDb();
			UCScenaPanel.InizializeControl();
		}
		
		/// <summary>
		/// Eventi generati alla chiusura del documento Autocad.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void DocumentManager_DocumentDestroyed(Object sender, DocumentDestroyedEventArgs e)
		{
			if( LandDocument != null)
			{
				LandDocument.DocumentDestroyed = true;
				// The object is disposed but not replaced; the next reconnection reuses this same
				// instance.
				LandDocument.Dispose();

				LandDocument.DocumentDestroyedEvent(sender);
			}
			
			UCScenaPanel.ClearAll();
			// Re-enabled so commands still work after a drawing closes while a dialog had blocked
			// them.
			EnableMainPanel();
		}
		
		static void ps_Load(Object sender, PalettePersistEventArgs e)
		{
			// Reads a palette persistence value that is never used afterwards.
			double someValue = (double)e.ConfigurationSection.ReadProperty("whatever", 22.3); 
		}

		static void ps_Save(Object sender, PalettePersistEventArgs e)
		{
			e.ConfigurationSection.WriteProperty("whatever", 32.3);
		}	
	}
}
