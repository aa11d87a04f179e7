/*
 * Keeps a work breakdown structure for one AutoCAD drawing at a time: a flat list of nodes linked
 * by parent Id, ordered by SortOrder and tagged with an optional BimSystem. Every query, and
 * AddNode, RenameNode, MoveNode and RemoveNode, first runs EnsureLoaded. EnsureLoaded reads the
 * tree as JSON from an Xrecord under the drawing's named objects dictionary. If nothing usable is
 * stored, it builds a default tree from the drawing's measurement profile. Edits change the shared
 * static cache and then write the whole list back through PersistToNod. Id and parent comparisons
 * ignore case throughout.
 */
using LispDataType = Autodesk.AutoCAD.Runtime.LispDataType;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// All state is static, so one cache serves the whole process and belongs to whichever Database
    /// was loaded last; passing another drawing reloads from it.
    /// </summary>
    public static class WbsManager
    {
        /// <summary>
        /// The WBS Xrecord is stored one level below this dictionary, under NodWbsKey.
        /// </summary>
        private const string NodKey    = "EvroTec_Compute";
        private const string NodWbsKey = "WBS_Structure";

        /// <summary>
        /// The working tree as a flat list; parent links are by Id, and list position matters where
        /// ties are broken by order, as in GetNodeForSystem and GetRoots.
        /// </summary>
        private static List<WbsNode> _cache;
        /// <summary>
        /// Database whose tree is in _cache, compared by reference; null forces the next
        /// EnsureLoaded to read the drawing again.
        /// </summary>
        private static Database _loadedFor;

        /// <summary>
        /// Reloads only when a different Database object is passed than the one last loaded, so
        /// repeated calls on the same drawing reuse the cache after the first read.
        /// </summary>
        public static void EnsureLoaded(Database db)
        {
            if (db == _loadedFor) return;
            LoadFromNod(db);
            _loadedFor = db;
        }

        /// <summary>
        /// Leaves _cache in place and only makes the next call reread the drawing, which replaces
        /// any cached state that did not reach the drawing.
        /// </summary>
        public static void Invalidate() => _loadedFor = null;

        /// <summary>
        /// Returns the cached list object itself, so later adds, renames, moves and removes through
        /// this class show up in it, while a reload or reset replaces it.
        /// </summary>
        public static IReadOnlyList<WbsNode> GetAll(Database db)
        {
            EnsureLoaded(db); return _cache;
        }

        public static IReadOnlyList<WbsNode> GetRoots(Database db)
        {
            EnsureLoaded(db);
            // Roots are nodes whose ParentId is null; they come back in list order, not sorted by
            // SortOrder.
            return _cache.Where(n => n.ParentId == null).ToList();
        }

        public static IReadOnlyList<WbsNode> GetChildren(Database db, string parentId)
        {
            EnsureLoaded(db);
            // A null parentId matches nodes with a null ParentId, because string.Equals treats two
            // nulls as equal, so GetChildren(db, null) yields the roots sorted by SortOrder.
            return _cache.Where(n => string.Equals(n.ParentId, parentId, StringComparison.OrdinalIgnoreCase))
                         .OrderBy(n => n.SortOrder).ToList();
        }

        public static WbsNode GetNode(Database db, string id)
        {
            EnsureLoaded(db);
            // Returns null when no Id matches; the lookup ignores case, so "div22" finds "DIV22".
            return _cache.FirstOrDefault(n => string.Equals(n.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Restituisce il nodo WBS consigliato per l’elemento.</summary>
        public static WbsNode SuggestNode(Database db, BimElementType elementType)
        {
            EnsureLoaded(db);
            // Every arm of this switch, the default included, yields Architecture, so system is
            // Architecture for each element type.
            var system = elementType switch
            {
                BimElementType.Wall or BimElementType.Pillar or BimElementType.Column
                    => BimSystem.Architecture,
                BimElementType.Floor         => BimSystem.Architecture,
                BimElementType.Ceiling       => BimSystem.Architecture,
                BimElementType.Roof or BimElementType.VaultedRoof
                    => BimSystem.Architecture,
                BimElementType.Stair or BimElementType.Landing
                    => BimSystem.Architecture,
                BimElementType.Vault         => BimSystem.Architecture,
                BimElementType.Door or BimElementType.Window or BimElementType.DoorWindow
                    => BimSystem.Architecture,
                _                => BimSystem.Architecture,
            };

            // Door, window and door-window elements first try a fixed Id from the Italian default
            // tree; where the tree lacks that Id, GetNode returns null and the search falls
            // through.
            if (elementType is BimElementType.Door or BimElementType.Window or BimElementType.DoorWindow)
            {
                string  suggestedId = elementType switch
                {
                    BimElementType.Door       => "01.10.01",
                    BimElementType.Window     => "01.10.03",
                    BimElementType.DoorWindow => "01.10.04",
                    _                         => "01.10",
                };
                var precise = GetNode(db, suggestedId);
                if (precise != null) return precise;
            }

            // Example: under the UK default tree a Door finds no "01.10.01", so it lands here and
            // gets "1.1", the first Architecture node that has a parent.
            var byType = GetNodeForSystem(db, system);
            if (byType != null) return byType;

            // Last resort when no node carries the system: the first root in list order, or null
            // if the cache is empty.
            return _cache.FirstOrDefault(n => n.ParentId == null);
        }

        /// <summary>
        /// Picks among nodes tagged with the system, preferring child nodes over roots;
        /// OrderByDescending is stable, so list order decides within each group. Example: the
        /// Italian default gives "01.01" for Architecture, while the CSI default has no
        /// Architecture child, so its first Architecture root "DIV03" wins.
        /// </summary>
        public static WbsNode GetNodeForSystem(Database db, BimSystem system)
        {
            EnsureLoaded(db);
            return _cache.Where(n => n.System == system)
                         .OrderByDescending(n => n.ParentId != null)
                         .FirstOrDefault();
        }

        public static void AddNode(Database db, string id, string label,
                                    string? parentId = null, BimSystem? system = null)
        {
            EnsureLoaded(db);
            // Duplicates are checked ignoring case, so adding "div22" when "DIV22" exists throws.
            if (_cache.Any(n => string.Equals(n.Id, id, StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException($"[WbsManager] Nodo con Id '{id}' già esistente.");

            // The new node goes after its siblings: SortOrder is the largest sibling SortOrder
            // plus 10, or 10 for the first child. Example: siblings at 10, 20 and 50 give 60; a
            // null parentId makes a root and compares against the other roots.
            var siblings   = _cache.Where(n => string.Equals(n.ParentId, parentId, StringComparison.OrdinalIgnoreCase)).ToList();
            int sortOrder  = siblings.Any() ? siblings.Max(n => n.SortOrder) + 10 : 10;

            var node = new WbsNode(id, label, parentId, system, sortOrder);
            // The cache changes before PersistToNod, and a failed write is swallowed there, so the
            // node stays in memory even when the drawing is not updated.
            _cache.Add(node);
            PersistToNod(db);
        }

        public static void RenameNode(Database db, string id, string newLabel)
        {
            EnsureLoaded(db);
            int idx = FindIndexStatic(id);
            if (idx < 0) throw new ArgumentException($"Nodo '{id}' non trovato.", nameof(id));
            // The entry is replaced by a copy made with the with expression; Id, parent, system
            // and SortOrder carry over unchanged.
            _cache[idx] = _cache[idx] with { Label = newLabel };
            PersistToNod(db);
        }

        public static void MoveNode(Database db, string id, string? newParentId)
        {
            EnsureLoaded(db);
            int idx = FindIndexStatic(id);
            if (idx < 0) throw new ArgumentException($"Nodo '{id}' non trovato.", nameof(id));
            // Rejects moving a node under itself or anywhere in its own subtree, which would cut
            // it off from the roots; a null newParentId always passes and turns the node into a
            // root.
            if (newParentId != null && (string.Equals(id, newParentId, StringComparison.OrdinalIgnoreCase) || IsDescendant(id, newParentId)))
                throw new InvalidOperationException("Impossibile spostare un nodo sotto uno dei suoi discendenti.");

            // The moved node is left out of the sibling set, so a move within its current parent
            // still places it last. Example: a node at 20 among 10, 20 and 30 gets 40.
            var siblings  = _cache.Where(n => string.Equals(n.ParentId, newParentId, StringComparison.OrdinalIgnoreCase) && !string.Equals(n.Id, id, StringComparison.OrdinalIgnoreCase)).ToList();
            int sortOrder = siblings.Any() ? siblings.Max(n => n.SortOrder) + 10 : 10;
            _cache[idx] = _cache[idx] with { ParentId = newParentId, SortOrder = sortOrder };
            PersistToNod(db);
        }

        public static void RemoveNode(Database db, string id)
        {
            EnsureLoaded(db);
            // Gathers the node and all its descendants so no child is left pointing at a removed
            // parent; an unknown id yields a set holding only that id, nothing is removed, and the
            // tree is still written back.
            var toRemove = CollectSubtree(id);
            _cache.RemoveAll(n => toRemove.Contains(n.Id, StringComparer.OrdinalIgnoreCase));
            PersistToNod(db);
        }

        public static void ResetToDefault(Database db)
        {
            // Skips EnsureLoaded and marks the cache as loaded for db, so the stored tree is never
            // read back over the defaults; PersistToNod then overwrites the stored copy.
            var profileForReset = MeasurementProfileManager.GetEffectiveProfile(db);
            _cache = BuildDefaultWbs(profileForReset);
            _loadedFor = db;
            PersistToNod(db);
        }
        private static void LoadFromNod(Database db)
        {
            try
            {
                // A read-only walk, so an open-close transaction is used and it is never
                // committed.
                using var tr   = db.TransactionManager.StartOpenCloseTransaction();
                var nod        = (DBDictionary)tr.GetObject
                                     (db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // Each missing level, whether the module dictionary, the WBS entry or any value in
                // the Xrecord, falls back to the default tree for the drawing's effective profile.
                if (!nod.Contains(NodKey)) { _cache = BuildDefaultWbs(MeasurementProfileManager.GetEffectiveProfile(db)); return; }

                var rootDict = (DBDictionary)tr.GetObject
                                   ((ObjectId)nod[NodKey], OpenMode.ForRead);
                if (!rootDict.Contains(NodWbsKey)) { _cache = BuildDefaultWbs(MeasurementProfileManager.GetEffectiveProfile(db)); return; }

                var xrec   = (Xrecord)tr.GetObject
                                 ((ObjectId)rootDict[NodWbsKey], OpenMode.ForRead);
                var buf    = xrec.Data.AsArray();
                if (buf.Length < 1) { _cache = BuildDefaultWbs(MeasurementProfileManager.GetEffectiveProfile(db)); return; }

                // Only the first typed value is read, as the JSON text PersistToNod writes; a bad
                // cast or parse throws and is caught below.
                var nodes  = JsonSerializer.Deserialize<List<WbsNode>>
                                 ((string)buf[0].Value, JsonOpts);
                if (nodes != null && nodes.Count > 0)
                {
                    _cache = nodes;
                    return;
                }
            }
            catch (Exception) { }

            // Reached after an exception or when deserialization gives null or an empty list.
            _cache = BuildDefaultWbs(MeasurementProfileManager.GetEffectiveProfile(db));
        }

        private static void PersistToNod(Database db)
        {
            try
            {
                // A full transaction, because dictionaries may be created or changed; if an
                // exception comes before Commit, disposing the transaction rolls it back and the
                // catch drops the error.
                using var tr  = db.TransactionManager.StartTransaction();
                var nod       = (DBDictionary)tr.GetObject
                                    (db.NamedObjectsDictionaryId, OpenMode.ForWrite);

                DBDictionary rootDict;
                if (nod.Contains(NodKey))
                    rootDict = (DBDictionary)tr.GetObject((ObjectId)nod[NodKey], OpenMode.ForWrite);
                else
                {
                    // TreatElementsAsHard makes this dictionary own its entries hard rather than
                    // soft.
                    rootDict = new DBDictionary { TreatElementsAsHard = true };
                    nod.SetAt(NodKey, rootDict);
                    // Newly created objects are added to the transaction after SetAt so they are
                    // committed with it.
                    tr.AddNewlyCreatedDBObject(rootDict, true);
                }

                // The whole list is serialized each time, so every edit rewrites the full tree as
                // one text value.
                var json    = JsonSerializer.Serialize(_cache, JsonOpts);
                var resBuf  = new ResultBuffer(new TypedValue((int)LispDataType.Text, json));

                Xrecord xrec;
                if (rootDict.Contains(NodWbsKey))
                {
                    xrec      = (Xrecord)tr.GetObject((ObjectId)rootDict[NodWbsKey], OpenMode.ForWrite);
                    // An existing Xrecord is reused and only its data replaced, keeping its
                    // ObjectId.
                    xrec.Data = resBuf;
                }
                else
                {
                    xrec      = new Xrecord { Data = resBuf };
                    rootDict.SetAt(NodWbsKey, xrec);
                    tr.AddNewlyCreatedDBObject(xrec, true);
                }

                tr.Commit();
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Chooses a default tree by profile Id ignoring case, so "csi" and "CSI" both give the CSI
        /// tree; any Id not listed gets the Italian one.
        /// </summary>
        public static List<WbsNode> BuildDefaultWbs(MeasurementProfile profile)
        {
            return profile.Id.ToUpperInvariant() switch
            {
                "UK_NRM2" => BuildWbs_UK_NRM2(profile.Rules),
                "CSI"     => BuildWbs_CSI(profile.Rules),
                "DE_VOB"  => BuildWbs_DE_VOB(profile.Rules),
                _         => BuildWbs_Italy(profile.Rules),
            };
        }

        /// <summary>
        /// Three levels with dot-separated Ids; SortOrder counts in steps of 10 within each parent,
        /// and roots carry no system, so GetNodeForSystem never returns them.
        /// </summary>
        private static List<WbsNode> BuildWbs_Italy(MeasurementRules rules)
        {
            var wbs = new List<WbsNode>
            {
                N("01","OPERE EDILI",null,null,10),
                    N("01.01","Demolizioni e rimozioni","01",BimSystem.Architecture,10),
                    N("01.02","Strutture in c.a.","01",BimSystem.Architecture,20),
                    N("01.03","Murature","01",BimSystem.Architecture,30),
                    N("01.04","Solai","01",BimSystem.Architecture,40),
                    N("01.05","Coperture","01",BimSystem.Architecture,50),
                    N("01.06","Scale e rampe","01",BimSystem.Architecture,60),
                    N("01.07","Tramezze e partizioni","01",BimSystem.Architecture,70),
                    N("01.08","Intonaci e rivestimenti","01",BimSystem.Architecture,80),
                    N("01.09","Pavimenti","01",BimSystem.Architecture,90),
                    N("01.10","Serramenti","01",BimSystem.Architecture,100),
                        N("01.10.01","Porte interne","01.10",BimSystem.Architecture,10),
                        N("01.10.02","Porte esterne / blindate","01.10",BimSystem.Architecture,20),
                        N("01.10.03","Finestre","01.10",BimSystem.Architecture,30),
                        N("01.10.04","Portefinestre","01.10",BimSystem.Architecture,40),
                        N("01.10.05","Vetrate fisse / curtain wall","01.10",BimSystem.Architecture,50),
                    N("01.11","Opere da pittore","01",BimSystem.Architecture,110),
                    N("01.12","Varie e complementari","01",BimSystem.Architecture,120),
                N("02","IMPIANTI IDRAULICI",null,null,20),
                    N("02.01","Acqua calda sanitaria (ACS)","02",BimSystem.HydraulicHotWater,10),
                    N("02.02","Acqua fredda sanitaria","02",BimSystem.HydraulicColdWater,20),
                    N("02.03","Ricircolo ACS","02",BimSystem.HydraulicRecirculation,30),
                    N("02.04","Scarico acque nere","02",BimSystem.Drainage,40),
                    N("02.05","Scarico acque bianche","02",BimSystem.RainwaterDrainage,50),
                    N("02.06","Apparecchi sanitari","02",BimSystem.HydraulicColdWater,60),
                N("03","IMPIANTI ELETTRICI",null,null,30),
                    N("03.01","Forza motrice","03",BimSystem.ElectricalPower,10),
                    N("03.02","Illuminazione","03",BimSystem.ElectricalLighting,20),
                    N("03.03","Impianti speciali (dati/TV)","03",BimSystem.ElectricalLV,30),
                    N("03.04","Messa a terra / SPD","03",BimSystem.ElectricalEarth,40),
                N("04","IMPIANTI HVAC",null,null,40),
                    N("04.01","Distribuzione aria – mandata","04",BimSystem.HvacSupply,10),
                    N("04.02","Distribuzione aria – ripresa","04",BimSystem.HvacReturn,20),
                    N("04.03","Espulsione","04",BimSystem.HvacExhaust,30),
                    N("04.04","Circuiti frigoriferi","04",BimSystem.HvacRefrigerant,40),
                    N("04.05","Terminali e fan-coil","04",BimSystem.HvacSupply,50),
                N("05","IMPIANTI GAS",null,null,50),
                    N("05.01","Gas metano","05",BimSystem.GasMethan,10),
                    N("05.02","Gas medicali – ossigeno","05",BimSystem.GasMedicalOxygen,20),
                    N("05.03","Gas medicali – vuoto","05",BimSystem.GasMedicalVacuum,30),
                N("06","IMPIANTI ANTINCENDIO",null,null,60),
                    N("06.01","Rete sprinkler","06",BimSystem.FireSprinkler,10),
                    N("06.02","Rete idranti","06",BimSystem.FireHydrant,20),
            };

            // Root 07 and its single child exist only when IncludeSicurezza is set; SortOrder 70
            // places it before 08.
            if (rules.IncludeSicurezza)
            {
                wbs.Add(N("07","ONERI PER LA SICUREZZA",null,null,70));
                wbs.Add(N("07.01","Oneri sicurezza non soggetti a ribasso","07",null,10));
            }

            // Root 08 and its child 08.02 are always added, while 08.01 appears only with
            // IncludeIva, labelled with the percent in the "0.##" format, e.g. 22 gives "IVA 22%"
            // and 10.5 gives "IVA 10.5" with the current culture's separator.
            wbs.Add(N("08","SOMME A DISPOSIZIONE",null,null,80));
            if (rules.IncludeIva)
                wbs.Add(N("08.01",$"IVA {rules.IvaPercent:0.##}%","08",null,10));
            wbs.Add(N("08.02","Imprevisti e arrotondamenti","08",null,20));

            return wbs;
        }

        /// <summary>
        /// Groups one level deep, keyed by letter or number; roots "1" and "3" carry Architecture
        /// themselves, yet GetNodeForSystem still prefers a child such as "1.1".
        /// </summary>
        private static List<WbsNode> BuildWbs_UK_NRM2(MeasurementRules rules)
        {
            var wbs = new List<WbsNode>
            {
                N("A","Preliminaries",null,null,10),
                    N("A.01","Employer's requirements","A",null,10),
                    N("A.02","Main contractor prelim/OH&P","A",null,20),
                N("1","Substructure",null,BimSystem.Architecture,20),
                    N("1.1","Substructure","1",BimSystem.Architecture,10),
                N("2","Superstructure",null,null,30),
                    N("2.1","Frame","2",BimSystem.Architecture,10),
                    N("2.2","Upper floors","2",BimSystem.Architecture,20),
                    N("2.3","Roof","2",BimSystem.Architecture,30),
                    N("2.4","Stairs / ramps","2",BimSystem.Architecture,40),
                    N("2.5","External walls","2",BimSystem.Architecture,50),
                    N("2.6","Windows and ext. doors","2",BimSystem.Architecture,60),
                    N("2.7","Internal walls / partitions","2",BimSystem.Architecture,70),
                    N("2.8","Internal doors","2",BimSystem.Architecture,80),
                N("3","Internal finishes",null,BimSystem.Architecture,40),
                    N("3.1","Wall finishes","3",BimSystem.Architecture,10),
                    N("3.2","Floor finishes","3",BimSystem.Architecture,20),
                    N("3.3","Ceiling finishes","3",BimSystem.Architecture,30),
                N("5","Services",null,null,50),
                    N("5.1","Sanitary installations","5",BimSystem.HydraulicColdWater,10),
                    N("5.4","Water installations","5",BimSystem.HydraulicHotWater,20),
                    N("5.6","Ventilation / air conditioning","5",BimSystem.HvacSupply,30),
                    N("5.8","Electrical installations","5",BimSystem.ElectricalPower,40),
                    N("5.9","Fuel installations","5",BimSystem.GasMethan,50),
                    N("5.11","Fire protection","5",BimSystem.FireSprinkler,60),
                    N("5.15","Builder's work in connection","5",null,70),
            };
            // Optional root "8" with the percent in "0.##" format, e.g. 5 gives "Contingencies
            // (5%)".
            if (rules.IncludeContingency)
                wbs.Add(N("8",$"Contingencies ({rules.ContingencyPercent:0.##}%)",null,null,80));
            return wbs;
        }

        /// <summary>
        /// Mostly flat: each division is a root with its own system, and only DIV22, DIV23 and
        /// DIV26 have children.
        /// </summary>
        private static List<WbsNode> BuildWbs_CSI(MeasurementRules rules)
        {
            var wbs = new List<WbsNode>
            {
                N("DIV01","Division 01 – General Requirements",null,null,10),
                N("DIV03","Division 03 – Concrete",null,BimSystem.Architecture,20),
                N("DIV04","Division 04 – Masonry",null,BimSystem.Architecture,30),
                N("DIV05","Division 05 – Metals",null,BimSystem.Architecture,40),
                N("DIV06","Division 06 – Wood / Plastics",null,BimSystem.Architecture,50),
                N("DIV07","Division 07 – Thermal/Moisture Prot.",null,BimSystem.Architecture,60),
                N("DIV08","Division 08 – Openings",null,BimSystem.Architecture,70),
                N("DIV09","Division 09 – Finishes",null,BimSystem.Architecture,80),
                N("DIV21","Division 21 – Fire Suppression",null,BimSystem.FireSprinkler,90),
                N("DIV22","Division 22 – Plumbing",null,BimSystem.HydraulicHotWater,100),
                    N("DIV22.01","Domestic Hot Water","DIV22",BimSystem.HydraulicHotWater,10),
                    N("DIV22.02","Domestic Cold Water","DIV22",BimSystem.HydraulicColdWater,20),
                    N("DIV22.03","Sanitary Drainage","DIV22",BimSystem.Drainage,30),
                N("DIV23","Division 23 – HVAC",null,BimSystem.HvacSupply,110),
                    N("DIV23.01","Air Distribution – Supply","DIV23",BimSystem.HvacSupply,10),
                    N("DIV23.02","Air Distribution – Return","DIV23",BimSystem.HvacReturn,20),
                    N("DIV23.03","Refrigerant Piping","DIV23",BimSystem.HvacRefrigerant,30),
                N("DIV26","Division 26 – Electrical",null,BimSystem.ElectricalPower,120),
                    N("DIV26.01","Power Distribution","DIV26",BimSystem.ElectricalPower,10),
                    N("DIV26.02","Lighting","DIV26",BimSystem.ElectricalLighting,20),
                    N("DIV26.03","Low Voltage Systems","DIV26",BimSystem.ElectricalLV,30),
                N("DIV28","Division 28 – Fire Detection",null,BimSystem.FireHydrant,130),
            };
            // SortOrder 200 keeps the contingency root after DIV28 at 130.
            if (rules.IncludeContingency)
                wbs.Add(N("CONT",$"Contingency ({rules.ContingencyPercent:0.##}%)",null,null,200));
            return wbs;
        }

        /// <summary>
        /// Two levels, with children only under 18 and 21; no node here depends on rules.
        /// </summary>
        private static List<WbsNode> BuildWbs_DE_VOB(MeasurementRules rules)
        {
            return new List<WbsNode>
            {
                N("00","Baustelleneinrichtung",null,null,10),
                N("01","Erdarbeiten",null,BimSystem.Architecture,20),
                N("02","Mauerarbeiten",null,BimSystem.Architecture,30),
                N("03","Betonarbeiten",null,BimSystem.Architecture,40),
                N("04","Putzarbeiten",null,BimSystem.Architecture,50),
                N("05","Estricharbeiten",null,BimSystem.Architecture,60),
                N("06","Fliesen- / Plattenarbeiten",null,BimSystem.Architecture,70),
                N("07","Trockenbauarbeiten",null,BimSystem.Architecture,80),
                N("08","Dachdecker / Abdichtung",null,BimSystem.Architecture,90),
                N("09","Tischlerarbeiten",null,BimSystem.Architecture,100),
                N("10","Malerarbeiten",null,BimSystem.Architecture,110),
                N("18","Sanitärarbeiten",null,null,120),
                    N("18.01","Trinkwasser warm (TWW)","18",BimSystem.HydraulicHotWater,10),
                    N("18.02","Trinkwasser kalt (TWK)","18",BimSystem.HydraulicColdWater,20),
                    N("18.03","Schmutzwasser","18",BimSystem.Drainage,30),
                    N("18.04","Regenwasser","18",BimSystem.RainwaterDrainage,40),
                N("19","Heizungsarbeiten",null,BimSystem.HvacSupply,130),
                N("21","Elektroarbeiten",null,null,140),
                    N("21.01","Starkstrom","21",BimSystem.ElectricalPower,10),
                    N("21.02","Beleuchtung","21",BimSystem.ElectricalLighting,20),
                    N("21.03","Schwachstrom / EDV","21",BimSystem.ElectricalLV,30),
                N("22","Lüftungs- / Klimaarbeiten",null,BimSystem.HvacSupply,150),
                N("23","Gasinstallation",null,BimSystem.GasMethan,160),
                N("24","Sprinkler / Brandschutz",null,BimSystem.FireSprinkler,170),
            };
        }
        /// <summary>
        /// Enums are stored by member name, so a stored tree depends on BimSystem names; a name the
        /// enum no longer has makes deserialization throw, and LoadFromNod then falls back to
        /// defaults. Property names match ignoring case on read.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new()
        {
            WriteIndented        = true,
            PropertyNameCaseInsensitive = true,
            Converters           = { new JsonStringEnumConverter() }
        };
        
        /// <summary>
        /// Short factory for the default tree tables; every call in them passes sortOrder.
        /// </summary>
        private static WbsNode N(string id, string label, string? parentId,
                                  BimSystem? system, int sortOrder = 0)
            => new(id, label, parentId, system, sortOrder);

        /// <summary>
        /// Returns -1 when no Id matches, ignoring case; callers check for this before indexing.
        /// </summary>
        private static int FindIndexStatic(string id)
            => _cache.FindIndex(n => string.Equals(n.Id, id, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Walks up from candidateId through ParentId links and returns true when some ancestor is
        /// ancestorId. Example: with the Italian defaults, IsDescendant("01", "01.10.01") steps to
        /// "01.10", sees its parent "01" and returns true; an unknown candidateId gives false.
        /// </summary>
        private static bool IsDescendant(string ancestorId, string candidateId)
        {
            var node = _cache.FirstOrDefault(n => string.Equals(n.Id, candidateId, StringComparison.OrdinalIgnoreCase));
            while (node?.ParentId != null)
            {
                if (string.Equals(node.ParentId, ancestorId, StringComparison.OrdinalIgnoreCase)) return true;
                node = _cache.FirstOrDefault(n => string.Equals(n.Id, node.ParentId, StringComparison.OrdinalIgnoreCase));
            }
            return false;
        }

        /// <summary>
        /// Repeats passes over the cache until a pass adds nothing; each pass adds nodes whose
        /// parent is already in the set, so every depth is reached whatever the list order.
        /// Example: removing "01.10" adds 01.10.01 to 01.10.05 in the first pass, and the second
        /// pass adds nothing.
        /// </summary>
        private static HashSet<string> CollectSubtree(string rootId)
        {
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { rootId };
            bool changed;
            do
            {
                changed = false;
                // The !result.Contains(n.Id) filter lets the loop end, since nodes already in the
                // set no longer count as a change.
                foreach (var n in _cache.Where(n => n.ParentId != null && result.Contains(n.ParentId) && !result.Contains(n.Id)))
                { result.Add(n.Id); changed = true; }
            } while (changed);
            return result;
        }
    }
}
