/*
 * Turns all running object snaps off or back on by toggling only the suppression bit 16384 of
 * OSMODE, so the individual snap modes chosen earlier are kept.
 */
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Forms;

namespace EvroTec.Support.Manager;
public class SnapMngr
{
	/// <summary>
	/// Deactivates all object snaps in AutoCAD
	/// (sets the OSMODE suppression bit, keeping the previous snap modes)
	/// </summary>
	public static void DisattivaTuttiSnap()
	{
		// Get the current OSMODE value
		short currentOsmode = (short)Application.GetSystemVariable("OSMODE");
        // Example: an OSMODE of 4133 becomes 4133 | 16384 = 20517, which still fits in a short.
        const short NO_OSNAP = 16384;
        // disattivo TUTTI gli snap
        if ((currentOsmode & NO_OSNAP) == 0)
		{
			short newOsmode = (short)(currentOsmode | NO_OSNAP);
            Application.SetSystemVariable("OSMODE", newOsmode);
			Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n[INFO] Tutti gli Snap sono stati disattivati.");
		}
		else {
			Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n[INFO] Gli Snap sono già disattivati.");
        }
    }
    public static void RiattivaTuttiSnap()
	{
        short currentOsmode = (short)Application.GetSystemVariable("OSMODE");
        const short NO_OSNAP = 16384;

        // When the bit is already clear, nothing is written and no message is printed. Clearing
        // 16384 from 20517 gives back 4133.
        if ((currentOsmode & NO_OSNAP) == NO_OSNAP)
		{
			short restoredOsmode = (short)(currentOsmode& ~NO_OSNAP);
            Application.SetSystemVariable("OSMODE", restoredOsmode);
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n[INFO] Snap ripristinati allo stato precedente.");
		}
    }
}
