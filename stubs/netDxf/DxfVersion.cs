// Stand-in for netDxf.Header.DxfVersion: the DXF release written (this stand-in writes R12).
namespace netDxf.Header
{
    public enum DxfVersion
    {
        AutoCad12
    }
}
