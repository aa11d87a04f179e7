// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class FaceRecord
    {
        /// <summary>The 1-based vertex indices of the face (negative = invisible edge, 0 = unused fourth vertex).</summary>
        public short[] VertexIndices { get; } = new short[4];

        public FaceRecord(short vertex0, short vertex1, short vertex2, short vertex3)
        {
            VertexIndices[0] = vertex0;
            VertexIndices[1] = vertex1;
            VertexIndices[2] = vertex2;
            VertexIndices[3] = vertex3;
        }
    }
}
