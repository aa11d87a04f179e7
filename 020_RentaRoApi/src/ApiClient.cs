/*
 * Wraps one RESTManager built from an ApiClientSettings instance and exposes one lazily created
 * ApiRequests object per service area, each constructed with this client. Both constructors create
 * the manager, so RestManager and Close can rely on it after construction. The first constructor
 * takes a full settings object or falls back to defaults. The second starts from default settings
 * and applies a token, an optional debug flag and an optional logger. Close clears the manager's
 * cookies and resets the access flag and visitor, leaving the settings and any request groups
 * already created in place.
 */
using System;
using RentaRo.Api.Apis.RentaRo;
using RentaRo.Api.Apis.MPAttachmentWeb;
using RentaRo.Api.Apis.MPCDEWeb;
using RentaRo.Api.Apis.MPCloudWeb;
using RentaRo.Api.Apis.MPCrmWeb;
using RentaRo.Api.Apis.MPFormBuilderWeb;
using RentaRo.Api.Apis.MPLicenseWeb;
using RentaRo.Api.Apis.MPLookupWeb;
using RentaRo.Api.Apis.MPPersonWeb;
using RentaRo.Api.Apis.MPPricingWeb;
using RentaRo.Api.Apis.MPProductWeb;
using RentaRo.Api.Apis.MPPromotionWeb;
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using WelraTor.Api.Models;

namespace RentaRo.Api
{
	public class ApiClient
	{
		/// <summary>
		/// Replaced only by the constructors; callers can change the properties of the returned
		/// object but cannot swap it for another.
		/// </summary>
		public ApiClientSettings Settings { get; private set; }
		private RESTManager m_cRestManager;
		public RESTManager RestManager { get { return m_cRestManager; } }

		/// <summary>
		/// Starts false and is set back to false by Close; nothing else in this class sets it to
		/// true.
		/// </summary>
		public bool HasAccess = false;
		/// <summary>
		/// Cleared to null by Close along with HasAccess.
		/// </summary>
		public MPVisitorRestModel Visitor { get; set; }


		/// <summary>
		/// A null argument gets a default settings object, so Settings is never null after this
		/// constructor runs.
		/// </summary>
		public ApiClient(ApiClientSettings cSettings = null)
		{
			if (cSettings == null)
				cSettings = new ApiClientSettings();

			Settings = cSettings;

			// Created after Settings is assigned, so the manager is built from the settings object
			// this client keeps.
			m_cRestManager = new RESTManager(Settings);
		}

		public ApiClient(string csJwtToken, bool? bDebugMode = null, log4net.ILog cLogger = null)
		{
			// Settings is still null for a new instance at this point, so this branch always
			// creates default settings before the token is applied.
			if (Settings == null)
				Settings = new ApiClientSettings();

			Settings.JwtToken = csJwtToken;

			// Debug mode is changed only when a value is passed; null keeps the default from the
			// settings object.
			if (bDebugMode != null)
				Settings.DebugMode = Convert.ToBoolean(bDebugMode);

			// A null logger leaves the settings' logger unchanged.
			if (cLogger != null)
				Settings.Logger = cLogger;

			m_cRestManager = new RESTManager(Settings);
		}

		public void Close()
		{
			// Cookies are held by the manager, so clearing them there drops any cookie state
			// gathered by earlier requests.
			m_cRestManager.ClearCookies();
			HasAccess = false;
			Visitor = null;
		}



		#region API HANDLER

		/// <summary>
		/// Each request group is created on the first read of its property and then reused for the
		/// lifetime of this client; every group receives this instance.
		/// </summary>
		private RentaRo.Api.Apis.RentaRo.ApiRequests m_cRentaRo = null;
		public RentaRo.Api.Apis.RentaRo.ApiRequests RentaRo
		{
			get
			{
				if (m_cRentaRo == null) m_cRentaRo = new RentaRo.Api.Apis.RentaRo.ApiRequests(this);
				return m_cRentaRo;
			}
		}

		private RentaRo.Api.Apis.MPAttachmentWeb.ApiRequests m_cMPAttachmentWeb = null;
		public RentaRo.Api.Apis.MPAttachmentWeb.ApiRequests MPAttachmentWeb
		{
			get
			{
				if (m_cMPAttachmentWeb == null) m_cMPAttachmentWeb = new RentaRo.Api.Apis.MPAttachmentWeb.ApiRequests(this);
				return m_cMPAttachmentWeb;
			}
		}

