using AiApi.Definition;
using System;
using System.Collections.Generic;
using Utility.Status;

namespace AiApi.Api.Ai.Result
{
    /// <summary>
    /// Status and StatusMessage are those of AiRestResult, so code that sets or reads them through the base sees the same values.
    /// </summary>
    public class AiLogFilesResult : AiRestResult
    {
        public new eStatus Status { get => base.Status; set => base.Status = value; }
        public new string? StatusMessage { get => base.StatusMessage; set => base.StatusMessage = value; }
        public List<LogFileInfo> Files { get; set; } = new List<LogFileInfo>();
    }

    public class LogFileInfo
    {
        public string Name { get; set; } = "";
        public long SizeBytes { get; set; }
        /// <summary>
        /// Named as UTC, so compare it only with UTC times.
        /// </summary>
        public DateTime LastWriteUtc { get; set; }
    }
}
