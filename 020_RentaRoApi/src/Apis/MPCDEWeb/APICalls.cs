/*
 * Holds the relative request paths for the admin/MPCDEWeb/MicroService endpoints as string
 * constants. Each value is that shared prefix followed by one action segment. The class has no
 * state or methods, so the constants are its whole content. Because they are const, any code that
 * uses them gets the literal copied in at compile time, so changing a value needs a rebuild of
 * that code too.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using RentaRo.Api.Models;

using WelraTor.Api.Managers;
using Utility;

namespace RentaRo.Api.Apis.MPCDEWeb
{
  public class APICalls
  { 
    /// <summary>
    /// Each constant's value is the shared prefix followed by an action segment that mostly echoes
    /// the constant's name.
    /// </summary>
    public const string CDE_MS_SAVE_PROJECT = "admin/MPCDEWeb/MicroService/SaveProject";
    public const string CDE_MS_GET_PROJECT = "admin/MPCDEWeb/MicroService/GetProject";
    public const string CDE_MS_SAVE_FOLDER = "admin/MPCDEWeb/MicroService/SaveFolder";
    public const string CDE_MS_GET_FOLDER = "admin/MPCDEWeb/MicroService/GetFolder";
    public const string CDE_MS_GET_ITEM = "admin/MPCDEWeb/MicroService/GetItem";
    /// <summary>
    /// ItemNode here and ItemsNode below differ only by the letter s, both in the name and in the
    /// path.
    /// </summary>
    public const string CDE_MS_ITEM_NODE = "admin/MPCDEWeb/MicroService/ItemNode";
    public const string CDE_MS_GET_HANDLER = "admin/MPCDEWeb/MicroService/GetHandler";
    public const string CDE_MS_SHARE = "admin/MPCDEWeb/MicroService/Share";
    public const string CDE_MS_SHARE_REMOVE = "admin/MPCDEWeb/MicroService/ShareRemove";
    public const string CDE_MS_LICENSE_INFO = "admin/MPCDEWeb/MicroService/LicenseInfo";
    /// <summary>
    /// Item uploads have three paths with the same ItemUpload stem, each starting with Init,
    /// Complete or Rollback.
    /// </summary>
    public const string CDE_MS_INIT_ITEM_UPLOAD = "admin/MPCDEWeb/MicroService/InitItemUpload";
    public const string CDE_MS_COMPLETE_ITEM_UPLOAD = "admin/MPCDEWeb/MicroService/CompleteItemUpload";
    public const string CDE_MS_ROLLBACK_ITEM_UPLOAD = "admin/MPCDEWeb/MicroService/RollbackItemUpload";
    public const string CDE_MS_SPEECH_TO_TEXT = "admin/MPCDEWeb/MicroService/SpeechToText";
    /// <summary>
    /// The layer uploads follow the same Init, Complete and Rollback pattern, but with the verb
    /// before Upload.
    /// </summary>
    public const string CDE_MS_INIT_UPLOAD_ITEM_LAYER = "admin/MPCDEWeb/MicroService/InitUploadItemLayer";
    public const string CDE_MS_COMPLETE_UPLOAD_ITEM_LAYER = "admin/MPCDEWeb/MicroService/CompleteUploadItemLayer";
    public const string CDE_MS_ROLLBACK_UPLOAD_ITEM_LAYER = "admin/MPCDEWeb/MicroService/RollbackUploadItemLayer";
    public const string CDE_MS_PROJECT_PROJECTS = "admin/MPCDEWeb/MicroService/ProjectProjects";
    public const string CDE_MS_PROJECTS = "admin/MPCDEWeb/MicroService/Projects";
    public const string CDE_MS_FOLDERS = "admin/MPCDEWeb/MicroService/Folders";
    public const string CDE_MS_ITEMS = "admin/MPCDEWeb/MicroService/Items";
    public const string CDE_MS_ITEMS_NODE = "admin/MPCDEWeb/MicroService/ItemsNode";
    /// <summary>
    /// The names here carry a Get prefix, but the path segments are just ProjectStructure and
    /// ProjectPublish, without Get.
    /// </summary>
    public const string CDE_MS_GET_PROJECT_STRUCTURE = "admin/MPCDEWeb/MicroService/ProjectStructure";
    public const string CDE_MS_GET_PROJECT_PUBLISH = "admin/MPCDEWeb/MicroService/ProjectPublish";
  }
}
