/*
 * Registers the an4 command, which opens the dialog shown by Program.DoShowMtpThrowSolid.
 */
using System;
using ZenriTra.Class.BlkModeler;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.Commands
{
    public class CommandsMtp
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("an4")]
        public static void AnpCloudExtrudeDlg()
        {
            try
            {
                // Any exception is written to the command line by AnpPromptMng.WriteMessage
                // instead of being passed up to AutoCAD.
                Program.DoShowMtpThrowSolid();
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return;
            }
        }
    }
}
