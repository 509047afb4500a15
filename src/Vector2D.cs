namespace SPStudio
{
	/// <summary>
	/// A point on an image, in pixels.
	/// </summary>
	public class Vector2D
	{
		public double x = 0;
		public double y = 0;

		public Vector2D()
		{}

		public Vector2D(System.Drawing.Point P)
		{
			x = P.X; y = P.Y;
		}

		public Vector3D convertToVector3D()
		{
			return new Vector3D(x, y, 0);
		}
	}
}
