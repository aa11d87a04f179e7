/*
 * Declares data shapes for 3D objects: a byte attachment, a GLB path, project and object ids,
 * position, size, scale and rotation as AnMt3D triples, a lock flag and an AutoCAD block id. It
 * also declares a server reply, plus AnMtClassifyMngr, which keeps named lists of values in memory
 * and persists them as JSON. The manager loads its file or seeds defaults in Init, and RemoveItem
 * and Update write the whole list back after each change.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices.PreferencesFiles;

using System.Drawing;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;


using ZenriTra;
using Analist.SlamImport;
using Autodesk.AutoCAD.Windows.Data;

namespace ZenriTra.Class.Matterport
{
    public class AnMt3DObject
    {
        public byte[] Attach { get; set; }
        public string GlbFilePath { get; set; }
        public string PrjOidCrypt { get; set; }
        public int PrjOid { get; set; }
        public int Object3DOid { get; set; }
        public AnMt3D Pos { get; set; }
        public AnMt3D Size { get; set; }
        public AnMt3D Scale { get; set; }
        public AnMt3D Rotation { get; set; }
        public bool Lock { get; set; }
        public ObjectId BlockId { get; set; }
    }

    public class AnMt3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public AnMt3D(double dX, double dY, double dZ)
        {
            X = dX;
            Y = dY;
            Z = dZ;
        }
    }

    public class ApiResponse
    {
        public int Status { get; set; }
        public string? StatusMessage { get; set; }
        public int Object3DOid { get; set; }
        public string? Object3DUrl { get; set; }
    }

    /// <summary>
    /// Name is the key the manager looks items up by, and Value starts empty so callers can add to
    /// it without a null check.
    /// </summary>
    public class AnMtClassifyObj
    {
        public string Name { get; set; }
        public List<string> Value { get; set; } = new List<string>();
        public bool Locked { get; set; }
        public bool Selected { get; set; }
    }

    public class AnMtClassifyMngr
    {
        public List<AnMtClassifyObj> Items = new List<AnMtClassifyObj>();

        public void Init()
        {
            // The file has an .xml name but holds JSON, since Load and Save both use JsonConvert.
            string classFilePath = Path.Combine(AnpCommon.LocalAnalistFolderPath, "MtpClass.xml");
            if (File.Exists(classFilePath))
            {
                // A successful load returns early. A missing or unreadable file falls through to
                // the defaults below, which are then saved over it.
                if (Load(classFilePath))
                {
                    return;
                }
            }
            AnMtClassifyObj tipoClass = new AnMtClassifyObj()
            {
                Name = "TYPE",
            };
            tipoClass.Value.Add("FISH"); tipoClass.Value.Add("BEVERAGE"); tipoClass.Value.Add("VEGETABLES");
            Items.Add(tipoClass);
            AnMtClassifyObj scaffaleClass = new AnMtClassifyObj()
            {
                Name = "SHELF",
            };
            scaffaleClass.Value.Add("2D"); scaffaleClass.Value.Add("3D"); scaffaleClass.Value.Add("4D");
            Items.Add(scaffaleClass);
            Save(classFilePath);
        }
        public bool Load(string csPath)
        {
            try
            {
                // Items is emptied before reading, so a failed read leaves an empty list, which
                // Init then replaces with the defaults.
                Items.Clear();
                string json = File.ReadAllText(csPath);
                Items = JsonConvert.DeserializeObject<List<AnMtClassifyObj>>(json);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool DoSave()
        {
            string classFilePath = Path.Combine(AnpCommon.LocalAnalistFolderPath, "MtpClass.xml");
            return Save(classFilePath);
        }
        public bool Save(string csFile)
        {
            try
            {
                string json = JsonConvert.SerializeObject(Items);
                // StreamWriter truncates any existing file, so the whole list replaces the saved
                // contents.
                StreamWriter sw = new StreamWriter(csFile);
                sw.Write(json);
                sw.Close();
                return true;
            }
            catch (System.Exception ex)
            {
                // The exception is dropped, and only false reaches the caller.
                string excp = ex.Message;
                return false;
            }
        }
        public List<string> GetValue(string csKey)
        {
            // Find returns the first item whose name matches exactly and case-sensitively. An
            // unknown key gives null rather than an empty list.
            AnMtClassifyObj item = Items.Find(o => o.Name == csKey);
            if (item == null)
            {
                return null;
            }
            return item.Value;
        }

        /// <summary>
        /// Removes by name and returns the save result, so true means the item was removed and the
        /// file rewritten.
        /// </summary>
        internal bool RemoveItem(string csKey)
        {
            if (string.IsNullOrEmpty(csKey))
            {
                return false;
            }
            AnMtClassifyObj item = Items.Find(o => o.Name == csKey);
            if (item == null)
            {
                return false;
            }
            Items.Remove(item);
            return DoSave();
        }

        internal void Update(AnMtClassifyObj cClassObj)
        {
            // Only an existing name is replaced, and an unknown one is ignored without saving. The
            // replacement is appended, so the item moves to the end of the list.
            AnMtClassifyObj item = Items.Find(o => o.Name == cClassObj.Name);
            if (item == null)
            {
                return;
            }
            Items.Remove(item);
            Items.Add(cClassObj);
            DoSave();
        }
    }

    public class AnMtSyncMngr
    {
        public static bool UploadBlock()
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
