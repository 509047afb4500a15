/*
 * Holds a segment between two pixel positions and turns it into a 3D segment centred on the image
 * with y pointing up.
 */
using System.Drawing;

namespace SPStudio
{
	public class Line2D
	{
		private Vector2D p1 = new Vector2D();
		private Vector2D p2 = new Vector2D();
		
		public Line2D()
		{
			
		}

		public Line2D(Point P1, Point P2)
		{
			p1 = new Vector2D(P1);
			p2 = new Vector2D(P2);
		}

		/// <summary>
		/// For a 640x480 image, the pixel (100, 50) becomes x = -220, y = 190.
		/// </summary>
		public Line3D convertAndTranslate(System.Drawing.Size imageSize)
		{
			int halfHeight = imageSize.Height/2;
			int halfWidth = imageSize.Width/2;
			Vector3D P1 = p1.convertToVector3D(); Vector3D P2 = p2.convertToVector3D();
			P1.x -= halfWidth; P1.y -= halfHeight; P2.x -= halfWidth; P2.y -= halfHeight;
			P1.y = (-1)*P1.y; P2.y = (-1)*P2.y;
			return new Line3D(P1,P2);
		}
	}
}
