using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Dwg = EvroTec.ProDoc.Storage.DrawingLink;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Storage;

namespace EvroTec.ProDoc.Session
{
    /// <summary>
    /// Source of truth of the active drawing domain model.
    /// One drawing = one ProDocSession, persisted on disk and identified by the DrawingId
    /// stored in the DWG.
    /// Nothing bound to AutoCAD lives in the storage: everything passes through this manager.
    /// </summary>
    public sealed class ProDocSessionManager
    {
        public const int MaxNameLength = 120;

        public const string SavedCopiesFolderName = "Saved";

        public static ProDocSessionManager Instance => _instance.Value;

        private readonly object _sync = new object();

        /// <summary>
        /// Staging folder in the user profile.
        /// Holds the drafts of drawings not yet saved and the sessions their folder could not receive.
        /// </summary>
        private readonly StoreState _staging;
        // One StoreState (with its own SessionStore) for each ProDOC folder currently open: the
        // profile staging and the ProDOC folder next to every saved drawing. Reference-counted:
        // a folder is released as soon as no document and no pending dispatch uses it.
        private readonly Dictionary<string, StoreState> _stores = new Dictionary<string, StoreState>(SessionPaths.RootComparer);

        // Sessions with an API call in flight, with the folder that owns them.
        private readonly Dictionary<Guid, StoreState> _sending = new Dictionary<Guid, StoreState>();

        // Active documents of the current drawings host.
        // Dictionary (not ConcurrentDictionary): every access happens inside lock(_sync).
        private readonly Dictionary<Document, DocState> _docs = new Dictionary<Document, DocState>();

        internal ProDocSessionManager(SessionStore store)
        {
            if (store == null) throw new ArgumentNullException(nameof(store));
            _staging = new StoreState(store, isStaging: true);
        }

        /// <summary>
        /// Fired after every set mutation of one drawing's sessions (create/discard/duplicate/delete):
        /// a change of the set does not belong to a single session, so the details dialog listens to
        /// this too and the home list reacts without polling.
        /// </summary>
        public event EventHandler<SessionsChangedEventArgs> SessionsChanged;

        /// <summary>
        /// Fired on every mutation of a session.
        /// </summary>
        public event EventHandler<SessionChangedEventArgs> SessionChanged;

        /// <summary>
        /// Folder of the profile staging. Holds the drafts
        /// of drawings not yet saved: a DWG has no path until it is saved.
        /// </summary>
        public SessionStore Store => _staging.Store;

        /// <summary>
        /// Subscribes document lifecycle events. Idempotent.
        /// </summary>
        public void Initialize()
        {
            var changed = new List<EventArgs>();
            lock (_sync)
            {
                if (_initialized)
                    return;

                _initialized = true;
                // Staging is loaded first, so the migration below sees the staging sessions.
                EnsureLoadedCore(_staging);

                _documents = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
                _documents.DocumentCreated += OnDocumentCreated;
                _documents.DocumentToBeDestroyed += OnDocumentToBeDestroyed;

                // Bind the documents already open when the plugin starts.
                foreach (Document doc in _documents)
                {
                    // One failing document does not stop the others from binding.
                    try
                    {
                        // GetDocStateCore binds the folder and hooks SaveComplete; migration then
                        // moves this drawing's staging sessions into it.
                        MigrateFromStagingCore(GetDocStateCore(doc), changed);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Cannot load ProDOC sessions for an open drawing.", ex);
                    }
                }
            }

            // Notify after releasing the lock: a handler may re-enter the manager
            // (e.g. BeginEdit) and would deadlock on a non-reentrant monitor.
            Raise(changed);
        }

        /// <summary>
        /// Unsubscribes document lifecycle events and releases the open documents.
        /// </summary>
        public void Shutdown()
        {
            lock (_sync)
            {
                if (_documents != null)
                {
                    _documents.DocumentCreated -= OnDocumentCreated;
                    _documents.DocumentToBeDestroyed -= OnDocumentToBeDestroyed;
                    _documents = null;
                }

                // Releases folder references; staging and folders pinned by a dispatch in flight
                // stay.
                foreach (var state in _docs.Values)
                {
                    UnhookCore(state);
                    if (state.Asset != null)
                        ReleaseStoreCore(state.Asset);
                }
                _docs.Clear();
            }
        }

        // ------------------------------------------------------------------
        // Document lifecycle
        // ------------------------------------------------------------------

        private void OnDocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            if (e.Document == null)
                return;

            var changed = new List<EventArgs>();
            try
            {
                lock (_sync)
                {
                    // Binds the drawing ProDOC folder (SaveComplete handler).
                    var state = GetDocStateCore(e.Document);
                    MigrateFromStagingCore(state, changed);
                    // Raised only when the drawing has an id; drawings without one have no
                    // sessions to show.
                    if (state.DrawingId != Guid.Empty)
                        AddSessionsChanged(changed, state.DrawingId);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Cannot load ProDOC sessions for the opened drawing.", ex);
            }
            Raise(changed);
        }

        private void OnDocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            if (e.Document == null)
                return;

            lock (_sync)
            {
                // Remove with out: unhooking and releasing happen only for a document that was
                // registered.
                if (_docs.Remove(e.Document, out var state))
                {
                    UnhookCore(state);
                    if (state.Asset != null)
                        ReleaseStoreCore(state.Asset);
                }
            }
        }

        // ------------------------------------------------------------------
        // Save of the drawing
        // ------------------------------------------------------------------

        private void OnSaveComplete(object sender, DatabaseIOEventArgs e)
        {
            var changed = new List<EventArgs>();
            Document rebind = null;
            try
            {
                // Only .dwg and .dxf saves carry sessions; other files written by the database are
                // ignored.
                if (!(sender is Database db) || !IsDrawingFile(e.FileName))
                    return;

                lock (_sync)
                {
                    var doc = FindDocumentCore(db);
                    // _docs[doc] is safe: FindDocumentCore only returns keys of _docs.
                    if (doc != null && CarrySessionsOnSaveCore(doc, _docs[doc], db, e.FileName, changed))
                        rebind = doc;
                }
            }
            catch (Exception ex)
            {
                Log.Error("ProDOC sessions were not carried to the folder of the saved drawing.", ex);
            }

            // Notify after releasing the lock: a handler may re-enter the manager
            // (e.g. BeginEdit) and would deadlock on a non-reentrant monitor.
            Raise(changed);

            // The drawing of this event is rebound once AutoCAD is idle.
            if (rebind != null)
                ScheduleRebind(rebind);
        }

        // ------------------------------------------------------------------
        // Reading the drawing sessions
        // ------------------------------------------------------------------

        public System.Guid GetDrawingId(Document doc)
        {
            EnsureInitialized();
            lock (_sync)
            {
                // Registers the document as a side effect; the id stays empty until a draft or a
                // duplicate writes one.
                return GetDocStateCore(doc).DrawingId;
            }
        }

        public ProDocSession GetSession(System.Guid sessionId)
        {
            EnsureInitialized();
            lock (_sync)
            {
                var found = FindCore(sessionId);
                return found == null ? null : Clone(found.Value.Session);
            }
        }

        public ProDocSession GetDraft(Document doc)
        {
            EnsureInitialized();
            lock (_sync)
            {
                var found = FindDraftCore(GetDocStateCore(doc));
                return found == null ? null : Clone(found.Value.Session);
            }
        }

