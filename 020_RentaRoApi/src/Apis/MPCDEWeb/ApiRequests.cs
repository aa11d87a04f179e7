/*
 * Wraps remote operations on projects, folders, items, handlers, shares, licences and uploads as
 * async calls, each posting to a path under admin/MPCDEWeb/MicroService/ through the RestManager
 * of one shared ApiClient. Every JSON method serializes an anonymous object built from its own
 * parameters, awaits a typed result, and on a non-Success status returns that result untouched. On
 * Success it copies named entries out of the result's Result payload into typed properties of the
 * same object, then returns it. Any exception thrown by the request or by that extraction is
 * caught and turned into a Failed result carrying the exception, so callers check Status rather
 * than catch. Apart from the client, the class keeps no state between calls.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using RentaRo.Api.Net.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RentaRo.Api.Apis.MPCDEWeb
{
    /// <summary>
    /// Each method builds its own request body, and serviceKey travels in that body rather than in
    /// the client, so one instance can serve calls made with different keys.
    /// </summary>
    public class ApiRequests
    {
        ///<summary>API client</summary>
        private ApiClient m_cApiClient;

        //Methods

        /// <summary>Constructor</summary>
        public ApiRequests(ApiClient cApiClient)
        {
            //Properties
            m_cApiClient = cApiClient;
        }

        //CDE api

        public async Task<ApiResults.CDEProjectResult> MicroServiceSaveProject(CDEProjectRestModel cModel, string serviceKey, bool eLog = true)
        {
            // Saves the given project model and returns the project as the server sends it back in
            // the Project entry.
            try
            {
                // The anonymous object's member names become the JSON field names, so the body
                // carries cModel, serviceKey and eLog; renaming any of these parameters changes
                // the fields the server receives. The -1 and null arguments are passed the same
                // way in every JSON call in this class.
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEProjectResult>("admin/MPCDEWeb/MicroService/SaveProject", Newtonsoft.Json.JsonConvert.SerializeObject(new { cModel, serviceKey, eLog }), ResultType.JSON, -1, null);
                // A non-Success result is handed back as is, with CDEProject left unset, so
                // callers must check Status before reading it.
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                // If reading or converting the Project entry throws, the catch below turns a call
                // the server accepted into a Failed result for the caller.
                rr.CDEProject = rr.Result["Project"].ToObject<CDEProjectRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                // The exception is kept in the result, so the cause survives although nothing is
                // rethrown.
                return new ApiResults.CDEProjectResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEProjectResult> MicroServiceGetProject(int nOid, string serviceKey, bool eLog = true)
        {
            // Fetches one project by nOid; the body holds nOid, serviceKey and eLog under those
            // exact names.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEProjectResult>("admin/MPCDEWeb/MicroService/GetProject", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                // Same extraction as the save call, so save and get return the same CDEProject
                // shape.
                rr.CDEProject = rr.Result["Project"].ToObject<CDEProjectRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEProjectResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEFolderResult> MicroServiceSaveFolder(CDEFolderRestModel cModel, string serviceKey, bool eLog = true)
        {
            // Folder counterpart of the project save: the model goes out as cModel and the saved
            // folder comes back in the Folder entry.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEFolderResult>("admin/MPCDEWeb/MicroService/SaveFolder", Newtonsoft.Json.JsonConvert.SerializeObject(new { cModel, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEFolder = rr.Result["Folder"].ToObject<CDEFolderRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEFolderResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEFolderResult> MicroServiceGetFolder(int nOid, string serviceKey, bool eLog = true)
        {
            // Fetches one folder by nOid and fills CDEFolder from the Folder entry on Success.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEFolderResult>("admin/MPCDEWeb/MicroService/GetFolder", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEFolder = rr.Result["Folder"].ToObject<CDEFolderRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEFolderResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemResult> MicroServiceGetItem(int nOid, string serviceKey, bool eLog = true)
        {
            // Fetches one item by nOid and fills CDEItem from the Item entry.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemResult>("admin/MPCDEWeb/MicroService/GetItem", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEItem = rr.Result["Item"].ToObject<CDEItemRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemResult> MicroServiceItemNode(int nOid, string serviceKey, bool eLog = true)
        {
            // Posts to the ItemNode endpoint with the same body as the item fetch and reads the
            // same Item entry, so callers get a CDEItemResult of identical shape.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemResult>("admin/MPCDEWeb/MicroService/ItemNode", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEItem = rr.Result["Item"].ToObject<CDEItemRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEHandlerResult> MicroServiceGetHandler(int nOid, string serviceKey, bool eLog = true)
        {
            // Fetches a handler by nOid and fills CDEHandler from the Handler entry; other list
            // and item properties of the result stay unset.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEHandlerResult>("admin/MPCDEWeb/MicroService/GetHandler", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEHandler = rr.Result["Handler"].ToObject<CDEHandlerRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEHandlerResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEShareResult> MicroServiceShare(int nOid, CDEShareRestModel.ETypeShareClass eClass, CDEShareRestModel.ETypeUrlClass eUrl, string serviceKey, bool eLog = true)
        {
            // Creates a share for nOid; the two enum values go out as eClass and eUrl, and the
            // Share entry of the reply fills CDEShare.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEShareResult>("admin/MPCDEWeb/MicroService/Share", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, eClass, eUrl, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;
                rr.CDEShare = rr.Result["Share"].ToObject<CDEShareRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEShareResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        /// <summary>
        /// Removes the share for nOid.
        /// </summary>
        public async Task<ApiResults.CDEShareResult> MicroServiceShareRemove(int nOid, string serviceKey, bool eLog = true)
        {
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEShareResult>("admin/MPCDEWeb/MicroService/ShareRemove", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;
                // Even a removal reads the Share entry, so a Success reply without it ends in the
                // catch and comes back as Failed.
                rr.CDEShare = rr.Result["Share"].ToObject<CDEShareRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEShareResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDELicenseResult> MicroServiceLicenseInfo(string serviceKey, bool eLog = true)
        {
            // Needs no object id: only serviceKey and eLog are sent, and the License entry fills
            // CDELicense.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDELicenseResult>("admin/MPCDEWeb/MicroService/LicenseInfo", Newtonsoft.Json.JsonConvert.SerializeObject(new { serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;
                rr.CDELicense = rr.Result["License"].ToObject<CDELicenseRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDELicenseResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemResult> MicroServiceInitUploadItem(CDEItemRestModel cModel, CDEComponentRestModel cComponent, string serviceKey, int nDurationSecond = 1800, bool eLog = true)
        {
            // Starts an item upload; the body carries the item model, one component, serviceKey,
            // nDurationSecond and eLog. The default of 1800 is sent unchanged, which as seconds,
            // the unit the name gives, is 30 minutes.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemResult>("admin/MPCDEWeb/MicroService/InitItemUpload", Newtonsoft.Json.JsonConvert.SerializeObject(new { cModel, cComponent, serviceKey, nDurationSecond, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;
                rr.CDEItem = rr.Result["Item"].ToObject<CDEItemRestModel>();
                // A fresh list is created before filling, so on Success CDEComponents is never
                // null; an empty Components array yields an empty list.
                rr.CDEComponents = new List<CDEComponentRestModel>();
                // Each element of Components is converted on its own; one element that fails
                // conversion aborts the whole method through the catch, discarding the item
                // already read.
                foreach (var sa in rr.Result["Components"])
                {
                    rr.CDEComponents.Add(sa.ToObject<CDEComponentRestModel>());
                }
                // Handler and Credential are read after the item and components, so a failure on
                // either still returns Failed even though earlier entries were parsed.
                rr.CDEHandler = rr.Result["Handler"].ToObject<CDEHandlerRestModel>();
                // Credential must be a JSON object whose values convert to strings, since it is
                // read as a string-to-string dictionary.
                rr.CDECredential = rr.Result["Credential"].ToObject<Dictionary<string, string>>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemResult> MicroServiceCompleteUploadItem(int nHandlerOid, string serviceKey, bool eLog = true)
        {
            // Finishes an upload identified by nHandlerOid, a handler id of the kind Init returns
            // in CDEHandler, and fills CDEItem from the Item entry.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemResult>("admin/MPCDEWeb/MicroService/CompleteItemUpload", Newtonsoft.Json.JsonConvert.SerializeObject(new { nHandlerOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;
                rr.CDEItem = rr.Result["Item"].ToObject<CDEItemRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDERestResult> MicroServiceRollbackUploadItem(int nHandlerOid, string serviceKey, bool eLog = true)
        {
            // Rolls back the upload identified by nHandlerOid.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDERestResult>("admin/MPCDEWeb/MicroService/RollbackItemUpload", Newtonsoft.Json.JsonConvert.SerializeObject(new { nHandlerOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;
                // The Result entry is stored as is, without conversion to a model type, so callers
                // read its fields themselves.
                rr.CDEResult = rr.Result["Result"];
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDERestResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDERestResult> MicroServiceSpeechToText(byte[] FileContent, string Name, string Lang, string serviceKey, bool eLog = true)
        {
            // Unlike the other methods this sends a multipart upload instead of a JSON body, with
            // the form values below beside the file bytes.
            try
            {
                //Multipart
                Dictionary<String, String> cParams = new Dictionary<String, String>();
                // Name is sent twice: as a form value here and as the file name of the uploaded
                // part.
                cParams.Add("Name", Name);
                cParams.Add("Lang", Lang);
                cParams.Add("serviceKey", serviceKey);
                // bool.ToString gives "True" or "False", so eLog arrives as that text rather than
                // as a JSON boolean.
                cParams.Add("eLog", eLog.ToString());

                // The bytes go out under the form field "attachments", with the same result type
                // and -1 argument as the JSON calls.
                var rr = await m_cApiClient.RestManager.UploadFileAsync<ApiResults.CDERestResult>("admin/MPCDEWeb/MicroService/SpeechToText", FileContent, Name, "attachments", cParams, ResultType.JSON, -1);
                // Both branches return rr unchanged, and no payload entry is extracted, so
                // CDEResult is not filled here and callers read Result directly.
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDERestResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemResult> MicroServiceInitUploadItemLayer(CDEItemRestModel cModel, string serviceKey, int nDurationSecond = 1800, bool eLog = true)
        {
            // Layer variant of the upload start: it sends no component and reads no Components
            // entry, so CDEComponents stays unset on this result.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemResult>("admin/MPCDEWeb/MicroService/InitUploadItemLayer", Newtonsoft.Json.JsonConvert.SerializeObject(new { cModel, serviceKey, nDurationSecond, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEItem = rr.Result["Item"].ToObject<CDEItemRestModel>();
                rr.CDEHandler = rr.Result["Handler"].ToObject<CDEHandlerRestModel>();
                // As in the item upload start, Credential must convert to a string-to-string
                // dictionary or the call returns Failed.
                rr.CDECredential = rr.Result["Credential"].ToObject<Dictionary<string, string>>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemResult> MicroServiceCompleteUploadItemLayer(int nHandlerOid, string serviceKey, bool eLog = true)
        {
            // Finishes a layer upload identified by nHandlerOid and returns the item from the Item
            // entry.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemResult>("admin/MPCDEWeb/MicroService/CompleteUploadItemLayer", Newtonsoft.Json.JsonConvert.SerializeObject(new { nHandlerOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEItem = rr.Result["Item"].ToObject<CDEItemRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDERestResult> MicroServiceRollbackUploadItemLayer(int nHandlerOid, string serviceKey, bool eLog = true)
        {
            // Rolls back a layer upload; like the item rollback, it keeps the Result entry
            // unconverted in CDEResult.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDERestResult>("admin/MPCDEWeb/MicroService/RollbackUploadItemLayer", Newtonsoft.Json.JsonConvert.SerializeObject(new { nHandlerOid, serviceKey, eLog }), ResultType.JSON, -1, null);
                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEResult = rr.Result["Result"];
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDERestResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEProjectsResult> MicroServiceProjects(CDEProjectRestModelSearchCriteria cCrit, string serviceKey, bool eLog = true)
        {
            // Searches projects with the criteria object, sent as cCrit.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEProjectsResult>("admin/MPCDEWeb/MicroService/Projects", Newtonsoft.Json.JsonConvert.SerializeObject(new { cCrit, serviceKey, eLog }), ResultType.JSON, -1, null);

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                // The list is rebuilt from the Projects array on every Success, so an empty match
                // gives an empty list, not null.
                rr.CDEProjects = new List<CDEProjectRestModel>();
                foreach (var s in rr.Result["Projects"])
                {
                    rr.CDEProjects.Add(s.ToObject<CDEProjectRestModel>());
                }

                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEProjectsResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        /// <summary>Ref CnRName shortcuts Folder - Project</summary>
        public async Task<ApiResults.CDEProjectProjectResult> MicroServiceProjectProjects(CDEProjectProjectRestModelSearchCriteria cCrit, string serviceKey, bool eLog = true)
        {
            try
            {
                // Searches the project-to-project links with cCrit and reads them from the
                // ProjectProjects entry.
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEProjectProjectResult>("admin/MPCDEWeb/MicroService/ProjectProjects", Newtonsoft.Json.JsonConvert.SerializeObject(new { cCrit, serviceKey, eLog }), ResultType.JSON, -1, null);

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                // As in the other searches, the list is created empty first, so callers can
                // iterate it without a null check after Success.
                rr.CDEProjectProject = new List<CDEProjectProjectRestModel>();
                foreach (var s in rr.Result["ProjectProjects"])
                {
                    rr.CDEProjectProject.Add(s.ToObject<CDEProjectProjectRestModel>());
                }
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEProjectProjectResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEFoldersResult> MicroServiceFolders(CDEFolderRestModelSearchCriteria cCrit, string serviceKey, bool eLog = true)
        {
            // Searches folders with cCrit; each element of the Folders array becomes one
            // CDEFolderRestModel.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEFoldersResult>("admin/MPCDEWeb/MicroService/Folders", Newtonsoft.Json.JsonConvert.SerializeObject(new { cCrit, serviceKey, eLog }), ResultType.JSON, -1, null);

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                // A single element that fails conversion sends the whole call to the catch, so no
                // partial folder list is returned.
                rr.CDEFolders = new List<CDEFolderRestModel>();
                foreach (var s in rr.Result["Folders"])
                {
                    rr.CDEFolders.Add(s.ToObject<CDEFolderRestModel>());
                }

                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEFoldersResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemsResult> MicroServiceItems(CDEItemRestModelSearchCriteria cCrit, string serviceKey, bool eLog = true)
        {
            // Searches items with cCrit and fills CDEItems from the Items array.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemsResult>("admin/MPCDEWeb/MicroService/Items", Newtonsoft.Json.JsonConvert.SerializeObject(new { cCrit, serviceKey, eLog }), ResultType.JSON, -1, null);

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEItems = new List<CDEItemRestModel>();
                foreach (var s in rr.Result["Items"])
                {
                    rr.CDEItems.Add(s.ToObject<CDEItemRestModel>());
                }

                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemsResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEItemsResult> MicroServiceItemsNode(CDEItemRestModelSearchCriteria cCrit, string serviceKey, bool eLog = true)
        {
            // Sends the same criteria type to the ItemsNode endpoint and parses the reply exactly
            // like the item search, so both return CDEItemsResult of the same shape.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEItemsResult>("admin/MPCDEWeb/MicroService/ItemsNode", Newtonsoft.Json.JsonConvert.SerializeObject(new { cCrit, serviceKey, eLog }), ResultType.JSON, -1, null);

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEItems = new List<CDEItemRestModel>();
                foreach (var s in rr.Result["Items"])
                {
                    rr.CDEItems.Add(s.ToObject<CDEItemRestModel>());
                }

                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEItemsResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEProjectResult> MicroServiceProjectStructure(int nOid, string serviceKey, bool eLog = true)
        {
            // Asks for the structure of project nOid; the reply is read from the Project entry, so
            // it arrives as a CDEProjectRestModel like a plain project fetch.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEProjectResult>("admin/MPCDEWeb/MicroService/ProjectStructure", Newtonsoft.Json.JsonConvert.SerializeObject(new { nOid, serviceKey, eLog }), ResultType.JSON, -1, null);

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEProject = rr.Result["Project"].ToObject<CDEProjectRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEProjectResult(Utility.Status.eStatus.Failed, crc);
            }
        }

        public async Task<ApiResults.CDEProjectResult> MicroServiceProjectPublish(string csStructurePath, string serviceKey, bool eLog = true)
        {
            // Publishes by a structure path string, csStructurePath, instead of an id, and returns
            // the project from the Project entry on Success.
            try
            {
                var rr = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CDEProjectResult>("admin/MPCDEWeb/MicroService/ProjectPublish", Newtonsoft.Json.JsonConvert.SerializeObject(new { csStructurePath, serviceKey, eLog }), ResultType.JSON, -1, null);

                if (rr.Status != Utility.Status.eStatus.Success)
                    return rr;

                rr.CDEProject = rr.Result["Project"].ToObject<CDEProjectRestModel>();
                return rr;
            }
            catch (Exception crc)
            {
                return new ApiResults.CDEProjectResult(Utility.Status.eStatus.Failed, crc);
            }
        }
    }
}
