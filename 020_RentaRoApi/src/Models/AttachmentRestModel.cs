/*
 * Describes a stored attachment with its owner, media data and nested child lists, and offers a
 * static helper that turns an incoming file name into a restricted form. The helper works only on
 * strings. It checks the lowercased extension against a fixed allow-list, strips characters, then
 * trims the name length, and hands the result back through an out parameter.
 */
using System;
using System.Collections.Generic;

using Utility.Status;
using System.IO;
using System.Text.RegularExpressions;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class AttachmentRestModel : BaseAttachmentRestModel
    {
        public const int PluginTypeSlider = 781025001;
        public const int PluginTypeSliderSound = 781025002;

        public int ParentOid { get; set; }

        public DateTime Entry { get; set; }

        public DateTime? IssueDate { get; set; }

        public string ThumbSmall { get; set; }

        public string ThumbMedium { get; set; }

        public string Guid { get; set; }

        public string TableName { get; set; }

        public int IdRelated { get; set; }

        public string Note { get; set; }

        public string Options { get; set; }

        public int? OrderIndex { get; set; }

        public int PluginType { get; set; }

        public int? Review { get; set; }

        public int OwnerId { get; set; }

        public MediaType MediaType { get; set; }

        public Provider Provider { get; set; }

        public int Size { get; set; }

        public string HashCode { get; set; }

        /// <summary>
        /// Attachments and Children both start as empty lists, so a new instance can be iterated
        /// without a null check.
        /// </summary>
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        /// <summary>
        /// Returns a BadRequest Result for null or empty input, leaving csSecuredFileName empty,
        /// and a default-constructed Result otherwise. Only the extension check is
        /// case-insensitive: "My Photo.JPG" passes as ".jpg" and comes back as "MyPhoto.JPG".
        /// </summary>
        public static Result SecureFileName(string csFileName, out string csSecuredFileName, int nMaxLenght = 250)
        {
            csSecuredFileName = string.Empty;
            if (string.IsNullOrEmpty(csFileName)) return new Result(eStatus.BadRequest, (Exception)null);

            string csSuffix;
            csSuffix = Path.GetExtension(csFileName).ToLower();
            switch (csSuffix)
            {
                case ".jpg":
                case ".png":
                case ".svg":
                case ".ogg":
                case ".mpg":
                case ".gif":
                case ".tif":
                case ".pdf":
                case ".mp4":
                case ".mov":
                case ".mkv":
                case ".wav":
                case ".avi":
                case ".mp3":
                case ".m4a":
                case ".wma":
                case ".txt":
                case ".doc":
                case ".aac":
                case ".drc":
                case ".xls":
                case ".zip":
                case ".obj":
                case ".fbx":
                case ".dae":
                case ".glb":
                case ".jpeg":
                case ".tiff":
                case ".avif":
                case ".webm":
                case ".mpeg":
                case ".docx":
                case ".xlsx":
                case ".flac":
                case ".gltf":
                case ".mpeg2":
                    csSecuredFileName = csFileName;
                    break;
                default:
                    // An extension outside the list is kept inside the name rather than dropped:
                    // "run.exe" becomes "run.exe.txt", which later splits into the name "run.exe"
                    // and the extension ".txt".
                    csSecuredFileName = csFileName + ".txt";
                    break;
            }

            csSecuredFileName = csSecuredFileName.Replace(" ", string.Empty);
            // Keeps only ASCII letters, digits and dots, so a name made only of other characters
            // shrinks to its extension. For example, "àè.pdf" becomes ".pdf", and the call still
            // returns the default Result.
            csSecuredFileName = Regex.Replace(csSecuredFileName, @"[^a-zA-Z0-9.]", "");
            csSecuredFileName = csSecuredFileName.Replace("..", ".");

            csSuffix = Path.GetExtension(csSecuredFileName);
            string csNameOnly = Path.GetFileNameWithoutExtension(csSecuredFileName);

            // Only the part before the extension is cut, and a limit of zero or less turns cutting
            // off; with a limit of 3, "abcdef.png" becomes "abc.png".
            if (nMaxLenght > 0 && csNameOnly.Length > nMaxLenght)
            {
                csNameOnly = csNameOnly.Substring(0, nMaxLenght);
                csSecuredFileName = csNameOnly + csSuffix;
            }
            return new Result();
        }
        public List<AttachmentRestModel> Children { get; set; } = new List<AttachmentRestModel>();
    }
}