        public IReadOnlyList<SessionListEntry> ListSessionsForDrawing(Document doc)
        {
            EnsureInitialized();
            lock (_sync)
            {
                var state = GetDocStateCore(doc);
                var docId = state.DrawingId;
                // Session ids linked in the DWG are loaded on demand from disk when not cached;
                // the ones no folder can load are listed at the end as unavailable.
                var linked = Dwg.GetSessionIds(doc);
                var scope = ScopeCore(state);

                var unavailable = new List<SessionListEntry>();
                foreach (var id in linked)
                {
                    if (scope.Any(st => st.Sessions.ContainsKey(id)))
                        continue;

                    var status = SessionLoadStatus.NotFound;
                    var loaded = false;
                    foreach (var st in scope)
                    {
                        var res = st.Store.Load(id);
                        if (res.IsOk)
                        {
                            st.Sessions[id] = res.Session;
                            loaded = true;
                            break;
                        }

                        // The first status that is not NotFound wins, so an unreadable file is
                        // reported rather than a plain miss.
                        if (status == SessionLoadStatus.NotFound)
                            status = res.Status;
                    }

                    if (!loaded)
                        unavailable.Add(SessionListEntry.Unavailable(id, status));
                }

                // Draft first (there is at most one): it is the "New session" tab and stays
                // selected while the drawing has nothing else.
                var list = new List<SessionListEntry>();
                var draft = FindDraftCore(state);
                list.Add(draft == null ? SessionListEntry.NewSession() : SessionListEntry.FromSession(draft.Value.Session));

                var linkedSet = new HashSet<Guid>(linked);
                var owned = new Dictionary<Guid, ProDocSession>();
                // A session found in both folders is listed once, the asset copy first because of
                // scope order.
                foreach (var st in scope)
                    foreach (var s in st.Sessions.Values)
                        if (!s.IsDraft() &&
                            (docId != Guid.Empty && s.DrawingId == docId || linkedSet.Contains(s.Id)) &&
                            !owned.ContainsKey(s.Id))
                            owned[s.Id] = s;

                // Newest first: by finalization date, by creation date for sessions never finalized.
                list.AddRange(owned.Values
                    .OrderByDescending(s => s.FinalizedAt ?? s.CreatedAt)
                    .Select(SessionListEntry.FromSession));

                list.AddRange(unavailable);
                return list;
            }
        }

        /// <summary>Id of the selected session, cleared when it no longer belongs to the drawing's folders.</summary>
        public Guid? GetSelectedSessionId(Document doc)
        {
            EnsureInitialized();
            lock (_sync)
            {
                var state = GetDocStateCore(doc);
                // The selection is kept only while a folder of this drawing holds it.
                if (state.SelectedSessionId is Guid id &&
                    !ScopeCore(state).Any(st => st.Sessions.ContainsKey(id)))
                {
                    state.SelectedSessionId = null;
                }

                return state.SelectedSessionId;
            }
        }

        public void SetSelectedSessionId(Document doc, Guid? sessionId)
        {
            EnsureInitialized();
            lock (_sync)
            {
                GetDocStateCore(doc).SelectedSessionId = sessionId;
            }
        }

        /// <summary>Absolute path of a session item's image.</summary>
        public string GetItemPath(Guid sessionId, SessionItem item)
        {
            EnsureInitialized();
            lock (_sync)
            {
                return StoreOfCore(sessionId).GetItemPath(sessionId, item);
            }
        }

        /// <summary>Folder of the session's preserved copies.</summary>
        public string GetSavedCopiesDirectory(Guid sessionId)
        {
            EnsureInitialized();
            lock (_sync)
            {
                return Path.Combine(StoreOfCore(sessionId).Paths.GetSessionDirectory(sessionId), SavedCopiesFolderName);
            }
        }

        /// <summary>Thumbnail of an item.</summary>
        public string GetThumbnailPath(Guid sessionId, SessionItem item)
        {
            EnsureInitialized();
            lock (_sync)
            {
                return StoreOfCore(sessionId).GetThumbnailPath(sessionId, item);
            }
        }

        // ------------------------------------------------------------------
        // Drafts
        // ------------------------------------------------------------------

        /// <summary>
        /// Returns the drawing's session in progress and creates it if it does not exist.
        /// Always creates the folder and persists a valid session.json.
        /// </summary>
        public ProDocSession GetOrCreateDraft(Document doc)
        {
            EnsureInitialized();
            var changed = new List<EventArgs>();
            ProDocSession result;
            lock (_sync)
            {
                result = Clone(GetOrCreateDraftCore(doc, changed).Session);
            }
            Raise(changed);
            return result;
        }

        /// <summary>
        /// Reports whether a new draft may be created for the drawing. In single session mode a drawing
        /// holds a single session: "New session" is not offered when the drawing already has one.
        /// </summary>
        public bool CanCreateDraft(Document doc)
        {
            if (!ProDocFeatures.SingleSessionMode)
                return true;

            EnsureInitialized();
            lock (_sync)
            {
                var state = GetDocStateCore(doc);
                // A drawing that already has a draft may go on using it; a new one is allowed only
                // when it has no session at all.
                return FindDraftCore(state) != null || !HasSessionsCore(doc, state);
            }
        }

        /// <summary>Captures a screenshot as an item of the drawing's draft. Creates the draft if needed.</summary>
        public SessionItem AddItem(Document doc, string imagePath,
            ItemSource source,
            string intent,
            CaptureContext context = null)
        {
            // The intent is checked before the lock, so invalid text throws before any file is
            // imported.
            var text = NormalizeIntent(intent);
            EnsureInitialized();
            var changed = new List<EventArgs>();
            SessionItem item;
            lock (_sync)
            {
                var target = GetOrCreateDraftCore(doc, changed);
                item = AddItemCore(target, imagePath, source, text, context, changed);
            }
            Raise(changed);
            return CloneItem(item);
        }

        /// <summary>
        /// Adds a capture to an existing session. If it is already completed, the session is reopened
        /// and submitted to the provider again when closed.
        /// </summary>
        public SessionItem AddItem(Guid sessionId, string imagePath,
            ItemSource source,
            string intent,
            CaptureContext context = null)
        {
            var text = NormalizeIntent(intent);
            EnsureInitialized();
            var changed = new List<EventArgs>();
            SessionItem item;
            lock (_sync)
            {
                var target = GetCore(sessionId);
                // Completed sessions that can be reopened pass; AddItemCore then reopens them.
                EnsureCanBeChanged(target.Session);
                item = AddItemCore(target, imagePath, source, text, context, changed);
            }
            Raise(changed);
            return CloneItem(item);
        }

        // ------------------------------------------------------------------
        // Editing a completed session
        // ------------------------------------------------------------------

        /// <summary>Starts an editing pass on a completed session. Idempotent if it is already in that state.</summary>
        public BeginEditStatus BeginEdit(Guid sessionId)
        {
            EnsureInitialized();
            var changed = new List<EventArgs>();
            lock (_sync)
            {
                var target = FindCore(sessionId);
                if (target == null)
                    return BeginEditStatus.NotFound;

                var current = target.Value.Session;
                // Already editing counts as started, so calling twice raises no second event.
                if (current.IsEditing())
                    return BeginEditStatus.Started;

                if (current.State != SessionState.Completed)
                    return BeginEditStatus.NotCompleted;

                if (!current.CanBeginEdit())
                    return BeginEditStatus.NotEditable;

                var session = MutateCore(target.Value, s =>
                {
                    s.State = SessionState.Editing;
                    s.LastEditError = null;
                });

                changed.Add(new SessionChangedEventArgs(sessionId, session.DrawingId, SessionChangeKind.StateChanged));
                AddSessionsChanged(changed, session.DrawingId);
            }
            Raise(changed);
            return BeginEditStatus.Started;
        }

        /// <summary>
        /// Marks a session's item as modified since its last dispatch and submits it to the provider again.
        /// Starts an editing pass if the session has already been closed.
        /// </summary>
        public bool MarkForResend(Guid sessionId, Guid itemId)
        {
            EnsureInitialized();
            var changed = new List<EventArgs>();
            lock (_sync)
            {
                var target = GetCore(sessionId);

                // A session that cannot be reopened does not change:
                // changing its items would not be dispatched anymore.
                if (!target.Session.IsEditing() && !target.Session.CanBeginEdit())
                    return false;

                var item = FindItem(target.Session, itemId);
                // Items never sent return false: they are sent anyway and need no mark.
                if (!item.IsSent())
                    return false;

                // Already marked within an open editing pass, so there is nothing to write.
                if (item.NeedsResend && target.Session.IsEditing())
                    return true;

                bool reopened = false;
                var session = MutateCore(target, s =>
                {
                    reopened = ReopenIfCompleted(s);
                    FindItem(s, itemId).NeedsResend = true;
                });
                AddChangeNotes(changed, session, reopened);
            }
            Raise(changed);
            return true;
        }

