using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM
{
    /// <summary>
    /// Stili di sezione (profili di montanti e corrimano) salvati nel DWG: un dizionario NOD
    /// "EVROTEC_SECTION_STYLES" con un Xrecord per stile [testo .evrotec del profilo, origine].
    /// </summary>
    public static class SectionStyleRepository
    {
        private const string DICT_KEY = "EVROTEC_SECTION_STYLES";

        private static DBDictionary? OpenDict(Database db, Transaction tr, bool create)
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (nod.Contains(DICT_KEY))
                return (DBDictionary)tr.GetObject(nod.GetAt(DICT_KEY), create ? OpenMode.ForWrite : OpenMode.ForRead);
            if (!create) return null;
            nod.UpgradeOpen();
            var dict = new DBDictionary();
            nod.SetAt(DICT_KEY, dict);
            tr.AddNewlyCreatedDBObject(dict, true);
            return dict;
        }

        /// <summary>Nomi degli stili del disegno.</summary>
        public static List<string> GetStyleNames(Database db, Transaction tr)
            => GetAllProfiles(db, tr).Select(p => p.Name).ToList();

        public static bool Exists(Database db, string name, Transaction tr)
        {
            if (string.IsNullOrEmpty(name)) return false;
            var dict = OpenDict(db, tr, false);
            return dict != null && dict.Contains(name);
        }

        /// <summary>Tutti i profili salvati, in ordine di nome.</summary>
        public static IReadOnlyList<SectionProfile> GetAllProfiles(Database db, Transaction tr)
        {
            var list = new List<SectionProfile>();
            var dict = OpenDict(db, tr, false);
            if (dict == null) return list;
            foreach (DBDictionaryEntry e in dict)
            {
                var p = Read(tr, e.Value);
                if (p != null) list.Add(p);
            }
            return list.OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        public static bool TryGetProfile(Database db, string name, Transaction tr, out SectionProfile profile)
        {
            profile = null!;
            var dict = OpenDict(db, tr, false);
            if (dict == null || string.IsNullOrEmpty(name) || !dict.Contains(name)) return false;
            var p = Read(tr, dict.GetAt(name));
            if (p == null) return false;
            profile = p;
            return true;
        }

        /// <summary>
        /// Carica gli stili di un file .evrotec (quelli con lo stesso nome vengono sovrascritti);
        /// gli errori di lettura finiscono in <paramref name="log"/>. Restituisce quanti stili ha salvato.
        /// </summary>
        public static int LoadFromFile(Database db, string filePath, Transaction tr, List<string> log)
        {
            int saved = 0;
            foreach (var r in EvroTecSectionsParser.ParseFile(filePath))
            {
                if (!r.Success) { log?.Add($"riga {r.LineNumber}: {r.ErrorMessage}"); continue; }
                Save(db, tr, r.Profile);
                log?.Add($"stile '{r.Profile.Name}' caricato");
                saved++;
            }
            return saved;
        }

        /// <summary>Crea (o sostituisce) lo stile dai vertici e bulge della polilinea.</summary>
        public static SectionProfile DefineFromPolyline(Database db, string name, string description, Polyline poly, Transaction tr)
        {
            var verts = new List<ProfileVertex>(poly.NumberOfVertices);
            for (int i = 0; i < poly.NumberOfVertices; i++)
            {
                var pt = poly.GetPoint2dAt(i);
                verts.Add(new ProfileVertex(pt.X, pt.Y, poly.GetBulgeAt(i)));
            }
            var profile = new SectionProfile(name, description, verts.AsReadOnly(), poly.Closed, false, SectionProfileSource.PolylineImported);
            Save(db, tr, profile);
            return profile;
        }

        /// <summary>Cancella gli stili non referenziati; restituisce quanti ne ha tolti.</summary>
        public static int Purge(Database db, Transaction tr, ISet<string> referenced)
        {
            var dict = OpenDict(db, tr, false);
            if (dict == null) return 0;
            var names = new List<string>();
            foreach (DBDictionaryEntry e in dict)
                if (referenced == null || !referenced.Contains(e.Key)) names.Add(e.Key);
            if (names.Count == 0) return 0;
            dict.UpgradeOpen();
            foreach (string n in names)
            {
                tr.GetObject(dict.GetAt(n), OpenMode.ForWrite).Erase();
                dict.Remove(n);
            }
            return names.Count;
        }

        private static void Save(Database db, Transaction tr, SectionProfile profile)
        {
            var dict = OpenDict(db, tr, true)!;
            var data = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, EvroTecSectionsParser.Serialize(new[] { profile })),
                new TypedValue((int)DxfCode.Int16, (short)profile.Source));
            if (dict.Contains(profile.Name))
            {
                var xr = (Xrecord)tr.GetObject(dict.GetAt(profile.Name), OpenMode.ForWrite);
                xr.Data = data;
            }
            else
            {
                var xr = new Xrecord { Data = data };
                dict.SetAt(profile.Name, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
        }

        private static SectionProfile? Read(Transaction tr, ObjectId id)
        {
            if (tr.GetObject(id, OpenMode.ForRead) is not Xrecord xr || xr.Data == null) return null;
            var values = xr.Data.AsArray();
            if (values.Length < 2 || values[0].Value is not string text) return null;
            var source = (SectionProfileSource)Convert.ToInt32(values[1].Value);
            var parsed = EvroTecSectionsParser.ParseContent(text).FirstOrDefault(r => r.Success)?.Profile;
            if (parsed == null) return null;
            return parsed.Type == SectionProfileType.Circle
                ? new SectionProfile(parsed.Name, parsed.Description, parsed.Radius, source)
                : new SectionProfile(parsed.Name, parsed.Description, parsed.Vertices, parsed.Closed, parsed.IsParametricHeight, source);
        }
    }
}
