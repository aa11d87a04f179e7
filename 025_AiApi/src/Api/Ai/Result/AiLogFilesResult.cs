using AiApi.Definition;
using System;
using System.Collections.Generic;
using Utility.Status;

namespace AiApi.Api.Ai.Result
{
    /// <summary>
    /// This declares its own Status, which can hide any Status member that AiRestResult defines.
    /// </summary>
    public class AiLogFilesResult : AiRestResult
    {
        public eStatus Status { get; set; }
        public string? StatusMessage { get; set; }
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
