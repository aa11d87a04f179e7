// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>An open drawing: its database, its command line (Editor) and its command events.</summary>
    public partial class Document
    {
        internal Document(Database db, string name)
        {
            Database = db;
            Name = name;
            Editor = new EditorInput.Editor(this);
        }

        public Database Database { get; }
        public EditorInput.Editor Editor { get; }
        public string Name { get; internal set; }
        public TransactionManager TransactionManager => Database.TransactionManager;
        public Hashtable UserData { get; } = new Hashtable();
        public DocumentWindow Window { get; } = new DocumentWindow();
        public Windows.StatusBar StatusBar { get; } = new Windows.StatusBar();
        public GraphicsSystem.Manager GraphicsManager { get; } = new GraphicsSystem.Manager();
        public string CommandInProgress { get; internal set; } = "";
        public bool IsActive => Application.DocumentManager.MdiActiveDocument == this;
        public bool IsDisposed { get; internal set; }
        public bool IsNamedDrawing => !string.IsNullOrEmpty(Database.Filename);
        public bool IsReadOnly => false;
        public object AcadDocument { get; set; }
        public object GetAcadDocument() => AcadDocument;

        public event EventHandler<CommandEventArgs> CommandWillStart;
        public event EventHandler<CommandEventArgs> CommandEnded;
        public event EventHandler<CommandEventArgs> CommandFailed;
        public event EventHandler<CommandEventArgs> CommandCancelled;
        public event EventHandler ImpliedSelectionChanged;

        internal void RaiseCommandWillStart(string name) => CommandWillStart?.Invoke(this, new CommandEventArgs(name));
        internal void RaiseCommandEnded(string name) => CommandEnded?.Invoke(this, new CommandEventArgs(name));
        internal void RaiseCommandFailed(string name) => CommandFailed?.Invoke(this, new CommandEventArgs(name));
        internal void RaiseImpliedSelectionChanged() => ImpliedSelectionChanged?.Invoke(this, EventArgs.Empty);

        private int locks;
        public DocumentLock LockDocument() { locks++; return new DocumentLock(() => locks--); }
        public DocumentLock LockDocument(DocumentLockMode mode, string globalCommandName, string localCommandName, bool promptIfFails) => LockDocument();
        public DocumentLockMode LockMode() => locks > 0 ? DocumentLockMode.Write : DocumentLockMode.NotLocked;

        /// <summary>Queues the text as typed input: command names and answers separated by spaces or line breaks.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => CommandHost.Send(new[] { command }, false);

        public void CloseAndDiscard() => Application.DocumentManager.Close(this);
        public void CloseAndSave(string fileName) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "The AutoCAD stand-in cannot save drawings.");
    }

    /// <summary>Held while a document is locked; Dispose unlocks it.</summary>
    public partial class DocumentLock : IDisposable
    {
        private Action release;
        internal DocumentLock(Action release) { this.release = release; }
        public void Dispose() { release?.Invoke(); release = null; }
    }

    public static partial class DocumentExtension
    {
        public static object GetAcadDocument(this Document document) => document.AcadDocument;
    }

    /// <summary>The open documents; the stand-in starts with one new drawing, opened on first use of the collection.</summary>
    public partial class DocumentCollection : IEnumerable<Document>
    {
        private readonly List<Document> documents = new List<Document>();
        private Document active;
        private int counter;
        private bool started;

        internal DocumentCollection() { }

        /// <summary>The active document (a new drawing is opened on first use).</summary>
        public Document MdiActiveDocument
        {
            get { started = true; if (active == null) MdiActiveDocument = Add(null); return active; }
            set
            {
                if (active == value) return;
                if (active != null) DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(active));
                active = value;
                HostApplicationServices.WorkingDatabase = value?.Database;
                if (value != null) DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        public Document CurrentDocument => MdiActiveDocument;
        public int Count { get { Start(); return documents.Count; } }
        public bool IsApplicationContext => false;
        public bool DocumentActivationEnabled { get; set; } = true;

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentDestroyedEventHandler DocumentDestroyed;

        /// <summary>A new empty drawing (the template is not read).</summary>
        public Document Add(string templateFileName)
        {
            var doc = new Document(new Database(true, false), "Drawing" + (++counter) + ".dwg");
            AcadDocumentCom.Attach(doc);
            documents.Add(doc);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(doc));
            return doc;
        }

        public Document Open(string fileName) => Open(fileName, false);
        public Document Open(string fileName, bool forReadOnly) => throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "The AutoCAD stand-in cannot open DWG files (" + fileName + ").");
        public Document GetDocument(Database db) { Start(); return documents.FirstOrDefault(d => d.Database == db); }

        internal void Close(Document doc)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(doc));
            documents.Remove(doc);
            doc.IsDisposed = true;
            if (active == doc) { active = null; HostApplicationServices.WorkingDatabase = null; }
            DocumentDestroyed?.Invoke(this, new DocumentDestroyedEventArgs(doc.Name));
        }

        /// <summary>Closes every document (a fresh session starts with a new one on first use).</summary>
        internal void CloseAll() { foreach (Document d in documents.ToList()) Close(d); counter = 0; started = false; }

        /// <summary>The first use of the collection opens the session's first drawing.</summary>
        private void Start() { if (!started) _ = MdiActiveDocument; }

        /// <summary>Runs the callback at once, as the stand-in is always in command context; the task is the callback's.</summary>
        public System.Threading.Tasks.Task ExecuteInCommandContextAsync(Func<object, System.Threading.Tasks.Task> callback, object data) => callback(data);

        public IEnumerator<Document> GetEnumerator() { Start(); return documents.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
