using System.Collections.Generic;
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPCrmWeb
{
	#region ApiResults
	
	/// <summary>
	/// Collection of the results.
	/// </summary>
    public class ApiResults
	{
		#region Activities

		/// <summary>
		/// The result for the list of activities.
		/// </summary>
		public class ActivitiesGetResult : RestResult
		{
			/// <summary>
			/// The list of activities.
			/// </summary>
			public List<ActivityRestModel> Activities;

			/// <summary>
			/// The number of rows found.
			/// </summary>
			public int Total;

			/// <summary>
			/// Constructor.
			/// </summary>
			public ActivitiesGetResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public ActivitiesGetResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public ActivitiesGetResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		/// <summary>
		/// The result for an activity
		/// </summary>
		public class ActivitySaveResult : RestResult
		{
			/// <summary>
			/// The activity.
			/// </summary>
			public ActivityRestModel Activity;

			/// <summary>
			/// Constructor.
			/// </summary>
			public ActivitySaveResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public ActivitySaveResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public ActivitySaveResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}

		/// <summary>
		/// The result for deleting an activity
		/// </summary>
		public class ActivityDeleteResult : RestResult
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			public ActivityDeleteResult() : base()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="cException">The exception.</param>
			public ActivityDeleteResult( Status.eStatus eStatus, System.Exception cException = null ) : base( eStatus, cException )
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="eStatus">The status.</param>
			/// <param name="csError">The error.</param>
			public ActivityDeleteResult( Status.eStatus eStatus, string csError ) : base( eStatus, csError )
			{
			}
		}
		#endregion Activities
    }

	#endregion ApiResults
}
