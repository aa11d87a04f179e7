using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;

namespace AnTakeOffData
{
    /// <summary>
    /// Movimento (bill entry): a price-list item placed in a WBS node, with its measure lines. The property
    /// order is the grid's column order (ID, Wbs, Selected, Descr, Um, Qta, Price, Amount, Cat, SubCat, Code).
    /// </summary>
    public class MovItem
    {
        public int ID { get; set; }
        public WbsItem Wbs { get; set; }
        public bool Selected { get; set; }
        public string Descr { get { return EdpVoice != null ? EdpVoice.Descr : null; } }
        public string Um { get { return EdpVoice != null ? EdpVoice.UM : null; } }
        public double Qta { get; set; }
        public double Price { get { return EdpVoice != null ? EdpVoice.Price : 0; } }
        public double Amount { get; set; }
        public string Cat { get; set; }
        public string SubCat { get; set; }
        public string Code { get { return EdpVoice != null ? EdpVoice.Code : null; } }

        [Browsable(false)]
        public TarVoice EdpVoice { get; set; }
        [Browsable(false)]
        public List<MisItem> Measures { get; set; } = new List<MisItem>();
        [Browsable(false)]
        public List<VarItem> Vars { get; set; } = new List<VarItem>();

        [JsonConstructor]
        private MovItem() { }

        public MovItem(int id)
        {
            ID = id;
        }

        /// <summary>A copy of the entry with the same item, node and measure values.</summary>
        public MovItem(MovItem other)
        {
            ID = other.ID;
            Wbs = other.Wbs;
            EdpVoice = other.EdpVoice;
            Cat = other.Cat;
            SubCat = other.SubCat;
            foreach (MisItem m in other.Measures) Measures.Add(new MisItem(m, this));
            foreach (VarItem v in other.Vars) Vars.Add(new VarItem { Name = v.Name, Value = v.Value });
            Calc();
        }

        /// <summary>Appends an empty measure line and returns it.</summary>
        public MisItem AddMeasure()
        {
            int id = Measures.Count == 0 ? 1 : Measures.Max(m => m.ID) + 1;
            var item = new MisItem(this, id);
            Measures.Add(item);
            return item;
        }

        public bool Own(MisItem item)
        {
            return Measures.Contains(item);
        }

        /// <summary>Quantity = sum of the measure lines; Amount = quantity x price.</summary>
        public double Calc()
        {
            Qta = Measures.Sum(m => m.Qta);
            Amount = Qta * Price;
            return Amount;
        }
    }
}
