namespace SPStudio
{
	/// <summary>
	/// A grid cell. The corners are the grid points themselves, not copies, so the region flags
	/// that VRMCAlg and ShiftForm set on the grid are seen here. p1 to p4 are the face at the lower
	/// z, going (x,y), (x+1,y), (x+1,y+1), (x,y+1); p5 to p8 the same at z+1.
	/// </summary>
	public class Voxel
	{
		public Vector3D p1, p2, p3, p4, p5, p6, p7, p8;

		public Voxel(Vector3D P1, Vector3D P2, Vector3D P3, Vector3D P4, Vector3D P5, Vector3D P6, Vector3D P7, Vector3D P8)
		{
			p1 = P1; p2 = P2; p3 = P3; p4 = P4; p5 = P5; p6 = P6; p7 = P7; p8 = P8;
		}

		/// <summary>
		/// True when all eight corners carry the flag of the region (0 to 3, as Vector3D.inRegion).
		/// </summary>
		public bool inRegion(int region)
		{
			return p1.inRegion(region) && p2.inRegion(region) && p3.inRegion(region) && p4.inRegion(region)
				&& p5.inRegion(region) && p6.inRegion(region) && p7.inRegion(region) && p8.inRegion(region);
		}
	}
}
