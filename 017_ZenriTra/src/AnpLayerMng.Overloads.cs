using Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
	public partial class AnpLayerMng
	{
		/// <summary>
		/// Modifica il layer lasciandolo acceso.
		/// </summary>
		public static bool Modify(string csLayer, bool bIsFrozen, bool bIsLocked, Color cLayerColor)
		{
			return Modify(csLayer, bIsFrozen, bIsLocked, cLayerColor, false);
		}

		/// <summary>
		/// Cancella gli oggetti di ogni tipo del layer.
		/// </summary>
		public static void DeleteEntities(string csLayer)
		{
			DeleteEntities(csLayer, "");
		}
	}
}