        /// <summary>Replaces an item's image, preserving its id and intent. Marks it for submission if it had already been sent.</summary>
        public SessionItem ReplaceImage(Guid sessionId, Guid itemId, string imagePath,
            ItemSource source,
            CaptureContext context = null)
        {
            EnsureInitialized();
            var changed = new List<EventArgs>();
            SessionItem replaced;
            lock (_sync)
            {
                var owned = GetCore(sessionId);
                var store = owned.Owner.Store;
                EnsureCanBeChanged(owned.Session);

                // A copy taken before mutation: the old file name is still needed after the
                // session is replaced.
                var previous = CloneItem(FindItem(owned.Session, itemId));

                bool reopened = false;
                var mode = source == ItemSource.Capture
                    ? ImageImportMode.RenderCacheMove
                    : ImageImportMode.Copy;
                // The new image is written before the metadata. If the metadata save fails, the
                // catch deletes the new file and rebuilds the old thumbnail, which the import may
                // have overwritten.
                var imported = store.ReplaceItemImage(sessionId, itemId, imagePath, mode);
                ProDocSession session;
                try
                {
                    session = MutateCore(owned, s =>
                    {
                        reopened = ReopenIfCompleted(s);
                        var item = FindItem(s, itemId);
                        item.Source = source;
                        item.FileName = imported.FileName;
                        item.ContentType = imported.ContentType;
                        item.OriginalFileName = source == ItemSource.Attachment
                            ? Path.GetFileName(imagePath)
                            : null;
                        // A context is kept only for live captures; other sources clear it.
                        item.Context = source == ItemSource.Capture
                            ? WithPixelSize(context, imported)
                            : null;
                        if (s.IsEditing() && item.IsSent())
                            item.NeedsResend = true;
                    });
                }
                catch
                {
                    // The session still references the previous file: drop the imported orphan.
                    store.DeleteItemImageFile(sessionId, imported.FileName);
                    // Regenerate the preview of the previous image.
                    store.CreateThumbnail(sessionId, previous);
                    throw;
                }

                // Go after the metadata is persisted: a previous file with its extension kept
                // must not be deleted before the new import replaces the same name.
                if (!string.Equals(previous.FileName, imported.FileName, StringComparison.OrdinalIgnoreCase))
                    store.DeleteItemImageFile(sessionId, previous.FileName);

                replaced = CloneItem(FindItem(session, itemId));
                AddChangeNotes(changed, session, reopened);
            }
            Raise(changed);
            return replaced;
        }

        public void SetIntent(Guid sessionId, Guid itemId, string intent)
        {
            var value = NormalizeIntent(intent);
            EnsureInitialized();
            var changed = new List<EventArgs>();
            lock (_sync)
            {
                var target = GetCore(sessionId);
                EnsureCanBeChanged(target.Session);

                // An unchanged intent skips the write and the reopen, so a completed session is
                // not reopened for nothing.
                if (string.Equals(FindItem(target.Session, itemId).Intent, value, StringComparison.Ordinal))
                    return;

                bool reopened = false;
                var session = MutateCore(target, s =>
                {
                    reopened = ReopenIfCompleted(s);
                    var item = FindItem(s, itemId);
                    item.Intent = value;
                    if (s.IsEditing() && item.IsSent())
                        item.NeedsResend = true;
                });
                AddChangeNotes(changed, session, reopened);
            }
            Raise(changed);
        }

        /// <summary>
        /// Removes a screenshot and its image. In single session mode, if the editing pass then has
        /// nothing left to send, the session is considered completed again.
        /// </summary>
        public void RemoveItem(Guid sessionId, Guid itemId)
        {
            EnsureInitialized();
            var changed = new List<EventArgs>();
            lock (_sync)
            {
                var target = GetCore(sessionId);
                var singleSession = ProDocFeatures.SingleSessionMode;
                SessionItem removed = null;
                bool completedAgain = false;
                var session = MutateCore(target, s =>
                {
                    // Single session mode allows removal from reopenable completed sessions, and
                    // of already sent items; otherwise only sessions that accept changes, and
                    // never a sent item while editing.
                    if (singleSession)
                        EnsureCanBeChanged(s);
                    else
                        EnsureAcceptsChanges(s);

                    removed = FindItem(s, itemId);
                    if (!singleSession && s.IsEditing() && removed.IsSent())
                        throw new InvalidOperationException(
                            $"Item {itemId} of session {sessionId} has already been sent and cannot be removed.");

                    // The item is removed from the clone; its files are deleted only after the
                    // save succeeds, so a failed save keeps both.
                    s.Items.Remove(removed);

                    // Removing the last pending item of a session being edited that already had
                    // results does not leave it awaiting a send: it completes again with its
                    // results.
                    if (singleSession && s.IsEditing() && s.IsEditSend() && s.GetItemsToSend().Count == 0)
                    {
                        s.State = SessionState.Completed;
                        s.LastEditError = null;
                        completedAgain = true;
                    }
                });

                target.Owner.Store.DeleteItemFiles(sessionId, removed);
                AddChangeNotes(changed, session, completedAgain);
            }
            Raise(changed);
        }

        public void Rename(Guid sessionId, string name)
        {
            // Null is treated as empty and rejected; the length limit applies after Trim.
            var value = (name ?? "").Trim();
            if (value.Length == 0)
                throw new ArgumentException("Session name is required.", nameof(name));
            if (value.Length > MaxNameLength)
                throw new ArgumentException($"Session name exceeds {MaxNameLength} characters.", nameof(name));

            EnsureInitialized();
            var changed = new List<EventArgs>();
            lock (_sync)
            {
                var target = GetCore(sessionId);
                // Checked before the equality test, so a non-renamable session throws even when
                // the name is unchanged.
                if (!target.Session.CanRename())
                    throw new InvalidOperationException(
                        $"Session {sessionId} is {target.Session.State} and has already been sent: it cannot be renamed.");

                if (string.Equals(target.Session.Name, value, StringComparison.Ordinal))
                    return;

                var session = MutateCore(target, s => s.Name = value);
                changed.Add(new SessionChangedEventArgs(sessionId, session.DrawingId, SessionChangeKind.Updated));
                AddSessionsChanged(changed, session.DrawingId);
            }
            Raise(changed);
        }

        /// <summary>Deletes the drawing's draft and its folder.</summary>
        public bool Discard(Document doc)
        {
            EnsureInitialized();
            var changed = new List<EventArgs>();
            lock (_sync)
            {
                var draft = FindDraftCore(GetDocStateCore(doc));
                if (draft == null)
                    return false;

                DiscardCore(doc, draft.Value, changed);
            }
            Raise(changed);
            return true;
        }

        // ------------------------------------------------------------------
        // Duplication of a historical session
        // ------------------------------------------------------------------

