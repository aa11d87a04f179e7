using WelraTor.Api.Managers;
using WelraTor.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility.Status;

namespace WelraTor.Api.Api.MPCrmWeb
{
	/// <summary>
	/// Wraps the activity endpoints. Every method returns a result object and never throws:
	/// exceptions are caught and turned into an Error result.
	/// </summary>
	public class ApiRequests
	{
		/// <summary>
		/// Shared client; its RestManager does the transport.
		/// </summary>
		ApiClient m_cApiClient;

		public ApiRequests(ApiClient cApiClient)
		{
			m_cApiClient = cApiClient;
		}
		/// <summary>
		/// API Request for GetActivities method in Activity controller
		/// </summary>
		/// <param name="cCriteria">The ActivityRestModel search criteria object</param>
		/// <returns>The result object class with GetActivities</returns>
		public async Task<ApiResults.ActivitiesGetResult> GetActivities(ActivityRestModelSearchCriteria cCriteria)
		{
			try
			{
				// The criteria object is sent inside a wrapper object, under the property
				// "criteria". The server binds the body by that name.
				ApiResults.ActivitiesGetResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ActivitiesGetResult>(APICalls.ACTIVITIES_GET, JsonConvert.SerializeObject(new { criteria = cCriteria }), ResultType.JSON);

				// A non-Ok status comes back as is, with no typed fields filled in.
				if (cResult.Status != eStatus.Ok)
				{
					return cResult;
				}

				// The list is built fresh, so an Ok result always has a non-null list, even when
				// there are no items. A missing "Activities" key throws here, and the catch turns
				// that into an Error result.
				cResult.Activities = new List<ActivityRestModel>();
				foreach (JToken jItem in cResult.Result["Activities"])
				{
					cResult.Activities.Add(jItem.ToObject<ActivityRestModel>());
				}

				// "Total" is optional. When it is absent, Total stays 0 and does not mean an empty
				// table.
				if (cResult.Result.ContainsKey("Total"))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}

				return cResult;
			}
			catch (Exception ex)
			{
				return new ApiResults.ActivitiesGetResult(eStatus.Error, ex);
			}
		}
		/// <summary>
		/// API Request for SaveActivity method in ActivityController
		/// </summary>
		/// <param name="cActivity">The activity model to be saved</param>
		/// <returns>The result object of SaveActivity</returns>
		public async Task<ApiResults.ActivitySaveResult> SaveActivity(ActivityRestModel cActivity)
		{
			try
			{
				// The model is sent inside a wrapper under "activityRestModel"; the server binds
				// it by that name.
				ApiResults.ActivitySaveResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ActivitySaveResult>(APICalls.ACTIVITY_SAVE, JsonConvert.SerializeObject(new { activityRestModel = cActivity }), ResultType.JSON);

				if (cResult.Status != eStatus.Ok)
				{
					return cResult;
				}

				// The saved activity is read back from the server response, so it carries any
				// values the server set. A missing "Activity" key throws and becomes an Error
				// result.
				cResult.Activity = cResult.Result["Activity"].ToObject<ActivityRestModel>();

				return cResult;
			}
			catch (Exception ex)
			{
				return new ApiResults.ActivitySaveResult(eStatus.Error, ex);
			}
		}
		/// <summary>
		/// API Request for DeleteActivity method in ActivityController
		/// </summary>
		/// <param name="nOid">The Activity oid to delete</param>
		/// <returns>The result object of DeleteActivity</returns>
		public async Task<ApiResults.ActivityDeleteResult> DeleteActivity(int nOid)
		{
			try
			{
				// The id is sent inside a JSON body as "oid", not in the query string.
				ApiResults.ActivityDeleteResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ActivityDeleteResult>(APICalls.ACTIVITY_DELETE, JsonConvert.SerializeObject(new { oid = nOid }), ResultType.JSON);

				// Both branches return the same object. Success is signalled only by Status.
				if (cResult.Status != eStatus.Ok)
				{
					return cResult;
				}

				return cResult;
			}
			catch (Exception ex)
			{
				return new ApiResults.ActivityDeleteResult(eStatus.Error, ex);
			}
		}
	}
}
