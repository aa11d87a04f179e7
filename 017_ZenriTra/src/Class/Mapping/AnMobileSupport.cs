/*
 * Loads a mobile survey project into a flat list of report points. Each point's geographic
 * coordinates are converted to UTM, and its timestamp and first photo link are pulled out. The
 * class can also copy photo paths and timestamps onto matching points, by name, from a second
 * loaded project. Load decompresses .anlz archives first, loads the project and falls back to a
 * VA-format merge when no version is set. It then walks the entity tree, in which layers nest
 * further entities. Entity XData is JSON, and the timestamp sits inside a GNSS_DATA value that is
 * itself a JSON string.
 */
using ZenriTra.Class.Mapping;
using AnGdalNet;
using AnReportsPlug.Class;
using MapMobData.Net;
using MapMobData.Net.Entities;
using MapMobData.Net.Models;
using MapMobData.Net.VA;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra.Class.Mapping
{
    internal class AnMobileSupport
    {
        /// <summary>
        /// Replaced on every Load. MergeData reads this field on the other instance, so that
        /// instance must have been loaded first.
        /// </summary>
        public MapMobRoot RootProject;
        /// <summary>
        /// Filled by Load and never cleared, so loading twice appends the second file's points to
        /// the first's.
        /// </summary>
        public List<AnReportPoint> Items = new List<AnReportPoint>();
        public AnMobileSupport()
        {
            AnGdalNet.AnGdalNet.SetVariablesEx();
        }
        public bool Load(string csFilePath)
        {
            try
            {
                // The extension check is case-sensitive, so a file ending in ".ANLZ" is not
                // decompressed.
                if (System.IO.Path.GetExtension(csFilePath) == ".anlz")
                {
                    if (!AnpPointsMng.DoProcessAnlz(csFilePath, out string decompressedFile))
                    {
                        throw new Exception("Error decompressing the file " + csFilePath + "\nTry to copy on a local folder");
                    }
                    // From here on the decompressed file is used, and its folder also replaces
                    // {projectdir} in hyperlinks.
                    csFilePath = decompressedFile;
                }

                if (RootProject != null)
                {
                    RootProject.Project.Entities.Clear();
                }
                RootProject = null;
                RootProject = MapMobDataMngr.LoadData(csFilePath);
                if (RootProject == null)
                {
                    throw new Exception("Error processing " + csFilePath);
                }
                // A project loaded without a Version is read again in the VA format, and the
                // merged result replaces it.
                if (String.IsNullOrEmpty(RootProject.Version))
                {
                    var rootVA = MapMobDataMngr.LoadDataVA(csFilePath);
                    RootProject = MapMobDataMngr.MergeVA(rootVA);
                }

                var cEnts = RootProject.Project.Entities;
                LoadEntities(cEnts, ref Items, System.IO.Path.GetDirectoryName(csFilePath));
            }
            catch (Exception ex)
            {
                // No message is written here, so the caller only gets false. Items keeps any
                // points added before the error.
                return false;
            }
            return true;
        }
        private void LoadEntities(List<Entity> cEnts, ref List<AnReportPoint> cPoints, string csProjectPath = "")
        {
            bool bFirst = true;
            foreach (Entity ent in cEnts)
            {
                if (ent == null)
                {
                    AnpPromptMng.WriteMessage("\nnull entity");
                    continue;
                }
                // bFirst is set back to true for every entity, so each conversion call receives
                // true.
                bFirst = true;
                // Only "point" and "layer" entities are handled. Layers are walked recursively
                // into the same list, and other entity names are skipped.
                switch (ent.EntityName)
                {
                    case "point":
                        var point = ent as Point;
                        // X is the latitude and Y the longitude; Lat, Lon, the zone and the
                        // hemisphere below follow the same naming, so change them together.
                        double lat = point.X;
                        double longt = point.Y;
                        double northing, easting;
                        AnpPointsMng.ConvertWGS84ToUTM(lat, longt, out northing, out easting, bFirst);
                        bFirst = false;

                        AnReportPoint cPoint = new AnReportPoint();
                        cPoint.Name = point.Name;
                        cPoint.Lon = point.Y.ToString();
                        cPoint.Lat = point.X.ToString();
                        cPoint.Elev = point.Z.ToString();
                        cPoint.UtmX = northing.ToString();
                        cPoint.UtmY = easting.ToString();
                        cPoint.Description = point.Description;
                        int nNumZoneUTM;
                        AnpPromptMng.UtmZoneGetbyLongitude(point.Y, out nNumZoneUTM);
                        // Every "326" in the zone number is removed, so a value of 32632 becomes
                        // "32". With X of 0 or more, "N" is appended to give "32N"; a negative X
                        // gives "S" instead.
                        var csUTMZone = nNumZoneUTM.ToString().Replace("326", "");
                        if (point.X >= 0.0)
                        {
                            csUTMZone += "N";
                        }
                        else
                        {
                            csUTMZone += "S";
                        }
                        cPoint.UTMZone = csUTMZone;
                        cPoint.Code = point.Code;
                        //QUI DATI DA EXTERNAL DATA
                        DateTime cRif = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                        // The first lookup returns GNSS_DATA's string, which is then parsed again
                        // for "timestamp". If either key is missing, csValue ends up empty and no
                        // timestamp is set.
                        XDataGet(point.XData, "GNSS_DATA", out var csValue);
                        XDataGet(csValue, "timestamp", out csValue);
                        if (!String.IsNullOrEmpty(csValue))
                        {
                            // The value is read as milliseconds after the Unix epoch in UTC, so
                            // 1500 gives 1.5 seconds after the epoch, written in the current
                            // culture's format. A non-numeric value throws, which makes Load
                            // return false.
                            long nTimeStamp = Convert.ToInt64(csValue);
                            cPoint.Timestamp = Convert.ToString(cRif.AddMilliseconds(nTimeStamp));
                        }
                        // The point is added before its attachments are read, and PhotoPath is
                        // then set on the same object.
                        cPoints.Add(cPoint);

                        List<AttachmentModel> attachs = point.Attachments;
                        if (attachs != null && attachs.Count() > 0)
                        {
                            // Only the first attachment is used. {projectdir} becomes the loaded
                            // file's folder, and slashes are left as they are.
                            foreach (AttachmentModel attach in attachs)
                            {
                                var csPath = attach.HyperLink;
                                csPath = csPath.Replace("{projectdir}", csProjectPath);
                                cPoint.PhotoPath = csPath;
                                break;
                            }
                        }
                        break;
                    case "layer":
                        LoadEntities(ent.Entities, ref cPoints, csProjectPath);
                        break;
                }
            }
        }
        /// <summary>
        /// Reads one key from a JSON object whose values convert to strings. A null dictionary
        /// gives false. A parse error is written to the prompt and also gives false, leaving
        /// csValue empty.
        /// </summary>
        public static bool XDataGet(string csXData, string csKey, out string csValue)
        {
            csValue = string.Empty;
            try
            {
                if (String.IsNullOrEmpty(csXData))
                {
                    csXData = string.Empty;
                }
                var cDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);
                if (cDict != null)
                {
                    return cDict.TryGetValue(csKey, out csValue);
                }
                return false;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns how many points in Items found a same-named entity in cMobileFile. On a match,
        /// PhotoPath and Timestamp are overwritten even when that entity has no attachment or
        /// timestamp, so they can become empty.
        /// </summary>
        internal int MergeData(string csProjectPath, AnMobileSupport cMobileFile)
        {
            try
            {
                int nRes = 0;
                foreach (var item in this.Items)
                {
                    if (FindDataFromPoint(csProjectPath, cMobileFile, item.Name, out string csPath, out string csDate))
                    {
                        item.PhotoPath = csPath;
                        item.Timestamp = csDate;
                        nRes++;
                    }
                }
                return nRes;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return 0;
            }
        }
        private string GetPathFromAttachements(string csProjectPath, Entity cEnt)
        {
            List<AttachmentModel> attachs = cEnt.Attachments;
            if (attachs != null && attachs.Count() > 0)
            {
                foreach (AttachmentModel attach in attachs)
                {
                    var csPath = attach.HyperLink;
                    csPath = csPath.Replace("{projectdir}", csProjectPath);
                    // Only the first attachment is considered, and forward slashes become
                    // backslashes.
                    return csPath.Replace('/', '\\');
                }
            }
            return string.Empty;
        }
        private bool FindDataFromPoint(string csProjectPath, AnMobileSupport cMobileFile, string name, out string csPath, out string csDate)
        {
            csPath = string.Empty;
            csDate = string.Empty;
            try
            {
                // A failure here, such as cMobileFile never having been loaded, is written to the
                // prompt and counts as no match for this name only.
                foreach (var item in cMobileFile.RootProject.Project.Entities)
                {
                    if (TryFindPathRecursive(csProjectPath, item, name, out csPath, out csDate))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }
        private bool TryFindPathRecursive(string csProjectPath, Entity entity, string name, out string csPath, out string csDate)
        {
            csPath = string.Empty;
            csDate = string.Empty;
            // Names match case-insensitively, and an entity is checked before its children. A
            // layer with the wanted name is therefore returned just as a point would be, and in
            // this depth-first search the first match wins.
            if (entity.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                csPath = GetPathFromAttachements(csProjectPath, entity);
                //DATE
                DateTime cRif = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                XDataGet(entity.XData, "GNSS_DATA", out var csValue);
                XDataGet(csValue, "timestamp", out csValue);
                if (!String.IsNullOrEmpty(csValue))
                {
                    long nTimeStamp = Convert.ToInt64(csValue);
                    csDate = Convert.ToString(cRif.AddMilliseconds(nTimeStamp));
                }
                return true;
            }
            if (entity.Entities != null)
            {
                foreach (var child in entity.Entities)
                {
                    if (TryFindPathRecursive(csProjectPath, child, name, out csPath, out csDate))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
