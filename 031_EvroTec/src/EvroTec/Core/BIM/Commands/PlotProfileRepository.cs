using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Persista profilele de plot sub NOD global: dictionary-ul "MelteRex_BIM_Data"
/// (container, creat idempotent) -> "BIM_PLOT_PROFILES" (profiluri Xrecord,
/// un Xrecord per profil, key = nume) + "BIM_PLOT_ACTIVE" (Xrecord, un singur
/// ResultBuffer cu numele profilului activ).
/// </summary>
internal static class PlotProfileRepository
{
    // Dictionary-ul container (valoarea ramane identica pentru a nu tulbura
    // DWG-urile existente).
    private const string BIM_DATA_KEY = "MelteRex_BIM_Data";
    // Subdictionary-ul (in interiorul BIM_DATA_KEY) cu profilurile (key = nume
    // profil) + key-ul Xrecord-ului profilului activ (acelasi container, alt entry).
    private const string PROFILES_KEY = "BIM_PLOT_PROFILES";
    private const string ACTIVE_KEY = "BIM_PLOT_ACTIVE";

    /// <summary>
    /// Profilul cu numele dat din DWG-ul curent; null daca nu exista sau numele e vid. NU
    /// foloseste profilul activ (vezi <see cref="GetActive"/>).
    /// </summary>
    internal static PlotProfile? Get(Database db, Transaction tr, string name)
    {
        // An empty or null name is treated as absent; no profile can be stored under an empty key.
        if (string.IsNullOrEmpty(name)) return null;
        try
        {
            var profilesDict = OpenProfilesDict(db, tr, create: false);
            if (profilesDict is null || !profilesDict.Contains(name)) return null;
            // The entry is assumed to be an Xrecord; any other object type throws and the catch
            // below turns it into null.
            var xr = (Xrecord)tr.GetObject(profilesDict.GetAt(name), OpenMode.ForRead);
            return PlotProfile.Deserialize(xr.Data);
        }
        catch { return null; } // orice eroare de citire -> "nu exista"
    }

    /// <summary>
    /// Profilul activ; daca ACTIVE lipseste sau profilul referit nu mai exista -> <see cref="PlotProfile.Default"/>.
    /// </summary>
    internal static PlotProfile GetActive(Database db, Transaction tr)
    {
        string? active = ReadActiveName(db, tr);
        if (string.IsNullOrEmpty(active)) return PlotProfile.Default;
        // The "DEFAULT" marker in any letter case means the built-in default, which is never
        // stored as an Xrecord.
        if (string.Equals(active, "DEFAULT", StringComparison.OrdinalIgnoreCase))
            return PlotProfile.Default;
        // A stale active name, left after its profile was erased outside Delete, falls back to
        // Default rather than null.
        return Get(db, tr, active!) ?? PlotProfile.Default;
    }

    /// <summary>Toate profilurile, cu Default mereu primul; restul sortate alfabetic.</summary>
    internal static List<PlotProfile> GetAll(Database db, Transaction tr)
    {
        // Default is seeded before any read so that the list is never empty, even when the
        // dictionary is missing or unreadable.
        var list = new List<PlotProfile> { PlotProfile.Default };
        try
        {
            var profilesDict = OpenProfilesDict(db, tr, create: false);
            if (profilesDict is null) return list;
            foreach (DBDictionaryEntry entry in profilesDict)
            {
                try
                {
                    string key = entry.Key as string ?? "";
                    var id = (ObjectId)entry.Value;
                    // A stored entry named "DEFAULT" is skipped so that the list never holds two
                    // defaults.
                    if (string.Equals(key, "DEFAULT", StringComparison.OrdinalIgnoreCase)) continue; // gardaj suplimentar
                    var xr = (Xrecord)tr.GetObject(id, OpenMode.ForRead);
                    var p = PlotProfile.Deserialize(xr.Data);
                    if (p != null) list.Add(p);
                }
                catch { }
            }
            // The comparer checks only the exact upper-case "DEFAULT"; this holds because Save
            // refuses that name in any case.
            list.Sort((a, b) =>
            {
                // Default mereu primul.
                if (a.Name == "DEFAULT") return -1;
                if (b.Name == "DEFAULT") return 1;
                return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
            });
        }
        catch { }
        return list;
    }

