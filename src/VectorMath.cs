namespace SPStudio
{
	/// <summary>
	/// Vector arithmetic. Every operation returns a new value and leaves its arguments as they are.
	/// </summary>
	public class VectorMath
	{
		public Vector3D SUB(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.x-b.x, a.y-b.y, a.z-b.z);
		}

		public Vector3D ADD(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.x+b.x, a.y+b.y, a.z+b.z);
		}

		public Vector3D CROSS(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.y*b.z - a.z*b.y, a.z*b.x - a.x*b.z, a.x*b.y - a.y*b.x);
		}

		public double DOT(Vector3D a, Vector3D b)
		{
			return a.x*b.x + a.y*b.y + a.z*b.z;
		}

		public Vector3D MULT(Vector3D a, double s)
		{
			return new Vector3D(a.x*s, a.y*s, a.z*s);
		}
	}
}
