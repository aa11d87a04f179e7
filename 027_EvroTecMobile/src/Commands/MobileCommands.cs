/*
 * Exposes the PRO_MOBILE AutoCAD command, which toggles the plugin's mobile host if one exists.
 */
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Mobile.Commands;

public class MobileCommands
{
    [CommandMethod("PRO_MOBILE")]
    public void CmdShow()
    {
        ExecuteToggle();
    }

    public static void ExecuteToggle()
    {
        MobilePlugin.Instance.MobileHost?.Toggle();
    }
}