        /// <summary>
        /// Duplicates a historical session's images into a new draft of the same drawing.
        /// <paramref name="replaceExistingDraft"/> discards the current draft on success only.
        /// </summary>
        public DuplicateResult Duplicate(Document doc, Guid sourceSessionId, bool replaceExistingDraft = false)
        {
            // Refused before any work: a second session is exactly what single session mode forbids.
            if (ProDocFeatures.SingleSessionMode)
                throw new InvalidOperationException(
                    "Single session mode: a session cannot be duplicated into a second session of the drawing.");

            EnsureInitialized();
            var changed = new List<EventArgs>();
            DuplicateResult result;
            lock (_sync)
            {
                var state = GetDocStateCore(doc);
                var found = FindCore(sourceSessionId, state);
                if (found == null)
                    return new DuplicateResult(DuplicateStatus.SourceNotFound, null, 0);

                var source = found.Value.Session;
                var sourceStore = found.Value.Owner.Store;

                if (source.IsDraft())
                    return new DuplicateResult(DuplicateStatus.SourceNotHistorical, null, 0);

                if (source.IsEditing())
                    return new DuplicateResult(DuplicateStatus.SourceBeingEdited, null, 0);

                var existing = FindDraftCore(state);
                if (existing != null && !replaceExistingDraft)
                    return new DuplicateResult(DuplicateStatus.DraftExists, null, 0);

                // Called before any copying, so the copy has a drawing id even on a drawing that
                // had none.
                var drawingId = EnsureDrawingIdCore(doc, state);
                var target = WriteStoreCore(state);

                var copy = new ProDocSession
                {
                    DrawingId = drawingId,
                    Name = Truncate(SessionTexts.CopyName(source.Name)),
                    DuplicatedFrom = source.Id
                };

                int skipped = 0;
                try
                {
                    // Copied in AddedAt order, so the copy keeps the capture order. Unreadable
                    // items are counted in skipped instead of failing the whole copy.
                    foreach (var item in source.Items.OrderBy(i => i.AddedAt))
                    {
                        try
                        {
                            var sourcePath = sourceStore.GetItemPath(source.Id, item);
                            var imported = target.Store.ImportImage(copy.Id, sourcePath, ImageImportMode.Copy);
                            copy.Items.Add(new SessionItem
                            {
                                Id = imported.ItemId,
                                Source = item.Source,
                                FileName = imported.FileName,
                                OriginalFileName = item.OriginalFileName,
                                ContentType = imported.ContentType,
                                Intent = item.Intent,
                                Context = CloneContext(item.Context),
                                AddedAt = item.AddedAt
                            });
                        }
                        catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
                        {
                            skipped++;
                            Log.Warn($"Duplicate of session {source.Id}: item {item.Id} skipped.", ex);
                        }
                    }

                    target.Store.Save(copy);
                }
                catch
                {
                    // Cleanup errors are logged but not rethrown, so the original exception still
                    // reaches the caller.
                    try
                    {
                        target.Store.DeleteSession(copy.Id);
                    }
                    catch (Exception cleanup)
                    {
                        Log.Warn($"Cleanup of partial copy {copy.Id} failed.", cleanup);
                    }

                    throw;
                }

                // The old draft is discarded only after the copy is saved and cached, so a failed
                // copy leaves the existing draft as it was.
                target.Sessions[copy.Id] = copy;
                if (existing != null)
                    DiscardCore(doc, existing.Value, changed);

                Dwg.AddSessionId(doc, copy.Id);
                state.SelectedSessionId = null;
                changed.Add(new SessionChangedEventArgs(copy.Id, drawingId, SessionChangeKind.Created));
                AddSessionsChanged(changed, drawingId);

                result = new DuplicateResult(DuplicateStatus.Created, Clone(copy), skipped);
            }
            Raise(changed);
            return result;
        }

        // ------------------------------------------------------------------
        // Finalization
        //
        // Finalize() is driven from a background thread
        // while ListSessionsForDrawing() is invoked from the main UI thread.
        // The phases are split so the API call happens without holding _sync:
        //   BeginFinalize   (lock) -> copy, state = Sending   -- the API receives it here
        //   CompleteFinalize(lock) -> completed/failed        -- persists the externally obtained outcome
        // ------------------------------------------------------------------

        /// <summary>Marks the session as being sent and persists the transition.</summary>
        public ProDocSession BeginFinalize(Guid sessionId)
        {
            EnsureInitialized();
            var changed = new List<EventArgs>();
            ProDocSession result;
            lock (_sync)
            {
                var target = GetCore(sessionId);
                var current = target.Session;
                var isDraft = current.IsDraft();
                var wasEditing = current.IsEditing();

                if (isDraft || wasEditing)
                {
                    var issues = current.GetFinalizeIssues();
                    if (issues.Count > 0)
                        throw new InvalidOperationException(
                            $"Session {sessionId} cannot be finalized: {string.Join(", ", issues)}.");
                }
                else if (current.State == SessionState.Failed)
                {
                    // Retry: reuses the stored items.
                    if (current.Items.Count == 0 || current.Items.Any(i => !i.IsValid()))
                        throw new InvalidOperationException(
                            $"Session {sessionId} cannot be retried: invalid items.");
                }
                else
                {
                    throw new InvalidOperationException(
                        $"Session {sessionId} is {current.State} and cannot be sent.");
                }

                var session = MutateCore(target, s =>
                {
                    // Read before Outcome is reset: a retry must reuse the ProjectId the API
                    // already assigned, not create a second document.
                    var knownProjectId = s.Outcome?.ProjectId;

                    s.State = SessionState.Sending;
                    // Kept on a retry or an editing pass, so the list order (FinalizedAt ??
                    // CreatedAt) stays the date of the first send.
                    s.FinalizedAt ??= DateTime.Now;

                    // An editing pass keeps the outcome of the first successful submission;
                    // otherwise only the known ProjectId is kept.
                    if (!wasEditing)
                        s.Outcome = knownProjectId is int pid ? new SessionOutcome { ProjectId = pid } : null;
                });

                // Pins the owning folder for the whole dispatch. Without this, closing the drawing
                // could drop the StoreState, and CompleteFinalize would then fail to find the
                // session.
                _sending[sessionId] = target.Owner;
                changed.Add(new SessionChangedEventArgs(sessionId, session.DrawingId, SessionChangeKind.StateChanged));
                AddSessionsChanged(changed, session.DrawingId);
                result = Clone(session);
            }
            Raise(changed);
            return result;
        }

        /// <summary>Stores the ProjectId as soon as the API assigns it, so an interruption cannot duplicate the document.</summary>
        public void SetProjectId(Guid sessionId, int projectId)
        {
            EnsureInitialized();
            lock (_sync)
            {
                var target = GetCore(sessionId);
                if (target.Session.State != SessionState.Sending)
                    throw new InvalidOperationException($"Session {sessionId} is not being sent.");

                // Repeated calls with the same id skip the disk write.
                if (target.Session.Outcome?.ProjectId == projectId)
                    return;

                MutateCore(target, s => (s.Outcome ??= new SessionOutcome()).ProjectId = projectId);
            }
        }

        /// <summary>Persists the outcome of the API call: completes the session or marks it as failed with the error.</summary>
        public ProDocSession CompleteFinalize(Guid sessionId, SessionOutcome outcome)
        {
            if (outcome == null)
                throw new ArgumentNullException(nameof(outcome));

            EnsureInitialized();
            var changed = new List<EventArgs>();
            ProDocSession session;
            lock (_sync)
            {
                var target = GetCore(sessionId);
                if (target.Session.State != SessionState.Sending)
                    throw new InvalidOperationException($"Session {sessionId} is {target.Session.State}, not Sending.");

                var success = outcome.IsSuccess();
                // Taken before the mutation, which changes State; it decides whether the
                // first-send or the edit-pass fields are written.
                var wasEdit = target.Session.IsEditSend();
                var now = DateTime.Now;

                session = MutateCore(target, s =>
                {
                    if (success)
                    {
                        // Only on success are the sent items stamped; on failure they stay
                        // pending, so a retry sends them again.
                        foreach (var item in s.GetItemsToSend())
                        {
                            item.SentAt = now;
                            item.NeedsResend = false;
                        }
                    }

                    if (wasEdit)
                    {
                        // The editing pass ends here in both cases.
                        s.State = success ? SessionState.Completed : SessionState.Editing;
                        s.LastEditError = success
                            ? null
                            : new SessionEditError
                            {
                                At = now,
                                ErrorKind = outcome.ErrorKind ?? ProDocErrorKind.Unknown,
                                ErrorMessage = outcome.ErrorMessage ?? ""
                            };
                    }
                    else
                    {
                        s.State = success ? SessionState.Completed : SessionState.Failed;
                        s.LastEditError = null;
                        s.Outcome = new SessionOutcome
                        {
                            ProjectId = outcome.ProjectId ?? s.Outcome?.ProjectId,
                            DocumentUrl = success ? outcome.DocumentUrl : null,
                            ChatIdentifier = success ? outcome.ChatIdentifier : null,
                            ErrorKind = success ? null : outcome.ErrorKind ?? ProDocErrorKind.Unknown,
                            ErrorMessage = success ? null : outcome.ErrorMessage
                        };
                    }
                });

                // Removed before TryDropStoreCore so that a folder whose drawing was closed
                // mid-send can now be released.
                _sending.Remove(sessionId);
                TryDropStoreCore(target.Owner);

                changed.Add(new SessionChangedEventArgs(sessionId, session.DrawingId, SessionChangeKind.StateChanged));
                AddSessionsChanged(changed, session.DrawingId);
                session = Clone(session);
            }
            Raise(changed);
            return session;
        }

