using System;
using System.Runtime.InteropServices;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// PIDL (identificativo della shell) del percorso csName; da liberare con Marshal.FreeCoTaskMem.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHParseDisplayName(string csName, IntPtr pBindingContext, out IntPtr pidl, uint nSfgaoIn, out uint nSfgaoOut);

        /// <summary>
        /// Apre la cartella pidlFolder in Esplora risorse selezionando gli elementi apidl.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern int SHOpenFolderAndSelectItems(IntPtr pidlFolder, uint cidl, IntPtr[] apidl, uint dwFlags);
    }
}
