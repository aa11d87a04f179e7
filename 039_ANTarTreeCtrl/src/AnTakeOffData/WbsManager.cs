using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace AnTakeOffData
{
    /// <summary>
    /// Progetto di computo (take-off project): the WBS nodes with their entries, the price-list items used
    /// (EDP), the current node, and the drawing objects linked to measures (reactors, not saved).
    /// </summary>
    public partial class WbsManager
    {
        public static string LastError { get; private set; }

        public List<WbsItem> WbsItems { get; set; } = new List<WbsItem>();
        public List<TarVoice> EDP { get; set; } = new List<TarVoice>();
        public WbsItem CurWbs { get; set; }
        public int LastHandle { get; set; }

        /// <summary>The price-list items used by the project.</summary>
        [JsonIgnore]
        public List<TarVoice> EDPItems { get { return EDP; } }

        [JsonIgnore]
        public int NewHandle { get { return ++LastHandle; } }

        private readonly List<TakeOffReactorElem> reactors = new List<TakeOffReactorElem>();

        /// <summary>Raised for each measure whose linked object changed; sender is the MisItem.</summary>
        public event EventHandler<AcadEventArgs> UpdateFromReactor;

        private static JsonSerializerSettings Settings()
        {
            return new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                NullValueHandling = NullValueHandling.Include,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
        }

        /// <summary>Reads a project saved as JSON (.tko, or the drawing's TakeOff record); null on error, see LastError.</summary>
        public static WbsManager LoadFromStream(string json)
        {
            try
            {
                var m = JsonConvert.DeserializeObject<WbsManager>(json, Settings());
                if (m == null) throw new InvalidDataException("Empty TakeOff project");
                return m;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return null;
            }
        }

        public static WbsManager LoadFromFile(string csFile)
        {
            try
            {
                return LoadFromStream(File.ReadAllText(csFile));
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return null;
            }
        }

        public void Clear()
        {
            WbsItems.Clear();
            EDP.Clear();
            reactors.Clear();
            CurWbs = null;
            LastHandle = 0;
        }

        /// <summary>A new project: one root node, which becomes the current one.</summary>
        public void CreateNewWbsPrj()
        {
            CurWbs = AddWbs(null, "Wbs");
        }

        /// <summary>Keeps the current node if it is in the project, else takes the first one.</summary>
        public void InitCurWbs()
        {
            if (CurWbs == null || !WbsItems.Contains(CurWbs))
                CurWbs = WbsItems.FirstOrDefault();
        }

        /// <summary>Adds a node under cParent (a root when null) and returns it.</summary>
        public WbsItem AddWbs(WbsItem cParent, string csName)
        {
            var item = new WbsItem { ID = NewHandle, ParentID = cParent != null ? cParent.ID : 0, Name = csName };
            WbsItems.Add(item);
            return item;
        }

        /// <summary>The project's item for the voice (matched by code), adding a copy when it is new.</summary>
        public TarVoice AddEDP(TarVoice cVoice)
        {
            if (cVoice == null) return null;
            TarVoice found = EDP.FirstOrDefault(v => v.Code == cVoice.Code);
            if (found != null) return found;
            TarVoice copy = cVoice.Clone();
            EDP.Add(copy);
            return copy;
        }

        /// <summary>Total amount of the project.</summary>
        public double Calc()
        {
            return WbsItems.Sum(w => w.Calc());
        }

        public void Unselect()
        {
            foreach (WbsItem w in WbsItems)
            {
                w.Selected = false;
                foreach (MovItem m in w.MovItems) m.Selected = false;
            }
        }

        /// <summary>Marks the entry, and the nodes from its own up to the root, for a selected-only export.</summary>
        public void SetupSelection(MovItem cMov)
        {
            if (cMov == null) return;
            cMov.Selected = true;
            for (WbsItem w = cMov.Wbs; w != null && !w.Selected; w = WbsItems.FirstOrDefault(p => p.ID == w.ParentID))
                w.Selected = true;
        }

        /// <summary>Copies the nodes of another project under cTarget, with new ids, and its items into EDP.</summary>
        public bool Merge(WbsItem cTarget, WbsManager cOther)
        {
            if (cTarget == null || cOther == null)
            {
                LastError = "No WBS node to merge into";
                return false;
            }
            var ids = new Dictionary<int, WbsItem>();
            foreach (WbsItem w in cOther.WbsItems)
                ids[w.ID] = new WbsItem { ID = NewHandle, Name = w.Name, StartTime = w.StartTime, EndTime = w.EndTime, Duration = w.Duration, Progress = w.Progress, Resources = w.Resources };
            foreach (WbsItem w in cOther.WbsItems)
            {
                WbsItem n = ids[w.ID];
                WbsItem parent;
                n.ParentID = ids.TryGetValue(w.ParentID, out parent) && parent != n ? parent.ID : cTarget.ID;
                foreach (MovItem m in w.MovItems) n.MovItems.Add(CopyMov(m, n, m.Cat, m.SubCat));
                WbsItems.Add(n);
            }
            return true;
        }

        /// <summary>Adds every entry of another project to cTarget; Cat takes the module name, SubCat the source node.</summary>
        public bool MergeModule(string csName, WbsItem cTarget, WbsManager cOther)
        {
            if (cTarget == null || cOther == null)
            {
                LastError = "No WBS node to merge into";
                return false;
            }
            foreach (WbsItem w in cOther.WbsItems)
                foreach (MovItem m in w.MovItems)
                    cTarget.MovItems.Add(CopyMov(m, cTarget, csName, w.Name));
            return true;
        }

        private MovItem CopyMov(MovItem m, WbsItem owner, string cat, string subCat)
        {
            var copy = new MovItem(m);
            copy.ID = NewHandle;
            copy.Wbs = owner;
            copy.EdpVoice = AddEDP(m.EdpVoice);
            copy.Cat = cat;
            copy.SubCat = subCat;
            return copy;
        }

        /// <summary>Links a drawing object to a measure (once per object and measure).</summary>
        public void AddReactor(TakeOffReactorElem cReactor)
        {
            if (cReactor == null || cReactor.EntDBObject == null || cReactor.EntMisItem == null) return;
            reactors.RemoveAll(r => r.EntMisItem == cReactor.EntMisItem && r.EntDBObject.Equals(cReactor.EntDBObject));
            reactors.Add(cReactor);
        }

        /// <summary>Raises UpdateFromReactor for each measure linked to the changed object; true when there was one.</summary>
        public bool ReactorUpdate(object dbObject)
        {
            if (dbObject == null) return false;
            bool found = false;
            foreach (TakeOffReactorElem r in reactors.ToList())
            {
                if (!r.EntDBObject.Equals(dbObject)) continue;
                found = true;
                EntModeCalc mode = r.ModeCalc;
                var mis = r.EntMisItem as MisItem;
                if (mode == EntModeCalc.NoData && mis != null) mode = mis.GetMode(dbObject);
                UpdateFromReactor?.Invoke(r.EntMisItem, new AcadEventArgs { EntDBObject = dbObject, ModeCalc = mode });
            }
            return found;
        }

        /// <summary>Sets the count of the block into the measure slots linked to it.</summary>
        public void UpdateBlocks(int nCount, IntPtr blockId)
        {
            foreach (MisItem mis in BlockMeasures(blockId))
            {
                for (int i = 1; i <= 4; i++)
                    if (blockId.Equals(mis.GetObject(i))) mis.SetValue(i, nCount.ToString());
                mis.Calc();
                mis.MovItem?.Calc();
            }
        }

        /// <summary>One block reference fewer in the measure slots linked to the block.</summary>
        public void EraseBlocks(IntPtr blockId)
        {
            foreach (MisItem mis in BlockMeasures(blockId))
            {
                for (int i = 1; i <= 4; i++)
                {
                    int n;
                    if (blockId.Equals(mis.GetObject(i)) && int.TryParse(mis.GetValue(i), out n)) mis.SetValue(i, Math.Max(0, n - 1).ToString());
                }
                mis.Calc();
                mis.MovItem?.Calc();
            }
        }

        private IEnumerable<MisItem> BlockMeasures(IntPtr blockId)
        {
            return WbsItems.SelectMany(w => w.MovItems).SelectMany(m => m.Measures)
                .Where(mis => Enumerable.Range(1, 4).Any(i => blockId.Equals(mis.GetObject(i)))).ToList();
        }
    }
}
