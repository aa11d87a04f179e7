using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace AnTakeOffData
{
    /// <summary>
    /// Riga di misura (measure line) of an entry: a description and four value slots (1 PU parti uguali,
    /// 2 LU lunghezza, 3 LA larghezza, 4 AL altezza) whose product is the quantity. The property order is the
    /// grid's column order: 0 ID, 1 Descr, 2..5 the slots, 6 Qta, 7 PD (the calculation text), then the
    /// owner and the handles of the drawing objects linked to slots 1..5.
    /// </summary>
    public class MisItem
    {
        private readonly string[] values = new string[6];
        private readonly object[] objects = new object[6];
        private EntModeCalc[] modes = new EntModeCalc[6];

        public int ID { get; set; }
        public string Descr { get; set; }
        public string PU { get { return values[1]; } set { values[1] = value; } }
        public string LU { get { return values[2]; } set { values[2] = value; } }
        public string LA { get { return values[3]; } set { values[3] = value; } }
        public string AL { get { return values[4]; } set { values[4] = value; } }
        public double Qta { get; set; }
        public string PD { get; set; }
        public MovItem MovItem { get; set; }
        public string PUH { get; set; }
        public string LUH { get; set; }
        public string ALH { get; set; }
        public string LAH { get; set; }
        public string PDH { get; set; }

        /// <summary>How each slot was measured from the drawing (kept with the project).</summary>
        [Browsable(false)]
        public EntModeCalc[] Modes { get { return modes; } set { modes = value != null && value.Length == 6 ? value : new EntModeCalc[6]; } }

        public MisItem() { }

        public MisItem(MovItem owner, int id)
        {
            MovItem = owner;
            ID = id;
        }

        /// <summary>Copy of the values and handles (the live drawing objects are not copied).</summary>
        public MisItem(MisItem other, MovItem owner) : this(owner, other.ID)
        {
            Descr = other.Descr;
            Array.Copy(other.values, values, values.Length);
            Qta = other.Qta;
            PD = other.PD;
            PUH = other.PUH; LUH = other.LUH; ALH = other.ALH; LAH = other.LAH; PDH = other.PDH;
            modes = (EntModeCalc[])other.modes.Clone();
        }

        private static bool IsSlot(int i) { return i >= 1 && i <= 4; }

        /// <summary>True when slot i (1..4) holds a value to show.</summary>
        public bool Check(int i)
        {
            return IsSlot(i) && !string.IsNullOrEmpty(values[i]);
        }

        public void SetValue(int i, string value)
        {
            if (IsSlot(i)) values[i] = value;
        }

        public string GetValue(int i)
        {
            return IsSlot(i) ? values[i] : null;
        }

        /// <summary>Puts the value of an entry variable into slot i.</summary>
        public void SetVar(int i, VarItem var)
        {
            if (var == null) return;
            SetValue(i, var.Value.ToString("N2", CultureInfo.CurrentCulture));
        }

        /// <summary>The drawing object linked to slot i (1..5), or null.</summary>
        public object GetObject(int i)
        {
            return i >= 1 && i <= 5 ? objects[i] : null;
        }

        public EntModeCalc GetMode(object dbObject)
        {
            for (int i = 1; i <= 5; i++)
                if (objects[i] != null && objects[i].Equals(dbObject)) return modes[i];
            return EntModeCalc.NoData;
        }

        /// <summary>Links a drawing object, the way it was measured and its handle to slot i.</summary>
        public void SetObject(int i, object dbObject, EntModeCalc mode, string handle)
        {
            if (i < 1 || i > 5) return;
            objects[i] = dbObject;
            modes[i] = mode;
            SetHandle(i, handle);
        }

        /// <summary>Links the live object found again from its stored handle to slot i (a MisProperty).</summary>
        public void UpdateObject(int i, object dbObject)
        {
            if (i >= 1 && i <= 5) objects[i] = dbObject;
        }

        /// <summary>Writes the new value into every slot linked to the object.</summary>
        public void UpdateSubItem(string value, object dbObject)
        {
            for (int i = 1; i <= 4; i++)
                if (objects[i] != null && objects[i].Equals(dbObject)) values[i] = value;
        }

        private void SetHandle(int i, string handle)
        {
            switch (i)
            {
                case 1: PUH = handle; break;
                case 2: LUH = handle; break;
                case 3: LAH = handle; break;
                case 4: ALH = handle; break;
                case 5: PDH = handle; break;
            }
        }

        /// <summary>
        /// Qta = product of the slots that hold a number (0 when none does). Returns the calculation text,
        /// e.g. "2 x 3.50 x 1.20".
        /// </summary>
        public string Calc()
        {
            double prod = 1;
            int n = 0;
            var parts = new System.Collections.Generic.List<string>();
            for (int i = 1; i <= 4; i++)
            {
                double d;
                if (string.IsNullOrWhiteSpace(values[i])) continue;
                if (!double.TryParse(values[i], NumberStyles.Any, CultureInfo.CurrentCulture, out d)) continue;
                prod *= d;
                n++;
                parts.Add(values[i].Trim());
            }
            Qta = n == 0 ? 0 : prod;
            PD = string.Join(" x ", parts.ToArray());
            return PD;
        }
    }

    /// <summary>A named value of an entry that measures can use.</summary>
    public class VarItem
    {
        public string Name { get; set; }
        public double Value { get; set; }
    }
}
