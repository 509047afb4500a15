using System.Collections;
using Xunit;

namespace SPStudio.Tests
{
	public class GeometryTests : UiTest
	{
		[Fact]
		public void SegmentMeetsTriangleOnlyInsideItAndBetweenItsEnds()
		{
			Triangle3D t = new Triangle3D(new Vector3D(0,0,0), new Vector3D(10,0,0), new Vector3D(0,10,0));
			Assert.True(new Line3D(new Vector3D(2,2,-5), new Vector3D(2,2,5)).intersectsTriangle(t));
			// The line meets the plane, but past the segment's end, or outside the triangle.
			Assert.False(new Line3D(new Vector3D(2,2,1), new Vector3D(2,2,5)).intersectsTriangle(t));
			Assert.False(new Line3D(new Vector3D(8,8,-5), new Vector3D(8,8,5)).intersectsTriangle(t));
			// Parallel to the triangle's plane.
			Assert.False(new Line3D(new Vector3D(-5,2,1), new Vector3D(5,2,1)).intersectsTriangle(t));
		}

		[Fact]
		public void OutlineAtNinetyDegreesBecomesTrianglesFromTheRotatedCamera()
		{
			string dir = Ui.tempDir();
			string img = Ui.image(dir, "a.png", 640, 480);
			Desktop d = Ui.desktop();
			// A 90 degree field of view puts the camera 320 units from a 640x480 image.
			Workspace ws = new Workspace(d, Ui.wks(dir, "w", 90, 640, 480, img, 90, new int[] { 300,220, 340,220, 340,260, 300,260 }));
			ArrayList triangles = ((ImageContainer)ws.imageContainers[0]).getTriangles();
			Assert.Equal(4, triangles.Count);
			foreach(Triangle3D t in triangles)
				assertNear(t.p1, 320, 0, 0);
			// The first edge, (-20, 20) to (20, 20) once centred, doubled at z = -320 and turned.
			Triangle3D first = (Triangle3D)triangles[0];
			assertNear(first.p2, -320, 40, 40);
			assertNear(first.p3, -320, 40, -40);
		}

		static void assertNear(Vector3D v, double x, double y, double z)
		{
			Assert.Equal(x, v.x, 6);
			Assert.Equal(y, v.y, 6);
			Assert.Equal(z, v.z, 6);
		}
	}
}
