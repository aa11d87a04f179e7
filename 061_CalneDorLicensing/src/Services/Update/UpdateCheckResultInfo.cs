/*
 * An immutable value holding the outcome of one update check: the result kind, the version the
 * server reported and its download URL. Equality and hashing use all three fields.
 */
using CalneDor.Core;

namespace CalneDor.Licensing.Services.Update
{
	public struct UpdateCheckResultInfo : System.IEquatable<UpdateCheckResultInfo>
	{
		/// <summary>
		/// UpdateService returns this value whenever it decides not to ask the server, cannot reach
		/// it, or gets a non-zero script error code.
		/// </summary>
		public static UpdateCheckResultInfo Skipped = new UpdateCheckResultInfo(UpdateCheckResult.Skipped, ProductVersion.Empty, string.Empty);

		private readonly UpdateCheckResult result;
		private readonly ProductVersion versionNew;
		private readonly string downloadUrl;

		public UpdateCheckResult Result
		{
			get { return result; }
		}

		public ProductVersion VersionNew
		{
			get { return versionNew; }
		}

		public string DownloadUrl
		{
			get { return downloadUrl; }
		}

		/// <summary>
		/// A result of Error is rejected, so failures must be reported by exceptions instead. A
		/// non-empty URL must pass CheckUrl, and null is stored as empty, so Equals and GetHashCode
		/// never see a null URL.
		/// </summary>
		public UpdateCheckResultInfo(UpdateCheckResult result, ProductVersion versionNew, string downloadUrl)
		{
			Checks.CheckNotEqual(result, UpdateCheckResult.Error);
			if (!string.IsNullOrEmpty(downloadUrl)) Checks.CheckUrl(downloadUrl);

			this.result = result;
			this.versionNew = versionNew;
			this.downloadUrl = downloadUrl ?? string.Empty;
		}

		#region Misc. overrides

		public override bool Equals(object obj)
		{
			if (!(obj is UpdateCheckResultInfo))
				return false;
			else
				return Equals((UpdateCheckResultInfo)obj);
		}

		public override int GetHashCode()
		{
			return result.GetHashCode() ^ versionNew.GetHashCode() ^ downloadUrl.GetHashCode();
		}

		#endregion

		#region Implementation of IEquatable<UpdateCheckResultInfo>

		public bool Equals(UpdateCheckResultInfo other)
		{
			return result == other.result
				&& versionNew == other.versionNew
				&& downloadUrl == other.downloadUrl;
		}

		#endregion
	}
}