		private RentaRo.Api.Apis.MPCDEWeb.ApiRequests m_cMPCDEWeb = null;
		public RentaRo.Api.Apis.MPCDEWeb.ApiRequests MPCDEWeb
		{
			get
			{
				if (m_cMPCDEWeb == null) m_cMPCDEWeb = new RentaRo.Api.Apis.MPCDEWeb.ApiRequests(this);
				return m_cMPCDEWeb;
			}
		}

		private RentaRo.Api.Apis.MPCloudWeb.ApiRequests m_cMPCloudWeb = null;
		public RentaRo.Api.Apis.MPCloudWeb.ApiRequests MPCloudWeb
		{
			get
			{
				if (m_cMPCloudWeb == null) m_cMPCloudWeb = new RentaRo.Api.Apis.MPCloudWeb.ApiRequests(this);
				return m_cMPCloudWeb;
			}
		}

		private RentaRo.Api.Apis.MPCrmWeb.ApiRequests m_cMPCrmWeb = null;
		public RentaRo.Api.Apis.MPCrmWeb.ApiRequests MPCrmWeb
		{
			get
			{
				if (m_cMPCrmWeb == null) m_cMPCrmWeb = new RentaRo.Api.Apis.MPCrmWeb.ApiRequests(this);
				return m_cMPCrmWeb;
			}
		}

		private RentaRo.Api.Apis.MPFormBuilderWeb.ApiRequests m_cFormBuilderWeb = null;
		public RentaRo.Api.Apis.MPFormBuilderWeb.ApiRequests MPFormBuilderWeb
		{
			get
			{
				if (m_cFormBuilderWeb == null) m_cFormBuilderWeb = new RentaRo.Api.Apis.MPFormBuilderWeb.ApiRequests(this);
				return m_cFormBuilderWeb;
			}
		}


		private RentaRo.Api.Apis.MPLicenseWeb.ApiRequests m_cMPLicenseWeb = null;
		public RentaRo.Api.Apis.MPLicenseWeb.ApiRequests MPLicenseWeb
		{
			get
			{
				if (m_cMPLicenseWeb == null) m_cMPLicenseWeb = new RentaRo.Api.Apis.MPLicenseWeb.ApiRequests(this);
				return m_cMPLicenseWeb;
			}
		}

		private RentaRo.Api.Apis.MPLookupWeb.ApiRequests m_cMPLookupWeb = null;
		public RentaRo.Api.Apis.MPLookupWeb.ApiRequests MPLookupWeb
		{
			get
			{
				if (m_cMPLookupWeb == null) m_cMPLookupWeb = new RentaRo.Api.Apis.MPLookupWeb.ApiRequests(this);
				return m_cMPLookupWeb;
			}
		}

		private RentaRo.Api.Apis.MPPersonWeb.ApiRequests m_cMPPersonWeb = null;
		public RentaRo.Api.Apis.MPPersonWeb.ApiRequests MPPersonWeb
		{
			get
			{
				if (m_cMPPersonWeb == null) m_cMPPersonWeb = new RentaRo.Api.Apis.MPPersonWeb.ApiRequests(this);
				return m_cMPPersonWeb;
			}
		}

		private RentaRo.Api.Apis.MPPricingWeb.ApiRequests m_cMPPricingWeb = null;
		public RentaRo.Api.Apis.MPPricingWeb.ApiRequests MPPricingWeb
		{
			get
			{
				if (m_cMPPricingWeb == null) m_cMPPricingWeb = new RentaRo.Api.Apis.MPPricingWeb.ApiRequests(this);
				return m_cMPPricingWeb;
			}
		}

		private RentaRo.Api.Apis.MPProductWeb.ApiRequests m_cMPProductWeb = null;
		public RentaRo.Api.Apis.MPProductWeb.ApiRequests MPProductWeb
		{
			get
			{
				if (m_cMPProductWeb == null) m_cMPProductWeb = new RentaRo.Api.Apis.MPProductWeb.ApiRequests(this);
				return m_cMPProductWeb;
			}
		}

		private RentaRo.Api.Apis.MPPromotionWeb.ApiRequests m_cMPPromotionWeb = null;
		public RentaRo.Api.Apis.MPPromotionWeb.ApiRequests MPPromotionWeb
		{
			get
			{
				if (m_cMPPromotionWeb == null) m_cMPPromotionWeb = new RentaRo.Api.Apis.MPPromotionWeb.ApiRequests(this);
				return m_cMPPromotionWeb;
			}
		}

		#endregion
	}
}
