namespace CalneDor.Licensing.Services.Update
{
	/// <summary>
	/// Outcome of an update check.
	/// </summary>
	public enum UpdateCheckResult
	{
		/// <summary>The server was not asked, or gave no usable answer.</summary>
		Skipped,
		/// <summary>The check failed.</summary>
		Error,
		/// <summary>The installed version is the newest.</summary>
		NoUpdate,
		/// <summary>The server offers a newer version.</summary>
		NewVersionIsAvailable
	}

	/// <summary>
	/// How often a quiet update check contacts the server.
	/// </summary>
	public enum UpdateCheckPeriod
	{
		Never,
		EveryStart,
		EveryDay,
		EveryWeek,
		EveryMonth,
		EveryYear
	}
}
