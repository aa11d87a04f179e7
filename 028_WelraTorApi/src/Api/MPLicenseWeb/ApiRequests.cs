/*
 * Wraps the license service's REST endpoints as async methods. Each method posts a JSON body built
 * from its arguments to a path from APICalls and turns the reply into a typed result from
 * ApiResults. Every method follows one pattern: await RestManager.PostJSONAsync, return the result
 * untouched if its Status is not OK, copy named entries out of Result into typed fields, and
 * convert any exception into an ERROR result. The only state is the ApiClient given to the
 * constructor, and no method changes it. The model or criteria type picks among the Save, Get and
 * GetCount overloads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraTor.Api.Managers;
using WelraTor.Api.Models;

namespace WelraTor.Api.Api.MPLicenseWeb
{
    /// <summary>
    /// Public class ApiRequests contains methods to call rest API
    /// </summary>
    public class ApiRequests
    {
        /// <summary>
        /// Client supplied once by the constructor and never replaced or checked here. Every
        /// request goes through its RestManager, and each access sits inside a try block, so a null
        /// client comes back from each call as an ERROR result instead of an exception.
        /// </summary>
        private ApiClient m_cApiClient;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cApiClient">ApiClient instance</param>
        public ApiRequests(ApiClient cApiClient)
        {
            m_cApiClient = cApiClient;
        }

        /// <summary>
        /// Call Save License
        /// </summary>
        /// <param name="cModel">LicenseRestModel instance</param>
        /// <param name="bForceUpdate">true to update custom, export or database module paths or false to use existings paths</param>
        /// <returns>Return a LicenseResult</returns>
        public async Task<ApiResults.LicenseResult> Save(LicenseRestModel cModel, bool bForceUpdate = false)
        {
            // The whole exchange sits inside the try, so network, deserialisation and
            // missing-entry failures all come back as a LicenseResult with ERROR status instead of
            // escaping to the caller.
            try
            {
                // The body wraps the model and the flag under the keys License and ForceUpdate.
                // With the default argument it looks like {"License":{...},"ForceUpdate":false}.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseResult>(
                    APICalls.LICENSE_SAVE,
                    JsonConvert.SerializeObject(new { License = cModel, ForceUpdate = bForceUpdate }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    // A non-OK reply is handed back as received, and this method leaves License
                    // unset, so callers must check Status before reading License.
                    return cResult;
                }

                //-- Get License
                cResult.License = cResult.Result["License"].ToObject<LicenseRestModel>();
                // License was read above without a ContainsKey check. An OK reply lacking that
                // entry makes the lookup or ToObject throw, and the caller gets ERROR rather than
                // OK with no license.
                return cResult;
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by PostJSONAsync itself, is wrapped with
                // ERROR status. The exception object travels with the result so the caller can
                // inspect it.
                return new ApiResults.LicenseResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get licenses list
        /// </summary>
        /// <param name="cCriteria">LicenseRestModelSearchCriteria instance</param>
        /// <returns>Return a LicensesResult</returns>
        public async Task<ApiResults.LicensesResult> Get(LicenseRestModelSearchCriteria cCriteria)
        {
            try
            {
                // Search criteria are sent as {"Criteria": ...}. Every list and count call in this
                // class uses this same wrapper.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicensesResult>(
                    APICalls.LICENSES_GET,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get licenses
                cResult.Licenses = new List<LicenseRestModel>();
                // Licenses was replaced with a new list just above, before this check. An OK reply
                // without a Licenses entry therefore yields an empty list, never null.
                if (cResult.Result.ContainsKey("Licenses"))
                {
                    // Elements are converted one at a time. If any single element fails to
                    // convert, the whole call is discarded and returned as ERROR, so the caller
                    // never receives a partial list.
                    foreach (JToken cItem in cResult.Result["Licenses"])
                    {
                        cResult.Licenses.Add(cItem.ToObject<LicenseRestModel>());
                    }
                }

                //-- Get Total
                if (cResult.Result.ContainsKey("Total"))
                {
                    // Total is set only when the reply carries it, and it is not derived from the
                    // list. A reply with three licenses and no Total key does not report 3; Total
                    // keeps whatever value it already had.
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception e)
            {
                // The catch uses the same result type as the success path, so callers only ever
                // need to inspect Status and the carried exception.
                return new ApiResults.LicensesResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get licenses count
        /// </summary>
        /// <param name="cCriteria">LicenseRestModelSearchCriteria instance</param>
        /// <returns>Return a CountResult</returns>
        public async Task<ApiResults.CountResult> GetCount(LicenseRestModelSearchCriteria cCriteria)
        {
            try
            {
                // This count call uses the same Criteria wrapper as the list call for this
                // criteria type, so one criteria object can be passed to both Get and GetCount.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>(
                    APICalls.LICENSES_GET_COUNT,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Total
                if (cResult.Result.ContainsKey("Total"))
                {
                    // A missing Total is tolerated here, unlike the single-entity reads. The call
                    // still returns OK, and Total keeps whatever value it held before.
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception e)
            {
                // Exceptions become an ERROR CountResult. Callers should not read Total as zero
                // matches without first checking Status.
                return new ApiResults.CountResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Generate license key
        /// </summary>
        /// <param name="csNationCode">Nation code</param>
        /// <param name="csCustomerCode">Customer code</param>
        /// <param name="csCodProd">License code product</param>
        /// <param name="csOLEDataScad">Expiration date</param>
        /// <param name="csMacAddress">Mac address (or more separated with "&")</param>
        /// <returns>Return a GenerateLicenseKeyResult</returns>
        public async Task<ApiResults.GenerateLicenseKeyResult> GenerateLicenseKey(string csNationCode, string csCustomerCode, string csCodProd,
                                                                                    string csOLEDataScad, string csMacAddress)
        {
            try
            {
                // Each argument is sent as a plain string under a fixed key, with no validation or
                // trimming here. The MAC address string is passed through as one value, so several
                // addresses joined with & are not split on this side.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.GenerateLicenseKeyResult>(
                    APICalls.LICENSE_GENERATE_LICENSE_KEY,
                    JsonConvert.SerializeObject(new
                    {
                        NationCode = csNationCode,
                        CustomerCode = csCustomerCode,
                        CodProd = csCodProd,
                        OLEDataScad = csOLEDataScad,
                        MacAddress = csMacAddress
                    }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get License Key
                cResult.LicenseKey = cResult.Result["LicenseKey"].ToObject<string>();

                // LicenseKey was read without checking that the entry exists. A missing entry
                // throws and is reported as ERROR, while a JSON null value converts to a null key
                // with OK status.
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.GenerateLicenseKeyResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Apply configuration to license
        /// </summary>
        /// <param name="nLicenseOid">License oid</param>
        /// <param name="nLicenseConfigOid">License Config Oid</param>
        /// <param name="bForceAttrValue" >true to force the attributes value or false to overwrite attribute value only they don't have a value</param>
        /// <returns>Return a LicenseResult</returns>
        public async Task<ApiResults.LicenseResult> ApplyConfig(int nLicenseOid, int nLicenseConfigOid, bool bForceAttrValue = false)
        {
            try
            {
                // The oids go out under the underscore keys License_oid and LicenseConfig_oid,
                // next to ForceAttrValue. ForceAttrValue is false unless the caller passes true.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseResult>(
                    APICalls.LICENSE_CONFIG_APPLY,
                    JsonConvert.SerializeObject(new { License_oid = nLicenseOid, LicenseConfig_oid = nLicenseConfigOid, ForceAttrValue = bForceAttrValue }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get License
                cResult.License = cResult.Result["License"].ToObject<LicenseRestModel>();
                // The reply carries the license after the configuration is applied. It is parsed
                // the same way as in the license Save, and a missing License entry gives ERROR.
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Save License Activation
        /// </summary>
        /// <param name="cModel">LicenseActivationRestModel instance</param>
        /// <returns>Return a LicenseActivationResult</returns>
        public async Task<ApiResults.LicenseActivationResult> Save(LicenseActivationRestModel cModel)
        {
            try
            {
                // The activation model is sent under the key Criteria rather than a model-named
                // key, and no force flag goes with it. The typed overload is chosen purely by the
                // LicenseActivationRestModel parameter type.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseActivationResult>(
                    APICalls.LICENSE_ACTIVATION_SAVE,
                    JsonConvert.SerializeObject(new { Criteria = cModel }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get LicenseActivation
                cResult.LicenseActivation = cResult.Result["LicenseActivation"].ToObject<LicenseActivationRestModel>();
                // The activation is read from the LicenseActivation entry with no existence check,
                // so its absence yields an ERROR result through the catch below.
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseActivationResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get license activations list
        /// </summary>
        /// <param name="cCriteria">LicenseActivationRestModelSearchCriteria instance</param>
        /// <returns>Return a LicenseActivationsResult</returns>
        public async Task<ApiResults.LicenseActivationsResult> Get(LicenseActivationRestModelSearchCriteria cCriteria)
        {
            try
            {
                // This posts activation search criteria in the shared Criteria wrapper. The
                // overload is selected by the LicenseActivationRestModelSearchCriteria parameter.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseActivationsResult>(
                    APICalls.LICENSE_ACTIVATIONS_GET,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get LicenseActivations
                cResult.LicenseActivations = new List<LicenseActivationRestModel>();
                // LicenseActivationsResult has no Total field, so only the array is read here. A
                // total comes from the activation GetCount instead, and a missing array still
                // leaves an empty list.
                if (cResult.Result.ContainsKey("LicenseActivations"))
                {
                    foreach (JToken cItem in cResult.Result["LicenseActivations"])
                    {
                        cResult.LicenseActivations.Add(cItem.ToObject<LicenseActivationRestModel>());
                    }
                }

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseActivationsResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get license activations count
        /// </summary>
        /// <param name="cCriteria">LicenseActivationRestModelSearchCriteria instance</param>
        /// <returns>Return a CountResult</returns>
        public async Task<ApiResults.CountResult> GetCount(LicenseActivationRestModelSearchCriteria cCriteria)
        {
            try
            {
                // The request and parsing match the license GetCount. Only the endpoint and the
                // criteria type differ.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>(
                    APICalls.LICENSE_ACTIVATIONS_GET_COUNT,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Total
                if (cResult.Result.ContainsKey("Total"))
                {
                    // Total is written only when the entry is present. Without it the call still
                    // reports OK.
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.CountResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Set license attribute value
        /// </summary>
        /// <param name="nAttributeOid">Attribute oid</param>
        /// <param name="csValue">Value</param>
        /// <returns>Return a LicenseAttributeResult</returns>
        public async Task<ApiResults.LicenseAttributeResult> SetLicenseAttributeValueByOid(int nAttributeOid, string csValue)
        {
            try
            {
                // The attribute oid and new value go under Attribute_oid and Value. csValue is not
                // checked, so null is sent as JSON null and an empty string is sent as is.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseAttributeResult>(
                    APICalls.LICENSE_ATTRIBUTE_SET_VALUE_BY_OID,
                    JsonConvert.SerializeObject(new { Attribute_oid = nAttributeOid, Value = csValue }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get License Attribute info
                cResult.LicenseAttribute = cResult.Result["Attribute"].ToObject<LicenseAttributeRestModel>();
                // The reply entry read above is named Attribute, not LicenseAttribute as the
                // result field is. That entry is required, and its absence turns the call into
                // ERROR.
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseAttributeResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Save License Hardware Key
        /// </summary>
        /// <param name="cModel">LicenseHardwareKeyRestModel instance</param>
        /// <returns>Return a LicenseHardwareKeyResult</returns>
        public async Task<ApiResults.LicenseHardwareKeyResult> Save(LicenseHardwareKeyRestModel cModel)
        {
            try
            {
                // The hardware key model is sent wrapped as Criteria, like the other activation
                // and hardware key saves.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeyResult>(
                    APICalls.LICENSE_HARDWARE_KEY_SAVE,
                    JsonConvert.SerializeObject(new { Criteria = cModel }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get HardwareKey
                cResult.HardwareKey = cResult.Result["HardwareKey"].ToObject<LicenseHardwareKeyRestModel>();
                // The saved key comes back under HardwareKey and is required in an OK reply.
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseHardwareKeyResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get license hardware keys list
        /// </summary>
        /// <param name="cCriteria">LicenseHardwareKeyRestModelSearchCriteria instance</param>
        /// <returns>Return a LicenseHardwareKeysResult</returns>
        public async Task<ApiResults.LicenseHardwareKeysResult> Get(LicenseHardwareKeyRestModelSearchCriteria cCriteria)
        {
            try
            {
                // This list call has the same shape as the activation list. It has no Total
                // either, so counts come from GetCount or GetMacCount.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeysResult>(
                    APICalls.LICENSE_HARDWARE_KEYS_GET,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get HardwareKeys
                cResult.HardwareKeys = new List<LicenseHardwareKeyRestModel>();
                // HardwareKeys is already a fresh empty list at this point. A reply without the
                // entry returns OK with zero keys, not null.
                if (cResult.Result.ContainsKey("HardwareKeys"))
                {
                    foreach (JToken cItem in cResult.Result["HardwareKeys"])
                    {
                        cResult.HardwareKeys.Add(cItem.ToObject<LicenseHardwareKeyRestModel>());
                    }
                }

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseHardwareKeysResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get license hardware keys count
        /// </summary>
        /// <param name="cCriteria">LicenseHardwareKeyRestModelSearchCriteria instance</param>
        /// <returns>Return a CountResult</returns>
        public async Task<ApiResults.CountResult> GetCount(LicenseHardwareKeyRestModelSearchCriteria cCriteria)
        {
            try
            {
                // This is the hardware key count, selected by the
                // LicenseHardwareKeyRestModelSearchCriteria parameter type.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>(
                    APICalls.LICENSE_HARDWARE_KEYS_GET_COUNT,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Total
                if (cResult.Result.ContainsKey("Total"))
                {
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.CountResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get license hardware keys of Mac address count
        /// </summary>
        /// <param name="cCriteria">LicenseHardwareKeyRestModelSearchCriteria instance</param>
        /// <returns>Return a CountResult</returns>
        public async Task<ApiResults.CountResult> GetMacCount(LicenseHardwareKeyRestModelSearchCriteria cCriteria)
        {
            try
            {
                // The request shape and parsing are identical to the hardware key GetCount; only
                // the endpoint differs. Because both take the same criteria type, this method
                // needs its own name instead of being an overload.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>(
                    APICalls.LICENSE_HARDWARE_KEYS_GET_MAC_COUNT,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Total
                if (cResult.Result.ContainsKey("Total"))
                {
                    // As in the other counts, a missing Total leaves the result OK with Total
                    // unchanged.
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.CountResult(Utility.Status.eStatus.ERROR, e);
            }
        }


        /// <summary>
        /// Call Save License Hardware Key Activation
        /// </summary>
        /// <param name="cModel">LicenseHardwareKeyActivationRestModel instance</param>
        /// <returns>Return a LicenseHardwareKeyActivationResult</returns>
        public async Task<ApiResults.LicenseHardwareKeyActivationResult> Save(LicenseHardwareKeyActivationRestModel cModel)
        {
            try
            {
                // The hardware key activation model is sent under Criteria, and the reply is
                // parsed from its Activation entry.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeyActivationResult>(
                    APICalls.LICENSE_HARDWARE_KEY_ACTIVATION_SAVE,
                    JsonConvert.SerializeObject(new { Criteria = cModel }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Activation
                cResult.Activation = cResult.Result["Activation"].ToObject<LicenseHardwareKeyActivationRestModel>();
                // Activation was read without a key check, so an OK reply missing it becomes ERROR
                // through the catch.
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseHardwareKeyActivationResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get license hardware key activations list
        /// </summary>
        /// <param name="cCriteria">LicenseHardwareKeyActivationRestModelSearchCriteria instance</param>
        /// <returns>Return a LicenseHardwareKeyActivationsResult</returns>
        public async Task<ApiResults.LicenseHardwareKeyActivationsResult> Get(LicenseHardwareKeyActivationRestModelSearchCriteria cCriteria)
        {
            try
            {
                // This list call is chosen by the
                // LicenseHardwareKeyActivationRestModelSearchCriteria overload and uses the shared
                // Criteria wrapper.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeyActivationsResult>(
                    APICalls.LICENSE_HARDWARE_KEY_ACTIVATIONS_GET,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Activations
                cResult.Activations = new List<LicenseHardwareKeyActivationRestModel>();
                // Activations is a new empty list before this check, so a reply without the entry
                // returns an empty list with OK status.
                if (cResult.Result.ContainsKey("Activations"))
                {
                    foreach (JToken cItem in cResult.Result["Activations"])
                    {
                        cResult.Activations.Add(cItem.ToObject<LicenseHardwareKeyActivationRestModel>());
                    }
                }

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.LicenseHardwareKeyActivationsResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get license hardware key activations count
        /// </summary>
        /// <param name="cCriteria">LicenseHardwareKeyActivationRestModelSearchCriteria instance</param>
        /// <returns>Return a CountResult</returns>
        public async Task<ApiResults.CountResult> GetCount(LicenseHardwareKeyActivationRestModelSearchCriteria cCriteria)
        {
            try
            {
                // Counts hardware key activations with the same request and parsing as the other
                // GetCount overloads.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>(
                    APICalls.LICENSE_HARDWARE_KEY_GET_ACTIVATIONS_COUNT,
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Total
                if (cResult.Result.ContainsKey("Total"))
                {
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception e)
            {
                // This is the last of the uniform catch blocks. No method in this class lets an
                // exception reach its caller.
                return new ApiResults.CountResult(Utility.Status.eStatus.ERROR, e);
            }
        }
    }
}
