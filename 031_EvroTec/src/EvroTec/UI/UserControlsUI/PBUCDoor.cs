/*
 * Lists the opening styles that have a block, lets the user insert an opening with the chosen
 * style, and loads block families from a DWG to create new styles. The style combo is rebuilt from
 * WindowStyleManager when the control loads, whenever StylesChanged fires, and after a family load
 * or a style removal. UpdateStyleInfo fills the info label from whichever style is selected.
 * Loading a family imports the DWG's blocks, creates styles for families that have none, refreshes
 * the combo and then goes straight into CreateDoor. BIM-block DWGs downloaded from the catalog
 * take the same load path but skip the file dialog.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Blocks;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Model;
using EvroTec.Properties;
using EvroTec.Support.Manager;
using EvroTec.Services;
using System;
using System.Linq;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;
using ACApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcDoc = Autodesk.AutoCAD.ApplicationServices.Document;
using EvroTec.Catalog;
using System.IO;
using Exception = System.Exception;

namespace EvroTec.UI.UserControlsUI
{
    public partial class PBUCDoor : UserControl, ILocalizableControl
    {
        /// <summary>
        /// Document context used to run work in the active drawing. The constructor does not set
        /// it, so it must be assigned before CreateDoor, DoLoadFamily or the style removal handler
        /// runs.
        /// </summary>
        public IBIMContext _bim;
		private AnUpdateUIMngr anUpdateUIMngr = new AnUpdateUIMngr();

		public PBUCDoor()
		{
			InitializeComponent();
			// Both handlers attach to events that outlive this control. The Disposed handler
			// detaches them so a disposed control is no longer called back.
			WindowStyleManager.StylesChanged += RefreshBlockStylesCombo;
            ApplyLocalizedStrings();
			CatalogPlugin.Instance.CatalogDownloadCompleted += OnCatalogBlockDownloaded;
			Disposed += (_, _) =>
			{
				CatalogPlugin.Instance.CatalogDownloadCompleted -= OnCatalogBlockDownloaded;
				WindowStyleManager.StylesChanged -= RefreshBlockStylesCombo; 
			};
		}

        private void ApplyLocalizedStrings() {
			// The tooltip texts are read from the resource class on every call, so calling this
			// again picks up the current resource culture.
			PBAToolTip.SetToolTip(PBBtnLoadFamily, EvroTec.Properties.Resource.msgDoorLoadFamily);
			PBAToolTip.SetToolTip(PBBtnInsDoor, EvroTec.Properties.Resource.msgDoorInserInstance);
			PBAToolTip.SetToolTip(PBAMove, EvroTec.Properties.Resource.msgDoorMove);
			PBAToolTip.SetToolTip(PBAFlip, EvroTec.Properties.Resource.msgDoorFlip);
			PBAToolTip.SetToolTip(btnAddBlock, EvroTec.Properties.Resource.msgAddBlock);
		}

        /// <summary>
        /// Besides the tooltips, this redraws the info label for the selected style.
        /// </summary>
        public void RefreshLocalization() {
            ApplyLocalizedStrings();
            UpdateStyleInfo();
        }

		public void UpdateUIControl()
		{
			RefreshBlockStylesCombo();
		}
		/// <summary>
		/// Committing a choice only cancels any command in progress. CreateDoor reads the chosen
		/// style from the combo later, at insertion time.
		/// </summary>
		private void PBCmbDoorStyles_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (AnpPromptMng.IsACommandActive())
			{
				AnpPromptMng.ClearActiveCommand();
			}

		}

		#region Apertura ─────────────────────────────────────────────────

		/// <summary>
		/// Returns without doing anything when the combo has no selection. Otherwise it runs the
		/// opening command inside the document context with all snaps turned off.
		/// </summary>
		private void CreateDoor()
		{
            var doc = _bim.ActiveDocument;

            string styleName = cmbBlockStyles.SelectedItem as string;
            if (styleName == null)
                return;

            try
            {
                // Snaps are restored in the finally block, so they come back on even if the
                // opening command throws.
                SnapMngr.DisattivaTuttiSnap();

			    _bim.ExecuteInDocumentContext(doc =>
			    { 
                    // 1. Imposta lo stile nel WindowCommands statico
                    //    (lo stile è già stato scelto dall'utente nella combo)
                    WindowCommands.SetCurrentOpeningStyle(styleName);

                    // 2. Esegui Opening_Add
                    WindowCommands.ExecuteOpeningAdd(doc);
                });
            }
            finally
            {
                SnapMngr.RiattivaTuttiSnap();
            }
        }

        #endregion

        #region  LOAD INFISSI
        private void PBUserControlDoor_Load(object sender, EventArgs e)
        {

            RefreshBlockStylesCombo();
        }

        private void RefreshBlockStylesCombo()
        {
            // StylesChanged may be raised off the UI thread. In that case the call is re-posted to
            // the combo's thread and this pass returns.
            if (cmbBlockStyles.InvokeRequired)
            {
                cmbBlockStyles.Invoke(new Action(RefreshBlockStylesCombo));
                return;
            }

            // Garantisce che gli stili utente del documento corrente siano caricati,
            // necessario quando si apre un nuovo file senza passare da DoLoadFamily.
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc != null)
            {
                // The document is locked while its user styles are read from the database.
                using (doc.LockDocument())
                    WindowStyleManager.EnsureLoaded(doc.Database);
            }

            // The selection is saved before Items.Clear so it can be put back afterwards.
            var previous = cmbBlockStyles.SelectedItem as string;

            cmbBlockStyles.Items.Clear();
            // Sorted by category, then by name. For example, (Window, A), (Door, B) and (Door, A)
            // come out as Door A, Door B, Window A.
            foreach (var s in WindowStyleManager.StylesWithBlock
                                .OrderBy(s => s.Category)
                                .ThenBy(s => s.StyleName))
            {
                string display = $"{s.StyleName} ({s.Category})";
                cmbBlockStyles.Items.Add(s.StyleName);  // il valore è sempre lo StyleName
            }

            // Ripristina la selezione precedente
            if (previous != null && cmbBlockStyles.Items.Contains(previous))
                cmbBlockStyles.SelectedItem = previous;
            else if (cmbBlockStyles.Items.Count > 0)
                cmbBlockStyles.SelectedIndex = 0;

            // With an empty list the combo is disabled, so no style can be committed.
            cmbBlockStyles.Enabled = cmbBlockStyles.Items.Count > 0;

            UpdateStyleInfo();
        }

        /// <summary>
        /// Aggiorna la label informativa sotto la combo con W/H/Categoria
        /// dello stile evidenziato, oppure un messaggio se non c'è stile.
        /// </summary>
        private void UpdateStyleInfo()
        {
            string name = cmbBlockStyles.SelectedItem as string;
            // A null selection and a name unknown to WindowStyleManager both fall through to the
            // "none selected" text.
            var style = name != null
                ? WindowStyleManager.Get(name)
                : null;

            if (style == null)
            {
                lblStyleInfo.Text = "Nessuno stile selezionato";
                return;
            }

            // Each size is shown with two decimals. For example, Width 0.9 and Height 2.1 display
            // as "W=0.90  H=2.10".
            lblStyleInfo.Text =
                $"W={style.Width:F2}  H={style.Height:F2}  " +
                $"Sill={style.SillHeight:F2}  Cat={style.Category}" +
                (style.IsUserDefined ? "  [Utente]" : "  [Built-in]");
        }

        private void cmbBlockStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStyleInfo();
        }

        /// <summary>
        /// When eventType is false, the file is picked through the AutoCAD editor's open dialog;
        /// when it is true, fileWithPath is used directly. Steps: import the blocks, create styles
        /// for the new families, refresh the combo, cancel any running command, then start opening
        /// insertion.
        /// </summary>
        private void DoLoadFamily(bool eventType = false, string fileWithPath = "")
		{
            var doc = ACApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            try
            {
                doc.Window.Focus();

                using (doc.LockDocument())
                {
                    _bim.ExecuteInDocumentContext(doc =>
                    {
                        Database db = doc.Database;
                        Editor editor = doc.Editor;

                        string filename;

                        if (eventType == false)
                        {
                            var pfo = new PromptOpenFileOptions(EvroTec.Properties.Resource.msgTemplateBlock ?? "")
                            {
                                Filter = "DWG (*.dwg)|*.dwg",
                                InitialDirectory = AnDirectoryMngr.ModelResourceDirectory()
                            };

                            var pr = editor.GetFileNameForOpen(pfo);
                            // This return, like the one after a zero import, only leaves the
                            // lambda. UpdateUIControl and CreateDoor below still run with whatever
                            // style the combo holds.
                            if (pr.Status != PromptStatus.OK) return;

                            filename = pr.StringResult;
                        } else
                        {
                            filename = fileWithPath;

                        }


                        using (doc.LockDocument())
                        {
                            // 1. Importa i blocchi dal DWG
                            int imported = DynamicBlockInserter.ImportBlocksFromTemplate(db, filename);

                            // A zero count means no blocks were imported. The editor then gets the
                            // aborted message and no styles are created.
                            if (imported == 0)
                            {
                                editor.WriteMessage(EvroTec.Properties.Resource.msgImportBlockAborted ?? "");
                                return;
                            }

                            editor.WriteMessage($"{EvroTec.Properties.Resource.msgImportedBlocksCount} {imported}");

                            // 2. Per ogni blocco importato, prova a creare uno stile dalla famiglia
                            var families = BlockFamilyRegistry.ScanFamilies(db);
                            int stylesCreated = 0;

                            // A family whose block name already resolves to a style is skipped, so
                            // existing user styles are never overwritten. Only newly created
                            // styles add to the count.
                            foreach (var fam in families)
                            {
                                // Salta se lo stile esiste già (non sovrascrivere gli utenti)
                                if (WindowStyleManager.Get(fam.BlockName) != null)
                                    continue;

                                var newStyle = WindowStyleManager.CreateFromBlock(db, fam.BlockName);
                                if (newStyle != null)
                                {
                                    cmbBlockStyles.SelectedItem = newStyle.BlockName; ;
                                    stylesCreated++;
                                }
                            }

                            editor.WriteMessage($"{EvroTec.Properties.Resource.msgStyleCreatedCount}{stylesCreated}");
                        }
                    });
                }

                // The combo is rebuilt after the document lock is released. By that point the list
                // includes the styles created above.
                UpdateUIControl();

                if (AnpPromptMng.IsACommandActive())
                {
                    AnpPromptMng.ClearActiveCommand();
                }

                CreateDoor();
            }
            catch (Exception ex)
            {

            }
        }


        #endregion

        #region CATEGORY



        private void PBBtnAddStyle_Click(object sender, EventArgs e)
        {
        }

        private void btnRemoveStyle_Click(object sender, EventArgs e)
        {
            // Only user-defined styles can be removed, and only after a Yes to the confirmation
            // prompt. The removal is saved into the drawing's database under a document lock, and
            // the combo is refreshed afterwards.
            var styleName = cmbBlockStyles.SelectedItem as string;
            if (styleName == null) return;

            var style = WindowStyleManager.Get(styleName);
            // An unknown name is treated like a built-in style and gets the same information
            // message.
            if (style == null || !style.IsUserDefined)
            {
                MessageBox.Show("Solo gli stili utente possono essere rimossi.",
                    "EvroTec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var resp = MessageBox.Show(
                $"Rimuovere lo stile '{styleName}'?\n\n" +
                $"Le aperture esistenti che usano questo stile non saranno più gestite.",
                "EvroTec — Conferma rimozione",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (resp != DialogResult.Yes) return;

            _bim.ExecuteInDocumentContext(doc =>
            {
                Database db = doc.Database;
                using (doc.LockDocument())
                WindowStyleManager.RemoveAndPersist(styleName, db);
            });

            UpdateUIControl();
        }

        #endregion

        private void PBBtnFlip_Click(object sender, EventArgs e)
        {
            AnpPromptMng.GoFocus();
            var ct = new WindowCommands();
            ct.WindowFlip();
        }

        private void PBBtnLoadFamily_Click(object sender, EventArgs e)
        {
            DoLoadFamily();

        }

        private void PBBtnInsDoor_Click(object sender, EventArgs e)
        {
            CreateDoor();
        }

        private void PBAMove_Click(object sender, EventArgs e)
        {
            // The move runs from a button click rather than from a command, so the document is
            // locked around it. Nothing happens when no drawing is open.
            var doc = ACApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            

            AnpPromptMng.GoFocus();
            using (doc.LockDocument())
            {
                var ct = new WindowCommands();
                ct.WindowMove();
            }

        }


		/// <summary>
		/// This is the handler wired to the flip button. It focuses the command prompt before
		/// flipping, but unlike the move handler it takes no document lock.
		/// </summary>
		private void PBAFlip_Click(object sender, EventArgs e)
		{
			AnpPromptMng.GoFocus();
			var ct = new WindowCommands();
			ct.WindowFlip();
		}
        
        private void btnAddBlock_Click(object sender, EventArgs e)
        {
            var doc = ACApp.DocumentManager.MdiActiveDocument;
            // Nothing happens when no drawing is open.
            if (doc == null) return;
            try
            {
                doc.Window.Focus();
                AnBlockMngr.Import2DBlock(doc);
                // After the 2D block import, the blocks palette is opened by queueing a command
                // string. The trailing space submits the command, and the first flag activates the
                // document.
                doc.SendStringToExecute("_.BLOCKSPALETTE ", true, false, false);
            }
            catch (Exception ex)
            {

            }
        }

		/// <summary>
		/// Downloads with no source document are ignored, and so are files whose extension is not
		/// .dwg. The extension check ignores case, so "door.DWG" passes. Only files parsed as
		/// BIM_BLOCK reach DoLoadFamily, which gets the full path and therefore skips the file
		/// dialog.
		/// </summary>
		private void OnCatalogBlockDownloaded(object sender, ProCatalogDownloadCompletedEventArgs e)
		{
			if (e.SourceDocument is null)
				return;

			// Only react to DWG downloads
			if (!string.Equals(Path.GetExtension(e.FileName), ".dwg", StringComparison.OrdinalIgnoreCase))
				return;

			if (AnParserBlockMngr.GetBLOCK_TYPE(e.FileName) == BLOCK_TYPE.BIM_BLOCK)
			{
				DoLoadFamily(true, e.FullPath);

			}

		}


	}
}
