using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;

using log4net;

using EvroTec.Support.Manager;
using EvroTec.UI.Panels;

using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Session;
using EvroTec.ProDoc.Storage;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace EvroTec.UI.Dialogs;

/// <summary>
/// Gestore dei dialoghi sui singoli elementi della sessione ProDOC. Molti
/// elementi possono essere inseriti in una sessione con un'unica operazione
/// (<see cref="AttachImages"/>), mentre <see cref="EditIntent"/> gestisce
/// un elemento alla volta.
/// <para> - <see cref="AttachImages"/> parte dal file dialog multi-selezione,
/// passa per <see cref="AttachImagesForm"/> ("intento unico per tutte le
/// immagini") e chiude registrando ciascun file in sessione con
/// <see cref="EvroTec.ProDoc.Session.ProDocSessionManager.AddItem(Autodesk.AutoCAD.ApplicationServices.Document,string,EvroTec.ProDoc.Domain.ItemSource,string,EvroTec.ProDoc.Domain.CaptureContext?)"/>.</para>
/// <para> - <see cref="EditIntent"/> gira il ciclo rivedi &gt; sostituisci
/// &gt; salva della <see cref="CapturePreviewForm"/> in modalita'
/// <see cref="CapturePreviewMode.EditIntent"/>: "Annulla" chiude senza
/// modifiche; "Acquisisci" riapre <see cref="CaptureBurstRunner"/> e scarta
/// l'immagine sostitutiva precedente non ancora salvata.</para>
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Design", "CA1002:Non esporre gli elenchi generici",
    Justification = "I chiamanti interni operano in-process: List<T> resta la tipizzazione piu' diretta.")]
public static class ProDocItemDialogs
{
	#region Immagini

	/// <summary>
	/// File dialog multi-selezione seguito dalla form dell'intento unico.
	/// Ciascun file accettato viene registrato in sessione con
	/// <see cref="ItemSource.Attachment"/>; "Annulla" lascia sessione e disegno
	/// intatti. Con <paramref name="targetSessionId"/> ogni immagine va alla
	/// sessione indicata, senza controllare che il disegno possa avere una
	/// draft. Senza, le immagini vanno alla draft del disegno e
	/// <c>CanCreateDraft</c> viene controllato prima della scelta dei file.
	/// </summary>
	/// <param name="doc">Documento ProDOC in cui inserire le immagini.</param>
	/// <param name="targetSessionId">Sessione cui aggiungere le immagini; <see langword="null"/> per il flusso draft.</param>
	/// <returns>Quante immagini sono state inserite, quali non sono state inserite (file e motivo) e se l'utente ha annullato.</returns>
	/// <exception cref="ArgumentNullException">Se <paramref name="doc"/> e' <see langword="null"/>.</exception>
	public static AttachImagesResult AttachImages(
		Document doc, Guid? targetSessionId = null)
	{
		if (doc == null)
		{
			throw new ArgumentNullException(nameof(doc));
		}

		// Every early exit shares this empty array, so a cancelled attach reports no rejected
		// files.
		var rejected = Array.Empty<(string FileName, string Reason)>();
		// The draft check runs only when no target session is given and before any dialog opens,
		// so the user is never asked for files that could not be attached.
		if (targetSessionId is null && !Manager.CanCreateDraft(doc))
		{
			Write(doc, Res("Panel_SingleSessionExists",
				"This drawing already has a ProDOC session: a second one cannot be created."));
			return new AttachImagesResult(0, rejected, Cancelled: true);
		}

		string[]? files = AskFiles();
		if (files == null || files.Length == 0)
		{
			return new AttachImagesResult(0, rejected, Cancelled: true);
		}

		string intent;
		IReadOnlyList<string> accepted;
		using (var form = new AttachImagesForm(files, Catalog))
		{
			// A missing intent counts as a cancel even after OK, so nothing is added without the
			// one purpose shared by every file.
			if (Application.ShowModalDialog(form) != DialogResult.OK || !form.HasIntent)
			{
				return new AttachImagesResult(0, rejected, Cancelled: true);
			}

			intent = form.Intent;
			accepted = form.AcceptedPaths;
		}

		int added = 0;
		var failed = new List<(string FileName, string Reason)>();
		// The lock covers the whole loop, so every AddItem runs under one document lock rather
		// than one lock per file.
		using (DocumentLock docLock = doc.LockDocument())
		{
			foreach (string path in accepted)
			{
				// A file that fails is logged and collected, and the loop carries on; one bad
				// image does not stop the rest of the batch.
				try
				{
					if (targetSessionId is { } sid)
					{
						Manager.AddItem(sid, path, ItemSource.Attachment, intent);
					}
					else
					{
						Manager.AddItem(doc, path, ItemSource.Attachment, intent);
					}
					added++;
				}
				catch (Exception ex)
				{
					Log.Warn("Attach: " + path + " not added.", ex);
					failed.Add((Path.GetFileName(path), ex.Message));
				}
			}
		}

		// The summary names the session only when at least one image went in; an unknown session
		// prints an empty name.
		if (added > 0)
		{
			string sessionName = targetSessionId is { } sid2
				? Manager.GetSession(sid2)?.Name ?? ""
				: Manager.GetDraft(doc)?.Name ?? "";
			Write(doc, ResFormat("Attach_AddedFormat",
				"Attach: {0} image(s) added to \"{1}\".", added, sessionName));
		}

		foreach ((string FileName, string Reason) entry in failed)
		{
			Write(doc, ResFormat("Attach_FailedItemFormat",
				"Not added: {0} ({1})", entry.FileName, entry.Reason));
		}

		// Cancelled is false here even when every file failed, because the user did confirm the
		// dialog.
		return new AttachImagesResult(added, failed, Cancelled: false);
	}

