/*
 * Client-side wrappers for the license middleware, covering licenses, their activations, attribute
 * values, hardware keys and hardware key activations. Every method follows one pattern: serialize
 * an anonymous object and post it to an inline "admin/MPLicenseWeb/..." path through the shared
 * RestManager. It returns early on a non-OK status, then lifts named keys out of the raw Result
 * into typed fields of the matching ApiResults class. Save, Get and GetCount are overloaded per
 * entity and picked by the model or criteria type at compile time. Exceptions never escape; they
 * come back as EXCEPTION results.
 */
using System.Collections.Generic;
using Status = Utility.Status;
using RentaRo.Api.Models;
using WelraTor.Api.Managers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RentaRo.Api.Apis.MPLicenseWeb
{
	/// <summary>
	/// Api call to middleware's controllers and the results.
	/// </summary>
	public class ApiRequests
	{
		#region Properties

		/// <summary>
		/// Shared by all methods and assigned once. A null client is not caught at construction; it
		/// shows up as an EXCEPTION result from the first call, because the RestManager access sits
		/// inside each try.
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

		#region Licenses

		/// <summary>
		/// Create a new license or modifies an existing one.
		/// </summary>
		/// <param name="cModel">Model to use.</param>
		/// <param name="bForceUpdate">TRUE to force the updating.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseResult> Save( LicenseRestModel cModel, bool bForceUpdate = false )
		{
			try
			{
				// The payload is {"License": ..., "ForceUpdate": ...}; ForceUpdate is false when
				// the caller omits the argument.
				ApiResults.LicenseResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseResult>( "admin/MPLicenseWeb/License/Save", JsonConvert.SerializeObject( new{ License = cModel, ForceUpdate = bForceUpdate }), ResultType.JSON);

				// On a non-OK status the License field stays null, so check Status before reading
				// it.
				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// A missing "License" key makes the indexer return null and the ToObject call
				// throw, which the catch below reports as EXCEPTION.
				cResult.License = cResult.Result["License"].ToObject<LicenseRestModel>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				// Wrapping the exception keeps the Task from faulting; the caller gets Status
				// EXCEPTION with the exception passed to the result's constructor.
				return new ApiResults.LicenseResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the licenses.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicensesResult> Get( LicenseRestModelSearchCriteria cCriteria )
		{
			try
			{
				ApiResults.LicensesResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicensesResult>( "admin/MPLicenseWeb/License/Index", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;
				
				// The list is created before the key check, so an OK response without "Licenses"
				// yields an empty list rather than null.
				cResult.Licenses = new List<LicenseRestModel>();

				// This presence check, absent in the CRM activity list, lets a reply without the
				// key pass instead of throwing.
				if( cResult.Result.ContainsKey( "Licenses" ))
				{
					foreach( JToken cLicense in cResult.Result["Licenses"] )
					{
						cResult.Licenses.Add( cLicense.ToObject<LicenseRestModel>());
					}
				}

				// Example: a response {"Licenses":[a,b],"Total":57} gives two parsed licenses and
				// Total 57. The two values come from separate keys and need not match; Total stays
				// 0 if its key is missing.
				if( cResult.Result.ContainsKey( "Total" ))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}

				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicensesResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the number of licenses.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.CountResult> GetCount( LicenseRestModelSearchCriteria cCriteria )
		{
			try
			{
				// Sends the same criteria shape as Get, but only "Total" is read. No list is
				// parsed, and Total stays 0 when the key is absent.
				ApiResults.CountResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>( "admin/MPLicenseWeb/License/GetCount", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				if( cResult.Result.ContainsKey( "Total" ))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.CountResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Generates the License Key (available only for shared licenses).
		/// </summary>
		/// <param name="csNationCode">The nation code.</param>
		/// <param name="csCustomerCode">The customer code.</param>
		/// <param name="csCodProd">The product code.</param>
		/// <param name="csOLEDataScad">The expiration date.</param>
		/// <param name="csMacAddress">The MAC adress.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.GenerateLicenseKeyResult> GenerateLicenseKey( string csNationCode, string csCustomerCode, string csCodProd, string csOLEDataScad, string csMacAddress )
		{
			try
			{
				// Member names become the JSON keys, so renaming one changes what the endpoint
				// receives. All five values are sent as strings exactly as given, including the
				// expiration date.
				var cData = new 
				{ 
					NationCode = csNationCode,
					CustomerCode = csCustomerCode,
					CodProd = csCodProd,
					OLEDataScad = csOLEDataScad,
					MacAddress = csMacAddress
				};

				ApiResults.GenerateLicenseKeyResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.GenerateLicenseKeyResult>( "admin/MPLicenseWeb/License/GenerateLicenseKey", JsonConvert.SerializeObject( cData ), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// The key arrives as a plain string, and nothing here checks its format; a missing
				// "LicenseKey" key ends as an EXCEPTION result.
				cResult.LicenseKey = cResult.Result["LicenseKey"].ToObject<string>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.GenerateLicenseKeyResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Applies all the attribute config to the specified license.
		/// </summary>
		/// <param name="nLicenseOid">The license's primary key.</param>
		/// <param name="nLicenseConfigOid">The config's primary key.</param>
		/// <param name="bForceAttrValue">TRUE to force the value.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseResult> ApplyConfig( int nLicenseOid, int nLicenseConfigOid, bool bForceAttrValue = false )
		{
			try
			{
				// Unlike the other payloads, the keys here keep the parameter names with their
				// prefixes (nLicenseOid, nLicenseConfigOid, bForceAttrValue), so the endpoint
				// binds to those exact names.
				ApiResults.LicenseResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseResult>( "admin/MPLicenseWeb/License/ApplyConfig", JsonConvert.SerializeObject( new{nLicenseOid = nLicenseOid, nLicenseConfigOid = nLicenseConfigOid, bForceAttrValue = bForceAttrValue }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// Returns the license as the server reports it after the config is applied, under
				// the same "License" key that Save uses.
				cResult.License = cResult.Result["License"].ToObject<LicenseRestModel>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		#endregion Licenses

		#region Activations

		/// <summary>
		/// Create a new activation or modifies an existing one.
		/// </summary>
		/// <param name="cModel">Model to use.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseActivationResult> Save( LicenseActivationRestModel cModel )
		{
			try
			{
				// The model is sent under "Activation", but the reply is read from
				// "LicenseActivation"; the request and reply key names differ.
				ApiResults.LicenseActivationResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseActivationResult>( "admin/MPLicenseWeb/LicenseActivation/Save", JsonConvert.SerializeObject( new{ Activation = cModel }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// A missing "LicenseActivation" key throws inside ToObject and ends as an
				// EXCEPTION result.
				cResult.LicenseActivation = cResult.Result["LicenseActivation"].ToObject<LicenseActivationRestModel>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseActivationResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the activations.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseActivationsResult> Get( LicenseActivationRestModelSearchCriteria cCriteria )
		{
			try
			{
				ApiResults.LicenseActivationsResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseActivationsResult>( "admin/MPLicenseWeb/LicenseActivation/Index", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;
				
				// An OK response without "LicenseActivations" yields an empty list. No Total is
				// read here, so counts come from the matching GetCount overload.
				cResult.LicenseActivations = new List<LicenseActivationRestModel>();

				if( cResult.Result.ContainsKey( "LicenseActivations" ))
				{
					foreach( JToken cActivation in cResult.Result["LicenseActivations"] )
					{
						cResult.LicenseActivations.Add( cActivation.ToObject<LicenseActivationRestModel>());
					}
				}

				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseActivationsResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the number of activations.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.CountResult> GetCount( LicenseActivationRestModelSearchCriteria cCriteria )
		{
			try
			{
				ApiResults.CountResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>( "admin/MPLicenseWeb/LicenseActivation/GetCount", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// Same pattern as the license count: only "Total" is read, and it defaults to 0.
				if( cResult.Result.ContainsKey( "Total" ))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.CountResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		#endregion Activations

		#region Attributes

		/// <summary>
		/// Sets the attribute' value.
		/// </summary>
		/// <param name="nAttributeOid">The attribute's primary key.</param>
		/// <param name="csValue">The new value.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseAttributeResult> SetLicenseAttributeValueByOid( int nAttributeOid, string csValue )
		{
			try
			{
				// The value is sent as a string under "Value", next to the prefixed key
				// nAttributeOid.
				ApiResults.LicenseAttributeResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseAttributeResult>( "admin/MPLicenseWeb/LicenseAttribute/SetValueByOid", JsonConvert.SerializeObject( new{ nAttributeOid = nAttributeOid, Value = csValue}), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// The reply key is "Attribute", while the result field is named LicenseAttribute.
				cResult.LicenseAttribute = cResult.Result["Attribute"].ToObject<LicenseAttributeRestModel>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseAttributeResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		#endregion Attributes

		#region Hardware Keys

		/// <summary>
		/// Create a new hardware key or modifies an existing one.
		/// </summary>
		/// <param name="cModel">Model to use.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseHardwareKeyResult> Save( LicenseHardwareKeyRestModel cModel )
		{
			try
			{
				// The request and the reply both use the "HardwareKey" key.
				ApiResults.LicenseHardwareKeyResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeyResult>( "admin/MPLicenseWeb/HardwareKey/Save", JsonConvert.SerializeObject( new{ HardwareKey = cModel }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// The saved key is parsed from the reply; cModel itself is not updated.
				cResult.HardwareKey = cResult.Result["HardwareKey"].ToObject<LicenseHardwareKeyRestModel>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseHardwareKeyResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the hardware keys.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseHardwareKeysResult> Get( LicenseHardwareKeyRestModelSearchCriteria cCriteria )
		{
			try
			{
				ApiResults.LicenseHardwareKeysResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeysResult>( "admin/MPLicenseWeb/HardwareKey/Index", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;
				
				// As with license activations, the list starts empty and no Total is read.
				cResult.HardwareKeys = new List<LicenseHardwareKeyRestModel>();

				if( cResult.Result.ContainsKey( "HardwareKeys" ))
				{
					foreach( JToken cHardwareKey in cResult.Result["HardwareKeys"] )
					{
						cResult.HardwareKeys.Add( cHardwareKey.ToObject<LicenseHardwareKeyRestModel>());
					}
				}

				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseHardwareKeysResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the number of hardware keys.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.CountResult> GetCount( LicenseHardwareKeyRestModelSearchCriteria cCriteria )
		{
			try
			{
				ApiResults.CountResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>( "admin/MPLicenseWeb/HardwareKey/GetCount", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				// Total is 0 both when the server reports zero and when the key is missing; the
				// two cases cannot be told apart here.
				if( cResult.Result.ContainsKey( "Total" ))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.CountResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the number of distinct MAC address registered.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.CountResult> GetMacCount( LicenseHardwareKeyRestModelSearchCriteria cCriteria )
		{
			try
			{
				// Takes the same criteria type as the hardware key GetCount but posts to a
				// different endpoint. Both read their figure from "Total", which stays 0 if
				// absent.
				ApiResults.CountResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>( "admin/MPLicenseWeb/HardwareKey/GetMacCount", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				if( cResult.Result.ContainsKey( "Total" ))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.CountResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		#endregion Hardware Keys

		#region Hardware Keys Activations

		/// <summary>
		/// Create a new hardware key activation or modifies an existing one.
		/// </summary>
		/// <param name="cModel">Model to use.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseHardwareKeyActivationResult> Save( LicenseHardwareKeyActivationRestModel cModel )
		{
			try
			{
				// Here the model is wrapped under "Activation", and the reply is read from the
				// same key.
				ApiResults.LicenseHardwareKeyActivationResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeyActivationResult>( "admin/MPLicenseWeb/HardwareKeyActivation/Save", JsonConvert.SerializeObject( new{ Activation = cModel }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				cResult.Activation = cResult.Result["Activation"].ToObject<LicenseHardwareKeyActivationRestModel>();
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseHardwareKeyActivationResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the hardware keys activations.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.LicenseHardwareKeyActivationsResult> Get( LicenseHardwareKeyActivationRestModelSearchCriteria cCriteria )
		{
			try
			{
				ApiResults.LicenseHardwareKeyActivationsResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.LicenseHardwareKeyActivationsResult>( "admin/MPLicenseWeb/HardwareKeyActivation/Index", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;
				
				// An OK response without "Activations" leaves an empty list, not null.
				cResult.Activations = new List<LicenseHardwareKeyActivationRestModel>();

				if( cResult.Result.ContainsKey( "Activations" ))
				{
					foreach( JToken cActivation in cResult.Result["Activations"] )
					{
						cResult.Activations.Add( cActivation.ToObject<LicenseHardwareKeyActivationRestModel>());
					}
				}

				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.LicenseHardwareKeyActivationsResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		/// <summary>
		/// Retrieves the number of hardware keys activations.
		/// </summary>
		/// <param name="cCriteria">The search criteria.</param>
		/// <returns>The result.</returns>
		public async System.Threading.Tasks.Task<ApiResults.CountResult> GetCount( LicenseHardwareKeyActivationRestModelSearchCriteria cCriteria )
		{
			try
			{
				// Every count call here, the four GetCount overloads and GetMacCount, shares
				// CountResult; only the path and the criteria type differ.
				ApiResults.CountResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CountResult>( "admin/MPLicenseWeb/HardwareKeyActivation/GetCount", JsonConvert.SerializeObject( new{ Criteria = cCriteria }), ResultType.JSON);

				if( cResult.Status != Status.eStatus.OK )
					return cResult;

				if( cResult.Result.ContainsKey( "Total" ))
				{
					cResult.Total = cResult.Result["Total"].ToObject<int>();
				}
				
				return cResult;
			}
			catch( System.Exception cEx )
			{
				return new ApiResults.CountResult( Status.eStatus.EXCEPTION, cEx );
			}
		}

		#endregion Hardware Keys Activations

		#endregion Methods
	}
}
