namespace EvroTec.Modules.Compute;

/// <summary>
/// One node in the WBS tree shown on the left-hand side of the Computo panel.
///
/// <list type="bullet">
///   <item><description><c>Id</c>       — stable identity; referenced by
///     <c>ComputeRow.WbsNodeId</c>.</description></item>
///   <item><description><c>Label</c>    — display string.</description></item>
///   <item><description><c>ParentId</c> — null on root.</description></item>
///   <item><description><c>System</c>   — discipline bucket of the node, if any.</description></item>
///   <item><description><c>SortOrder</c> — defaults to 0.</description></item>
/// </list>
/// </summary>
public sealed record WbsNode(
    string Id,
    string Label,
    string? ParentId,
    BimSystem? System,
    int SortOrder = 0);
