// Stand-in for AiApi.Api.Client.ApiClient, the web-service client of the image "creator" (visitor and lead
// sign-in, then the image-editing call), which cannot be had here. Written from its caller (PBIACreatorDlg).
// Like every sign-in stand-in it refuses: each call fails with ServiceUnavailableException, so the dialog shows
// the service's error and nothing is sent anywhere.
using System;
using System.Threading.Tasks;
using AiApi.Api.Ai.Result;

namespace AiApi.Api.Client
{
    public class ApiClient
    {
        public ApiGroups Apis { get; } = new ApiGroups();
    }

    public class ApiGroups
    {
        public VisitorApi RentaRo { get; } = new VisitorApi();
        public ImageApi Ai { get; } = new ImageApi();
    }

    /// <summary>Result of the visitor sign-in: the session and site keys the lead call takes.</summary>
    public class VisitorResult
    {
        public string ssidKey { get; set; } = "";
        public string siteKey { get; set; } = "";
    }

    /// <summary>Result of the lead registration: the key for the image-editing call.</summary>
    public class LeadResult
    {
        public string apiKey { get; set; } = "";
    }

    public class VisitorApi
    {
        public Task<VisitorResult> ExecuteVisitorAsync() => throw new ServiceUnavailableException();

        public Task<LeadResult> ExecuteLeadAsync(string product, string source, string agent, string name, string ssidKey, string siteKey) =>
            throw new ServiceUnavailableException();
    }

    public class ImageApi
    {
        public Task<AiEditImageResult> ExecuteEditImgAsync(string appId, string apiKey, string imagePath, string prompt, string dimension) =>
            throw new ServiceUnavailableException();
    }

    public class ServiceUnavailableException : InvalidOperationException
    {
        public ServiceUnavailableException() : base("The creator web service is not available.") { }
    }
}
