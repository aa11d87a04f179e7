// Stand-in for the CDE (common data environment) micro-service of the RentaRo cloud called by
// 020_RentaRoApi (MPCDEWeb/MicroService/*): projects, folders and items kept in memory, shares, the
// two-step upload (init gives a handler and an upload URL on this server, complete or rollback ends
// it), the project structure, and speech-to-text uploads. Calls must carry the service key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed partial class StandInServer
    {
        void RegisterCdeRoutes()
        {
            Cde("SaveProject", c => Ok("Project", Store.Save("CDEProject", c.Model("cModel"))));
            Cde("SaveFolder", c => Ok("Folder", Store.Save("CDEFolder", c.Model("cModel"))));
            Cde("GetProject", c => One(c, "CDEProject", "Project"));
            Cde("GetFolder", c => One(c, "CDEFolder", "Folder"));
            Cde("GetItem", c => One(c, "CDEItem", "Item"));
            Cde("ItemNode", c => One(c, "CDEItem", "Item"));
            Cde("GetHandler", c => One(c, "CDEHandler", "Handler"));
            Cde("Projects", c => Ok("Projects", Store.Find("CDEProject", c.Model("cCrit"), out _)));
            Cde("ProjectProjects", c => Ok("ProjectProjects", Store.Find("CDEProjectProject", c.Model("cCrit"), out _)));
            Cde("Folders", c => Ok("Folders", Store.Find("CDEFolder", c.Model("cCrit"), out _)));
            Cde("Items", c => Ok("Items", Store.Find("CDEItem", c.Model("cCrit"), out _)));
            Cde("ItemsNode", c => Ok("Items", Store.Find("CDEItem", c.Model("cCrit"), out _)));

            Cde("Share", c =>
            {
                JObject cItem = Store.Get("CDEItem", c.Int("nOid"));
                if (cItem == null) return Fail("NO_ITEM_FIND", "No such item.");
                string csToken = Guid.NewGuid().ToString("N");
                return Ok("Share", Store.Save("CDEShare", new JObject
                {
                    ["Name"] = cItem["Name"],
                    ["ItemOid"] = cItem["Oid"],
                    ["FolderOid"] = cItem["FolderOid"],
                    ["ProjectOid"] = cItem["ProjectOid"],
                    ["TypeShareClass"] = c.Str("eClass"),
                    ["TypeUrlClass"] = c.Str("eUrl"),
                    ["Token"] = csToken,
                    ["Url"] = BaseUrl + "files/cde/" + cItem["Oid"] + "?share=" + csToken,
                    ["Expire"] = DateTime.Now.AddDays(7),
                }));
            });
            Cde("ShareRemove", c =>
            {
                JObject cShare = Store.Get("CDEShare", c.Int("nOid"));
                if (cShare == null) return Fail("NO_ITEM_FIND", "No such share.");
                Store.Delete("CDEShare", cShare.Value<int>("Oid"));
                return Ok("Share", cShare);
            });

            Cde("InitItemUpload", c => InitUpload(c, "Upload"));
            Cde("InitUploadItemLayer", c => InitUpload(c, "UploadLayer"));
            Cde("CompleteItemUpload", CompleteUpload);
            Cde("CompleteUploadItemLayer", CompleteUpload);
            Cde("RollbackItemUpload", RollbackUpload);
            Cde("RollbackUploadItemLayer", RollbackUpload);

            Cde("ProjectStructure", c =>
            {
                JObject cProject = Store.Get("CDEProject", c.Int("nOid"));
                if (cProject == null) return Fail("NO_ITEM_FIND", "No such project.");
                int nOid = cProject.Value<int>("Oid");
                var cFolders = Store.All("CDEFolder").Where(f => f.Value<int>("ProjectOid") == nOid).ToList();
                var cItems = Store.All("CDEItem").Where(i => i.Value<int>("ProjectOid") == nOid).ToList();
                JArray Tree(int nParent) => new JArray(cFolders.Where(f => f.Value<int>("ParentOid") == nParent).Select(f => new JObject
                {
                    ["Oid"] = f["Oid"],
                    ["Name"] = f["Name"],
                    ["Folders"] = Tree(f.Value<int>("Oid")),
                    ["Items"] = new JArray(cItems.Where(i => i.Value<int>("FolderOid") == f.Value<int>("Oid")).Select(i => i["Name"])),
                }));
                string csStructure = Tree(0).ToString(Formatting.None);
                cProject["Structure"] = csStructure;
                cProject["PathStructure"] = PutFile("cde/structure/" + nOid + ".json", Encoding.UTF8.GetBytes(csStructure));
                cProject["TreeVersion"] = cProject.Value<int>("TreeVersion") + 1;
                return Ok("Project", Store.Save("CDEProject", cProject));
            });
            Cde("ProjectPublish", c =>
            {
                string csPath = c.Str("csStructurePath");
                JObject cProject = Store.All("CDEProject").FirstOrDefault(p => p.Value<string>("PathStructure") == csPath);
                if (cProject == null) return Fail("NO_ITEM_FIND", "No project has this structure.");
                cProject["IsPublished"] = true;
                return Ok("Project", Store.Save("CDEProject", cProject));
            });
            Cde("SpeechToText", c =>
            {
                // No speech engine here: the upload is taken and described, with no transcript.
                if (c.FileData == null || c.FileData.Length == 0) return Fail("INVALID_INPUT", "No audio uploaded.");
                return Ok("Name", c.FileName, "Lang", c.Form["Lang"], "Size", c.FileData.Length, "Text", null);
            });
        }

        void Cde(string csAction, Func<Call, JObject> cWork)
        {
            Route("MPCDEWeb/MicroService/" + csAction, c =>
                c.Str("serviceKey") == ServiceKey ? cWork(c) : Fail("ACCESS_DENIED", "Wrong service key."));
        }

        JObject One(Call c, string csKind, string csKey)
        {
            JObject cRecord = Store.Get(csKind, c.Int("nOid"));
            return cRecord == null ? Fail("NO_ITEM_FIND", $"No {csKey} {c.Int("nOid")}.") : Ok(csKey, cRecord);
        }

        JObject InitUpload(Call c, string csOperation)
        {
            JObject cItem = c.Model("cModel");
            if (string.IsNullOrEmpty(cItem.Value<string>("Name"))) return Fail("INVALID_INPUT", "The item needs a name.");
            cItem["IsProcessed"] = false;
            cItem = Store.Save("CDEItem", cItem);
            int nSeconds = c.Int("nDurationSecond");
            JObject cHandler = Store.Save("CDEHandler", new JObject { ["Operation"] = csOperation, ["StatusHandler"] = "Open", ["ItemOid"] = cItem["Oid"] });
            cItem["HandlerOid"] = cHandler["Oid"];
            cItem = Store.Save("CDEItem", cItem);
            var cCredential = new JObject
            {
                ["Url"] = BaseUrl + "files/cde/" + cItem["Oid"],
                ["Expiration"] = DateTime.Now.AddSeconds(nSeconds > 0 ? nSeconds : 1800).ToString("o"),
            };
            var cComponents = new JArray();
            if (c.Arg("cComponent") is JObject cComponent)
            {
                cComponent["ItemOid"] = cItem["Oid"];
                cComponents.Add(Store.Save("CDEComponent", cComponent));
            }
            return Ok("Item", cItem, "Components", cComponents, "Handler", cHandler, "Credential", cCredential);
        }

        JObject CompleteUpload(Call c)
        {
            JObject cHandler = Store.Get("CDEHandler", c.Int("nHandlerOid"));
            if (cHandler == null) return Fail("NO_ITEM_FIND", "No such upload.");
            JObject cItem = Store.Get("CDEItem", cHandler.Value<int>("ItemOid"));
            if (GetFile("cde/" + cItem["Oid"]) == null) return Fail("FILE_NOT_FOUND", "Nothing was uploaded.");
            cItem["IsProcessed"] = true;
            cItem["HandlerOid"] = 0;
            Store.Delete("CDEHandler", cHandler.Value<int>("Oid"));
            return Ok("Item", Store.Save("CDEItem", cItem));
        }

        JObject RollbackUpload(Call c)
        {
            JObject cHandler = Store.Get("CDEHandler", c.Int("nHandlerOid"));
            if (cHandler == null) return Fail("NO_ITEM_FIND", "No such upload.");
            Store.Delete("CDEItem", cHandler.Value<int>("ItemOid"));
            Store.Delete("CDEHandler", cHandler.Value<int>("Oid"));
            return Ok("Result", true);
        }
    }
}
