/*
 * Wraps the CRM middleware's activity endpoints. Each method serializes its argument into an
 * anonymous JSON object and posts it through the shared client's RestManager. On an OK status it
 * copies named keys from the raw Result into typed fields; a non-OK result is handed back as it
 * is. Any exception becomes a result with EXCEPTION status, so callers inspect Status instead of
 * catching.
 */
using System.Collections.Generic;
using Status = Utility.Status;
using RentaRo.Api.Models;
using WelraTor.Api.Managers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RentaRo.Api.Apis.MPCrmWeb
{
	/// <summary>
	/// Api call to middleware's controllers and the results.
	/// </summary>
	public class ApiRequests
	{
		#region Properties

		/// <summary>
		/// The one client every request goes through, set only by the constructor and never
		/// replaced.
		/// </summary>
		ApiClient m_cApiClient;

		#endregion Properties

		#region Constructors

		public ApiRequests( ApiClient cApiClient )
		{
			m_cApiClient = cApiClient;
		}		

		#endregion Constructors

		#region Methods

		#region Activities

		/// <summary>
		/// Retrieves the activities.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.ActivitiesGetResult> GetActivities( ActivityRestModelSearchCriteria cCriteria )
		{
			try
			{
				// The anonymous object is serialized as {"Criteria": ...}, so the member name is
				// the key the endpoint receives.
				ApiResults.ActivitiesGetResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ActivitiesGetResult>( APICalls.ACTIVITIES_GET, JsonConvert.SerializeObject( new{ 
					Criteria = cCriteria
				}), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;
				
				cResult.Activities = new List<ActivityRestModel>();
				
				// There is no presence check here: if the response lacks "Activities", the indexer
				// yields null, the loop throws, and the catch turns it into an EXCEPTION result.
				foreach( JToken cRec in cResult.Result["Activities"] )
				{
					cResult.Activities.Add( cRec.ToObject<ActivityRestModel>());
				}

				// Total stays 0 when the key is absent.
				if( cResult.Result.ContainsKey( "Total" ))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}

				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.ActivitiesGetResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Saves the activity.
		/// </summary>
		/// <param name="cActivity">The activity to save.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.ActivitySaveResult> SaveActivity( ActivityRestModel cActivity )
		{
			try
			{
				ApiResults.ActivitySaveResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ActivitySaveResult>( APICalls.ACTIVITY_SAVE, JsonConvert.SerializeObject( new{ Activity = cActivity }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// The returned Activity is the one parsed from the response, not the cActivity
				// that was sent.
				cResult.Activity = cResult.Result["Activity"].ToObject<ActivityRestModel>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.ActivitySaveResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Deletes the specified activity.
		/// </summary>
		/// <param name="nOid">The activity's primary key.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.ActivityDeleteResult> DeleteActivity( int nOid )
		{
			try
			{
				// Delete reads nothing back, so the status alone reports the outcome.
				ApiResults.ActivityDeleteResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ActivityDeleteResult>( APICalls.ACTIVITY_DELETE, JsonConvert.SerializeObject( new{ Oid = nOid }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.ActivityDeleteResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		#endregion Activities

		#endregion Methods
	}
}
