using ZenriTra.Class.AnpBase;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Properties;
using static ZenriTra.AnpCommon;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using LicUtility;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        private static string m_csLastZoneName = string.Empty;




        // evento do outro processo
        // por ex, quando se carrega um arquivo pela función de custom 
        // do anifcexplorer "ExportAnxZ", quando se faz double click no .anxz
        void cProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Output events end with a null Data line once the stream closes, so that line is
            // skipped.
            if (e?.Data == null)
                return;

            string lineOfText = e.Data;

            const string checkedTexForFile = "[ANIFCEXPLORER_EXPORTANALIST_";
            if (lineOfText.StartsWith(checkedTexForFile))
            {
                int jstart = checkedTexForFile.Length;
                // Cuts off the tag prefix and the last character of the line, which is taken to
                // close the tag; a tagged line with nothing after the prefix would make the length
                // negative and throw.
                string csObjFile = lineOfText.Substring(jstart, lineOfText.Length - jstart - 1);

                // processamento feito na thread principal
                ct.Post(o =>
                {
                    Point3d pt = Point3d.Origin;
                    // Any nonzero result, such as a cancelled prompt, falls back to the origin.
                    if (AnpPromptMng.SelectPoint(out pt, AnpCustomResource.msgSelPoints) > 0)
                        pt = Point3d.Origin;

                    if (AnpObjManager.LoadObj(csObjFile, false, 1, pt, out _, "") != Status.Ok)
                        return;

                    AnpPromptMng.Regen();
                    AnpPromptMng.ZoomExtents();
                }, null);

                // Kill runs right after posting, without waiting for the load to finish.
                cProcess?.Kill();// isto manda fechar o processo, mas as vezes demora
            }
        }

        private void cProcess_Exited(
System.Object sender,
System.EventArgs e)
        {
            // Stops asynchronous output reading once the process has exited.
            cProcess?.CancelOutputRead();
        }

    }
}
