/*
 * Defines the result types returned by the MPCloudWeb requests. Each nested class derives from
 * RestResult and adds one payload field. Each also has three constructors: an empty one, one
 * taking a status and an optional exception, and one taking a status and an error message, and the
 * last two pass their arguments to the base class. The outer class has no fields of its own and
 * only groups the nested types.
 */
using System;
using System.Collections.Generic;
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPCloudWeb
{
  public class ApiResults
  {
    #region - Cloud -

    public ApiResults()
    {
    }

    public class RemoteAccessResult : RestResult
    {
      /// <summary>
      /// This is 0 unless the remote access call succeeded and its reply held a CloudOid.
      /// </summary>
      public int CloudOid;
      
      public RemoteAccessResult(){}

      public RemoteAccessResult(Status.eStatus eStatus, Exception cException = null)
        : base(eStatus, cException)
      {
      }

      public RemoteAccessResult(Status.eStatus eStatus, string csError)
        : base(eStatus, csError)
      { 
      }
    }

    public class CloudsResult : RestResult
    {
      /// <summary>
      /// This is null on any non-success status, and a list, possibly empty, on Success.
      /// </summary>
      public List<CloudRestModel> Clouds;
      
      public CloudsResult(){}

      public CloudsResult(Status.eStatus eStatus, Exception cException = null)
        : base(eStatus, cException)
      {
      }

      public CloudsResult(Status.eStatus eStatus, string csError)
        : base(eStatus, csError)
      { 
      }
    }

    public class CloudDeploymentsResult : RestResult
    {
      public List<CloudDeploymentRestModel> Deployments;
      
      public CloudDeploymentsResult(){}

      public CloudDeploymentsResult(Status.eStatus eStatus, Exception cException = null)
        : base(eStatus, cException)
      {
      }

      public CloudDeploymentsResult(Status.eStatus eStatus, string csError)
        : base(eStatus, csError)
      { 
      }
    }

    public class CloudDeploymentResult : RestResult
    {
      /// <summary>
      /// This can be null even on Success, when the reply has no Deployment key.
      /// </summary>
      public CloudDeploymentRestModel Deployment;
      
      public CloudDeploymentResult(){}

      public CloudDeploymentResult(Status.eStatus eStatus, Exception cException = null)
        : base(eStatus, cException)
      {
      }

      public CloudDeploymentResult(Status.eStatus eStatus, string csError)
        : base(eStatus, csError)
      { 
      }
    }
    
    #endregion
  }
}