	#endregion

	#region Modifica intento

	/// <summary>
	/// Dialogo di modifica di un elemento gia' catturato: identifica elemento
	/// e sessione via <see cref="EvroTec.ProDoc.Session.ProDocSessionManager"/>
	/// e permette di cambiare l'intento e di sostituire l'immagine con un file
	/// dal disco o con una nuova cattura.
	/// </summary>
	/// <param name="sessionId">Sessione dell'elemento.</param>
	/// <param name="itemId">Elemento da modificare.</param>
	/// <returns>
	/// <see langword="true"/> se la lista elementi va aggiornata: l'elemento
	/// e' stato marcato per il nuovo invio, l'immagine e' stata sostituita o
	/// l'intento e' stato cambiato. <see langword="false"/> se l'elemento non
	/// si puo' modificare, se l'utente annulla o se il salvataggio fallisce
	/// senza alcuna modifica.
	/// </returns>
	public static bool EditIntent(Guid sessionId, Guid itemId)
	=> EditIntentCoreAsync(sessionId, itemId, _ => Task.FromResult(CaptureBurstRunner.Default.CaptureArea(_))).GetAwaiter().GetResult();

	/// <summary>
	/// Variante asincrona di <see cref="EditIntent"/>: restituisce il task del
	/// ciclo della <see cref="CapturePreviewForm"/> senza attenderlo.
	/// </summary>
	public static Task<bool> EditIntentAsync(Guid sessionId, Guid itemId)
	=> EditIntentCoreAsync(sessionId, itemId, _ => Task.FromResult(CaptureBurstRunner.Default.CaptureArea(_)));