        private void EnsureInitialized()
        {
            if (!_initialized)
                Initialize();
        }

        /// <summary>Binding of the currently active document, null before the host opens one.</summary>
        private DocState ActiveDocStateCore()
        {
            try
            {
                var ad = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                if (ad != null && _docs.TryGetValue(ad, out var state))
                    return state;
            }
            catch (Exception ex)
            {
                Log.Debug("Active document not available.", ex);
            }
            return null;
        }

        /// <summary>Registers a drawing and subscribes to its save.</summary>
        private DocState GetDocStateCore(Document doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            if (!_docs.TryGetValue(doc, out var state))
            {
                var linked = Dwg.TryGetDrawingId(doc, out var docId);
                state = new DocState
                {
                    DrawingId = linked ? docId : Guid.Empty
                };
                _docs[doc] = state;

                // The save is subscribed to the drawing database. From there it resolves its
                // ProDOC folder; when it cannot, it keeps the profile staging.
                try
                {
                    state.Database = doc.Database;
                    state.Database.SaveComplete += OnSaveComplete;
                }
                catch (Exception ex)
                {
                    state.Database = null;
                    Log.Warn("Cannot watch saves of a drawing: its ProDOC sessions will not follow the DWG.", ex);
                }
            }

            BindCore(doc, state);
            return state;
        }

        /// <summary>
        /// Picks the ProDOC folder of the drawing by its path: the one next to it when the drawing
        /// is saved, the profile staging otherwise (never saved, or in unmanageable storage).
        /// </summary>
        private void BindCore(Document doc, DocState state)
        {
            var name = doc.Name ?? "";
            // The match is case-insensitive: a save under the same path with only a change of case
            // does not rebind.
            if (state.BoundName != null && string.Equals(state.BoundName, name, StringComparison.OrdinalIgnoreCase))
                return;

            StoreState root = null;
            // An unnamed (never saved) drawing binds to null and uses staging only.
            if (doc.IsNamedDrawing)
            {
                try
                {
                    root = GetOrAddStoreCore(SessionPaths.GetAssetRoot(name));
                }
                catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
                {
                    Log.Warn($"No asset folder for '{name}': its ProDOC sessions stay in the profile.", ex);
                }
            }

            BindAssetCore(state, root, name);
            // An asset is read from disk only when the drawing shows it has ProDOC data (an id or
            // linked sessions), so opening unrelated drawings leaves their folders unread.
            if (state.Asset != null && (state.DrawingId != Guid.Empty || Dwg.GetSessionIds(doc).Count > 0))
                EnsureLoadedCore(state.Asset);
        }

        private void BindAssetCore(DocState state, StoreState asset, string boundName)
        {
            // BoundName is set even when the folder is unchanged, so the next BindCore with the
            // same name returns early.
            state.BoundName = boundName;
            if (ReferenceEquals(state.Asset, asset))
                return;

            var previous = state.Asset;
            // The new reference is taken before the old one is released, so rebinding to the same
            // StoreState through another path never drops it in between.
            if (asset != null)
                asset.References++;
            state.Asset = asset;

            if (previous != null)
                ReleaseStoreCore(previous);
        }

        // ------------------------------------------------------------------
        // Stores (staging and ProDOC folders)
        // ------------------------------------------------------------------

        private void UnhookCore(DocState state)
        {
            if (state.Database == null)
                return;

            try
            {
                state.Database.SaveComplete -= OnSaveComplete;
            }
            catch (Exception ex)
            {
                Log.Debug("Cannot unhook SaveComplete.", ex);
            }
            state.Database = null;
        }

        /// <summary>Open document whose database is the argument: SaveComplete carries the database, not the document.</summary>
        private Document FindDocumentCore(Database db)
        {
            foreach (var pair in _docs)
                if (ReferenceEquals(pair.Value.Database, db))
                    return pair.Key;

            return null;
        }

        /// <summary>Binding of one folder by root, with the root normalized.</summary>
        private StoreState GetOrAddStoreCore(string root)
        {
            var key = SessionPaths.NormalizeRoot(root);
            if (!_stores.TryGetValue(key, out var state))
            {
                state = new StoreState(new SessionStore(new SessionPaths(key)), isStaging: false);
                _stores[key] = state;
            }
            return state;
        }

        /// <summary>Releases one document's use of the folder. Staging stays resident.</summary>
        private void ReleaseStoreCore(StoreState st)
        {
            // Staging is never reference-counted and never removed from memory.
            if (st.IsStaging)
                return;
            st.References--;
            TryDropStoreCore(st);
        }

        /// <summary>Discards the folder binding when no document and no dispatch uses it anymore.</summary>
        private void TryDropStoreCore(StoreState st)
        {
            // Dropping only removes the cached binding; the files on disk are left as they are.
            if (st.IsStaging || st.References > 0)
                return;

            if (_sending.Values.Any(owner => ReferenceEquals(owner, st)))
                return;

            var key = st.Store.Paths.Root;
            // Removed only if the dictionary still maps the key to this instance, so a newer
            // StoreState for the same root is not evicted.
            if (_stores.TryGetValue(key, out var current) && ReferenceEquals(current, st))
                _stores.Remove(key);
        }

        /// <summary>Store that owns the session, the profile staging when none does.</summary>
        private SessionStore StoreOfCore(Guid sessionId)
        {
            var found = FindCore(sessionId);
            // Unknown ids fall back to staging, so path getters return a staging path instead of
            // throwing.
            return found?.Owner.Store ?? _staging.Store;
        }

        // ------------------------------------------------------------------
        // Per-drawing state on disk
        // ------------------------------------------------------------------

        /// <summary>
        /// Loads a folder once: recovers its interrupted sessions, removes transfer leftovers,
        /// reads every session and purges the orphan files of the ones that can still change.
        /// </summary>
        private void EnsureLoadedCore(StoreState st)
        {
            if (st.Loaded)
                return;
            // Set before the work: a failing recovery or a bad session cannot cause a reload loop,
            // and unreadable sessions are just skipped.
            st.Loaded = true;

            var store = st.Store;
            try
            {
                // Runs before the sessions are read, so interrupted sessions are repaired before
                // they are loaded.
                var recovered = store.RecoverInterruptedSessions();
                if (recovered > 0)
                    Log.Info($"{recovered} interrupted session(s) recovered in '{store.Paths.Root}'.");
            }
            catch (Exception ex)
            {
                Log.Error($"Recovery of interrupted sessions failed in '{store.Paths.Root}'.", ex);
            }

            try
            {
                store.PurgeTransferLeftovers(StaleTransferAge);
            }
            catch (Exception ex)
            {
                Log.Warn($"Transfer cleanup failed in '{store.Paths.Root}'.", ex);
            }

            foreach (var id in store.EnumerateSessionIds())
            {
                if (st.Sessions.ContainsKey(id))
                    continue;

                var result = store.Load(id);
                if (!result.IsOk)
                    continue;

                st.Sessions[id] = result.Session;
                // Orphans are purged only for sessions that can still change; sent sessions keep
                // their files as they are.
                if (result.Session.AcceptsChanges())
                {
                    try
                    {
                        store.PurgeOrphanFiles(result.Session);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn($"Orphan cleanup failed for session {id}.", ex);
                    }
                }
            }
        }


