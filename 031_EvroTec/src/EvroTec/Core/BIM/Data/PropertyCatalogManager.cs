using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Centralizza il catalogo dei parametri dei BIM Object (#4).
    /// Single source of truth: <c>PropertyCatalog.json</c> (locale, stato esterno alla DLL).
    /// Edit a caldo: PropertyManager ri-invoca <see cref="Reload"/> prima di costruire
    /// la palette, quindi modifiche al JSON sono visibili al riavvio AutoCAD senza
    /// ricompilazione della DLL.
    ///
    /// Override path: variabile d'ambiente EVROTEC_PROPERTY_CATALOG_PATH (utile per test
    /// in altre sedi). Fallback: %CommonAppData%\EvroTec\PropertyCatalog.json.
    /// </summary>
    public static class PropertyCatalogManager
    {
        /// <summary>
        /// Setting this variable to a path that exists makes it win over the default; a value
        /// naming a missing file is ignored and the default path is used.
        /// </summary>
        private const string EnvOverrideVar = "EVROTEC_PROPERTY_CATALOG_PATH";
        private const string DefaultFileName = "PropertyCatalog.json";

        /// <summary>
        /// Null means not loaded yet; after any Load it is a list, possibly empty, so the public
        /// readers can use it with the null-forgiving operator.
        /// </summary>
        private static List<PropertyCatalogEntry>? _cache;
        private static string? _loadedFromPath;

        // Seed usato se il file non esiste (al primo avvio o dopo install pulito)
        // per garantire autocontenimento
        // — PropertyManager mostra la palette anche senza un PropertyCatalog.json pre-esistente.
        private const string DefaultSeedJson = """
[
  {
    "keyConvention": "Acustico.Rw",
    "discipline": "Acustica",
    "kind": "Real",
    "displayLabel": "Indice di valutazione del potere fonoisolante (Rw)",
    "udM": "dB",
    "minValue": 20,
    "maxValue": 70,
    "helpText": "Rw apparente della partizione, secondo UNI EN ISO 717-1. Letto da AcusticSolverKernel."
  },
  {
    "keyConvention": "Acustico.Lnw",
    "discipline": "Acustica",
    "kind": "Real",
    "displayLabel": "Livello di rumore da calpestio (L'nw)",
    "udM": "dB",
    "minValue": 30,
    "maxValue": 90,
    "helpText": "Rilevante solo per Floor/Ceiling. Secondo UNI EN ISO 717-2."
  },
  {
    "keyConvention": "Computo.PrezziarioCode",
    "discipline": "Computo",
    "kind": "Text",
    "displayLabel": "Codice prezziario",
    "udM": "\u2014",
    "helpText": "Codice della voce nel prezziario regionale di riferimento. Letto da BimQuantityExtractor (priorit\u00e0 2, modalit\u00e0 Revit)."
  },
  {
    "keyConvention": "Computo.WbsNodeId",
    "discipline": "Computo",
    "kind": "Text",
    "displayLabel": "Nodo WBS",
    "udM": "\u2014",
    "helpText": "Id del nodo WbsManager a cui imputare la voce. Se assente, fallback su WbsManager.SuggestNode."
  },
  {
    "keyConvention": "Computo.UnitPrice",
    "discipline": "Computo",
    "kind": "Real",
    "displayLabel": "Prezzo unitario",
    "udM": "\u20ac",
    "minValue": 0,
    "helpText": "Override del prezzo unitario di listino, se il Tipo ha un prezzo negoziato specifico."
  }
]
""";

        /// <summary>
        /// Case-insensitive names let the camelCase keys in the file bind to the entry properties,
        /// and enums such as "kind" are read as strings like "Real" or "Text".
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new()
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>Carica il catalogo se non già in cache. Idempotente tra chiamate.</summary>
        public static void EnsureLoaded()
        {
            // An empty list counts as loaded, so a failed or missing catalogue is not retried
            // until Reload is called.
            if (_cache != null) return;
            Load();
        }

        /// <summary>Forza rilettura dal JSON. Da usare prima di costruire la palette per
        /// recepire eventuali modifiche al file senza riavvio AutoCAD.</summary>
        public static void Reload()
        {
            // Both fields are cleared first so that a failed read leaves LoadedFromPath null and
            // does not keep the previous file's path.
            _cache = null;
            _loadedFromPath = null;
            Load();
        }

        private static void Load()
        {
            // ResolvePath never returns null as written, so the null check below is only
            // defensive.
            string? path = ResolvePath();

            // Se non c'è override e il file di default non esiste, lo creiamo col seed
            // hardcoded — così PropertyManager.Open mostra sempre la palette con i 5
            // campi canonici (Rw, L'nw, PrezziarioCode, WbsNodeId, UnitPrice) anche su
            // workstation fresche. L'utente può poi editare il JSON senza ricompilazione.
            if (string.Equals(path, DefaultPath(), StringComparison.OrdinalIgnoreCase))
                TrySeedDefaultCatalogIfMissing();

            // Any read or parse failure, such as bad JSON or a locked file, gives an empty
            // catalogue instead of an exception, and LoadedFromPath stays null.
            try
            {
                if (path == null || !File.Exists(path))
                {
                    _cache = new List<PropertyCatalogEntry>();
                    return;
                }

                var json = File.ReadAllText(path);
                // A JSON literal null gives a null result, which is replaced by an empty list.
                _cache = JsonSerializer.Deserialize<List<PropertyCatalogEntry>>(json, JsonOpts)
                         ?? new List<PropertyCatalogEntry>();
                _loadedFromPath = path;
            }
            catch (Exception)
            {
                _cache = new List<PropertyCatalogEntry>();
            }
        }

        private static void TrySeedDefaultCatalogIfMissing()
        {
            string defaultPath = DefaultPath();
            // An existing file is never overwritten, so edits made by the user survive restarts.
            if (File.Exists(defaultPath)) return;
            try
            {
                string? dir = Path.GetDirectoryName(defaultPath);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                // The seed is only written at the default path, never at the override path.
                File.WriteAllText(defaultPath, DefaultSeedJson, global::System.Text.Encoding.UTF8);
            }
            catch (Exception)
            {
                // Scrittura fallita (CommonAppData non writable) → il catalogo resta vuoto.
            }
        }

        private static string? ResolvePath()
        {
            string? env = Environment.GetEnvironmentVariable(EnvOverrideVar);
            // The override must name an existing file; the check is against the file itself, not
            // its folder.
            if (!string.IsNullOrWhiteSpace(env) && File.Exists(env)) return env;
            return DefaultPath();
        }

        private static string DefaultPath()
        {
            string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The default file is CommonApplicationData\EvroTec\PropertyCatalog.json.
            return Path.Combine(common, "EvroTec", DefaultFileName);
        }

        /// <summary>Path del file effettivamente caricato (diagnostica). null se nessun file.</summary>
        public static string? LoadedFromPath => _loadedFromPath;

        /// <summary>Tutte le voci del catalogo, ordine di caricamento.</summary>
        public static IReadOnlyList<PropertyCatalogEntry> GetAll()
        {
            EnsureLoaded();
            return _cache!;
        }

        /// <summary>Voci di una disciplina, case-insensitive ("Acustica", "Computo", ...).</summary>
        public static IReadOnlyList<PropertyCatalogEntry> GetByDiscipline(string discipline)
        {
            EnsureLoaded();
            // This returns a new list on each call, so callers may change it without touching the
            // cache.
            return _cache!.Where(e => string.Equals(e.Discipline, discipline, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Trova una voce per keyConvention. null se non esiste.</summary>
        public static PropertyCatalogEntry? Find(string keyConvention)
        {
            EnsureLoaded();
            // If two entries share a key that differs only in case, the first one in file order
            // wins.
            return _cache!.FirstOrDefault(e => string.Equals(e.KeyConvention, keyConvention, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Tutte le discipline distinte presenti nel catalogo, ordine alfabetico.</summary>
        public static IReadOnlyList<string> GetDisciplines()
        {
            EnsureLoaded();
            // Blank disciplines are left out, and names that differ only in case count as one,
            // keeping the first spelling seen.
            return _cache!.Select(e => e.Discipline)
                          .Where(d => !string.IsNullOrWhiteSpace(d))
                          .Distinct(StringComparer.OrdinalIgnoreCase)
                          .OrderBy(d => d, StringComparer.OrdinalIgnoreCase)
                          .ToList();
        }
    }
}
