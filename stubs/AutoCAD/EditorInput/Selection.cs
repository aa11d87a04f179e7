// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>A set of selected objects.</summary>
    public partial class SelectionSet : IEnumerable<SelectedObject>
    {
        private readonly List<SelectedObject> items;

        internal SelectionSet(IEnumerable<ObjectId> ids) { items = ids.Select(id => new SelectedObject(id)).ToList(); }
        public static SelectionSet FromObjectIds(ObjectId[] ids) => new SelectionSet(ids);
        public int Count => items.Count;
        public SelectedObject this[int index] => items[index];
        public ObjectId[] GetObjectIds() => items.Select(i => i.ObjectId).ToArray();
        public IEnumerator<SelectedObject> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class SelectedObject
    {
        public SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
        public SelectionMethod SelectionMethod => SelectionMethod.NonGraphical;
        public SelectedSubObject[] GetSubentities() => new SelectedSubObject[0];
    }

    /// <summary>
    /// A selection filter of DXF groups: 0 entity type, 8 layer, 2 block name, 62 colour index, and the -4
    /// operators &lt;AND AND&gt; &lt;OR OR&gt; &lt;NOT NOT&gt; &lt;XOR XOR&gt;. Names take the wildcards * ? # @ and ~ and
    /// lists separated by commas. Other groups are not tested.
    /// </summary>
    public partial class SelectionFilter
    {
        private readonly TypedValue[] values;

        public SelectionFilter(TypedValue[] values) { this.values = values ?? new TypedValue[0]; }
        public TypedValue[] GetFilter() => values;

        internal bool Matches(Entity e)
        {
            int i = 0;
            return EvalList(e, ref i, "AND", null);
        }

        private bool EvalList(Entity e, ref int i, string op, string closing)
        {
            var results = new List<bool>();
            while (i < values.Length)
            {
                TypedValue tv = values[i++];
                if (tv.TypeCode == -4)
                {
                    string s = (tv.Value?.ToString() ?? "").Trim().ToUpperInvariant();
                    if (s.StartsWith("<")) results.Add(EvalList(e, ref i, s.Substring(1), s.Substring(1) + ">"));
                    else if (closing != null && s == closing) break;
                    continue;
                }
                results.Add(Test(e, tv));
            }
            switch (op)
            {
                case "OR": return results.Any(r => r);
                case "XOR": return results.Count(r => r) == 1;
                case "NOT": return !results.All(r => r);
                default: return results.All(r => r);
            }
        }

        private static bool Test(Entity e, TypedValue tv)
        {
            switch (tv.TypeCode)
            {
                case 0: return WildcardMatch(Runtime.RXClass.GetClass(e.GetType()).DxfName, tv.Value?.ToString());
                case 8: return WildcardMatch(e.Layer, tv.Value?.ToString());
                case 2: return e is BlockReference br && WildcardMatch(br.Name, tv.Value?.ToString());
                case 62: return Convert.ToInt32(tv.Value) == e.ColorIndex;
                default: return true;
            }
        }

        internal static bool WildcardMatch(string text, string pattern)
        {
            if (pattern == null) return true;
            foreach (string alt in pattern.Split(','))
            {
                string p = alt;
                bool negate = p.StartsWith("~");
                if (negate) p = p.Substring(1);
                string rx = "^" + Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]").Replace("@", "[A-Za-z]") + "$";
                bool m = Regex.IsMatch(text ?? "", rx, RegexOptions.IgnoreCase);
                if (m != negate) return true;
            }
            return false;
        }
    }
}
