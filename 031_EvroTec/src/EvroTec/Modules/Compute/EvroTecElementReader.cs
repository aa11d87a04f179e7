/*
 * Reads the BIM data stored on AutoCAD entities into EvroTecElementData records for computation.
 * Read opens an object in the caller's transaction and tries ReadFromEntity first. ReadFromEntity
 * walks the entity's extension dictionary to a BIM sub-dictionary and its parameter, style, floor
 * and column records. For 3D solids without that data, Read falls back to a source-key record
 * whose hexadecimal handle points to another entity, and the solid inherits that entity's data.
 * ReadGeometry works from geometry alone, and IsEvroTecEntity only checks for dictionary keys.
 * Each public reader except ReadGeometry catches every exception and returns null or false
 * instead.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Modules.Compute;

public static class EvroTecElementReader
{
    /// <summary>
    /// Returns null when the extension dictionary, the BIM entry or its sub-dictionary is missing,
    /// or on any exception. Type, base and height come from the records below, while length and
    /// area are measured from the entity itself.
    /// </summary>
    public static EvroTecElementData ReadFromEntity(Transaction tr, Entity entity, ObjectId oid)
    {
        try
        {
            if (entity.ExtensionDictionary.IsNull)
                return null;

            var extDict = (DBDictionary)tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(BimDataKey))
                return null;

            var bimDict = tr.GetObject(extDict[BimDataKey], OpenMode.ForRead) as DBDictionary;
            if (bimDict == null)
                return null;

            double? baseZ = null;
            double? height = null;
            double? thickness = null;
            string levelName = null;

            if (bimDict.Contains(ParamsKey))
            {
                var paramsRec = tr.GetObject(bimDict[ParamsKey], OpenMode.ForRead) as Xrecord;
                if (paramsRec != null)
                {
                    // Parameters is read by position within each type: the first three reals are
                    // base, height and thickness, and the first text is the level. For example,
                    // [0.0, 3.0, 0.25, "L1"] gives base 0, height 3 and thickness 0.25; with only
                    // two reals, thickness stays null.
                    var data = paramsRec.Data?.AsArray() ?? Array.Empty<TypedValue>();
                    var reals = Array.FindAll(data, v => v.TypeCode == (short)DxfCode.Real);
                    var strings = Array.FindAll(data, v => v.TypeCode == (short)DxfCode.Text);

                    if (reals.Length > 0) baseZ = (double)reals[0].Value;
                    if (reals.Length > 1) height = (double)reals[1].Value;
                    if (reals.Length > 2) thickness = (double)reals[2].Value;
                    if (strings.Length > 0) levelName = (string)strings[0].Value;
                }
            }

            string styleName = null;
            if (bimDict.Contains(StyleKey))
            {
                var styleRec = tr.GetObject(bimDict[StyleKey], OpenMode.ForRead) as Xrecord;
                if (styleRec != null)
                {
                    var style = styleRec.Data?.AsArray();
                    // Takes the first Text value of the Style record as the style name.
                    styleName = style == null
                        ? null
                        : Array.Find(style, v => v.TypeCode == (short)DxfCode.Text).Value as string;
                }
            }

            // Type detection sees the raw stored height, before the 2.7 default below is applied.
            // A closed polyline without a height therefore counts as a floor, unless it carries the
            // column record that COLUMN_ADD/COLUMN_TAG write (ColumnRepository).
            var elementType = bimDict.Contains(ColumnKey) ? BimElementType.Column : DetectElementType(entity, height ?? 0);
            // Slabs and columns keep their base and height in the records their commands write, not
            // in "Parameters": a slab spans LowerOffset to UpperOffset above its level's base, a
            // column BaseOffset up to the next level (the level's height) plus TopOffset.
            if (bimDict.Contains(FloorKey) && FloorRepository.Load(tr, entity.ObjectId) is { } floor)
            {
                baseZ = floor.LowerOffset;
                height = floor.Thickness;
            }
            else if (bimDict.Contains(ColumnKey) && ColumnRepository.Load(tr, entity.ObjectId) is { } column)
            {
                baseZ = column.BaseOffset;
                // Example: a level height of 3.0, TopOffset 0.2 and BaseOffset 0.1 give base 0.1
                // and height 3.1.
                height = LevelManager.Get(entity.Layer).LevelHeight + column.TopOffset - column.BaseOffset;
            }
            var length = GetLength(entity);
            var area = GetArea(entity);
            // A thickness parsed from the style name takes precedence over the stored thickness;
            // see ParseThickness.
            var resolvedThickness = ParseThickness(styleName, thickness ?? 0);

            // Any height at or below 0.01 is replaced by 2.7. This includes a missing value, a
            // floor record with zero thickness or a negative computed column height. It runs after
            // type detection, so it cannot turn a Floor into a Roof.
            if ((height ?? 0) <= 0.01)
                height = 2.7;

            return new EvroTecElementData
            {
                ElementType = elementType,
                StyleName = styleName,
                LevelName = levelName,
                BaseZ = baseZ ?? 0,
                Height = height ?? 2.7,
                Thickness = resolvedThickness,
                Length = length,
                Area = area,
                IsEvroTecElement = true
            };
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Non-entities give null. The solid fallback runs only when ReadFromEntity returns null, so a
    /// solid that carries the BIM sub-dictionary is read like any other entity.
    /// </summary>
    public static EvroTecElementData Read(Transaction tr, ObjectId oid)
    {
        try
        {
            var dbObj = tr.GetObject(oid, OpenMode.ForRead);
            if (dbObj is not Entity e)
                return null;

            var data = ReadFromEntity(tr, e, oid);
            if (data != null)
                return data;

            if (e is Solid3d solid)
                return ReadFromSolid3d(tr, solid, oid);

            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null when WallRepository finds no wall or throws.
    /// </summary>
    public static string ReadStyleName(Transaction tr, ObjectId oid)
    {
        try
        {
            // Lo stile del muro viene dal suo tipo BIM, come lo dà WallRepository: il record
            // "Style" viene rimosso al salvataggio del muro.
            return WallRepository.Load(tr, oid)?.Style.StyleName;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Follows the same path as ReadFromEntity down to Parameters and returns its first Text value,
    /// which ReadFromEntity also uses as the level name. A missing record, null data or a failed
    /// cast ends in null through the catch.
    /// </summary>
    public static string ReadLevelName(Transaction tr, ObjectId oid)
    {
        try
        {
            var dbObj = tr.GetObject(oid, OpenMode.ForRead);
            if (dbObj == null || dbObj.ExtensionDictionary.IsNull)
                return null;

            var extDict = (DBDictionary)tr.GetObject(dbObj.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(BimDataKey))
                return null;

            var bimDict = tr.GetObject(extDict[BimDataKey], OpenMode.ForRead) as DBDictionary;
            if (bimDict == null) return null;

            if (!bimDict.Contains(ParamsKey)) return null;

            var ps = ((Xrecord)tr.GetObject(bimDict[ParamsKey], OpenMode.ForRead)).Data?.AsArray();
            return Array.Find(ps!, v => v.TypeCode == (short)DxfCode.Text).Value as string;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Needs no transaction or dictionary lookup. Open curves are measured as wall length in m,
    /// closed polylines as floor area in m², and blocks and other entities count as 1 nr. Solids
    /// give a volume, with their type taken from the source keys. There is no catch here, so an
    /// exception from a geometry property reaches the caller.
    /// </summary>
    public static (BaseDimension unit, double value, string symbol, BimElementType elementType) ReadGeometry(Entity entity)
    {
        return entity switch
        {
            Line line => (BaseDimension.Length, line.Length, "m", BimElementType.Wall),
            Arc arc => (BaseDimension.Length, arc.Length, "m", BimElementType.Wall),
            Polyline pl when pl.Closed => (BaseDimension.Area, pl.Area, "m²", BimElementType.Floor),
            Polyline pl => (BaseDimension.Length, pl.Length, "m", BimElementType.Wall),
            Polyline2d p2 when p2.Closed => (BaseDimension.Area, p2.Area, "m²", BimElementType.Floor),
            Polyline2d p2 => (BaseDimension.Length, p2.Length, "m", BimElementType.Wall),
            Spline sp => (BaseDimension.Length, sp.GetDistanceAtParameter(sp.EndParam), "m", BimElementType.Wall),
            BlockReference => (BaseDimension.Count, 1, "nr", BimElementType.Generic),
            Solid3d sol => (BaseDimension.Volume, TrySolidVolume(sol), "m³", DetectSolid3dTypeFast(sol)),
            _ => (BaseDimension.Count, 1, "nr", BimElementType.Generic)
        };
    }

    /// <summary>
    /// Opens the extension dictionary directly rather than through a transaction and disposes it in
    /// finally. Only key presence is checked, in the order wall, floor, ceiling, and any failure
    /// gives Generic.
    /// </summary>
    private static BimElementType DetectSolid3dTypeFast(Solid3d s)
    {
        try
        {
            if (s.ExtensionDictionary.IsNull)
                return BimElementType.Generic;

            var extDict = (DBDictionary)s.ExtensionDictionary.Open(OpenMode.ForRead);
            try
            {
                if (extDict.Contains(WALL_SRC_KEY)) return BimElementType.Wall;
                if (extDict.Contains(FLOOR_SRC_KEY)) return BimElementType.Floor;
                if (extDict.Contains(CEILING_SRC_KEY)) return BimElementType.Ceiling;
                return BimElementType.Generic;
            }
            finally
            {
                extDict?.Dispose();
            }
        }
        catch
        {
            return BimElementType.Generic;
        }
    }

    /// <summary>
    /// Returns true as soon as the BIM entry exists, without reading its contents. For solids, any
    /// one of the three source keys also counts.
    /// </summary>
    public static bool IsEvroTecEntity(Transaction tr, ObjectId oid)
    {
        try
        {
            var obj = tr.GetObject(oid, OpenMode.ForRead);
            if (obj == null || obj.ExtensionDictionary.IsNull)
                return false;

            var extDict = (DBDictionary)tr.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
            if (extDict.Contains(BimDataKey))
                return true;

            if (obj is Solid3d)
                return extDict.Contains(WALL_SRC_KEY) || extDict.Contains(FLOOR_SRC_KEY) || extDict.Contains(CEILING_SRC_KEY);

            return false;
        }
        catch
        {
            return false;
        }
    }

    #region Internal Helpers

    /// <summary>
    /// Entry names used in the extension dictionary: the BIM sub-dictionary and, inside it, the
    /// parameter, style, column and floor records.
    /// </summary>
    private const string BimDataKey = "MelteRex_BIM_Data";
    private const string ParamsKey = "Parameters";
    private const string StyleKey = "Style";
    private const string ColumnKey = "BIM_PILASTRO";
    private const string FloorKey = "BIM_SOLAIO";
    /// <summary>
    /// Keys placed directly on a solid's extension dictionary; the first value of their record is
    /// the source entity's handle as text.
    /// </summary>
    private const string WALL_SRC_KEY = "WALL_SRC";
    private const string FLOOR_SRC_KEY = "FLOOR_SRC";
    private const string CEILING_SRC_KEY = "CEILING_SRC";

    /// <summary>
    /// Solids without a usable source key give null. When the handle resolves to a non-erased
    /// object that Read accepts, the result copies that object's style, level, base, height,
    /// thickness, length and area but keeps the solid's own type. Because Read is called again on
    /// the source, a source that is itself such a solid is followed in turn.
    /// </summary>
    private static EvroTecElementData ReadFromSolid3d(Transaction tr, Solid3d solid, ObjectId solidOid)
    {
        var type = DetectSolid3dType(tr, solid, out var srcHandle);
        if (type == BimElementType.Unknown)
            return null;

        var volume = TrySolidVolume(solid);

        if (!string.IsNullOrEmpty(srcHandle))
        {
            try
            {
                // The handle text is hexadecimal, so "2A" becomes 42.
                var handleVal = Convert.ToInt64(srcHandle, 16);
                var h = new Handle(handleVal);
                if (solid.Database.TryGetObjectId(h, out var srcOid) && !srcOid.IsErased)
                {
                    var srcData = Read(tr, srcOid);
                    if (srcData != null && srcData.IsEvroTecElement)
                    {
                        var inherited = new EvroTecElementData
                        {
                            ElementType = type,
                            StyleName = srcData.StyleName,
                            LevelName = srcData.LevelName,
                            BaseZ = srcData.BaseZ,
                            Height = srcData.Height,
                            Thickness = srcData.Thickness,
                            Length = srcData.Length,
                            Area = srcData.Area,
                            IsEvroTecElement = true
                        };
                        return inherited;
                    }
                }
            }
            catch { }
        }

        // Reached when there is no handle, the handle did not resolve, or the source gave no data;
        // only the type and volume are set.
        return new EvroTecElementData
        {
            ElementType = type,
            IsEvroTecElement = true,
            Volume = volume
        };
    }

    private static BimElementType DetectSolid3dType(Transaction tr, Solid3d solid, out string srcHandle)
    {
        srcHandle = null;
        if (solid.ExtensionDictionary.IsNull)
            return BimElementType.Unknown;

        var extDict = (DBDictionary)tr.GetObject(solid.ExtensionDictionary, OpenMode.ForRead);

        // A solid takes the first key, in the order wall, floor, ceiling, whose record holds a
        // non-empty handle, and srcHandle comes from that same record.
        if (TryReadSrcHandle(tr, extDict, WALL_SRC_KEY, out srcHandle))
            return BimElementType.Wall;
        if (TryReadSrcHandle(tr, extDict, FLOOR_SRC_KEY, out srcHandle))
            return BimElementType.Floor;
        if (TryReadSrcHandle(tr, extDict, CEILING_SRC_KEY, out srcHandle))
            return BimElementType.Ceiling;

        return BimElementType.Unknown;
    }

    /// <summary>
    /// Succeeds only when the key exists and its record's first value is a non-empty string. Null
    /// data, an empty list, a non-string value or a failed cast all give false.
    /// </summary>
    private static bool TryReadSrcHandle(Transaction tr, DBDictionary extDict, string key, out string handle)
    {
        handle = null;
        if (!extDict.Contains(key)) return false;
        try
        {
            var xrec = (Xrecord)tr.GetObject(extDict.GetAt(key), OpenMode.ForRead);
            if (xrec.Data == null) return false;
            var v = xrec.Data.AsArray();
            if (v.Length < 1) return false;
            handle = v[0].Value as string;
            return !string.IsNullOrEmpty(handle);
        }
        catch { return false; }
    }

    /// <summary>
    /// Closed polylines are split by height: 0.25 gives Floor, exactly 0.6 gives Floor, and 3.0
    /// gives Roof. Polyline2d, splines and all other entities are Unknown here.
    /// </summary>
    private static BimElementType DetectElementType(Entity entity, double height)
    {
        if (entity == null) return BimElementType.Unknown;

        return entity switch
        {
            Line => BimElementType.Wall,
            Arc => BimElementType.Wall,
            Polyline pl when !pl.Closed => BimElementType.Wall,
            Polyline pl when pl.Closed && height <= 0.6 => BimElementType.Floor,
            Polyline pl when pl.Closed => BimElementType.Roof,
            BlockReference br => DetectBlockType(br),
            _ => BimElementType.Unknown
        };
    }

    /// <summary>
    /// The layer name is upper-cased, so "L1_door" matches as Door. A block whose layer ends with
    /// none of the three suffixes becomes Pillar.
    /// </summary>
    private static BimElementType DetectBlockType(BlockReference br)
    {
        var layer = br.Layer.ToUpperInvariant();
        if (layer.EndsWith("_DOOR", StringComparison.Ordinal)) return BimElementType.Door;
        if (layer.EndsWith("_WIN", StringComparison.Ordinal)) return BimElementType.Window;
        if (layer.EndsWith("_DW", StringComparison.Ordinal)) return BimElementType.DoorWindow;
        return BimElementType.Pillar;
    }

    /// <summary>
    /// Only Line, Arc and Polyline are measured; every other entity gives 0.
    /// </summary>
    private static double GetLength(Entity entity) => entity switch
    {
        Line l => l.Length,
        Arc a => a.Length,
        Polyline p => p.Length,
        _ => 0
    };

    /// <summary>
    /// Only a closed Polyline has an area; everything else gives 0.
    /// </summary>
    private static double GetArea(Entity entity) => entity switch
    {
        Polyline p when p.Closed => p.Area,
        _ => 0
    };

    /// <summary>
    /// The last part of the style name, split on '_' or '-', is parsed as an integer and divided by
    /// 100, so "W_25" gives 0.25 and "Wall-30" gives 0.30. A one-part name, a non-integer last part
    /// such as "12.5", or a zero falls back to the stored value. That value is used only if it lies
    /// between 0.001 and 5.0, so 0.2 stays 0.2 while 0 or 6 becomes 0.30.
    /// </summary>
    private static double ParseThickness(string styleName, double param2)
    {
        if (!string.IsNullOrEmpty(styleName))
        {
            var parts = styleName.Split('_', '-');
            if (parts.Length >= 2 && double.TryParse(parts[parts.Length - 1],
                System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.InvariantCulture, out var mm))
            {
                if (mm > 0) return mm / 100.0;
            }
        }
        return param2 > 0.001 && param2 < 5.0 ? param2 : 0.30;
    }

    /// <summary>
    /// Any exception from reading the mass properties gives a volume of 0.
    /// </summary>
    private static double TrySolidVolume(Solid3d s3)
    {
        try
        {
            var mp = s3.MassProperties;
            return mp.Volume;
        }
        catch { return 0; }
    }

    #endregion
}