	private static async Task<bool> EditIntentCoreAsync(
		Guid sessionId, Guid itemId,
		Func<Document, Task<CaptureAreaResult>> captureArea)
	{
		ProDocSession? session = Manager.GetSession(sessionId);
		// Both the session and the item are looked up again on each call, so an id that has been
		// removed gives false and not an exception.
		SessionItem? item = session?.Items.FirstOrDefault(i => i.Id == itemId);
		if (session == null || item == null || !session.CanBeChanged())
		{
			return false;
		}

		string original = item.Intent;
		string path = Manager.GetItemPath(sessionId, item);
		// This keeps the intent typed before a replace was asked for, so reopening the preview
		// does not lose the user's edit.
		string restored = original;
		PendingImage? pending = null;
		try
		{
			while (true)
			{
				CaptureResult result;
				using (var form = new CapturePreviewForm(
					pending?.Path ?? path, Catalog, restored,
					CapturePreviewMode.EditIntent)
				{
					AllowReplace = true,
				})
				{
					if (pending?.Warning is { } warning)
					{
						form.Warning = warning;
					}

					// The dialog's own return value is ignored; only form.Result decides what
					// happens next.
					_ = Application.ShowModalDialog(null, form, false);

					result = form.Result;
				}

				switch (result.Decision)
				{
					case CaptureDecision.Continue:
						// Save takes pending by ref: when it clears a temporary capture that has
						// been stored, the finally block no longer deletes that file.
						return Save(sessionId, itemId, original, result.Intent, ref pending);

					case CaptureDecision.ReplaceFromFile:
						restored = result.Intent;
						string? chosen = AskReplacementFile();
						if (chosen == null)
						{
							// A file dialog that is cancelled reopens the preview with the image
							// unchanged.
							break;
						}
						if (SupportedImageFormats.TryReadInfo(chosen) == null)
						{
							WriteActive(ResFormat("Edit_ReplaceInvalidFileFormat",
								"\"{0}\" is not a readable PNG or JPG image.",
								Path.GetFileName(chosen)));
							break;
						}

						// The previous pending image is discarded only after the new file has been
						// checked, so a bad choice keeps the earlier replacement.
						Discard(pending);
						pending = new PendingImage(
							chosen, ItemSource.Attachment, Context: null, Warning: null);
						break;

					case CaptureDecision.ReplaceFromCapture:
						restored = result.Intent;
						Document? doc = Application.DocumentManager.MdiActiveDocument;
						// With no active drawing there is nothing to capture from, so the loop
						// just shows the preview again.
						if (doc == null)
						{
							break;
						}
						CaptureAreaResult capture = await captureArea(doc);
						// A capture with no path, for example an aborted selection, keeps the
						// current pending image.
						if (capture.Path is not { } newPath)
						{
							break;
						}

						Discard(pending);
						pending = new PendingImage(
							newPath, ItemSource.Capture, capture.Context,
							CaptureBurstRunner.LowResolutionWarning(capture.ContentSize));
						break;

					default:
						// Cancel e gli altri esiti chiudono senza modifiche.
						return false;
				}
			}
		}
		finally
		{
			// This runs on every exit, including Cancel and exceptions, so an unsaved temporary
			// capture never outlives the dialog.
			Discard(pending);
		}
	}

	#endregion

	#region Privati

	private static readonly ILog Log = LogManager.GetLogger(typeof(ProDocItemDialogs));
	private static ProDocSessionManager Manager => ProDocSessionManager.Instance;
	private static IIntentCatalog Catalog => IntentManager.Instance;

	/// <summary>
	/// Il <c>MainWindow</c> di AutoCAD come proprietario del file dialog.
	/// </summary>
	private sealed class MainWindowOwner : IWin32Window
	{
		public IntPtr Handle => Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle;
	}

	/// <summary>
	/// Applica intento e immagine scelti sull'elemento: prima la marcatura per
	/// il nuovo invio se l'elemento era gia' inviato, poi la sostituzione
	/// dell'immagine, infine il cambio di intento. E' il risultato del solo
	/// "Continue" e vale anche a immagine invariata: si puo' correggere un
	/// intento senza toccare il file.
	/// </summary>
	private static bool Save(
		Guid sessionId, Guid itemId, string current, string updated, ref PendingImage? pending)
	{
		// The order is resend mark, then image, then intent; a failure in either of the first two
		// steps stops the later ones.
		bool changed = false;
		try
		{
			ProDocSession? session = Manager.GetSession(sessionId);
			SessionItem? item = session?.Items.FirstOrDefault(i => i.Id == itemId);
			if (item != null && item.IsSent())
			{
				changed = Manager.MarkForResend(sessionId, itemId);
			}
		}
		catch (Exception ex)
		{
			Log.Warn($"Edit intent: item {itemId} of session {sessionId} not marked for resend.", ex);
			WriteActive(ResFormat("Edit_FailedFormat", "The intent could not be changed: {0}", ex.Message));
			// No change has been made yet at this point, so false is correct.
			return false;
		}

		try
		{
			if (pending != null)
			{
				Manager.ReplaceImage(sessionId, itemId, pending.Path, pending.Source, pending.Context);
				// Only a temporary capture is cleared; a file chosen from disk stays set, but
				// Discard ignores it anyway.
				if (pending.IsTemporary)
				{
					pending = null;
				}
				changed = true;
			}
		}
		catch (Exception ex)
		{
			Log.Warn($"Edit intent: image of item {itemId} of session {sessionId} not replaced.", ex);
			WriteActive(ResFormat("Edit_ReplaceFailedFormat", "The image could not be replaced: {0}", ex.Message));
			// If the item was already marked for resend, returning false hides that change from
			// the caller.
			return false;
		}

		// An empty intent, or one equal to the normalized current intent, is not saved; for
		// example "x" against a current " x " that normalizes to "x" counts as unchanged.
		if (updated.Length == 0 || string.Equals(updated, IntentText.Normalize(current), StringComparison.Ordinal))
		{
			return changed;
		}

		try
		{
			Manager.SetIntent(sessionId, itemId, updated);
			return true;
		}
		catch (Exception ex)
		{
			Log.Warn($"Edit intent: item {itemId} of session {sessionId} not changed.", ex);
			WriteActive(ResFormat("Edit_FailedFormat", "The intent could not be changed: {0}", ex.Message));
			// A failed SetIntent still reports any earlier resend mark or image replacement, so
			// the list is refreshed.
			return changed;
		}
	}

