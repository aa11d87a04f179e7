/*
 * Wraps four POST endpoints under admin/MPCloudWeb. Every method follows the same steps: it
 * serializes an anonymous object to JSON, posts it through the shared ApiClient's RestManager, and
 * reads the typed values out of the returned Result JSON only when the status is Success. A result
 * with any other status comes back as received, with its payload field left at its default. Any
 * exception from posting or from reading the values is caught and returned as a result with
 * Exception status, so these methods do not throw to their callers.
 */
using System;

using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using RentaRo.Api.Models;
using WelraTor.Api.Managers;

using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPCloudWeb
{
  public class ApiRequests
  {
    /// <summary>
    /// This client is supplied by the constructor, and every request goes through its RestManager.
    /// </summary>
    private ApiClient m_cApiClient;

    public ApiRequests(ApiClient cApiClient)
    {
      m_cApiClient = cApiClient;
    }

    #region - Cloud -

    /// <summary>
    /// The optional nCloudOid goes into the body as CloudOid, so leaving it out sends 0.
    /// </summary>
    public async Task<ApiResults.RemoteAccessResult> RemoteAccess(string csUsername, string csPassword, string csDeploymentUrl, int nCloudOid = 0)
    {
      try
      {
        ApiResults.RemoteAccessResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.RemoteAccessResult>
        (
          "admin/MPCloudWeb/Cloud/RemoteAccess",
          JsonConvert.SerializeObject
          (
            new
            {
              Username = csUsername,
              Password = csPassword,
              DeploymentUrl = csDeploymentUrl,
              CloudOid = nCloudOid
            }
          ), ResultType.JSON
        );

        // On a non-success status, CloudOid is not read and stays 0.
        if(cResult.Status != Status.eStatus.Success) return cResult;

        // Unlike the list methods, this line does not check that the key exists; a missing or
        // non-integer CloudOid makes it throw, and the catch turns that into an Exception result.
        cResult.CloudOid = cResult.Result["CloudOid"].ToObject<int>();
        
        return cResult;
      }
      catch(Exception cException)
      {
        return new ApiResults.RemoteAccessResult(Status.eStatus.Exception, cException);
      }
    }

    /// <summary>
    /// The two Get overloads are chosen by the type of criteria passed in, and each posts to a
    /// different Index path.
    /// </summary>
    public async Task<ApiResults.CloudsResult> Get(CloudRestModelSearchCriteria cCriteria)
    {
      try
      {
        ApiResults.CloudsResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CloudsResult>
        (
          "admin/MPCloudWeb/Cloud/Index",
          JsonConvert.SerializeObject
          (
            new
            {
              Criteria = cCriteria
            }
          ), ResultType.JSON
        );

        if(cResult.Status != Status.eStatus.Success) return cResult;

        // The list is created before the key check, so a successful reply without Clouds gives an
        // empty list rather than null.
        cResult.Clouds = new();
        
        // Each array element becomes one model; for example, two entries in the reply give a list
        // with two items.
        if(cResult.Result.ContainsKey("Clouds"))
          foreach(var cVal in cResult.Result["Clouds"])
            cResult.Clouds.Add(cVal.ToObject<CloudRestModel>());
        
        return cResult;
      }
      catch(Exception cException)
      {
        return new ApiResults.CloudsResult(Status.eStatus.Exception, cException);
      }
    }

    #endregion

    #region - CloudDeployment -
    
    public async Task<ApiResults.CloudDeploymentsResult> Get(CloudDeploymentRestModelSearchCriteria cCriteria)
    {
      try
      {
        ApiResults.CloudDeploymentsResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CloudDeploymentsResult>
        (
          "admin/MPCloudWeb/Deployment/Index",
          JsonConvert.SerializeObject
          (
            new
            {
              Criteria = cCriteria
            }
          ), ResultType.JSON
        );

        if(cResult.Status != Status.eStatus.Success) return cResult;

        // This follows the same rule as Clouds: Success always gives a list, even when it is
        // empty.
        cResult.Deployments = new();
        
        if(cResult.Result.ContainsKey("Deployments"))
          foreach(var cVal in cResult.Result["Deployments"])
            cResult.Deployments.Add(cVal.ToObject<CloudDeploymentRestModel>());
        
        return cResult;
      }
      catch(Exception cException)
      {
        return new ApiResults.CloudDeploymentsResult(Status.eStatus.Exception, cException);
      }
    }

    public async Task<ApiResults.CloudDeploymentResult> GetDeploymentUrlByLicenseOid(int nLicenseOid)
    {
      try
      {
        ApiResults.CloudDeploymentResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CloudDeploymentResult>
        (
          "admin/MPCloudWeb/Deployment/GetUrl",
          JsonConvert.SerializeObject
          (
            new
            {
              LicenseOid = nLicenseOid
            }
          ), ResultType.JSON
        );

        if(cResult.Status != Status.eStatus.Success) return cResult;

        // If the key is absent, Deployment stays null even though the status is Success, so
        // callers must check it for null.
        if(cResult.Result.ContainsKey("Deployment"))
          cResult.Deployment = cResult.Result["Deployment"].ToObject<CloudDeploymentRestModel>();
        
        return cResult;
      }
      catch(Exception cException)
      {
        return new ApiResults.CloudDeploymentResult(Status.eStatus.Exception, cException);
      }
    }

    #endregion
  }
}
