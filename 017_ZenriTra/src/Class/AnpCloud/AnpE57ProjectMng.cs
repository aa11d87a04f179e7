/*
 * Saves and loads a project of sweep parts as indented JSON, and replays a loaded project into the
 * drawing. LoadE57ProjectEx reads the file and prepares two layers named after it. It then inserts
 * a numbered sweep block and a point for each part, removes point cloud entities, and opens the
 * sweeps dialog. The drawing work runs between AnpTransactionMng's start and stop calls, and any
 * exception rolls it back and returns false.
 */
using ZenriTra.Matterport;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ZenriTra.Class.AnpCloud
{
    public static class AnpE57ProjectMng
    {
        /// <summary>
        /// The type parameter is itself named AnpE57Project and hides the class of that name, so
        /// this serialises any object; an error gives false with an empty string.
        /// </summary>
        public static bool SerializeE57Project<AnpE57Project>(AnpE57Project data, out string csToJson)
        {
            csToJson = string.Empty;
            try
            {
                csToJson = JsonConvert.SerializeObject(data, Formatting.Indented);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same hiding here: the caller's type argument decides what is built, and invalid JSON
        /// throws instead of returning a flag.
        /// </summary>
        public static AnpE57Project DeserializeE57Project<AnpE57Project>(string json)
        {
            return JsonConvert.DeserializeObject<AnpE57Project>(json);
        }

        public static bool SaveE57Project(AnpE57Project cAnpE57Project, string csPath)
        {
            try
            {
                string serialized;
                if (!SerializeE57Project(cAnpE57Project, out serialized))
                {
                    return false;
                }
                // WriteAllText replaces any existing file at csPath.
                System.IO.File.WriteAllText(csPath, serialized);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The finally closes Program.AnpProgressBar on every exit, including the early return when
        /// the dialog is already active.
        /// </summary>
        public static bool LoadE57ProjectEx(string csPath, bool showDlg = true)
        {
            try
            {
                // Counted before loading so that zoom extents runs only if the drawing had no
                // entities at the start.
                int nCountEnts = AnpUtil.CountEnts();
                // If the dialog is already active for this path, it is only shown again and
                // nothing is reloaded.
                if (showDlg && Program.IsActiveCloudsSweepsDlg(csPath))
                {
                    Program.DoShowCloudsSweepsDlg(null);
                    return true;
                }

                AnpE57Project data = DeserializeE57Project<AnpE57Project>(System.IO.File.ReadAllText(csPath));

                using (new WaitCursor())
                {
                    AnpTransactionMng.StartTransaction();
                    List<ObjectId> cIds = new List<ObjectId>();

                    // Two passes strip two extensions, e.g. site.e57.json gives site, so the
                    // layers become ANP_SWEEPS_SITE and ANP_ST_CENTER_SITE.
                    string csName = System.IO.Path.GetFileNameWithoutExtension(csPath);
                    csName = System.IO.Path.GetFileNameWithoutExtension(csName);
                    string csDestination = "ANP_SWEEPS_" + csName.ToUpper();
                    // Each of the two layers is created when missing; otherwise it goes through
                    // ClearExTr before the new entities are added.
                    if (!AnpLayerMng.ExistTr(csDestination))
                    {
                        AnpLayerMng.CreateTransaction(csDestination, true, null, false, out ObjectId oId);
                        cIds.Add(oId);
                    }
                    else
                    {
                        AnpLayerMng.ClearExTr(csDestination);
                    }

                    string csSweepsCenter = "ANP_ST_CENTER_" + csName.ToUpper();
                    if (!AnpLayerMng.ExistTr(csSweepsCenter))
                    {
                        AnpLayerMng.CreateTransaction(csSweepsCenter, true, null, false, out ObjectId oId);
                    }
                    else
                    {
                        AnpLayerMng.ClearExTr(csSweepsCenter);
                    }
                    ObjectId oPId = ObjectId.Null;
                    string pattern = @"\d+$";
                    for (int i = 1; i <= data.Parts.Count; i++)
                    {
                        // Only parts whose names end in digits are placed, with the number raised
                        // by one for the block label, e.g. Scan_007 gives label 8; a part named
                        // Scan gets neither block nor point.
                        if (int.TryParse(System.Text.RegularExpressions.Regex.Match(data.Parts[i-1].Name, pattern).Value, out int n)){
                            n++;

                            Point3d pt = new Point3d(data.Parts[i-1].Sweep.X, data.Parts[i-1].Sweep.Y, data.Parts[i-1].Sweep.Z);
                            if (!AnpCloudPointsMng.AddSweepBlockTransaction(pt,n.ToString(),csDestination, 1.0))
                            {
                                // The message reports the part's 1-based position i, not the block
                                // label n.
                                AnpPromptMng.WriteMessage("Failed add sweep block n: " + (i).ToString());
                            }
                            // The center point is drawn even when the block insert failed.
                            AnpPromptMng.DrawPointTransaction(pt, csSweepsCenter, out oPId);
                        }
                    }

                    // After the sweeps are placed, every point cloud entity of the two listed
                    // types is deleted from the drawing.
                    if(!AnpPromptMng.GetEntitiesIdByTypeTr("ACDBPOINTCLOUDEX,ACDBPOINTCLOUD", out ObjectId[] pids)) AnpPromptMng.WriteMessage("\nno clouds.");

                    foreach (var id in pids)
                    {
                        AnpPromptMng.DeleteEntityTr(id);
                    }
                    AnpTransactionMng.StopTransaction();
                }

                // With showDlg false the method ends after drawing, with no dialog and no zoom.
                if (showDlg)
                {
                    Program.DoShowCloudsSweepsDlg(data);
                    if (nCountEnts == 0) AnpPromptMng.ZoomExtents();
                }
                return true;
            }
            catch (System.Exception) { AnpTransactionMng.RollbackTransaction(); return false; }
            finally { Program.AnpProgressBar.Close(); }
        }

    }
}
