using System.Runtime.InteropServices;

namespace EARTHLib
{
	/// <summary>
	/// Point of the terrain under a screen position, as the Google Earth COM server returns it (the members the code
	/// reads). The server can't be had here: the interface is only declared.
	/// </summary>
	[ComImport, Guid("F4F7E8AF-7F1B-4C34-8D7A-1D5E9E7C8B61"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface PointOnTerrainGE
	{
		double Latitude { get; }
		double Longitude { get; }
		double Altitude { get; }
	}
}
