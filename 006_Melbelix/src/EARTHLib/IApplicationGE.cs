/*
 * COM interop interface embedded by type identity, exposing the EARTHLib application members that
 * are declared here. Each member is bound by its DispId, so those numbers must match the COM
 * object. It offers streaming progress, saving a screenshot with a quality, terrain lookup from
 * screen coordinates, elevation exaggeration, and the render window handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EARTHLib
{
	[CompilerGenerated, Guid("2830837B-D4E8-48C6-B6EE-04633372ABE4"), TypeIdentifier]
	[ComImport]
	public interface IApplicationGE
	{
		[DispId(4)]
		int StreamingProgressPercentage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)] get; }
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(5)]
		void SaveScreenShot([In][MarshalAs(UnmanagedType.BStr)] string fileName, [In] int quality);
		[DispId(13)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		PointOnTerrainGE GetPointOnTerrainFromScreenCoords([In] double screen_x, [In] double screen_y);
		[DispId(28)]
		double ElevationExaggeration { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(28)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(28)] [param: In] set; }
		/// <summary>
		/// The handle comes back as a 32-bit int, so it must be converted to IntPtr before being
		/// passed to the User32 or Gdi32 declarations.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(33)]
		int GetRenderHwnd();
	}
}
