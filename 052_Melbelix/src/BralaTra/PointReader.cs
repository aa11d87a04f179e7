/*
 * Turns a point file into an AutoCAD point cloud. XYZtoRCP converts a .ply file to text when
 * needed, hands the text to an external converter that writes a .las file, then hands that to a
 * second converter that writes an .rcp file beside it. AttachClouds then inserts the cloud in
 * model space on its own layer. Both converters run through LaunchProcessWait, which by default
 * blocks until the child exits and fails if the child writes anything to stderr. The layer and
 * entity helpers work inside a transaction that the caller opens and commits, and LastError
 * carries a failure message from DoLas57ToRcp back to XYZtoRCP.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace BralaTra
{
    public class PointReader
    {
        /// <summary>
        /// Only DoLas57ToRcp sets this, and only when it fails; it is never cleared, so after a
        /// success it still holds the previous failure message.
        /// </summary>
        public static string LastError { get; private set; }

        /// <summary>
        /// Convert Xyz file to las
        /// </summary>
        /// <param name="csFileXYZ">Xyz file name</param>
        /// <param name="csFileLAS">Las file name</param>
        /// <returns>True if no error</returns>
        public static bool FromXyzToLAS(string csFileXYZ, string csFileLAS)
        {
            try
            {
                // Empty names give false rather than an exception, so callers that test the result
                // must handle both.
                if (string.IsNullOrEmpty(csFileXYZ) || string.IsNullOrEmpty(csFileLAS))
                    return false;

                // Deleting the target first means the File.Exists check below reflects only this
                // run's output, not a leftover file.
                if (File.Exists(csFileLAS))
                    File.Delete(csFileLAS);

                // A bare file name such as "a.xyz" has an empty directory part and is rejected
                // here.
                if (string.IsNullOrEmpty(Path.GetDirectoryName(csFileXYZ)))
                    throw new Exception("Invalid directory for XYZ file.");

                string csParamExe = @"C:\Melbelix Group\converter\cc\CloudCompare.exe"; 
                // The target path is wrapped in single quotes inside the double quotes, so paths
                // with spaces reach the converter as one argument.
                string csCommmandLine = $"-SILENT -O \"{csFileXYZ}\" -C_EXPORT_FMT LAS -SAVE_CLOUDS FILE \"'{csFileLAS}'\"";

                LaunchProcessWait(Path.GetDirectoryName(csParamExe), csParamExe, csCommmandLine, out _, out _);

                // The converter's exit code is not read; success is judged only by whether the
                // .las file now exists.
                if (!File.Exists(csFileLAS))
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown just above, is rewrapped with a "Error
                // in FromXyzToLAS:" prefix and only the inner message is kept.
                throw new Exception("Error in FromXyzToLAS: " + ex.Message);
            }
        }

        public static void XYZtoRCP(string csXYZFileName, bool bAttachCloud = true, double dMin = 0.0, double dMax = 0.0, int nSimpl = 0)
        {
            try
            {
                var inputPath = csXYZFileName; 
                // The comparison is case-sensitive, so only a lowercase ".ply" extension triggers
                // the conversion; any other file is passed on as XYZ text.
                if (Path.GetExtension(inputPath) == ".ply") {
                    // Writes space-separated values with six decimals and no header line, swapping
                    // Z-up to Y-up and flipping the cloud upside down.
                    var c = new PlyToXyzConverter { Separator = ' ', Decimals = 6, WriteHeader = false, Axes = AxisConversion.ZUpToYUp, FlipUpsideDown = true }; 
                    c.Progress += (done, total) => Console.WriteLine($"{done}/{total}"); 
                    // The text file replaces the extension in the same folder, so "scan.ply"
                    // becomes "scan.txt", overwriting any file of that name.
                    var outputPath = Path.ChangeExtension(inputPath, "txt"); 
                    c.Convert(inputPath, outputPath); 
                    inputPath = outputPath;
                }
                // Spaces become underscores in the cloud name. Example: "C:\data\my room.txt"
                // gives "my_room", so the LAS file is "C:\data\my_room.las".
                var csNameClould = Path.GetFileNameWithoutExtension(inputPath).Replace(" ", "_");
                var csFilelas = Path.Combine(Path.GetDirectoryName(inputPath), csNameClould + ".las");

                if (File.Exists(csFilelas))
                    File.Delete(csFilelas);

                if (!FromXyzToLAS(inputPath, csFilelas)) 
                    throw new Exception("Error on get las");

                // This path keeps any spaces, so for "my room.txt" it is "my room.rcp", while the
                // converter's output is checked and attached under the underscored LAS name.
                var csOutputFileRet = Path.ChangeExtension(inputPath, "rcp");

                if (File.Exists(csOutputFileRet))
                    File.Delete(csOutputFileRet);

                // DoLas57ToRcp reports failure by returning false and filling LastError, which is
                // raised here as the exception message.
                if (DoLas57ToRcp(csFilelas))
                {
                    csFilelas = Path.ChangeExtension(csFilelas, "rcp");

                    // The cloud goes at the world origin with the default layer, unit scale and no
                    // rotation.
                    if (bAttachCloud)
                        if (!AttachClouds(csFilelas, Point3d.Origin, out _))
                            throw new Exception("Error on attach cloud");
                }
                else
                    throw new Exception(LastError);
            }
            catch (Exception ex)
            {
                // The exception is rethrown as a plain Exception that carries only the message
                // text.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns true or throws; it never returns false. pcId receives the new point cloud
        /// entity's id, or stays Null if anything fails before the attach.
        /// </summary>
        public static bool AttachClouds(string csFileName, Point3d cPosition, out ObjectId pcId, string csLayer = "ANP_CLOUD", double dScale = 1, double dRot = 0)
        {
            pcId = ObjectId.Null;

            try
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database cCurDB = doc.Database;
                Editor ed = doc.Editor;

                // Locking the document is needed to change its database when the call does not
                // come from a command running in that document.
                using (doc.LockDocument()) 
                {
                    using (Transaction tr = cCurDB.TransactionManager.StartTransaction())
                    {
                        ObjectId layerId = ObjectId.Null;

                        // A missing layer is created switched on with no colour; an existing one
                        // is only looked up, so its current settings are left unchanged.
                        if (!ExistOneTr(cCurDB, tr, csLayer))
                            CreateOneTr(cCurDB, tr, csLayer, true, null, false , out layerId);
                        else
                            if (!GetLayerFromNameOneTr(cCurDB, tr, csLayer, out layerId))
                                throw new Exception("Error on get layer");

                        SymbolUtilityServices.GetBlockModelSpaceId(cCurDB);
                        // The attach call adds the entity to the database itself; it is then
                        // opened for write in this transaction only to change its layer.
                        pcId = PointCloudEx.AttachPointCloud(csFileName, cPosition, dScale, dRot, cCurDB);

                        var cEnt = GetEntityByIdOneTr(cCurDB, tr, pcId, true);
                        if (cEnt == null)
                            throw new Exception("Error on get cloud entity");

                        cEnt.LayerId = layerId;

                        // Committing inside the lock makes the new layer and the layer change
                        // permanent together; an exception before this point leaves the
                        // transaction uncommitted.
                        tr.Commit();
                    }
                }

                // The visual style switch is queued after the lock and transaction are released.
                SetWireframe(doc);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private static void SetWireframe(Document cDoc)
        {
            string cmd = "_VSCURRENT\n"; // Change visual style;
            cmd += "w\n";                // Set to Wireframe

            // SendStringToExecute queues the keystrokes to run after the current command finishes,
            // without activating the document or echoing the command.
            cDoc.SendStringToExecute(cmd, false, false, false);
        }


        /// <summary>
        /// Returns true whenever the converter launches and writes nothing to stderr; it does not
        /// check that the .rcp file was produced.
        /// </summary>
        public static bool DoLas57ToRcp(string csLase57)
        {
            try
            {
                string csPluginsPath = @"C:\Melbelix Group\Converter\recap\plugins";
                // Output goes to the folder of the input LAS file, so the .rcp is expected beside
                // it under the same base name.
                string csCommmandLine = $"-i \"{csLase57}\" -c \"{csPluginsPath}\" -o \"{Path.GetDirectoryName(csLase57)}\"";

                string csWorkindDir = @"C:\Melbelix Group\converter\recap";
                string csParamExe = @"C:\Melbelix Group\converter\recap\RCPCreator.exe";

                LaunchProcessWait(csWorkindDir, csParamExe, csCommmandLine, out _, out _);

                // After the converter exits, the method waits five seconds and then forces a full
                // garbage collection and finalizer pass before reporting success.
                System.Threading.Thread.Sleep(5 * 1000);

                GC.Collect();
                GC.WaitForPendingFinalizers();

                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// With bWait false the method still reads stdout to the end, so it returns only once the
        /// child closes that stream. Any text on stderr, even a warning, makes the call throw.
        /// </summary>
        public static bool LaunchProcessWait(string csWorkingDirectory, string str, string csCmd, out string output, out string error, bool bWait = true)
        {
            if (string.IsNullOrEmpty(str))
                throw new ArgumentException("The executable path cannot be null or empty.", nameof(str));

            if (string.IsNullOrEmpty(csCmd))
                throw new ArgumentException("The command cannot be null or empty.", nameof(csCmd));

            output = string.Empty;
            error = string.Empty;

            try
            {
                Process p = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        WorkingDirectory = csWorkingDirectory,
                        FileName = str,
                        Arguments = csCmd,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        StandardOutputEncoding = Encoding.UTF8,
                        StandardErrorEncoding = Encoding.UTF8
                    }
                };

                p.Start();

                // Stderr is drained in the background while stdout is read, so neither pipe can
                // fill and block both processes.
                var errTask = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd();
                // Waiting for the stderr task here, after stdout ends, gives both captured streams
                // in full before the exit wait.
                error = errTask.Result;

                if (bWait)
                    p.WaitForExit();

                if (!string.IsNullOrEmpty(error))
                    throw new Exception("LaunchProcessWait error: " + error);

                return true;
            }
            catch (Win32Exception win32Ex) when (win32Ex.NativeErrorCode == 2)
            {
                throw new Exception("LaunchProcessWait error: File not found or inaccessible. Check path: " + str + ". Details: " + win32Ex.Message);
            }
            catch (Exception ex)
            {
                // Catches the stderr exception thrown above, so every failure reaches the caller
                // as a "general exception" message.
                throw new Exception("LaunchProcessWait general exception: " + ex.Message);
            }
        }

        public static bool GetLayerFromNameOneTr(Database cCurDB, Transaction ta, string csLayerName, out ObjectId objectId)
        {
            objectId = ObjectId.Null;
            // Unlike ExistOneTr, an empty name returns false instead of throwing.
            if (string.IsNullOrEmpty(csLayerName))
                return false;

            LayerTable cLayerTable = ta.GetObject(cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
            if (cLayerTable == null)
                throw new Exception("Layer table is null.");

            // This is a linear scan with an exact, case-sensitive comparison on the raw name, with
            // no cleaning of the name.
            foreach (ObjectId layId in cLayerTable)
            {
                LayerTableRecord cLay = (LayerTableRecord)ta.GetObject(layId, OpenMode.ForRead);

                if (cLay.Name == csLayerName)
                {
                    objectId = cLay.ObjectId;
                    return true;
                }
            }

            return false;
        }

        public static bool ExistOneTr(Database cCurDB, Transaction ta, string csLayer)
        {
            if (string.IsNullOrEmpty(csLayer))
                throw new ArgumentException("Layer name cannot be null or empty.", nameof(csLayer));

            try
            {
                LayerTable cLayerTable = ta.GetObject(cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (cLayerTable == null)
                    throw new Exception("Layer table is null.");

                // The raw name is checked, whereas CreateOneTr checks the cleaned name.
                if (cLayerTable.Has(csLayer))
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("ExistOneTr error: " + ex.Message);
            }
        }

        public static Entity GetEntityByIdOneTr(Database cCurDB, Transaction ta, ObjectId cObjectId, bool bWrite = false)
        {
            // Null, invalid or erased ids give null without touching the transaction; so does any
            // object that is not an Entity, through the cast at the end.
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return null;

            try
            {
                DBObject cDBObj = null;
                if (bWrite)
                {
                    cDBObj = ta.GetObject(cObjectId, OpenMode.ForWrite);
                }
                else
                {
                    cDBObj = ta.GetObject(cObjectId, OpenMode.ForRead);
                }

                return cDBObj as Entity;
            }
            catch (Exception ex)
            {
                throw new Exception("GetEntityByIdOneTr error: " + ex.Message);
            }
        }

        /// <summary>
        /// Always returns true unless creation throws. An empty name returns true with cLayerId
        /// left Null.
        /// </summary>
        public static bool CreateOneTr(Database cCurDB, Transaction ta, string csLayer, bool bModify, Color cLayerColor, bool bIsOff, out ObjectId cLayerId)
        {
            cLayerId = ObjectId.Null;

            if (string.IsNullOrEmpty(csLayer))
                return true;

            // The lookup and the new layer both use the cleaned name, so " A:B " is stored and
            // matched as "AB".
            CleanLayerName(csLayer, out string csLayerOut);

            LayerTable cLayerTable = ta.GetObject(cCurDB.LayerTableId, OpenMode.ForRead) as LayerTable;
            if (cLayerTable == null)
                throw new Exception("Layer table is null.");

            //se esiste modifico le proprieta del layer
            if (cLayerTable.Has(csLayerOut))
            {
                foreach (ObjectId layId in cLayerTable)
                {
                    // Each record is opened for write as it is scanned, until the match is found.
                    LayerTableRecord cLay = (LayerTableRecord)ta.GetObject(layId, OpenMode.ForWrite);

                    if (cLay.Name == csLayerOut)
                    {
                        try
                        {
                            cLayerId = cLay.ObjectId;

                            // With bModify false, an existing layer is left untouched and only its
                            // id is returned.
                            if (!bModify)
                                return true;

                            if (cLay.IsOff != bIsOff)
                                cLay.IsOff = bIsOff;

                            // A supplied colour replaces the layer's colour only when that colour
                            // has index 7.
                            if(cLayerColor != null)
                                if (cLay.Color.ColorIndex == 7)
                                    cLay.Color = cLayerColor;

                            if (cLay.IsLocked == true)
                                cLay.IsLocked = false;

                            if (cLay.IsFrozen == true)
                                cLay.IsFrozen = false;

                            break;
                        }
                        catch
                        {
                            // A failure while changing an existing layer is swallowed; cLayerId is
                            // already set, so the caller still gets the layer.
                            break;
                        }
                    }
                }

                return true;
            }
            else //se non esiste lo creo
            {
                try
                {
                    LayerTableRecord cLay = new LayerTableRecord();
                    cLay.Name = csLayerOut;
                    cLay.IsOff = bIsOff;
                    cLay.IsLocked = false;

                    if (cLayerColor != null)
                        cLay.Color = cLayerColor;

                    // The table was opened for read above, so it must be upgraded to write before
                    // a record can be added.
                    cLayerTable.UpgradeOpen();
                    cLayerTable.Add(cLay);
                    cLayerId = cLay.ObjectId;

                    // Registering the new record with the transaction makes it commit or roll back
                    // along with the caller's transaction.
                    ta.AddNewlyCreatedDBObject(cLay, true);
                }
                catch (Exception ex)
                {
                    throw new Exception("CreateOneTr error: " + ex.Message);
                }
            }

            return true;
        }

        private static void CleanLayerName(string csLayerNameIn, out string csLayerNameOut)
        {
            // Trims the name and strips the listed characters. Example: " Scan<1>:A " trims to
            // "Scan<1>:A", loses "<" and ">" to give "Scan1:A", then loses ":" to give "Scan1A". A
            // name made only of these characters becomes empty.
            csLayerNameOut = string.Empty;

            //pulisco nome layer
            csLayerNameOut = csLayerNameIn.Trim();
            //Non sono caratteri ammessi da AutoCAD nel nomi dei nomi dei layer
            csLayerNameOut = csLayerNameOut.Replace("<", "");
            csLayerNameOut = csLayerNameOut.Replace(">", "");
            csLayerNameOut = csLayerNameOut.Replace("/", "");
            csLayerNameOut = csLayerNameOut.Replace("\\", "");
            csLayerNameOut = csLayerNameOut.Replace("\"", "");
            csLayerNameOut = csLayerNameOut.Replace("\"", "");
            csLayerNameOut = csLayerNameOut.Replace(":", "");
            csLayerNameOut = csLayerNameOut.Replace(";", "");
            csLayerNameOut = csLayerNameOut.Replace("?", "");
            csLayerNameOut = csLayerNameOut.Replace("*", "");
            csLayerNameOut = csLayerNameOut.Replace("|", "");
            csLayerNameOut = csLayerNameOut.Replace(",", "");
            csLayerNameOut = csLayerNameOut.Replace("=", "");
            csLayerNameOut = csLayerNameOut.Replace("`", "");
        }
    }
}
