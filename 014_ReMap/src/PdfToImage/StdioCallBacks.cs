/*
 * Callback signature taking a handle, a string pointer and a count, returning an int.
 */
using System;

namespace PdfToImage
{
    public delegate int StdioCallBack(IntPtr handle, IntPtr strptr, int count);
}