        /// <summary>The asset of the drawing loaded, null while it has none.</summary>
        private StoreState LoadedAssetCore(DocState state)
        {
            if (state.Asset != null)
                EnsureLoadedCore(state.Asset);
            return state.Asset;
        }

        /// <summary>Folders where the drawing's sessions live, the asset first: lookups stop at the first one holding the id.</summary>
        private StoreState[] ScopeCore(DocState state)
        {
            var asset = LoadedAssetCore(state);
            return asset != null
                ? new[] { asset, _staging }
                : new[] { _staging };
        }

        /// <summary>Every folder open: the staging and the assets.</summary>
        private List<StoreState> AllStoresCore()
        {
            var all = new List<StoreState>(_stores.Count + 1) { _staging };
            all.AddRange(_stores.Values);
            return all;
        }

        /// <summary>
        /// Writable owner of new sessions: the asset of the drawing while it is saved and its
        /// folder accepts writes, the profile staging otherwise.
        /// </summary>
        private StoreState WriteStoreCore(DocState state)
        {
            var asset = LoadedAssetCore(state);
            if (asset != null)
            {
                if (asset.Store.CanWrite())
                    return asset;

                Log.Warn($"Folder '{asset.Store.Paths.Root}' is not writable: the new session is kept in the profile.");
            }
            return _staging;
        }

        /// <summary>
        /// Picks the id that already exists in the DWG, or generates a new one and persists it in the DWG.
        /// </summary>
        private Guid EnsureDrawingIdCore(Document doc, DocState state)
        {
            var id = Dwg.EnsureDrawingId(doc);
            state.DrawingId = id;
            return id;
        }

        // ------------------------------------------------------------------
        // Searches and state transitions
        // ------------------------------------------------------------------

        private Owned? FindCore(Guid sessionId, DocState preferred = null)
        {
            // The caller's folders first: `preferred` is the drawing the call is about.
            if (preferred != null)
                foreach (var st in ScopeCore(preferred))
                    if (st.Sessions.TryGetValue(sessionId, out var current))
                        return new Owned(st, current);

            // ...then the folder that owns an active dispatch.
            if (_sending.TryGetValue(sessionId, out var owner) && owner.Sessions.TryGetValue(sessionId, out var sending))
                return new Owned(owner, sending);

            // The same session present in several folders at once: the folders of the
            // active drawing win the tie.
            var others = AllStoresCore().Where(st => st.Sessions.ContainsKey(sessionId)).ToList();
            // Two folders can hold the same id after a save copies sessions into a new folder;
            // without a tie-break the result would follow dictionary order.
            if (others.Count > 1)
            {
                var active = ActiveDocStateCore();
                if (active != null)
                    foreach (var st in ScopeCore(active))
                        if (others.Contains(st))
                            return new Owned(st, st.Sessions[sessionId]);
            }
            if (others.Count > 0)
                return new Owned(others[0], others[0].Sessions[sessionId]);

            // Not listed yet: ask the disk, the preferred folder first.
            var order = preferred != null ? ScopeCore(preferred) : (IEnumerable<StoreState>)AllStoresCore().Where(st => st.Loaded);
            foreach (var st in order)
            {
                var result = st.Store.Load(sessionId);
                if (result.IsOk)
                {
                    st.Sessions[sessionId] = result.Session;
                    return new Owned(st, result.Session);
                }
            }
            return null;
        }

        private Owned GetCore(Guid sessionId)
        {
            return FindCore(sessionId) ?? throw NotFound(sessionId);
        }

        /// <summary>
        /// Without a drawing id there can be no draft, because drafts are matched by DrawingId.
        /// </summary>
        private Owned? FindDraftCore(DocState state)
        {
            if (state.DrawingId == Guid.Empty)
                return null;

            foreach (var st in ScopeCore(state))
            {
                // If several drafts exist for the same drawing in one folder, the newest by
                // CreatedAt is taken.
                var draft = st.Sessions.Values
                    .Where(s => s.IsDraft() && s.DrawingId == state.DrawingId)
                    .OrderByDescending(s => s.CreatedAt)
                    .FirstOrDefault();

                if (draft != null)
                    return new Owned(st, draft);
            }
            return null;
        }

        /// <summary>
        /// Does the drawing already have any session (draft or historical)? Sessions are matched by
        /// the drawing id or by the session ids linked in the DWG.
        /// A drawing with no drawing id and no link has none: a first session may still be created on it.
        /// </summary>
        private bool HasSessionsCore(Document doc, DocState state)
        {
            var drawingId = state.DrawingId;
            var linked = new HashSet<Guid>(Dwg.GetSessionIds(doc));

            // A drawing with no id and no links has nothing to match, so the folders are not
            // scanned.
            if (drawingId == Guid.Empty && linked.Count == 0)
                return false;

            foreach (var st in ScopeCore(state))
                if ((from s in st.Sessions.Values
                     where drawingId != Guid.Empty && s.DrawingId == drawingId || linked.Contains(s.Id)
                     select s).Any())
                    return true;

            return false;
        }

        private Owned GetOrCreateDraftCore(Document doc, List<EventArgs> notes)
        {
            var state = GetDocStateCore(doc);
            // Writes an id into the DWG even when a draft already exists, so every draft belongs
            // to a drawing with an id.
            var drawingId = EnsureDrawingIdCore(doc, state);

            var existing = FindDraftCore(state);
            if (existing != null)
            {
                // Re-links an existing draft whose id may be missing from the DWG, for example one
                // found through DrawingId only.
                Dwg.AddSessionId(doc, existing.Value.Session.Id);
                return existing.Value;
            }

            if (ProDocFeatures.SingleSessionMode && HasSessionsCore(doc, state))
                throw new InvalidOperationException(
                    $"Single session mode: drawing {drawingId} already has a session, a new draft is not created.");

            var now = DateTime.Now;
            var session = new ProDocSession
            {
                DrawingId = drawingId,
                Name = Truncate(SessionTexts.DefaultName(now)),
                CreatedAt = now
            };

            var target = WriteStoreCore(state);
            // Written to disk before it is cached, so a failed save leaves no session in memory.
            target.Store.Save(session);
            target.Sessions[session.Id] = session;

            Dwg.AddSessionId(doc, session.Id);
            // Clears the selection so the UI falls back to the draft tab.
            state.SelectedSessionId = null;

            notes.Add(new SessionChangedEventArgs(session.Id, drawingId, SessionChangeKind.Created));
            AddSessionsChanged(notes, drawingId);

            return new Owned(target, session);
        }

        private void DiscardCore(Document doc, Owned draft, List<EventArgs> notes)
        {
            var id = draft.Session.Id;

            // The folder is deleted before the cache entry and the DWG link; if the delete throws,
            // all three stay unchanged.
            draft.Owner.Store.DeleteSession(id);
            draft.Owner.Sessions.Remove(id);

            Dwg.RemoveSessionId(doc, id);
            // Clears the selection in every open document, because several documents can share the
            // same folders.
            foreach (var st in _docs.Values)
                if (st.SelectedSessionId == id)
                    st.SelectedSessionId = null;

            notes.Add(new SessionChangedEventArgs(id, draft.Session.DrawingId, SessionChangeKind.Deleted));
            AddSessionsChanged(notes, draft.Session.DrawingId);
        }

        /// <summary>
        /// Mutation with copy-on-write: clones the current version, modifies it and writes it through the store.
        /// If session.json can't be written, the in-memory version is not touched: no inconsistency.
        /// </summary>
        private ProDocSession MutateCore(Owned target, Action<ProDocSession> change)
        {
            var id = target.Session.Id;
            if (!target.Owner.Sessions.TryGetValue(id, out var persisted))
                throw NotFound(id);

            // The lambda works on a clone, never on the cached instance, so a failed save leaves
            // nothing half changed.
            var next = Clone(persisted);
            change(next);

            target.Owner.Store.Save(next);
            target.Owner.Sessions[id] = next;
            return next;
        }

