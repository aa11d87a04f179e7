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
	public List<(ObjectId Id, double OffsetZ)> prmEntities = new List<(ObjectId Id, double OffsetZ)>();
		public LoftType prmLoftType = LoftType.Ruled;  // Valore di default coerente
		public bool prmShellEnabled = false;
		/// <summary>
		/// Used only when prmShellEnabled is true.
		/// </summary>
		public double prmShellThickness = 0.2;
	}
}
