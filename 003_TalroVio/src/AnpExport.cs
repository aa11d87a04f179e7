using System;
using System.IO;
using AnTakeOffData;

namespace TalroVio
{
    /// <summary>Esporta il computo in .qxml: the project is written to a file in the temporary folder.</summary>
    public static class AnpExport
    {
        public static string LastError { get; private set; }

        /// <summary>Writes the project as .qxml into the temp folder; csPath is the file written. False on error, see LastError.</summary>
        public static bool ExportQxml(WbsManager cPrj, out string csPath)
        {
            csPath = null;
            if (cPrj == null)
            {
                LastError = "No TakeOff project";
                return false;
            }
            string csFile = Path.Combine(Path.GetTempPath(), "TakeOff_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".qxml");
            if (!Export.Save(cPrj, csFile, false))
            {
                LastError = Export.LastError;
                return false;
            }
            csPath = csFile;
            return true;
        }
    }
}
