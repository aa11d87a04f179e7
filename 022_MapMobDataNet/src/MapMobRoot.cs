/*
 * Loads project JSON into MapMobRoot, or into the VA model, with converters that pick the concrete
 * entity class from a name member. It also converts VA data to the main model, writes projects
 * back as JSON or as a GeoJSON FeatureCollection, and unpacks zip archives while reporting the
 * .anls file inside. The load, save, export and merge methods of the static MapMobDataMngr catch
 * exceptions, store the message in the shared LastError property and return null or false, so a
 * caller must read LastError right after a failed call. ExtractAnlz reports failure through a
 * MobStatus.Result instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MapMobData.Net.Entities;
using System.IO.Compression;

namespace MapMobData.Net
{
    public class MapMobRoot
    {
        public MapMobProject Project { get; set; }
        /// <summary>
        /// Overwritten by ExportGeoJson, JsonSerializeData and MergeVA before output.
        /// </summary>
        public string Version { get; set; } = "";
    }

    /// <summary>
    /// Used by LoadData for every DbBase-typed value: it loads the whole JSON object, chooses the
    /// concrete class from its EntityName member, then lets the serializer fill that instance.
    /// </summary>
    public class EntityConverter : JsonConverter
    {
        public override bool CanConvert(System.Type objectType)
        {
            return typeof(DbBase).IsAssignableFrom(objectType);

        }

        public override object? ReadJson(JsonReader reader, System.Type objectType, object? existingValue, JsonSerializer serializer)
        {
            DbBase entity = null;
            JObject jObject = JObject.Load(reader);
            // A missing EntityName casts to null and falls to default like an unknown name; both
            // "polyline" and "polygon" produce a Polyline.
            switch ((string)jObject["EntityName"])
            {
                case "point":
                    entity = new Point();
                    break;
                case "polyline":
                    entity = new Polyline();
                    break;
                case "polygon":
                    entity = new Polyline();
                    break;
                case "layer":
                    entity = new Layer();
                    break;
                case "surveyCode":
                    entity = new DbSurveyCode();
                    break;
                case "jsonForm":
                    entity = new DbJsonForm();
                    break;
                default:
                    // An unrecognised object deserializes to null instead of throwing.
                    return null;
            }

            // The JObject has already consumed the reader, so a fresh reader over it is needed to
            // populate the chosen instance.
            serializer.Populate(jObject.CreateReader(), entity);
            return entity;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
        }
    }


    /// <summary>
    /// Same scheme for the VA model, keyed on the lower-case "entity" member; it knows points,
    /// polylines, polygons and layers but no survey codes or JSON forms.
    /// </summary>
    public class EntityConverterVA : JsonConverter
    {
        public override bool CanConvert(System.Type objectType)
        {
            return typeof(EntitiesVA.Entity).IsAssignableFrom(objectType);

        }

        public override object? ReadJson(JsonReader reader, System.Type objectType, object? existingValue, JsonSerializer serializer)
        {
            EntitiesVA.Entity entity = null;
            JObject jObject = JObject.Load(reader);
            switch ((string)jObject["entity"])
            {
                case "point":
                    entity = new EntitiesVA.Point();
                    break;
                case "polyline":
                    entity = new EntitiesVA.Polyline();
                    break;
                case "polygon":
                    entity = new EntitiesVA.Polyline();
                    break;
                case "layer":
                    entity = new EntitiesVA.Layer();
                    break;
                default:
                    return null;
            }

            serializer.Populate(jObject.CreateReader(), entity);
            return entity;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
        }
    }


    public class MapMobDataMngr
    {

        /// <summary>
        /// Static and shared by every caller; it is only set on failure and never cleared, so an
        /// old message can remain after a later success.
        /// </summary>
        public static string LastError { get; set; }

        /// <summary>
        /// Collects each entity's layer name, appends the two default layers for the handle and
        /// removes duplicates. With entities on A, A and B and a null handle, the result holds A,
        /// B, MOB-1-PNT and MOB-1-POLY.
        /// </summary>
        public static List<string> GetLayers(MapMobRoot cRoot, string csHandle)
        {
            if (string.IsNullOrEmpty(csHandle)) csHandle = "1";

            List<Entity> cEnts = cRoot.Project.Entities;
            List<string> cLayers = new List<string>();
            foreach (Entity cEnt in cEnts)
            {
                string csLayer = cEnt.LayerName;
                cLayers.Add(csLayer);                   
            }

            cLayers.Add(string.Format("MOB-{0}-PNT", csHandle));
            cLayers.Add(string.Format("MOB-{0}-POLY", csHandle));
            cLayers = cLayers.Distinct().ToList();
            return cLayers;
        }

        /// <summary>
        /// Reads the whole file into memory and deserializes it with EntityConverter;
        /// TypeNameHandling.None means any $type metadata in the file is not used to choose
        /// classes. Any failure, including a missing file, yields null with the message in
        /// LastError.
        /// </summary>
        public static MapMobRoot LoadData(string csFile)
        {
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
                settings.Converters.Add(new EntityConverter());
                string s = File.ReadAllText(csFile);
                MapMobRoot cLayerRoot = Newtonsoft.Json.JsonConvert.DeserializeObject<MapMobRoot>(s, settings);
                return cLayerRoot;
            }
            catch (Exception e)
            {
                MapMobDataMngr.LastError = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Works like LoadData but targets MapMobRootVA with EntityConverterVA; MergeVA converts
        /// such a result into a MapMobRoot.
        /// </summary>
        public static VA.MapMobRootVA LoadDataVA(string csFile)
        {
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
                settings.Converters.Add(new EntityConverterVA());
                string s = File.ReadAllText(csFile);
                VA.MapMobRootVA cLayerRoot = Newtonsoft.Json.JsonConvert.DeserializeObject<VA.MapMobRootVA>(s, settings);
                return cLayerRoot;
            }
            catch (Exception e)
            {
                MapMobDataMngr.LastError = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Appends one Feature to csDataOut; n counts the features already written and decides
        /// whether a separating comma is needed. Coordinates are written Y first, then X, with six
        /// decimals in invariant culture so the decimal separator is a dot.
        /// </summary>
        private static bool ExportGeoJsonPoint(ref string csDataOut, Point cEnt, int n)
        {
            if (n > 0) csDataOut += ",\n";
            csDataOut += "{\"type\": \"Feature\",\n";
            csDataOut += "\"geometry\": {\n";
            csDataOut += "\"type\": \"Point\",\n";
            csDataOut += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"coordinates\": [{0:F6}, {1:F6}]\n", cEnt.Y, cEnt.X);
            csDataOut += "},\n";
            csDataOut += "\"properties\": {\n";        
            csDataOut += string.Format("\"name\": \"{0}\"\n", cEnt.Name);
            csDataOut += "}\n}";

            return true;
        }

        /// <summary>
        /// Appends one Feature for a polyline: a closed one becomes a Polygon whose coordinates are
        /// wrapped in one extra ring array, an open one a LineString. A closed polyline with three
        /// vertices yields coordinates [[ [y,x], [y,x], [y,x] ]].
        /// </summary>
        private static bool ExportGeoJsonPolyline(ref string csDataOut, Polyline cEnt, int n)
        {
            if (n > 0) csDataOut += ",\n";

            csDataOut += "{\"type\": \"Feature\",\n";
            csDataOut += "\"geometry\": {\n";

            if (cEnt.Closed)
                csDataOut += "\"type\": \"Polygon\",\n";
            else
                csDataOut += "\"type\": \"LineString\",\n";

            csDataOut += string.Format("\"coordinates\": [\n");

            if (cEnt.Closed) csDataOut += string.Format("[\n");

            int i = 0;
            foreach (Point p in cEnt.Points)
            {
                // The comma goes before every vertex except the first, keeping the array valid.
                if (i > 0) csDataOut += ",";
                csDataOut += string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0:F6}, {1:F6}]\n", p.Y, p.X);
                i++;
            }

            if (cEnt.Closed) csDataOut += string.Format("]\n");

            csDataOut += "]\n},\n";

            csDataOut += "\"properties\": {\n";
            // The id is 1-based and follows the feature's position in the collection.
            csDataOut += string.Format("\"id\":{0},\n", (n + 1));

            // Colour members are written only when set; every member before line-width ends with a
            // comma, so line-width must stay last.
            if (!string.IsNullOrEmpty(cEnt.StrokeColor))
                csDataOut += string.Format("\"line-color\":\"{0}\",\n", cEnt.StrokeColor);

            if (!string.IsNullOrEmpty(cEnt.FillColor))
                csDataOut += string.Format("\"fill-color\":\"{0}\",\n", cEnt.FillColor);

            csDataOut += string.Format("\"P\": \"{0}\",\n", cEnt.Name);

            // F0 rounds the width to a whole number, so 1.6 is written as 2.
            csDataOut += string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"line-width\":{0:F0}\n", cEnt.StrokeWidth);

            csDataOut += "}\n}";

            return true;
        }

        /// <summary>
        /// Writes the FeatureCollection to csFile chunk by chunk: the header goes out with the
        /// first entity's output, and each later chunk is written per entity. Only Point and
        /// Polyline entities become features; others are skipped without advancing the comma count
        /// n. An empty entity list returns false before the file is created, and the call sets
        /// obj.Version to "1.0" as a side effect.
        /// </summary>
        public static bool ExportGeoJson(MapMobRoot obj, string csFile)
        {
            try
            {

                if (obj.Project.Entities.Count == 0)
                    return false;

                int n = 0;
                obj.Version = "1.0";

                StreamWriter cWriter = new StreamWriter(csFile);
                string csData = "{\n";
                csData += "\"type\": \"FeatureCollection\",";
                csData += "\n";
                csData += "\"features\": ";
                csData += "[";
                csData += "\n";

                foreach (Entity cEnt in obj.Project.Entities)
                {
                    if (cEnt is Point)
                    {
                        ExportGeoJsonPoint(ref csData, cEnt as Point, n);
                        n++;
                    }

                    if (cEnt is Polyline)
                    {
                        ExportGeoJsonPolyline(ref csData, cEnt as Polyline, n);
                        n++;
                    }

                    // After the first iteration this writes only the feature just appended, or
                    // nothing for a skipped entity.
                    cWriter.Write(csData);
                    csData = "";
                }

                csData += "]" + "\n";
                csData += "}" + "\n";
                cWriter.Write(csData);

                cWriter.Close();
                return true;
            }
            catch (Exception e)
            {
                MapMobDataMngr.LastError = e.Message;
                return false;
            }

        }

        /// <summary>
        /// Stamps obj.Version with csVer before serializing and leaves it changed. Null members are
        /// omitted, and the JsonIgnore properties of MapMobProject are not written, so their data
        /// survives only inside XData. Returns an empty string for a null object and null on
        /// failure, with LastError set.
        /// </summary>
        public static string JsonSerializeData(MapMobRoot obj, string csVer = "2.0")
        {
            if (obj == null) return string.Empty;

            try
            {
                obj.Version = csVer;

                return Newtonsoft.Json.JsonConvert.SerializeObject(obj, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                });
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Both empty and null serializer output return false before the file is opened; a file
        /// write error is caught and reported through LastError.
        /// </summary>
        public static bool SaveData(MapMobRoot obj, string csFile, string csVer = "2.0")
        {
            if (obj == null) return false;

            try
            {

                string csData = JsonSerializeData(obj, csVer);
                if(string.IsNullOrEmpty(csData)) return false;

                StreamWriter cWriter = new StreamWriter(csFile);
                cWriter.Write(csData);
                cWriter.Close();

                return true;
            }
            catch (Exception e)
            {
                MapMobDataMngr.LastError = e.Message;
                return false;
            }

        }

        /// <summary>
        /// Builds a new MapMobRoot from the VA model: the project's data string becomes XData,
        /// points copy coordinates and name, and polylines copy their vertices and get a fixed fill
        /// and stroke colour. Layers and any other entity kinds are dropped.
        /// </summary>
        public static MapMobRoot MergeVA(VA.MapMobRootVA cRootVA)
        {
            try
            {
                MapMobRoot cMob = new MapMobRoot();
                cMob.Version = "1.0";
                
                cMob.Project = new MapMobProject();
                cMob.Project.XData = cRootVA.project.data;

                foreach (EntitiesVA.Entity cEnt in cRootVA.project.entities)
                {
                    if (cEnt is EntitiesVA.Point)
                    {
                        EntitiesVA.Point cPtVa = cEnt as EntitiesVA.Point;
                        Entities.Point cPtMb = new Entities.Point();
                        cPtMb.X = cPtVa.x;
                        cPtMb.Y = cPtVa.y;
                        cPtMb.Z = cPtVa.z;
                        cPtMb.Name = cPtVa.name;
                        cMob.Project.Entities.Add(cPtMb);
                    }
                    else if (cEnt is EntitiesVA.Polyline)
                    {
                        EntitiesVA.Polyline cPolyVa = cEnt as EntitiesVA.Polyline;
                        Entities.Polyline cPolyMb = new Entities.Polyline();
                        cPolyMb.FillColor = "#ffff0000";
                        cPolyMb.StrokeColor = "#ffff0000";

                        foreach(EntitiesVA.Vertex cVtx in cPolyVa.points)
                        {
                            // A null vertex ends the copy, so the vertices after it are lost
                            // rather than skipped.
                            if (cVtx == null) break;
                            Entities.Point cPtVtx = new Entities.Point();
                            cPtVtx.X = cVtx.x;
                            cPtVtx.Y = cVtx.y;
                            cPtVtx.Z = cVtx.z;
                            cPolyMb.Points.Add(cPtVtx);
                        }

                        cMob.Project.Entities.Add(cPolyMb);

                    }
                }

                return cMob;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return null;
            }

        }

        /// <summary>
        /// Extracts every zip entry under csDestPath, creating folders as needed and overwriting
        /// existing files. csAnlsPath receives the path of the last entry with a .anls extension
        /// (any case), or stays empty if there is none. Bad input returns INVALID_INPUT, and
        /// exceptions become an ERROR result carrying the exception.
        /// </summary>
        public static Utility.MobStatus.Result ExtractAnlz(FileStream cStream, string csDestPath, out string csAnlsPath)
        {

            csAnlsPath = string.Empty;
            try
            {
                if (cStream == null)
                    return new Utility.MobStatus.Result(Utility.MobStatus.eStatus.INVALID_INPUT);

                if (string.IsNullOrWhiteSpace(csDestPath))
                    return new Utility.MobStatus.Result(Utility.MobStatus.eStatus.INVALID_INPUT);

                // The trailing separator makes csDestPath plus the entry name a path inside the
                // folder, and makes the StartsWith check below compare against a whole folder
                // prefix, so a sibling such as out2 does not match out.
                if(!csDestPath.EndsWith(Path.DirectorySeparatorChar.ToString())) { csDestPath += Path.DirectorySeparatorChar; }

                string csFullDest = Path.GetFullPath(csDestPath);

                using (ZipArchive zip = new ZipArchive(cStream))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (!string.IsNullOrEmpty(entry.FullName))
                        {
                            string csTarget = Path.GetFullPath(csDestPath + entry.FullName);
                            // An entry that resolves outside the destination stops the whole
                            // extraction with INVALID_INPUT; entries extracted before it remain on
                            // disk.
                            if (!csTarget.StartsWith(csFullDest, StringComparison.Ordinal))
                                return new Utility.MobStatus.Result(Utility.MobStatus.eStatus.INVALID_INPUT);

                            if(IsAnls(entry.FullName))
                            {
                                csAnlsPath = csDestPath + entry.FullName;
                            }

                            var filePath = Path.GetDirectoryName(csDestPath + entry.FullName);
                            if (!Directory.Exists(filePath))
                                Directory.CreateDirectory(filePath);
                            
                            // true overwrites existing files; a folder entry (no name) only makes its folder above.
                            if (!string.IsNullOrEmpty(entry.Name))
                                entry.ExtractToFile(csDestPath + entry.FullName, true);
                        }
                    }
                }

                return new Utility.MobStatus.Result();
            }
            catch (Exception e)
            {
                return new Utility.MobStatus.Result(e);
            }
        }

        /// <summary>
        /// The extension is lower-cased before comparing, so data.ANLS also counts; a name with no
        /// extension gives an empty extension and false.
        /// </summary>
        private static bool IsAnls(string csFileName)
        {
            if(string.IsNullOrEmpty(csFileName)) return false;

            if (Path.GetExtension(csFileName).ToLower() == ".anls") return true;
            
            return false;
        }

        /// <summary>
        /// Opens csSourcePath and delegates to the stream overload, closing the file when that
        /// returns; a missing file comes back as an ERROR result, not through LastError.
        /// </summary>
        public static Utility.MobStatus.Result ExtractAnlz(string csSourcePath, string csDestPath, out string csAnlsPath)
        {

            csAnlsPath = string.Empty;

            try
            {
                if (string.IsNullOrWhiteSpace(csSourcePath) || string.IsNullOrWhiteSpace(csDestPath))
                    return new Utility.MobStatus.Result(Utility.MobStatus.eStatus.INVALID_INPUT);

                using (FileStream cStream = File.OpenRead(csSourcePath))
                {
                    return ExtractAnlz(cStream, csDestPath, out csAnlsPath);
                }
            }
            catch (Exception e)
            {
                return new Utility.MobStatus.Result(e);
            }
        }


    }
}
