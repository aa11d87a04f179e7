/*
 * Registers two AutoCAD commands, PDB_BURST and PDB_BURSTEDIT, on a class AutoCAD creates for
 * them; both handler methods have empty bodies, so invoking either command performs no action.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Session;
using EvroTec.ProDoc.Storage;
using EvroTec.Support.Manager;

namespace EvroTec.UI.Panels
{
    public class CaptureBurstTestCommands
    {
        [CommandMethod("PDB_BURST")]
        public void Burst() { }

        [CommandMethod("PDB_BURSTEDIT")]
        public void BurstEditing() { }
    }
}