	/// <summary>
	/// Elimina il file temporaneo di una cattura non salvata; i file scelti
	/// dal disco non vanno mai cancellati.
	/// </summary>
	private static void Discard(PendingImage? pending)
	{
		// Files picked from disk belong to the user and must never be deleted.
		if (pending == null || !pending.IsTemporary)
		{
			return;
		}

		try
		{
			if (File.Exists(pending.Path))
			{
				File.Delete(pending.Path);
			}
		}
		catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
		{
			Log.Debug($"Temporary capture '{pending.Path}' not deleted.", ex);
		}
	}

	/// <summary>
	/// Singola immagine da <c>FileDialog.ShowDialog</c> modale su <c>MainWindow</c>,
	/// per la sostituzione dell'immagine di un elemento.
	/// </summary>
	private static string? AskReplacementFile()
	{
		using var dialog = new OpenFileDialog
		{
			Multiselect = false,
			CheckFileExists = true,
			Title = Res("Edit_ReplaceFileDialogTitle", "Choose the new image"),
			Filter = SupportedImageFormats.BuildFileDialogFilter(Res("Attach_FileDialogFilter", "Images")),
		};

		return dialog.ShowDialog(new MainWindowOwner()) == DialogResult.OK
			? dialog.FileName
			: null;
	}

	private static void WriteActive(string message)
	{
		Document? doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		if (doc != null)
		{
			Write(doc, message);
		}
	}

	/// <summary>
	/// Multi-selezione da <c>FileDialog.ShowDialog</c> modale su
	/// <c>MainWindow</c>.
	/// </summary>
	private static string[]? AskFiles()
	{
		using var dialog = new OpenFileDialog
		{
			Multiselect = true,
			CheckFileExists = true,
			Title = Res("Attach_FileDialogTitle", "Attach images"),
			Filter = SupportedImageFormats.BuildFileDialogFilter(Res("Attach_FileDialogFilter", "Images")),
		};

		return dialog.ShowDialog(new MainWindowOwner()) == DialogResult.OK
			? dialog.FileNames
			: null;
	}

	/// <summary>
	/// Messages go to the command line, and a write that fails is only logged, so reporting never
	/// breaks the flow that calls it.
	/// </summary>
	private static void Write(Document doc, string message)
	{
		try
		{
			// The leading newline keeps the message from being appended to the current prompt
			// line.
			doc.Editor.WriteMessage("\n" + message);
		}
		catch (Exception ex)
		{
			Log.Debug("WriteMessage failed.", ex);
		}
	}

	private static string Res(string key, string fallback)
		=> ProDocTexts.GetString(key) ?? fallback;

	private static string ResFormat(string key, string fallback, params object[] args)
		=> string.Format(System.Globalization.CultureInfo.CurrentCulture, Res(key, fallback), args);

	/// <summary>
	/// Immagine sostitutiva in attesa di salvataggio, scelta dal disco o
	/// catturata: contesto e avviso di bassa risoluzione vengono solo dalla cattura.
	/// </summary>
	private sealed record PendingImage(
		string Path, ItemSource Source, CaptureContext? Context, string? Warning)
	{
		/// <summary>Vero per le catture: file temporaneo da eliminare se non salvato.</summary>
		public bool IsTemporary => Source == ItemSource.Capture;
	}

	#endregion
}
