/*
 * Result types for the attachment calls. Each extends RestResult with a typed Response field that
 * the request code sets only after a SUCCESS status, and each repeats the base constructors so a
 * failure can carry an exception or a message.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using System;
using Utility.Status;
using RentaRo.Api.Net.Models;

namespace RentaRo.Api.Apis.MPAttachmentWeb
{
    public class ApiResults
    {
        public class PresignedUploadUrlS3Result : RestResult
        {
            /// <summary>
            /// Stays null on any non-success result.
            /// </summary>
            public AttachmentPresignedUploadUrlS3RestModel Response;
            public PresignedUploadUrlS3Result() : base() { }
            public PresignedUploadUrlS3Result(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public PresignedUploadUrlS3Result(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class ConfirmUploadUrlS3Result : RestResult
        {
            public AttachmentConfirmUploadS3Response Response;
            public ConfirmUploadUrlS3Result() : base() { }
            public ConfirmUploadUrlS3Result(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public ConfirmUploadUrlS3Result(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
