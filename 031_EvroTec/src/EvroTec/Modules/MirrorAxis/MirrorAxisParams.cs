using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.MirrorAxis;

/// <summary>
/// Параметры зеркалирования и создания оси симметрии.
/// </summary>
/// <param name="SolidIds"> ID зеркалируемых солидов.</param>
/// <param name="AxisId"> ID оси симметрии</param>
/// <param name="Mode"> Режим работы</param>
public sealed record MirrorAxisParams(
    IReadOnlyList<ObjectId> SolidIds, 
    ObjectId AxisId, 
    MirrorAxisMode Mode);