        /// <summary>Accepts drafts, sessions being edited and sessions failed at the first send. Otherwise the error describes the state.</summary>
        private static void EnsureAcceptsChanges(ProDocSession session)
        {
            if (!session.AcceptsChanges())
                throw new InvalidOperationException(
                    $"Session {session.Id} is {session.State}: only drafts, sessions being edited and sessions failed at the first send can be modified.");
        }

        private static void EnsureCanBeChanged(ProDocSession session)
        {
            if (!session.CanBeChanged())
                throw new InvalidOperationException(
                    $"Session {session.Id} is {session.State}: only drafts, sessions being edited, sessions failed at the first send and completed sessions that can be reopened can be modified.");
        }

        /// <summary>
        /// Changing an item of a completed session reopens it for editing, so it is submitted to the
        /// provider again. Sessions that cannot begin an edit are not reopened. Returns whether the
        /// state changed. Requires the service lock.
        /// </summary>
        private static bool ReopenIfCompleted(ProDocSession session)
        {
            // Completed sessions that cannot begin an edit are left as they are; only the
            // EnsureCanBeChanged check before this stops such a change.
            if (session.State != SessionState.Completed || !session.CanBeginEdit())
                return false;

            session.State = SessionState.Editing;
            session.LastEditError = null;
            return true;
        }

        /// <summary>Notifications of a change through AddItem/ReplaceImage/SetIntent, with the reopen notification first if it happened.</summary>
        private static void AddChangeNotes(List<EventArgs> notes, ProDocSession s, bool reopened)
        {
            if (reopened)
            {
                notes.Add(new SessionChangedEventArgs(s.Id, s.DrawingId, SessionChangeKind.StateChanged));
                AddSessionsChanged(notes, s.DrawingId);
            }
            notes.Add(new SessionChangedEventArgs(s.Id, s.DrawingId, SessionChangeKind.Updated));
        }

        // ------------------------------------------------------------------
        // Items
        // ------------------------------------------------------------------

        private SessionItem AddItemCore(Owned target, string imagePath, ItemSource source, string text, CaptureContext context, List<EventArgs> notes)
        {
            var sessionId = target.Session.Id;
            var store = target.Owner.Store;
            // Live captures are moved out of the render cache; other sources are copied so the
            // caller's file stays in place.
            var mode = source == ItemSource.Capture
                ? ImageImportMode.RenderCacheMove
                : ImageImportMode.Copy;
            // The file is imported before the metadata is written. On a failed save the imported
            // files are deleted in the catch, so no orphan image remains.
            var imported = store.ImportImage(sessionId, imagePath, mode);

            var item = new SessionItem
            {
                Id = imported.ItemId,
                Source = source,
                FileName = imported.FileName,
                OriginalFileName = source == ItemSource.Attachment ? Path.GetFileName(imagePath) : null,
                ContentType = imported.ContentType,
                Intent = text,
                Context = WithPixelSize(context, imported)
            };

            bool reopened = false;
            ProDocSession session;
            try
            {
                session = MutateCore(target, s =>
                {
                    reopened = ReopenIfCompleted(s);
                    s.Items.Add(item);
                });
            }
            catch
            {
                store.DeleteItemFiles(sessionId, item);
                throw;
            }

            AddChangeNotes(notes, session, reopened);
            return item;
        }

        // ------------------------------------------------------------------
        // Carry of the staging sessions to the drawing's ProDOC folder
        // ------------------------------------------------------------------

        /// <summary>
        /// Moves the profile staging sessions of a drawing into its ProDOC folder.
        /// Sessions being sent and sessions the folder already holds are not touched.
        /// </summary>
        private void MigrateFromStagingCore(DocState state, List<EventArgs> notes)
        {
            if (state.DrawingId == Guid.Empty)
                return;

            var asset = LoadedAssetCore(state);
            if (asset == null)
                return;

            // Excluded: sessions being sent (by state or by _sending) and ids the asset already
            // holds, which TransferSession would report as AlreadyExists.
            var fromStaging = _staging.Sessions.Values
                .Where(s => s.DrawingId == state.DrawingId &&
                    s.State != SessionState.Sending &&
                    !_sending.ContainsKey(s.Id) &&
                    !asset.Sessions.ContainsKey(s.Id))
                .Select(s => s.Id)
                .ToList();
            if (fromStaging.Count == 0)
                return;

            // A read-only folder leaves the sessions in staging; the check repeats on every bind
            // or rebind.
            if (!asset.Store.CanWrite())
            {
                Log.Info($"Folder '{asset.Store.Paths.Root}' is not writable: {fromStaging.Count} session(s) stay in the profile.");
                return;
            }

            foreach (var id in fromStaging)
                CarryCore(_staging, asset, id, move: true);

            AddSessionsChanged(notes, state.DrawingId);
        }

        /// <summary>
        /// Carries the drawing's sessions to the DWG's ProDOC folder at the drawing's save, so that
        /// everything kept with the drawing lives in the same folder.
        /// Returns whether the drawing was saved to another folder; the caller then rebinds it.
        /// </summary>
        private bool CarrySessionsOnSaveCore(Document doc, DocState state, Database db, string fileName, List<EventArgs> notes)
        {
            string root;
            try
            {
                root = SessionPaths.GetAssetRoot(fileName);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                Log.Warn($"No asset folder for '{fileName}'.", ex);
                return false;
            }

            // Same folder as before: the document updated its drafts in place, nothing to carry.
            if (state.Asset != null && SessionPaths.RootComparer.Equals(state.Asset.Store.Paths.Root, root))
                return false;

            // A drawing id already stored in the saved database is adopted.
            if (state.DrawingId == Guid.Empty && Dwg.TryGetDrawingId(db, out var savedId))
                state.DrawingId = savedId;

            var drawingId = state.DrawingId;
            // A drawing without a folder yet moves its sessions out of the staging; otherwise they are copied.
            var move = state.Asset == null;
            var owner = move ? _staging : LoadedAssetCore(state);
            // This may create a StoreState with zero references. The finally block drops it again
            // unless BindAssetCore took a reference or a dispatch pins it.
            var target = GetOrAddStoreCore(root);

            try
            {
                // Sessions that belong to the drawing: by drawing id, or linked in the saved database.
                if (drawingId != Guid.Empty)
                {
                    var linked = new HashSet<Guid>(Dwg.GetSessionIds(db));
                    var candidates = owner.Sessions.Values
                        .Where(s => s.DrawingId == drawingId || linked.Contains(s.Id))
                        .ToList();
                    foreach (var held in candidates.Where(s => _sending.ContainsKey(s.Id)))
                        Log.Warn($"Session {held.Id} is being sent and was not carried to '{root}'.");
                    // Sessions in flight stay in their folder: moving them would lose the owner
                    // that CompleteFinalize resolves through _sending.
                    candidates.RemoveAll(s => _sending.ContainsKey(s.Id));

                    if (candidates.Count > 0)
                    {
                        if (target.Store.CanWrite())
                        {
                            foreach (var s in candidates)
                                CarryCore(owner, target, s.Id, move);
                        }
                        else
                        {
                            Log.Warn($"Folder '{root}' is not writable: ProDOC sessions not carried.");
                        }
                    }

                    AddSessionsChanged(notes, drawingId);
                }

                if (move)
                    BindAssetCore(state, target, doc.Name ?? "");
            }
            finally
            {
                // Drops the target when nobody took a reference, such as when the copy case does
                // not bind or nothing was carried.
                TryDropStoreCore(target);
            }
            return true;
        }

