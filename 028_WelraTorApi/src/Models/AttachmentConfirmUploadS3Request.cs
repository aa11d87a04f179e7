/*
 * Body for confirming an S3 upload by its file key, with file name, folder, validity hours,
 * product code and origin.
 */
namespace WelraTor.Api.Models
{
    public class AttachmentConfirmUploadS3Request
    {
        public string FileKey { get; set; }
        public string FileName { get; set; }
        public string FolderName { get; set; }
        public int ValidityHours { get; set; }
        public string ProductCode { get; set; }
        public string Origin { get; set; }
    }
}
