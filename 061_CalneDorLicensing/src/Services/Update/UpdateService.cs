/*
 * Asks a licensing server for the latest version of a product and, for quiet checks, first decides
 * from the check period and the time since the last check whether to ask at all. A non-quiet call
 * always contacts the server. Network failure or a non-zero script error code yields Skipped. A
 * malformed response, a missing field or a server version below the installed one throws
 * UpdateException.
 */
using System;
using System.Collections.Generic;
using CalneDor.Core;

namespace CalneDor.Licensing.Services.Update
{
	/// <summary>
	/// Provides facilities for checking product updates.
	/// </summary>
	public sealed class UpdateService
	{
		/// <summary>
		/// Both timestamps passed to CheckUpdate must be at or after this lower bound, which is
		/// built in local time and then converted to UTC.
		/// </summary>
		public static readonly DateTime MinimumDateTime = new DateTime(2009, 1, 1).ToUniversalTime();

		public static UpdateCheckResultInfo CheckUpdate(Server server, string productId, ProductVersion versionInstalled)
		{
			// Both timestamps are the current time and the call is neither quiet nor a first run,
			// so the server is always contacted.
			return CheckUpdate(server, DateTime.UtcNow, DateTime.UtcNow, UpdateCheckPeriod.EveryStart, productId, versionInstalled, false, false);
		}

		public static UpdateCheckResultInfo CheckUpdate(Server server, DateTime dateTimeCurrent, DateTime dateTimeLastUpdateCheck, UpdateCheckPeriod updatePeriod, string productId, ProductVersion versionInstalled, bool firstRun, bool quiet)
		{
			Checks.CheckNotNull(server);
			Checks.CheckEqual(dateTimeCurrent.Kind, DateTimeKind.Utc);
			Checks.CheckTrue(dateTimeCurrent.Ticks >= MinimumDateTime.Ticks);
			Checks.CheckEqual(dateTimeLastUpdateCheck.Kind, DateTimeKind.Utc);
			Checks.CheckTrue(dateTimeLastUpdateCheck.Ticks >= MinimumDateTime.Ticks);
			Checks.CheckTrue(ProductLicense.IsValidProductId(productId));
			Checks.CheckFalse(versionInstalled.IsEmpty);

			// Every skip rule below applies only to quiet checks.
			if (firstRun && quiet)
				return UpdateCheckResultInfo.Skipped;

			if (updatePeriod == UpdateCheckPeriod.Never && quiet)
				return UpdateCheckResultInfo.Skipped;

			var timeSpanSinceLastCheck = dateTimeCurrent.Subtract(dateTimeLastUpdateCheck);
			if (quiet)
			{
				// This skips when the selected period has not yet elapsed. Example: EveryWeek with
				// 5 days since the last check passes every clause, so the check is skipped; at 8
				// days the EveryWeek clause fails and the server is asked.
				if ((updatePeriod != UpdateCheckPeriod.EveryStart) 
					&& (updatePeriod != UpdateCheckPeriod.EveryDay || timeSpanSinceLastCheck.TotalDays <= 1)
					&& (updatePeriod != UpdateCheckPeriod.EveryWeek || timeSpanSinceLastCheck.TotalDays <= 7)
					&& (updatePeriod != UpdateCheckPeriod.EveryMonth || timeSpanSinceLastCheck.TotalDays <= 32)
					&& (updatePeriod != UpdateCheckPeriod.EveryYear || timeSpanSinceLastCheck.TotalDays <= 365))
				{
					return UpdateCheckResultInfo.Skipped;
				}
			}

			var requestInfo = new Dictionary<string, string>(1);
			requestInfo.Add("product_id", productId);

			string responseXml;
			// A failed web request is treated as "no answer" and yields Skipped rather than an
			// exception.
			if (!IOUtils.GetWebResponse(server.HostName, server.GetScriptPath(Server.ScriptCheckUpdate), ScriptUtils.EncodeRequest(requestInfo), server.Credentials, null, out responseXml))
				return UpdateCheckResultInfo.Skipped;

			Dictionary<string, string> responseInfo;
			int scriptResultCode;
			string scriptResultMessage;
			try
			{
				ScriptUtils.ParseResponse(responseXml, out scriptResultCode, out scriptResultMessage, out responseInfo);
				// A non-zero script error code yields Skipped, and the error message is ignored.
				if (scriptResultCode != 0)
					return UpdateCheckResultInfo.Skipped;
			}
			catch (ScriptException ex)
			{
				throw new UpdateException("", ex);
			}

			if (!responseInfo.ContainsKey("product_version"))
				throw new UpdateException(string.Format("", (object)"product_version"));
			if (!responseInfo.ContainsKey("download_url"))
				throw new UpdateException(string.Format("", (object)"download_url"));

			var productVersionString = responseInfo["product_version"];
			ProductVersion productVersion;
			// Any parse failure of the reported version is rethrown as UpdateException, keeping
			// its message.
			try
			{
				productVersion = ProductVersion.Parse(productVersionString);
			}
			catch (ArgumentException ex)
			{
				throw new UpdateException(ex.Message, ex);
			}
			catch (FormatException ex)
			{
				throw new UpdateException(ex.Message, ex);
			}
			catch (OverflowException ex)
			{
				throw new UpdateException(ex.Message, ex);
			}
			// A server version older than the installed one counts as an invalid response.
			if (productVersion < versionInstalled)
				throw new UpdateException("");

			var downloadUrl = responseInfo["download_url"];

			// Equal versions give NoUpdate, but the result still carries the server's version and
			// URL.
			var updateCheckResult = productVersion > versionInstalled ? UpdateCheckResult.NewVersionIsAvailable : UpdateCheckResult.NoUpdate;

			return new UpdateCheckResultInfo(updateCheckResult, productVersion, downloadUrl);
		}
	}
}
