namespace WelraTor.Api.Api.MPProjectWeb
{
    using WelraTor.Api.Managers;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Threading.Tasks;
    using Utility.Status;

    /// <summary>
    /// MPProjectWeb API calls
    /// </summary>
    public class APICalls
    {
        /// <summary>
        /// Area name
        /// </summary>
        private const string AreaName = "MPProjectWeb";

        /// <summary>
        /// Project controller name
        /// </summary>
        private const string ProjectController = "Project";

        /// <summary>
        /// Save project
        /// </summary>
        public const string PROJECT_SAVE = $"{AreaName}/{ProjectController}/SaveProject";
    }

    /// <summary>
    /// Api requests
    /// </summary>
    public class ApiRequests
    {
        #region Members

        /// <summary>
        /// The associated api client
        /// </summary>
        private ApiClient m_cApiClient;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cApiClient">Api client</param>
        public ApiRequests(ApiClient cApiClient) 
        {
            m_cApiClient = cApiClient;
        }

        #endregion

        #region Public Api Methods

        /// <summary>
        /// Save project
        /// </summary>
        /// <param name="cRequest">Project</param>
        /// <returns>Result</returns>
        public async Task<ApiResults.ProjectResult> Save(Models.ProjectRestModel cRequest)
        {
            try
            {
                // The project is serialized with default settings and posted as the raw JSON body.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProjectResult>($"{APICalls.PROJECT_SAVE}", JsonConvert.SerializeObject(cRequest), ResultType.JSON);
                // A failed request is returned as is, with Project left null.
                if (cResult.Status != eStatus.OK)
                    return cResult;
                // A missing "Project" field throws, and the catch below returns it as an Error
                // result without the original reply.
                cResult.Project = cResult.Result["Project"].ToObject<Models.ProjectRestModel>();
                return cResult;
            }
            catch (Exception ex)
            {
                // The reply's status and result are not kept here, only the exception.
                return new ApiResults.ProjectResult(eStatus.Error, ex);
            }
        }

        #endregion

    }

    /// <summary>
    /// Api Results
    /// </summary>
    public class ApiResults
    {
        /// <summary>
        /// Project result
        /// </summary>
        public class ProjectResult : RestResult
        {
            /// <summary>
            /// The project
            /// </summary>
            public Models.ProjectRestModel Project { get; set; }

            public ProjectResult() { }
            
            public ProjectResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            
            public ProjectResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
