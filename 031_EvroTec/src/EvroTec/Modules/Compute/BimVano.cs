using System;
using System.Collections.Generic;

namespace EvroTec.Modules.Compute;

/// <summary>
/// A spatial unit of analysis — the vano acustico.
///
/// Each vano carries:
///   - Link back to the supporting entity (CAD layer or IfcSpace)
///   - Derived metrics (area, height, volume)
///   - Kind tag (room vs corridor vs other)
/// </summary>
public sealed record BimVano
{
    /// <summary>
    /// Area, height and volume are stored independently; VolumeM3 is never derived here. For
    /// example, 20 m2 with a height of 2.7 m should give 54 m3, but a caller can pass any value.
    /// BoundaryWallHandles and ContainedMepHandles default to null rather than empty lists, so
    /// readers must null-check both.
    /// </summary>
    public BimVano(
        string Handle,
        string LayerName,
        string Name,
        BimVanoType Type,
        double AreaNettaM2,
        double HeightM,
        double VolumeM3,
        string LevelId,
        IReadOnlyList<string>? BoundaryWallHandles = null,
        IReadOnlyList<string>? ContainedMepHandles = null)
    {
        // Values are stored unvalidated, so negative or zero dimensions pass through unchanged.
        this.Handle = Handle;
        this.LayerName = LayerName;
        this.Name = Name;
        this.Type = Type;
        this.AreaNettaM2 = AreaNettaM2;
        this.HeightM = HeightM;
        this.VolumeM3 = VolumeM3;
        this.LevelId = LevelId;
        this.BoundaryWallHandles = BoundaryWallHandles;
        this.ContainedMepHandles = ContainedMepHandles;
    }

    /// <summary>
    /// Stable identifier of the vano.
    /// </summary>
    public string Handle { get; init; }

    /// <summary>
    /// Link back to the supporting CAD layer or IfcSpace.
    /// </summary>
    public string LayerName { get; init; }

    /// <summary>
    /// Human-readable name derived from the vano attributes,
    /// e.g. "CUCINA/SOGGIORNO - C_01 - PT".
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// Kind tag distinguishing a room from a corridor or other space, per BimVanoType.
    /// </summary>
    public BimVanoType Type { get; init; }

    /// <summary>
    /// Net floor area in square metres.
    /// </summary>
    public double AreaNettaM2 { get; init; }

    /// <summary>
    /// Vertical height in metres.
    /// </summary>
    public double HeightM { get; init; }

    /// <summary>
    /// Volume in cubic metres.
    /// </summary>
    public double VolumeM3 { get; init; }

    /// <summary>
    /// Level containment id. Empty when unavailable.
    /// </summary>
    public string LevelId { get; init; }

    /// <summary>
    /// Handles of perimeter walls. May be null.
    /// </summary>
    public IReadOnlyList<string>? BoundaryWallHandles { get; init; }

    /// <summary>
    /// Handles of MEP elements contained in this vano. May be null.
    /// </summary>
    public IReadOnlyList<string>? ContainedMepHandles { get; init; }

    /// <summary>Alias for AreaNettaM2.</summary>
    public double AreaLordaM2 => AreaNettaM2;

    /// <summary>
    /// The out order mirrors the constructor. AreaLordaM2 is computed, not stored, so it is not
    /// deconstructed.
    /// </summary>
    public void Deconstruct(
        out string Handle,
        out string LayerName,
        out string Name,
        out BimVanoType Type,
        out double AreaNettaM2,
        out double HeightM,
        out double VolumeM3,
        out string LevelId,
        out IReadOnlyList<string>? BoundaryWallHandles,
        out IReadOnlyList<string>? ContainedMepHandles)
    {
        // The two handle lists are passed out by reference and may be null.
        Handle = this.Handle;
        LayerName = this.LayerName;
        Name = this.Name;
        Type = this.Type;
        AreaNettaM2 = this.AreaNettaM2;
        HeightM = this.HeightM;
        VolumeM3 = this.VolumeM3;
        LevelId = this.LevelId;
        BoundaryWallHandles = this.BoundaryWallHandles;
        ContainedMepHandles = this.ContainedMepHandles;
    }
}
