/*
 * Immutable records for levels, single BIM elements, and groups of elements that share a cluster
 * key and element type.
 */
#nullable enable
using EvroTec.Modules.Compute;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Data;
/// <summary>
/// BaseElevation may be null, so any code that reads it must handle the missing value.
/// </summary>
public sealed record LevelInfo(string Name, double? BaseElevation);

public sealed record ElementSummary(
    ObjectId Id,
    string Handle,
    BimElementType ElementType,
    string LevelName,
    string StyleName,
    Guid? BimTypeGuid);

/// <summary>
/// Record equality compares the Elements list by reference, so two clusters holding equal contents
/// in different lists are not equal.
/// </summary>
public sealed record ElementCluster(
    string ClusterKey,
    BimElementType ElementType,
    IReadOnlyList<ElementSummary> Elements);
