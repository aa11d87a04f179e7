/*
 * Embedded COM interop interface for an HTML script element, exposing only its text property,
 * DispId 1006, as a readable and writable BSTR string.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace mshtml
{
	[CompilerGenerated, Guid("3050F28B-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier]
	[ComImport]
	public interface IHTMLScriptElement
	{
		[DispId(1006)]
		string text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1006)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1006)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
	}
}
