/* Stand-in for the Windows user32.dll functions that the plug-ins of 008_MasterMap and 014_ReMap call before a
   prompt (SetFocus on the host's main window), and the clipboard listener of 017_ZenriTra's web map window. Built as
   libuser32.dll.so, the name Mono probes for "user32.dll" before its own mapping. There are no windows to focus here:
   SetFocus changes nothing and returns the window that had the focus before, none. */
#include <stddef.h>

void *SetFocus(void *hwnd)
{
    (void)hwnd;
    return NULL;
}

/* The window asks to be told of clipboard changes (WM_CLIPBOARDUPDATE). This system sends no such message: the
   window is accepted and never told. */
int AddClipboardFormatListener(void *hwnd)
{
    return hwnd != NULL;
}

int RemoveClipboardFormatListener(void *hwnd)
{
    return hwnd != NULL;
}
