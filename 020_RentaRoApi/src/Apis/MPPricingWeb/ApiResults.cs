/*
 * Result types for the pricing requests, nested inside ApiResults and deriving from RestResult,
 * which supplies status, error and the raw Result. ApiRequests fills the typed members only after
 * an OK status; the status-and-exception constructor is what its catch blocks use.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using System;
using System.Collections.Generic;
using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPPricingWeb
{
    public class ApiResults
    {
        #region Constructors

        public ApiResults()
        {

        }

        #endregion

        #region Methods       

        #region Public Static Methods

        /// <summary>
        /// Returned by ApiRequests.Get; Pricings and Total are set only on an OK reply.
        /// </summary>
        public class PricingBaseResult : RestResult
        {
            #region Properties

            public List<PricingBaseRestModel> Pricings { get; set; }
            /// <summary>
            /// Server-reported count, copied from the reply's Total entry.
            /// </summary>
            public int Total { get; set; }
            #endregion            
            
            #region Public Methods

            public PricingBaseResult() : base() { }
            public PricingBaseResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public PricingBaseResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
            #endregion
        }

        /// <summary>
        /// Shared by SearchVoices, Search and GetRows; after GetRows, Chapters holds only the
        /// filtered records while Total keeps the server's count.
        /// </summary>
        public class PricingChapterResult : RestResult
        {
            #region Properties

            public List<PricingChapterBaseRestModel> Chapters { get; set; }
            public int Total { get; set; }

            #endregion

            #region Public Methods

            public PricingChapterResult() : base() { }
            /// <summary>
            /// The exception argument may be omitted, giving just a status.
            /// </summary>
            public PricingChapterResult(Status.eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public PricingChapterResult(Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
            #endregion
        }

        #endregion

        #region Private   


        #endregion

        #endregion
    }
}
