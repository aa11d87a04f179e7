using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;
using System.Collections.Generic;

namespace EvroTec.Support.ParameterClass
{
	public class ParamRoofAndPillarFromSection
	{
	/// <summary>
	/// Each entry pairs an entity id with the height used for it.
	/// </summary>
	public List<(ObjectId id, double height)> prmEntities = new List<(ObjectId id, double height)>();
		public LoftType prmLoftType = LoftType.Ruled;  // Valore di default coerente
		public bool prmShellEnabled = false;
		/// <summary>
		/// Used only when prmShellEnabled is true.
		/// </summary>
		public double prmShellThickness = 0.2;
	}
}