        /// <summary>Moves or copies exactly one session to another folder, logging the outcome.</summary>
        private void CarryCore(StoreState source, StoreState target, Guid sessionId, bool move)
        {
            SessionTransferStatus status;
            try
            {
                // Only I/O and access errors are caught and logged; other exceptions reach the
                // caller.
                status = source.Store.TransferSession(sessionId, target.Store, move);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Log.Warn($"Session {sessionId} not {(move ? "moved" : "copied")} to '{target.Store.Paths.Root}'.", ex);
                return;
            }

            switch (status)
            {
                // SourceNotRemoved still counts as carried: the target now holds the session, so
                // the cache points there even though a staging copy remains on disk.
                case SessionTransferStatus.Transferred:
                case SessionTransferStatus.SourceNotRemoved:
                    if (source.Sessions.TryGetValue(sessionId, out var session))
                    {
                        // A copy gets its own instance so that later mutations in one folder
                        // cannot change the cached session of the other.
                        target.Sessions[sessionId] = move ? session : Clone(session);
                        if (move)
                            source.Sessions.Remove(sessionId);
                    }
                    Log.Info($"Session {sessionId} {(move ? "moved" : "copied")} to '{target.Store.Paths.Root}'.");
                    break;

                // The existing target copy wins; the source keeps its own, and FindCore may then
                // see the id in two folders.
                case SessionTransferStatus.AlreadyExists:
                    Log.Warn($"Session {sessionId} already exists in '{target.Store.Paths.Root}': left in '{source.Store.Paths.Root}'.");
                    break;

                case SessionTransferStatus.NotFound:
                    Log.Warn($"Session {sessionId} not found in '{source.Store.Paths.Root}'.");
                    break;
            }
        }

        /// <summary>
        /// Rebinds the saved drawing to its folder once AutoCAD is idle and moves its staging sessions there.
        /// </summary>
        private void ScheduleRebind(Document doc)
        {
            EventHandler handler = null;
            handler = (sender, args) =>
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= handler;
                var notes = new List<EventArgs>();
                try
                {
                    lock (_sync)
                    {
                        // The document may have closed before Idle; it is then skipped.
                        if (_docs.TryGetValue(doc, out var state))
                        {
                            // Captured before BindCore so that a change of folder raises
                            // SessionsChanged even when nothing migrated.
                            var newRoot = state.Asset;
                            BindCore(doc, state);
                            MigrateFromStagingCore(state, notes);
                            if (!ReferenceEquals(newRoot, state.Asset) && state.DrawingId != Guid.Empty)
                                AddSessionsChanged(notes, state.DrawingId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Cannot bind the saved drawing to its ProDOC folder.", ex);
                }
                // Raised outside the lock for the same re-entrancy reason as the public methods.
                Raise(notes);
            };
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += handler;
        }

        private static bool IsDrawingFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;
            var ext = Path.GetExtension(path);
            return string.Equals(ext, ".dwg", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(ext, ".dxf", StringComparison.OrdinalIgnoreCase);
        }

        // ------------------------------------------------------------------
        // Helpers
        // ------------------------------------------------------------------

        private static SessionItem FindItem(ProDocSession session, Guid itemId)
        {
            return session.Items.FirstOrDefault(i => i.Id == itemId)
                ?? throw new KeyNotFoundException($"Item {itemId} not found in session {session.Id}.");
        }

        private static KeyNotFoundException NotFound(Guid sessionId)
        {
            return new KeyNotFoundException($"Session {sessionId} not found or unreadable.");
        }

        private static string NormalizeIntent(string intent)
        {
            var value = IntentText.Normalize(intent);
            if (value.Length == 0)
                throw new ArgumentException("Intent text is required.", nameof(intent));
            // Limit applied to the normalized text, not to the raw input.
            if (value.Length > 1000)
                throw new ArgumentException($"Intent text exceeds {1000} characters.", nameof(intent));
            return value;
        }

        /// <summary>
        /// Default and copy names may exceed MaxNameLength; they are cut silently instead of
        /// rejected like Rename input.
        /// </summary>
        private static string Truncate(string name)
            => name.Length > MaxNameLength ? name.Substring(0, MaxNameLength) : name;

        private static CaptureContext WithPixelSize(CaptureContext context, ImportedImage imported)
        {
            // The size of the persisted image fills in what the caller did not know.
            if (context == null || (context.PixelWidth > 0 && context.PixelHeight > 0))
                return context;

            return new CaptureContext
            {
                DrawingName = context.DrawingName,
                LayoutName = context.LayoutName,
                ViewCenter = (double[])context.ViewCenter.Clone(),
                ViewHeight = context.ViewHeight,
                ViewTwist = context.ViewTwist,
                PixelWidth = imported.PixelWidth,
                PixelHeight = imported.PixelHeight
            };
        }

        private static CaptureContext CloneContext(CaptureContext c)
        {
            return c == null ? null : new CaptureContext
            {
                DrawingName = c.DrawingName,
                LayoutName = c.LayoutName,
                ViewCenter = (double[])c.ViewCenter.Clone(),
                ViewHeight = c.ViewHeight,
                ViewTwist = c.ViewTwist,
                PixelWidth = c.PixelWidth,
                PixelHeight = c.PixelHeight
            };
        }

        /// <summary>
        /// A deep copy through the JSON round trip: callers and MutateCore never share an instance
        /// with the cache.
        /// </summary>
        private static ProDocSession Clone(ProDocSession s)
        {
            return ProDocJson.Deserialize(ProDocJson.Serialize(s));
        }

        private static SessionItem CloneItem(SessionItem item)
        {
            return new SessionItem
            {
                Id = item.Id,
                Source = item.Source,
                FileName = item.FileName,
                OriginalFileName = item.OriginalFileName,
                ContentType = item.ContentType,
                Intent = item.Intent,
                Context = CloneContext(item.Context),
                AddedAt = item.AddedAt,
                SentAt = item.SentAt,
                NeedsResend = item.NeedsResend
            };
        }

        private static void AddSessionsChanged(List<EventArgs> notes, Guid drawingId)
        {
            // At most one SessionsChanged per drawing in a batch, however many mutations the call
            // made.
            if (!notes.OfType<SessionsChangedEventArgs>().Any(n => n.DrawingId == drawingId))
                notes.Add(new SessionsChangedEventArgs(drawingId));
        }

        private void Raise(List<EventArgs> notes)
        {
            foreach (var evt in notes)
            {
                // Each handler runs in its own try, so one failing listener does not stop the rest
                // of the notifications.
                try
                {
                    switch (evt)
                    {
                        case SessionChangedEventArgs changed:
                            SessionChanged?.Invoke(this, changed);
                            break;
                        case SessionsChangedEventArgs changed:
                            SessionsChanged?.Invoke(this, changed);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("ProDOC session event handler failed.", ex);
                }
            }
        }

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(ProDocSessionManager));

        private static readonly Lazy<ProDocSessionManager> _instance = new Lazy<ProDocSessionManager>(() =>
            new ProDocSessionManager(SessionStore.Default));

        // Age after which a transfer leftover is removed.
        private static readonly TimeSpan StaleTransferAge = TimeSpan.FromHours(1);

        /// <summary>Sessions of one ProDOC folder.</summary>
        private sealed class StoreState
        {
            public StoreState(SessionStore store, bool isStaging)
            {
                Store = store;
                IsStaging = isStaging;
            }

            public SessionStore Store { get; }
            public bool IsStaging { get; }

            public bool Loaded;
            public int References;
            public readonly Dictionary<Guid, ProDocSession> Sessions = new Dictionary<Guid, ProDocSession>();
        }

        /// <summary>
        /// Drawing state.
        /// </summary>
        private sealed class DocState
        {
            /// <summary>
            /// Empty also for drawings never touched; FindDraftCore and migration then do nothing.
            /// </summary>
            public Guid DrawingId;             // empty until the first interaction
            public Guid? SelectedSessionId;

            public Database Database;          // where the SaveComplete handler is
            public string BoundName;           // name validated when binding the asset
            /// <summary>
            /// Holds one reference from this document; ReleaseStoreCore gives it back.
            /// </summary>
            public StoreState Asset;           // ProDOC folder of the saved drawing (refcounted)
        }

        /// <summary>
        /// Volatile because EnsureInitialized reads it outside the lock; Initialize checks it again
        /// under _sync.
        /// </summary>
        private volatile bool _initialized;
        private Autodesk.AutoCAD.ApplicationServices.DocumentCollection _documents;

        private readonly record struct Owned(StoreState Owner, ProDocSession Session);
    }
}
