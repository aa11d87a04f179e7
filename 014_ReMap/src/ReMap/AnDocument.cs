/*
 * Gives the program one place to reach the active drawing; each property reads the current MDI
 * document afresh, so results follow whichever drawing is active when called. It also holds a
 * destroyed flag that callers can test, and one AnDatabase instance.
 */
#region Using Directives

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
#endregion // Using Directives

namespace ReMap
{
	class AnDocument
	{
		/// <summary>
		/// Starts false; nothing in this class sets it, only the public setter.
		/// </summary>
		bool m_bDocumentDestroyed = false;
		AnDatabase m_cDatabase = new AnDatabase();
		public Document ActiveDocument
		{
			get
			{
				return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			}
		}
		public Editor ActiveEditor
		{
			get
			{
				return ActiveDocument.Editor;
			}
		}
		public Database ActiveDatabase
		{
			get
			{
				return ActiveDocument.Database;
			}
		}
		public AcadDatabase ActiveAcadDatabase
		{
			get
			{
				return (AcadDatabase) ActiveDatabase.AcadDatabase;
			}
		}
		public AcadDocument ActiveAcadDocument
		{
			get
			{
				return (AcadDocument) ActiveDocument.GetAcadDocument();
			}
		}
		public bool DocumentDestroyed
		{
			get
			{
				return m_bDocumentDestroyed;
			}
			set
			{
				m_bDocumentDestroyed = value;
			}
		}
		internal AnDatabase Database
		{
			get
			{
				return m_cDatabase;
			}
		}
	}
}
