using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

namespace EvroTec.Support.Manager
{
	internal class AnDirectoryMngr
	{
		/// <summary>
		/// On Windows this is normally C:\ProgramData.
		/// </summary>
		public static string CommonAppDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
		/// <summary>
		/// Starts with a backslash because the builders below concatenate it directly, without
		/// Path.Combine.
		/// </summary>
		public static string ModelResourceITDirectory = "\\Italian";

		public static string ModelResourceDirectory()
		{
			return (string.Empty + CommonAppDataDirectory +
			@"\Analist Group\EvroTec\Libraries" + ModelResourceITDirectory);
		}
		/// <summary>
		/// e.g. C:\ProgramData\Melbelix Group\EvroTec\Libraries\Italian\Blocchi 2D.
		/// </summary>
		public static string Block2DResourceDirectory()
		{
			return (string.Empty + CommonAppDataDirectory +
			@"\Analist Group\EvroTec\Libraries" + ModelResourceITDirectory + @"\Blocchi 2D");
		}
	}
}
