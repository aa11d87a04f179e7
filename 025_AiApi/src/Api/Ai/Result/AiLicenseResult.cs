/*
 * Reports a license: total, used and free credits; expiry state and date; links to buy, renew, get
 * info or try a demo; ownership; and a list of credit entries. Each entry has its own totals,
 * optional start and end dates, and a reset period. License in AiApiRequests returns this type and
 * builds it with eStatus.ERROR when the call throws.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiLicenseResult : AiRestResult
    {
        public int CreditsTotal { get; set; }
        public int CreditsUsage { get; set; }
        public int CreditsFree { get; set; } 
        public bool IsExpire { get; set; }
        public DateTime ExpirationDate { get; set; }
        public bool IsExpiring { get; set; }
        public string BuyUrl { get; set; }
        public string RenewUrl { get; set; }
        public string InfoUrl { get; set; }
        public string DemoUrl { get; set; }

        public bool HasLicense { get; set; }
        public int OwnerOid { get; set; }
        public string OwnerDenomination { get; set; }
        /// <summary>
        /// This is a public field, not a property. Newtonsoft still reads and writes public fields,
        /// and the list starts empty rather than null.
        /// </summary>
        public List<AiLicenseCreditResult> LicenseCredit = new List<AiLicenseCreditResult>(); 
        public AiLicenseResult() : base()
        {
        }

        public AiLicenseResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiLicenseResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }

    public class AiLicenseCreditResult
    {
        public int CreditTotal { get; set; }
        public int CreditUsage { get; set; }
        public int CreditFree { get; set; }
        /// <summary>
        /// Nullable dates, so a credit entry can lack a start or an end.
        /// </summary>
        public DateTime? CreditStartDate { get; set; } 
        public DateTime? CreditEndDate { get; set; }
        public eResetPeriod ResetPeriod { get; set; }
        public AiLicenseCreditResult()
        {
        }
    }
}