    /// <summary>
    /// Creeaza/suprascrie Xrecord-ul profilului (+ tree-ul lazy de dictionare-container pana la acesta).
    /// NU seteaza profilul activ — apelantul schimba activul explicit prin <see cref="SetActive"/> daca doreste
    /// ca profilul sa devina activ imediat.
    /// </summary>
    internal static void Save(Database db, Transaction tr, PlotProfile profile)
    {
        if (profile is null) return;
        // The default profile is fixed, so writes under its name in any letter case are ignored
        // without error.
        if (string.Equals(profile.Name, "DEFAULT", StringComparison.OrdinalIgnoreCase)) return; // gardaj suplimentar
        var profilesDict = OpenProfilesDict(db, tr, create: true);
        var data = profile.Serialize();
        // An existing name is overwritten in place, which keeps its ObjectId; a second entry is
        // never added.
        if (profilesDict!.Contains(profile.Name))
        {
            var xr = (Xrecord)tr.GetObject(profilesDict.GetAt(profile.Name), OpenMode.ForWrite);
            xr.Data = data;
        }
        else
        {
            var xr = new Xrecord { Data = data };
            profilesDict.SetAt(profile.Name, xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }
    }

    /// <summary>Seteaza/suprascrie profilul activ (un singur TypedValue cu `profileName`, tip 1/string).</summary>
    internal static void SetActive(Database db, Transaction tr, string profileName)
    {
        // A null or empty name is ignored, so the stored active name is never cleared through this
        // call.
        if (string.IsNullOrEmpty(profileName)) return;
        var bimDict = OpenOrCreateBimDict(db, tr);
        // Type code 1 stores a single string; ReadActiveName reads only the first value.
        var rb = new ResultBuffer(new TypedValue(1, profileName));
        if (bimDict.Contains(ACTIVE_KEY))
        {
            var xr = (Xrecord)tr.GetObject(bimDict.GetAt(ACTIVE_KEY), OpenMode.ForWrite);
            xr.Data = rb;
        }
        else
        {
            var xr = new Xrecord { Data = rb };
            bimDict.SetAt(ACTIVE_KEY, xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }
    }

    /// <summary>
    /// Sterge intrarea profilului (gardaj "DEFAULT" — imposibil de sters). Daca ERA activ -> reseteaza
    /// activul la Default. false = profilul nu exista / e Default.
    /// </summary>
    internal static bool Delete(Database db, Transaction tr, string name)
    {
        if (string.IsNullOrEmpty(name)) return false;
        if (string.Equals(name, "DEFAULT", StringComparison.OrdinalIgnoreCase)) return false;
        try
        {
            var profilesDict = OpenProfilesDict(db, tr, create: false);
            if (profilesDict is null || !profilesDict.Contains(name)) return false;
            var id = profilesDict.GetAt(name);
            var obj = tr.GetObject(id, OpenMode.ForWrite);
            // Erase marks the Xrecord as erased inside the transaction; the change is undone if
            // the transaction aborts.
            obj.Erase();
            // daca era activ -> reseteaza activul la Default
            if (string.Equals(ReadActiveName(db, tr), name, StringComparison.OrdinalIgnoreCase))
                SetActive(db, tr, "DEFAULT");
            return true;
        }
        catch { return false; }
    }

    // --- Helpers interne ------------------------------------------------------

    /// <summary>
    /// Citeste numele profilului activ RAW (neverificat pe existenta). Null daca lipseste ori e invalid.
    /// </summary>
    private static string? ReadActiveName(Database db, Transaction tr)
    {
        try
        {
            var bimDict = OpenBimDict(db, tr);
            if (bimDict is null || !bimDict.Contains(ACTIVE_KEY)) return null;
            var xr = (Xrecord)tr.GetObject(bimDict.GetAt(ACTIVE_KEY), OpenMode.ForRead);
            var buf = xr.Data;
            if (buf == null) return null;
            var arr = buf.AsArray();
            // Only a non-empty string in the first value counts; an empty or non-string value
            // reads as no active profile.
            if (arr.Length > 0 && arr[0].Value is string s && !string.IsNullOrEmpty(s))
                return s;
        }
        catch { }
        return null;
    }

    /// <summary>
    /// Deschide (ForRead) dictionary-ul "MelteRex_BIM_Data"; null daca NU exista (nu creeaza).
    /// </summary>
    private static DBDictionary? OpenBimDict(Database db, Transaction tr)
    {
        // The NOD is opened ForRead so that a read never takes a write lock on it.
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(BIM_DATA_KEY)) return null;
        return (DBDictionary)tr.GetObject(nod.GetAt(BIM_DATA_KEY), OpenMode.ForRead);
    }

    /// <summary>(create) ForWrite dictionary-ul "MelteRex_BIM_Data" idempotent (folosit la SetActive).</summary>
    private static DBDictionary OpenOrCreateBimDict(Database db, Transaction tr)
    {
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (nod.Contains(BIM_DATA_KEY))
            return (DBDictionary)tr.GetObject(nod.GetAt(BIM_DATA_KEY), OpenMode.ForWrite);
        // The NOD is opened for write only when the container must be created; an existing
        // container is reused.
        nod.UpgradeOpen();
        var nou = new DBDictionary();
        nod.SetAt(BIM_DATA_KEY, nou);
        tr.AddNewlyCreatedDBObject(nou, true);
        return nou;
    }

    /// <summary>Deschide (sau creeaza, doar pe `create`) dictionary-ul PROFILELOR sub "MelteRex_BIM_Data".</summary>
    private static DBDictionary? OpenProfilesDict(Database db, Transaction tr, bool create)
    {
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        DBDictionary bimDict;
        if (nod.Contains(BIM_DATA_KEY))
        {
            // The container is opened ForWrite only when a subdictionary may need to be added to
            // it.
            bimDict = (DBDictionary)tr.GetObject(nod.GetAt(BIM_DATA_KEY), create ? OpenMode.ForWrite : OpenMode.ForRead);
        }
        else if (create)
        {
            // The container and the profiles dictionary are created together, so a failure cannot
            // leave a profile with no parent.
            nod.UpgradeOpen();
            bimDict = new DBDictionary();
            nod.SetAt(BIM_DATA_KEY, bimDict);
            tr.AddNewlyCreatedDBObject(bimDict, true);
        }
        else return null;

        if (bimDict.Contains(PROFILES_KEY))
            return (DBDictionary)tr.GetObject(bimDict.GetAt(PROFILES_KEY), create ? OpenMode.ForWrite : OpenMode.ForRead);
        if (!create) return null;
        // Daca bimDict e deschis doar ForRead, urc la ForWrite inainte de SetAt pe el.
        if (bimDict.IsReadEnabled && !bimDict.IsWriteEnabled) bimDict.UpgradeOpen();
        var pdict = new DBDictionary();
        bimDict.SetAt(PROFILES_KEY, pdict);
        tr.AddNewlyCreatedDBObject(pdict, true);
        return pdict;
    }
}
