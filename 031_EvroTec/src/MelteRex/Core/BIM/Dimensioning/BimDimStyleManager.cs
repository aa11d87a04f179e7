using Autodesk.AutoCAD.DatabaseServices;
using MelteRex.Commands;

namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Stile di quota "EVROTEC_DIM" usato dalle catene BIM: lo restituisce se esiste, altrimenti lo
/// crea con le misure predefinite (in mm, convertite nelle unità del disegno).
/// </summary>
public static class BimDimStyleManager
{
    public const string StyleName = "EVROTEC_DIM";

    public static ObjectId EnsureStyle(Database db, Transaction tr)
    {
        var table = (DimStyleTable)tr.GetObject(db.DimStyleTableId, OpenMode.ForRead);
        if (table.Has(StyleName)) return table[StyleName];

        var defaults = new BimDimStyleDto();
        table.UpgradeOpen();
        var rec = new DimStyleTableRecord
        {
            Name = StyleName,
            Dimtxt = BimUnitConverter.ToDrawingUnits(db, defaults.DimtxtMm),
            Dimgap = BimUnitConverter.ToDrawingUnits(db, defaults.DimgapMm),
            Dimexo = BimUnitConverter.ToDrawingUnits(db, defaults.DimexoMm),
            Dimexe = BimUnitConverter.ToDrawingUnits(db, defaults.DimexeMm),
            Dimasz = BimUnitConverter.ToDrawingUnits(db, defaults.DimasszMm),
            Dimtad = defaults.Dimtad,
            Dimlunit = defaults.Dimlunit,
            Dimdec = defaults.Dimdec
        };
        ObjectId id = table.Add(rec);
        tr.AddNewlyCreatedDBObject(rec, true);
        return id;
    }
}
