using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace AnTakeOffData
{
    public partial class WbsManager
    {
        /// <summary>The techniques found by TechniquesProcess, one per template entry that names one.</summary>
        [JsonIgnore]
        public List<TechniqueItem> TechniqueItems { get; } = new List<TechniqueItem>();

        /// <summary>
        /// Rebuilds TechniqueItems from the entries of every node: an entry whose sub-category
        /// (or else category) is a technique code gets that technique.
        /// </summary>
        public void TechniquesProcess()
        {
            TechniqueItems.Clear();
            foreach (WbsItem w in WbsItems)
            {
                foreach (MovItem m in w.MovItems)
                {
                    TechniqueItem t = TechniqueItem.FromCode(m.SubCat) ?? TechniqueItem.FromCode(m.Cat);
                    if (t == null) continue;
                    t.Mov = m;
                    TechniqueItems.Add(t);
                }
            }
        }

        /// <summary>
        /// A new measure line in the current node's entry for the voice (the entry is added
        /// when the node has none for it).
        /// </summary>
        public MisItem AttachMis(TarVoice cVoice)
        {
            InitCurWbs();
            if (CurWbs == null)
                CurWbs = AddWbs(null, "Wbs");
            TarVoice voice = AddEDP(cVoice);
            MovItem mov = CurWbs.MovItems.FirstOrDefault(m => m.EdpVoice == voice);
            if (mov == null)
            {
                mov = new MovItem(NewHandle) { EdpVoice = voice, Wbs = CurWbs };
                CurWbs.MovItems.Add(mov);
            }
            return mov.AddMeasure();
        }
    }
}
