using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
	public partial class AnpLayerMng
	{
		/// <summary>
		/// Crea il layer (o ne ritorna l'id se esiste) senza svuotarlo.
		/// </summary>
		public static bool CreateLayer(string csLayer, short nColor, out ObjectId cLyrId)
		{
			return CreateLayer(csLayer, nColor, out cLyrId, false);
		}

		/// <summary>
		/// Tutti i layer del documento (vedi GetAllLayers).
		/// </summary>
		public bool GetLayers(out List<AnpLayer> cLayersList)
		{
			return GetAllLayers(out cLayersList);
		}
	}
}
