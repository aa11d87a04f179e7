/*
 * Defines an AutoCAD host-services subclass whose only customization is a file lookup that never
 * searches for anything.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Windows.Forms;
using System.Data.SqlClient;
namespace MasterMap
{
    internal class MyHost : HostApplicationServices
    {
        /// <summary>
        /// None of the fileName, database or hint arguments are read, so every request gets the
        /// same empty result.
        /// </summary>
        public override string FindFile(string fileName, Database database, FindFileHint hint)
        {
            return "";
        }
    }
}
