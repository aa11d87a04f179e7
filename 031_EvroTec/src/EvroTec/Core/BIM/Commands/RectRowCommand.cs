/*
 * Field-only holders: RectRowParams groups a rectangle id, N, L1 and H1; RectRowResult groups
 * status, optional message and Created.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Commands;

public class RectRowParams
{
    public ObjectId RectangleId;
    public int N;
    public double L1;
    public double H1;
}

public class RectRowResult
{
    public RectRowStatus Status;
    public string? Message;
    public int Created;
}
