/* Stand-in for the Windows kernel32.dll function SetDllDirectory, which 017_ZenriTra's palette calls when it is built
   (it points the native DLL search at the plug-in's folder). Mono maps kernel32.dll to its own runtime, which lacks
   this function; 017's ZenriTra.dll.config sends the call here (libkernel32.dll.so). Mono already probes the folder
   of the calling assembly for its native libraries, so there is no search list to change: the call changes nothing
   and reports success, as the Windows function does for an existing folder. */

int SetDllDirectory(const char *lpPathName)
{
    (void)lpPathName;
    return 1;
}
