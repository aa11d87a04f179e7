using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MasterMap.Tests
{
    /// <summary>A session of the host stand-in with the plug-in loaded, and helpers on its drawing.</summary>
    internal static class Drawing
    {
        public static StringWriter Start()
        {
            var output = new StringWriter();
            CommandHost.Output = output;
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(MasterMap.Program).Assembly);
            return output;
        }

        /// <summary>Runs the typed lines (commands and answers) through the dispatcher.</summary>
        public static void Type(params string[] lines)
        {
            CommandHost.Input = new StringReader(string.Join("\n", lines) + "\n");
            CommandHost.RunScript();
        }

        /// <summary>Runs the typed lines; each modal window that opens is handed to the next handler.</summary>
        public static void TypeWithDialogs(string[] lines, params Action<Form>[] handlers)
        {
            var queue = new System.Collections.Generic.Queue<Action<Form>>(handlers);
            var handled = new System.Collections.Generic.HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || handled.Contains(f)) continue;
                    handled.Add(f);
                    timer.Stop();
                    try { if (queue.Count > 0) queue.Dequeue()(f); else f.Close(); }
                    finally { timer.Start(); }
                }
            };
            timer.Start();
            try { Type(lines); }
            finally { timer.Stop(); timer.Dispose(); }
        }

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

        public static T Get<T>(ObjectId id) where T : DBObject
        {
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
                return (T)tr.GetObject(id, OpenMode.ForRead);
        }

        public static T Control<T>(Form form, string name) where T : Control
            => (T)form.Controls.Find(name, true).First();

        public static T Field<T>(object o, string name)
            => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
    }
}
