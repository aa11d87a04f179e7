// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
// Part 017 reads and writes its licence keys through Registry.CurrentUser (SOLDADOR_LOGOUT, LogoutModule, GetSeriale):
// the stand-in's keys are the process's own current-user and local-machine registry hives.

namespace Autodesk.AutoCAD.Runtime
{
    public static partial class Registry
    {
        static Registry()
        {
            CurrentUser = Microsoft.Win32.Registry.CurrentUser;
            LocalMachine = Microsoft.Win32.Registry.LocalMachine;
        }
    }
}
