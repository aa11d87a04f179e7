// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A table of named records (layers, blocks, linetypes...), names compared without case.</summary>
    public partial class SymbolTable : DBObject, IEnumerable<ObjectId>, IObjectContainer
    {
        private readonly List<ObjectId> records = new List<ObjectId>();
        private bool includingErased;

        public SymbolTable() { }

        private IEnumerable<SymbolTableRecord> Records =>
            records.Select(id => Database?.Lookup(id) as SymbolTableRecord).Where(r => r != null && (includingErased || !r.IsErased));

        /// <summary>The same table, enumerating and finding erased records too.</summary>
        public SymbolTable IncludingErased
        {
            get { var t = (SymbolTable)MemberwiseClone(); t.includingErased = true; return t; }
        }

        public bool Has(string name) => Find(name) != null;
        public bool Has(ObjectId id) => records.Contains(id) && (includingErased || !id.IsErased);

        private SymbolTableRecord Find(string name) =>
            Records.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>The id of the record with that name; KeyNotFound when there is none.</summary>
        public ObjectId this[string name] =>
            Find(name)?.ObjectId ?? throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "\"" + name + "\" is not in the " + GetType().Name + ".");

        /// <summary>Adds the record to the table (and the drawing); DuplicateKey when its name is taken. An anonymous
        /// block named by its prefix alone ("*U") is numbered by the table ("*U1", "*U2"...).</summary>
        public ObjectId Add(SymbolTableRecord record)
        {
            if (Database == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId, "The table is not in a drawing.");
            SymbolUtilityServices.ValidateSymbolName(record.Name, false);
            if (this is BlockTable && record.Name.Length == 2 && record.Name[0] == '*') { int n = 1; while (Has(record.Name + n)) n++; record.Name += n; }
            if (Has(record.Name)) throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateKey, "\"" + record.Name + "\" is already in the " + GetType().Name + ".");
            ObjectId id = Database.AddObject(record, ObjectId);
            records.Add(id);
            return id;
        }

        void IObjectContainer.RemoveMember(ObjectId id) => records.Remove(id);

        public IEnumerator<ObjectId> GetEnumerator() => Records.Select(r => r.ObjectId).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        protected override void CloneMembers(DBObject source) => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "A symbol table cannot be copied.");
    }

    public partial class BlockTable : SymbolTable { }
    public partial class LayerTable : SymbolTable { public void GenerateUsageData() { } }
    public partial class LinetypeTable : SymbolTable { }
    public partial class TextStyleTable : SymbolTable { }
    public partial class RegAppTable : SymbolTable { }
    public partial class DimStyleTable : SymbolTable { }
    public partial class UcsTable : SymbolTable { }
    public partial class ViewTable : SymbolTable { }
    public partial class ViewportTable : SymbolTable { }

    /// <summary>A named record of a symbol table.</summary>
    public partial class SymbolTableRecord : DBObject
    {
        private string name = "";

        public SymbolTableRecord() { }

        public string Name
        {
            get => name;
            set { name = value ?? ""; NotifyModified(); }
        }

        /// <summary>True for records of an external reference (names with a vertical bar).</summary>
        public bool IsDependent => name.Contains("|");
        public bool IsResolved => true;
    }

    public partial class RegAppTableRecord : SymbolTableRecord { }
    public partial class LinetypeTableRecord : SymbolTableRecord
    {
        public string AsciiDescription { get; set; } = "";
        public double PatternLength { get; set; }
    }
    public partial class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; } = "txt";
        public double TextSize { get; set; }
    }
}
