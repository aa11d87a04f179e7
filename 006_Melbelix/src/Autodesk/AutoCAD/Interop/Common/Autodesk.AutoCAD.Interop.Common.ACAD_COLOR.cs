/*
 * COM-embedded AutoCAD color enum: acByBlock through acWhite take 0 to 7 implicitly, and acByLayer
 * is 256.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Interop.Common
{
	[TypeIdentifier("39FFAA00-8623-488F-8C53-DD3B0B7A464F", "Autodesk.AutoCAD.Interop.Common.ACAD_COLOR"), Guid("DCD27819-5EC0-4D97-936E-15767573C980")]
	public enum ACAD_COLOR
	{
		acByBlock,
		acRed,
		acYellow,
		acGreen,
		acCyan,
		acBlue,
		acMagenta,
		acWhite,
		acByLayer = 256
	}
}
