/*
 * Reports a cost estimate for an operation in three tiers (typical, high and max) in USD, as
 * totals and per planned call. Each call lists its kind, its model and an input token count, with
 * a flag saying whether that count is exact. It also gives output tokens and image counts for each
 * tier, plus nullable input and tier prices.
 */
using AiApi.Definition;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiChatEstimateResult : AiRestResult
    {
        public string Operation { get; set; } = string.Empty;
        public List<AiChatEstimateCall> Calls { get; set; } = new();

        public decimal TypicalUsd { get; set; }
        public decimal HighUsd { get; set; }
        public decimal MaxUsd { get; set; }

        /// <summary>
        /// Defaults to true, so a result that never sets this flag reports its prices as complete.
        /// </summary>
        public bool PricesComplete { get; set; } = true;

        public string InputBasis { get; set; } = string.Empty;

        public List<string> Notes { get; set; } = new();

        public AiChatEstimateResult() : base() { }
        public AiChatEstimateResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException) { }
        public AiChatEstimateResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError) { }
    }

    public class AiChatEstimateCall
    {
        public string Kind { get; set; } = string.Empty;
        public string Model { get; set; } = string.Empty;

        public long InputTokens { get; set; }

        public bool InputExact { get; set; }

        public long TypicalOutputTokens { get; set; }
        public long HighOutputTokens { get; set; }
        public long MaxOutputTokens { get; set; }

        public int TypicalImages { get; set; }
        public int HighImages { get; set; }
        public int MaxImages { get; set; }

        /// <summary>
        /// Nullable, so a call can omit its prices while the totals stay plain decimals.
        /// </summary>
        public decimal? InputUsd { get; set; }
        public decimal? TypicalUsd { get; set; }
        public decimal? HighUsd { get; set; }
        public decimal? MaxUsd { get; set; }

        public string Note { get; set; } = string.Empty;
    }
}
