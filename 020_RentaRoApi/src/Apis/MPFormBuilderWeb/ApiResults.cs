using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using Utility;

namespace RentaRo.Api.Apis.MPFormBuilderWeb
{
	#region ApiResults
	
	/// <summary>
	/// Collection of the results.
	/// </summary>
    public class ApiResults
	{		
		#region FormDatas

		#endregion FormDatas        
    }

	#endregion ApiResults
}
