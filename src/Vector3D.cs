namespace SPStudio
{
	/// <summary>
	/// A point or direction in 3D. The region flags start true; VRMCAlg clears a flag when the
	/// point lies outside an outline of that 90-degree region.
	/// </summary>
	public class Vector3D
	{
		public double x = 0;
		public double y = 0;
		public double z = 0;
		public bool in0to90 = true;
		public bool in90to180 = true;
		public bool in180to270 = true;
		public bool in270to360 = true;

		public Vector3D()
		{}

		public Vector3D(double X, double Y, double Z)
		{
			x = X; y = Y; z = Z;
		}

		/// <summary>
		/// The flag of region 0 (0-90), 1 (90-180), 2 (180-270) or 3 (270-360).
		/// </summary>
		public bool inRegion(int region)
		{
			switch(region)
			{
				case 0: return in0to90;
				case 1: return in90to180;
				case 2: return in180to270;
				default: return in270to360;
			}
		}

		public void setRegion(int region, bool inside)
		{
			switch(region)
			{
				case 0: in0to90 = inside; break;
				case 1: in90to180 = inside; break;
				case 2: in180to270 = inside; break;
				default: in270to360 = inside; break;
			}
		}
	}
}
