/*
 * Returns one page of text lines with the page number, page size, total pages and total lines,
 * plus a flag for further pages, on top of the base status.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiStreamReaderResult : AiRestResult
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int TotalLines { get; set; }
        public bool HasMore { get; set; }
        /// <summary>
        /// Nullable, so a failure result built by the status constructors can leave it null.
        /// </summary>
        public List<string>? Lines { get; set; }

        public AiStreamReaderResult() : base()
        {
        }

        public AiStreamReaderResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiStreamReaderResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
