/*
 * Resolves the measurement profile, rule values and currency that apply to a drawing by layering
 * three sources: a built-in profile, a per-user JSON file, and a JSON string stored inside the
 * drawing itself. Reads go through LoadGlobalSettings and LoadProjectSettings, which keep the last
 * result in static fields so repeated queries skip the disk and the drawing database. Writes build
 * a modified copy of the current record with a with-expression and persist it through
 * SaveGlobalSettings or SaveProjectSettings. Rule overrides are merged field by field, project
 * over global over built-in, while currency comes from the first layer that sets one. Load and
 * save errors are swallowed, so callers get defaults or an unchanged store instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// Gestisce la persistenza delle configurazioni di computo (profili di misura,
    /// override dei parametri, valuta). Supporta override a 3 livelli:
    /// Built-in → Globale (per-utente) → Progetto (per .dwg).
    /// </summary>
    public class MeasurementProfileManager
    {
        // === Cache in-memory (evita letture disco ripetute) ===
        private static GlobalComputeSettings? _globalCache;
        /// <summary>
        /// The project cache holds one drawing at a time: _projectCacheDb names the Database whose
        /// settings sit in _projectCache. A null _projectCache paired with a non-null
        /// _projectCacheDb means that drawing was read and has no usable settings.
        /// </summary>
        private static Database? _projectCacheDb;
        private static ProjectComputeSettings? _projectCache;

        // === Percorsi ===
        private static readonly string GlobalSettingsDir =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EvroTec");
        /// <summary>
        /// Resolves under the current user's roaming application data folder, so every drawing
        /// opened by that user shares this one file.
        /// </summary>
        private static readonly string GlobalSettingsPath =
            Path.Combine(GlobalSettingsDir, "compute-settings.json");

        /// <summary>
        /// Shared by the file and Xrecord paths, so both stores use the same JSON shape: enums are
        /// written as their names, and property matching on read ignores case.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        };

        // ============================================================
        // PUBLIC API
        // ============================================================

        /// <summary>
        /// Risolve il profilo effettivo (built-in + override globale + override progetto).
        /// </summary>
        public static MeasurementProfile GetEffectiveProfile(Database db)
        {
            var global = LoadGlobalSettings();
            var project = LoadProjectSettings(db);

            // A project record with a null ProfileId defers to the global choice, whose default is
            // "ITA".
            var profileId = project?.ProfileId ?? global.ProfileId;
            // An id read from the file or drawing that is not a built-in key falls back to
            // MeasurementProfile.Italy instead of failing.
            if (!MeasurementProfile.BuiltIn.TryGetValue(profileId, out var profile))
                profile = MeasurementProfile.Italy;

            // Overrides are applied in this order so that a field set at project level wins over
            // the same field set globally, and a field neither layer sets keeps the profile value.
            var effectiveRules = profile.Rules;
            if (global.RulesOverride != null)
                effectiveRules = MergeRules(effectiveRules, global.RulesOverride);
            if (project?.RulesOverride != null)
                effectiveRules = MergeRules(effectiveRules, project.RulesOverride);

            // The result carries only the merged rules; currency overrides are not applied here
            // but in GetEffectiveCurrency.
            return profile.WithRules(effectiveRules);
        }

        /// <summary>Ottiene solo le regole di misura effettive.</summary>
        public static MeasurementRules GetEffectiveRules(Database db) =>
            GetEffectiveProfile(db).Rules;

        /// <summary>Ottiene il sistema di unità effettivo.</summary>
        public static UnitSystem GetEffectiveUnitSystem(Database db) =>
            GetEffectiveProfile(db).Units;

        /// <summary>Ottiene la valuta effettiva (priorità: progetto → globale → profilo).</summary>
        public static CurrencyCode GetEffectiveCurrency(Database db)
        {
            // Progetto
            var project = LoadProjectSettings(db);
            // When the drawing has no settings, project is null and the comparison with true is
            // false, so the lookup moves on to the global layer.
            if (project?.CurrencyOverride.HasValue == true)
                return project.CurrencyOverride.Value;

            // Globale
            var global = LoadGlobalSettings();
            // Reaching the profile layer calls GetEffectiveProfile, which loads both settings
            // again; the caches make those repeated loads cheap.
            if (global.CurrencyOverride.HasValue)
                return global.CurrencyOverride.Value;

            // Profilo
            return GetEffectiveProfile(db).Currency;
        }

        /// <summary>Restituisce la lista dei profili built-in disponibili.</summary>
        public static IReadOnlyDictionary<string, MeasurementProfile> GetAvailableProfiles() =>
            MeasurementProfile.BuiltIn;

        /// <summary>Imposta il profilo GLOBALE (per-utente, tutti i progetti).</summary>
        public static void SetGlobalProfile(string profileId)
        {
            // Validating before loading means an unknown id throws without touching the stored
            // file, and the message lists the accepted keys.
            if (!MeasurementProfile.BuiltIn.ContainsKey(profileId))
                throw new ArgumentException(
                    $"Profilo '{profileId}' non riconosciuto. " +
                    $"Valori validi: {string.Join(", ", MeasurementProfile.BuiltIn.Keys)}",
                    nameof(profileId));

            var current = LoadGlobalSettings();
            // Only ProfileId changes; any rule or currency overrides already in the file are
            // carried over by the with-expression.
            SaveGlobalSettings(current with { ProfileId = profileId });
        }

        /// <summary>Imposta override GLOBALI di parametri specifici delle regole.</summary>
        public static void SetGlobalRulesOverride(MeasurementRulesOverride overrideRules)
        {
            var current = LoadGlobalSettings();
            // Replaces the whole override object, so fields left null in the argument stop
            // overriding anything at the global level.
            SaveGlobalSettings(current with { RulesOverride = overrideRules });
        }

        /// <summary>Imposta il profilo del PROGETTO CORRENTE (salvato nel documento DWG).</summary>
        public static void SetProjectProfile(Database db, string? profileId)
        {
            // Null is accepted and clears the project choice, so the global profile applies again.
            if (profileId != null && !MeasurementProfile.BuiltIn.ContainsKey(profileId))
                throw new ArgumentException($"Profilo '{profileId}' non riconosciuto.", nameof(profileId));

            // With no stored settings or an unreadable record, a fresh record with every member
            // null is the base, so only the member set here takes effect.
            var current = LoadProjectSettings(db) ?? new ProjectComputeSettings();
            var updated = current with { ProfileId = profileId };
            SaveProjectSettings(db, updated);
            // SaveProjectSettings has just cached the new record, but this clears it again, so the
            // next load rereads the Xrecord from the drawing.
            InvalidateProjectCache(db);
        }

        /// <summary>Imposta override PROGETTO di parametri specifici.</summary>
        public static void SetProjectRulesOverride(Database db, MeasurementRulesOverride overrideRules)
        {
            var current = LoadProjectSettings(db) ?? new ProjectComputeSettings();
            var updated = current with { RulesOverride = overrideRules };
            SaveProjectSettings(db, updated);
            InvalidateProjectCache(db);
        }

        /// <summary>Imposta la valuta PROGETTO.</summary>
        public static void SetProjectCurrency(Database db, CurrencyCode? currency)
        {
            var current = LoadProjectSettings(db) ?? new ProjectComputeSettings();
            // A null currency removes the project override, letting the global or profile currency
            // apply.
            var updated = current with { CurrencyOverride = currency };
            SaveProjectSettings(db, updated);
            InvalidateProjectCache(db);
        }

        // ============================================================
        // INTERNAL — Stato globale (Application folder per utente, JSON)
        // ============================================================

        private static GlobalComputeSettings LoadGlobalSettings()
        {
            // Once loaded, the file is not read again until InvalidateGlobalCache clears this or
            // SaveGlobalSettings replaces it, so edits made to the file from outside go unseen
            // until then.
            if (_globalCache != null) return _globalCache;

            try
            {
                if (File.Exists(GlobalSettingsPath))
                {
                    var json = File.ReadAllText(GlobalSettingsPath);
                    // A file containing just null deserializes to null and becomes the defaults;
                    // malformed JSON or an IO error throws into the catch below and also ends in
                    // the defaults.
                    _globalCache = JsonSerializer.Deserialize<GlobalComputeSettings>(json, JsonOpts)
                                   ?? GlobalComputeSettings.Default;
                    return _globalCache;
                }
            }
            catch (Exception) { /* fallback ai default */ }

            // The defaults are cached too, so a missing or broken file is not retried on every
            // call.
            _globalCache = GlobalComputeSettings.Default;
            return _globalCache;
        }

        private static void SaveGlobalSettings(GlobalComputeSettings settings)
        {
            try
            {
                // Creates the folder on first save and does nothing when it already exists.
                Directory.CreateDirectory(GlobalSettingsDir);
                var json = JsonSerializer.Serialize(settings, JsonOpts);
                File.WriteAllText(GlobalSettingsPath, json);
                // The cache is updated only after the write succeeds. If any step throws, the
                // cache keeps its previous contents and the caller is not told.
                _globalCache = settings;
            }
            catch (Exception) { /* best-effort */ }
        }

        // ============================================================
        // INTERNAL — Stato progetto (NamedObjectsDictionary Xrecord)
        // ============================================================

        private static ProjectComputeSettings? LoadProjectSettings(Database db)
        {
            // A hit returns the cached value even when it is null, so a drawing without settings
            // is looked up once, not on every call. For a different Database, the single-entry
            // cache is overwritten by the lookup below.
            if (db == _projectCacheDb) return _projectCache;

            try
            {
                // Reading needs no commit, so disposing the transaction at the end of the using
                // block is enough.
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                    if (nod.Contains("EvroTec_Compute"))
                    {
                        var dict = (DBDictionary)tr.GetObject(nod["EvroTec_Compute"], OpenMode.ForRead);
                        if (dict.Contains("MEASUREMENT_PROFILE"))
                        {
                            var xrec = (Xrecord)tr.GetObject(dict["MEASUREMENT_PROFILE"], OpenMode.ForRead);
                            // Only the first TypedValue is read; it must hold the whole JSON
                            // string that SaveProjectSettings writes as a single Text entry.
                            var data = xrec.Data.AsArray();
                            if (data.Length >= 1)
                            {
                                // If the value is not a string, the cast throws and the catch
                                // leaves null cached for this drawing. JSON "null" deserializes to
                                // null and is cached the same way.
                                _projectCache = JsonSerializer.Deserialize<ProjectComputeSettings>(
                                    (string)data[0].Value, JsonOpts);
                                _projectCacheDb = db;
                                return _projectCache;
                            }
                        }
                    }
                }
            }
            catch (Exception) { /* fallback */ }

            // Reached when the dictionary, the record or its data is missing, or reading failed;
            // caching null for this db stops the same lookup from being repeated.
            _projectCache = null;
            _projectCacheDb = db;
            return null;
        }

        private static void SaveProjectSettings(Database db, ProjectComputeSettings settings)
        {
            try
            {
                // A full transaction is needed because objects are opened for write and added;
                // nothing is kept unless Commit runs.
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

                    DBDictionary? subDict;
                    if (nod.Contains("EvroTec_Compute"))
                    {
                        subDict = (DBDictionary)tr.GetObject(nod["EvroTec_Compute"], OpenMode.ForWrite);
                    }
                    else
                    {
                        // TreatElementsAsHard makes the subdictionary a hard owner of its entries.
                        // New objects are added with SetAt and then registered with
                        // AddNewlyCreatedDBObject, so the transaction manages them.
                        subDict = new DBDictionary { TreatElementsAsHard = true };
                        nod.SetAt("EvroTec_Compute", subDict);
                        tr.AddNewlyCreatedDBObject(subDict, true);
                    }

                    var json = JsonSerializer.Serialize(settings, JsonOpts);
                    // The whole record is stored as one Text value, which the read side takes back
                    // from index 0.
                    var resBuf = new ResultBuffer(new TypedValue((int)DxfCode.Text, json));

                    Xrecord xrec;
                    if (subDict.Contains("MEASUREMENT_PROFILE"))
                    {
                        xrec = (Xrecord)tr.GetObject(subDict["MEASUREMENT_PROFILE"], OpenMode.ForWrite);
                        // Assigning Data replaces the previous buffer, so the old JSON string does
                        // not remain beside the new one.
                        xrec.Data = resBuf;
                    }
                    else
                    {
                        xrec = new Xrecord { Data = resBuf };
                        subDict.SetAt("MEASUREMENT_PROFILE", xrec);
                        tr.AddNewlyCreatedDBObject(xrec, true);
                    }

                    // The caches are set only after Commit, so an exception earlier aborts the
                    // transaction and leaves both the drawing and the cache unchanged.
                    tr.Commit();
                    _projectCache = settings;
                    _projectCacheDb = db;
                }
            }
            catch (Exception) { /* best-effort */ }
        }

        // ============================================================
        // INTERNAL — Merge
        // ============================================================

        private static MeasurementRules MergeRules(MeasurementRules baseRules, MeasurementRulesOverride over)
        {
            // Each null field in over keeps the value from baseRules, and each non-null field
            // replaces it. Members not named here are copied unchanged by the with-expression.
            // Example: a base IvaPercent of 20, a global override with IvaPercent 10, then a
            // project override with IncludeIva false and IvaPercent null gives IvaPercent 10 and
            // IncludeIva false.
            var result = baseRules with
            {
                DeductOpeningsInWalls = over.DeductOpeningsInWalls ?? baseRules.DeductOpeningsInWalls,
                OpeningDeductionThresholdM2 = over.OpeningDeductionThresholdM2 ?? baseRules.OpeningDeductionThresholdM2,
                WallMeasureUnit = over.WallMeasureUnit ?? baseRules.WallMeasureUnit,
                IncludePreliminaries = over.IncludePreliminaries ?? baseRules.IncludePreliminaries,
                PreliminaryPercent = over.PreliminaryPercent ?? baseRules.PreliminaryPercent,
                IncludeContingency = over.IncludeContingency ?? baseRules.IncludeContingency,
                ContingencyPercent = over.ContingencyPercent ?? baseRules.ContingencyPercent,
                IncludeSicurezza = over.IncludeSicurezza ?? baseRules.IncludeSicurezza,
                SicurezzaPercent = over.SicurezzaPercent ?? baseRules.SicurezzaPercent,
                IncludeIva = over.IncludeIva ?? baseRules.IncludeIva,
                IvaPercent = over.IvaPercent ?? baseRules.IvaPercent,
            };
            return result;
        }

        /// <summary>
        /// Invalida la cache in-memory delle impostazioni globali.
        /// </summary>
        public static void InvalidateGlobalCache() => _globalCache = null;
        /// <summary>
        /// Clears only when db is the cached drawing, so invalidating one drawing cannot discard
        /// cached settings read for another.
        /// </summary>
        public static void InvalidateProjectCache(Database db) { if (db == _projectCacheDb) { _projectCache = null; _projectCacheDb = null; } }
    }

    // ============================================================
    // INTERNAL — Modelli di serializzazione
    // ============================================================

    /// <param name="ProfileId">null = usa default built-in (ITA).</param>
    /// <param name="RulesOverride">Override globale di parametri specifici.</param>
    /// <param name="CurrencyOverride">null = usa default del profilo.</param>
    internal sealed record GlobalComputeSettings(
        string ProfileId = "ITA",
        MeasurementRulesOverride? RulesOverride = null,
        CurrencyCode? CurrencyOverride = null)
    {
        /// <summary>
        /// Used both when the file is missing and when loading fails; its ProfileId is "ITA" and it
        /// carries no overrides.
        /// </summary>
        public static readonly GlobalComputeSettings Default = new();
    }

    /// <summary>
    /// Impostazioni di computo del progetto (salvate nel documento DWG).
    /// </summary>
    internal sealed record ProjectComputeSettings(
        string? ProfileId = null,
        MeasurementRulesOverride? RulesOverride = null,
        CurrencyCode? CurrencyOverride = null);
}
