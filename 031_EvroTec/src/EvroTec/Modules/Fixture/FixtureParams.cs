namespace EvroTec.Modules.Fixture;

using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

/// <summary>フィクスチャ作成パラメータ。</summary>
public sealed record FixtureAddParams(
    IReadOnlyList<ObjectId> PolylineIds,
    string WorkItemName,
    string WorkItemId,
    double BaseZ,
    double Thickness,
    string IfcClass,
    double TaperAngleDeg,
    string SourceLayerName
);

/// <summary>フィクスチャ 3D ビュー生成パラメータ。</summary>
public sealed record Fixture3DParams(string FilterWorkItemId);
