using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using Scientific.Tests;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ReMap.Tests
{
    /// <summary>A session of the host stand-in with the plug-in loaded, typed input, and a driver for the modal windows.
    /// Shared with tests/MasterMap.Tests (linked there); each test project's Start loads its own plug-in.</summary>
    internal static partial class Session
    {
        public static void Type(params string[] lines)
        {
            CommandHost.Input = new StringReader(string.Join("\n", lines) + "\n");
            CommandHost.RunScript();
        }

        /// <summary>
        /// Runs the typed lines while each modal window that opens is handed, in turn, to the next handler (the
        /// handler answers it and closes it). Returns the titles/texts of the windows met.
        /// </summary>
        public static List<string> TypeWithDialogs(string[] lines, params Action<Form>[] handlers)
            => WithDialogs(() => Type(lines), handlers);

        /// <summary>Runs the action while each modal window that opens goes to the next handler (or is closed).</summary>
        public static List<string> WithDialogs(Action run, params Action<Form>[] handlers)
        {
            var seen = new List<string>();
            var queue = new Queue<Action<Form>>(handlers);
            var handled = new HashSet<Form>();
            MonoFileDialog.StartInEmptyFolder();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || handled.Contains(f)) continue;
                    handled.Add(f);
                    // A dialog shown again (the same window reused) is answered again.
                    f.VisibleChanged += (o, a) => { if (!f.Visible) handled.Remove(f); };
                    // A message box draws its text itself: it is read from the window's own string fields.
                    string own = string.Join(" ", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                        .Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f)));
                    seen.Add(f.GetType().Name + ": " + f.Text + " " + own + " " + Texts(f));
                    timer.Stop();
                    try { if (queue.Count > 0) queue.Dequeue()(f); else f.Close(); }
                    finally { timer.Start(); }
                }
            };
            timer.Start();
            try { run(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        private static string Texts(Control c) => string.Join(" ", c.Controls.Cast<Control>().Select(x => x.Text + " " + Texts(x)).Where(t => t.Trim().Length > 0));

        public static ObjectId Add(Entity e, string layer)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                if (layer != null)
                {
                    var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    if (!lt.Has(layer)) { var l = new LayerTableRecord { Name = layer }; lt.Add(l); tr.AddNewlyCreatedDBObject(l, true); }
                    e.Layer = layer;
                }
                ObjectId id = ms.AppendEntity(e);
                tr.AddNewlyCreatedDBObject(e, true);
                tr.Commit();
                return id;
            }
        }

        /// <summary>A handler that answers a file dialog (Mono's own window) with the path.</summary>
        public static Action<Form> AnswerFile(string path) => f => MonoFileDialog.Answer(f, path);

        public static Button Button(Form f, string text) => f.Controls.OfType<Button>().First(b => b.Text == text);
    }
}
