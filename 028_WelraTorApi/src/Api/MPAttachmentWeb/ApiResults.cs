using System;
using System.Collections.Generic;
using WelraTor.Api.Managers;
using WelraTor.Api.Models;
using Utility.Status;

namespace WelraTor.Api.Api.MPAttachmentWeb
{
    /// <summary>
    /// Container for the attachment result types. Each type exposes its payload under the field
    /// name Response.
    /// </summary>
    public class ApiResults
    {
        public ApiResults()
        {
        }
        /// <summary>PresignedUploadUrlS3 Get result response</summary>
        public class PresignedUploadUrlS3Result: RestResult
        {
            /// <summary>
            /// Filled only when Status is Ok.
            /// </summary>
            public AttachmentPresignedUploadUrlS3RestModel Response;
            /// <summary>PresignedUploadUrlS3 result default constructor</summary>
            public PresignedUploadUrlS3Result() { }
            /// <summary>PresignedUploadUrlS3 result constructor</summary>
            public PresignedUploadUrlS3Result(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            /// <summary>PresignedUploadUrlS3 result constructor</summary>
            public PresignedUploadUrlS3Result(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        /// <summary>Attachment confirm Get result response</summary>
        public class ConfirmUploadUrlS3Result: RestResult
        {
            /// <summary>
            /// Filled only when Status is Ok.
            /// </summary>
            public AttachmentConfirmUploadS3Response Response;
            /// <summary>attachment_confirm result default constructor</summary>
            public ConfirmUploadUrlS3Result() { }
            /// <summary>attachment_confirm result constructor</summary>
            public ConfirmUploadUrlS3Result(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            /// <summary>attachment_confirm result constructor</summary>
            public ConfirmUploadUrlS3Result(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>Attachment single result response</summary>
        public class AttachmentResult: RestResult 
        {
            /// <summary> single attachment entry from database </summary>
            public AttachmentRestModel Response;
            /// <summary>Attachment result default constructor</summary>
            public AttachmentResult() { }
            /// <summary>Attachment result constructor</summary>
            public AttachmentResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            /// <summary>Attachment result constructor</summary>
            public AttachmentResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary>Attachment list result response</summary>
        public class AttachmentListResult: RestResult
        {
            /// <summary> list of attachment entries from database </summary>
            public List<AttachmentRestModel> Response;
            /// <summary>Attachmentlist result default constructor</summary>
            public AttachmentListResult() { }
            /// <summary>Attachmentlist result constructor</summary>
            public AttachmentListResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            /// <summary>Attachmentlist result constructor</summary>
            public AttachmentListResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
