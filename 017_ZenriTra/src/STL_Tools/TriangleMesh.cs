/*
 * Holds one triangle as three vertex positions and three normals, public System.Numerics.Vector3
 * fields that the constructor sets to the zero vector.
 */
namespace STL_Tools
{
    public class TriangleMesh
	{
		/// <summary>
		/// Each normal field pairs by number with a vertex field, normal1 with vert1 and so on.
		/// </summary>
		public System.Numerics.Vector3 normal1;
		public System.Numerics.Vector3 normal2;
		public System.Numerics.Vector3 normal3;
		public System.Numerics.Vector3 vert1;
		public System.Numerics.Vector3 vert2;
		public System.Numerics.Vector3 vert3;
		public TriangleMesh()
		{
			this.normal1 = new System.Numerics.Vector3();
			this.normal2 = new System.Numerics.Vector3();
			this.normal3 = new System.Numerics.Vector3();
			this.vert1 = new System.Numerics.Vector3();
			this.vert2 = new System.Numerics.Vector3();
			this.vert3 = new System.Numerics.Vector3();
		}
	}
}
