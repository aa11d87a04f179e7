/*
 * Attachment transport models: a base class with id, file name, link and XData, and a full model
 * that adds parent, thumbnails, media type, provider, size, hash and nested lists. SecureFileName
 * is the only logic here. It turns a caller's file name into a restricted form by keeping a listed
 * extension or appending .txt. It then strips spaces and any character outside letters, digits and
 * dots, and caps the name length.
 */
using WelraTor.Api.Managers;
using WelraTor.Api.Support;
using System;
using System.Runtime.CompilerServices;
using Utility.Status;
using Provider = WelraTor.Api.Models.Provider;

namespace WelraTor.Api.Models
{
    public class BaseAttachmentRestModel
    {
        public const string XDataIdentifier = "Attach";
        
        public int Oid { get; set; }
        public string FileName { get; set; }
        public String HyperLink { get; set; }
        public string XData { get; set; }        
    }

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
        /// Null or empty input returns an error_param Result with an empty output. Any other input
        /// ends by returning new Result() with the cleaned name in csSecuredFileName.
        /// </summary>
        public static Utility.Status.Result SecureFileName(string csFileName, out string csSecuredFileName, int nMaxLenght = 250)
        {
            csSecuredFileName = string.Empty;

            if (string.IsNullOrEmpty(csFileName))
            {
                return new Result(Utility.Status.eStatus.error_param, (Exception)null);
            }

            // The extension comes from the raw name and is lower-cased only for the match, while
            // the name keeps its case. For example, 'Photo (1).JPG' matches '.jpg', and the later
            // steps drop the space and brackets to leave 'Photo1.JPG'.
            string csExt = System.IO.Path.GetExtension(csFileName).ToLower();

            //Viene mantenuto il nome originale del file e l'estensione testata. 
            //In caso di estensione non consentita viene aggiunto .txt al nome del file
            switch (csExt)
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
                case ".anls":
                case ".anlz":
                case ".webm":
                case ".mpeg":
                case ".docx":
                case ".xlsx":
                case ".flac":
                case ".gltf":
                case ".md":
                case ".mpeg2":
                case ".clone":
                    csSecuredFileName = csFileName;
                    break;
                default:
                    // An unlisted extension stays inside the name, e.g. 'run.sh' becomes
                    // 'run.sh.txt', so the extension read again in step 3 is '.txt'.
                    csSecuredFileName = csFileName + ".txt";
                    break;
            }
           
            //0. Tolgo gli spazi
            csSecuredFileName = csSecuredFileName.Replace(" ", string.Empty);
            
            //1. Tolgo i caratteri non ammessi
            csSecuredFileName = System.Text.RegularExpressions.Regex.Replace(csSecuredFileName, @"[^a-zA-Z0-9.]", string.Empty);

            //2. Rimuovi  doppi punti
            csSecuredFileName = csSecuredFileName.Replace("..", ".");

            
            //3. Rimuovi caratteri in eccesso rispetto alla lunghezza massima impostata
            csExt = System.IO.Path.GetExtension(csSecuredFileName);
            string csNomeSenzaEst = System.IO.Path.GetFileNameWithoutExtension(csSecuredFileName);
            // A positive limit caps only the part before the extension: with nMaxLenght 5,
            // 'abcdefgh.pdf' becomes 'abcde.pdf'. Zero or a negative limit turns the cap off.
            if (nMaxLenght > 0 && csNomeSenzaEst.Length > nMaxLenght)
            {
                csNomeSenzaEst = csNomeSenzaEst.Substring(0, nMaxLenght);
                csSecuredFileName = csNomeSenzaEst + csExt;
            }

            return new Result();
        }


        #region "FIGLI"
        /// <summary>
        /// Both lists start empty so nested attachments can be added without a null check.
        /// </summary>
        public System.Collections.Generic.List<AttachmentRestModel> Attachments { get; set; } = new System.Collections.Generic.List<AttachmentRestModel>();
        public System.Collections.Generic.List<AttachmentRestModel> Children { get; set; } = new System.Collections.Generic.List<AttachmentRestModel>();
        #endregion
    }
}
