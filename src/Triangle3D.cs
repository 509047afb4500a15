namespace SPStudio
{
	public class Triangle3D
	{
		public Vector3D p1 = new Vector3D();
		public Vector3D p2 = new Vector3D();
		public Vector3D p3 = new Vector3D();

		public Triangle3D(Vector3D P1, Vector3D P2, Vector3D P3)
		{
			// Components are copied, as in Line3D: the triangles of one image share the camera
			// point, and each triangle's corners are rotated in place.
			p1.x = P1.x; p1.y = P1.y; p1.z = P1.z;
			p2.x = P2.x; p2.y = P2.y; p2.z = P2.z;
			p3.x = P3.x; p3.y = P3.y; p3.z = P3.z;
		}
	}
}
