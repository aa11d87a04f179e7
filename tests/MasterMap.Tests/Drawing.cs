using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;

namespace ReMap.Tests
{
    /// <summary>
    /// The session helper of tests/ReMap.Tests/Session.cs (linked into this project, named Drawing here), with the
    /// plug-in of this project loaded and the helpers only these tests use.
    /// </summary>
    internal static partial class Session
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
