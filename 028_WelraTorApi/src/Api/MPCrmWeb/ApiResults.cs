using System;
using System.Collections.Generic;
using WelraTor.Api.Models;
using WelraTor.Api.Managers;
using Utility.Status;

namespace WelraTor.Api.Api.MPCrmWeb
{
    /// <summary>
    /// Container for the CRM activity result types. The typed fields are filled by ApiRequests
    /// after the base result comes back Ok.
    /// </summary>
    public class ApiResults
    {
        public ApiResults()
        {
        }
		/// <summary>Activity Get result response</summary>
		public class ActivitiesGetResult: RestResult
        {
			/// <summary>Activities list</summary>
			public List<ActivityRestModel> Activities;
			/// <summary>Activities Total number in DB</summary>
			public int Total;

			/// <summary> Activities Get result default constructor</summary>
			public ActivitiesGetResult() { }

			/// <summary> Activities Get result constructor</summary>
			public ActivitiesGetResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary> Activities Get result constructor</summary>
			public ActivitiesGetResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
		/// <summary>Activity Save result response</summary>
		public class ActivitySaveResult: RestResult
        {
			/// <summary>Activity model</summary>
			public ActivityRestModel Activity;

			/// <summary>Activity Save result default constructor</summary>
			public ActivitySaveResult() { }

			/// <summary>Activity Save result constructor</summary>
			public ActivitySaveResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>Activity Save result constructor</summary>
			public ActivitySaveResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
		/// <summary>Activity Delete result response</summary>
		public class ActivityDeleteResult: RestResult
        {
			/// <summary>Activity Delete result default constructor</summary>
			public ActivityDeleteResult() { }

			/// <summary>Activity Delete result constructor</summary>
			public ActivityDeleteResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

			/// <summary>Activity Delete result constructor</summary>
			public ActivityDeleteResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
