/*
 * Stores a 3D segment between two points and tests whether that segment crosses a given triangle.
 */
namespace SPStudio
{
	public class Line3D
	{
		public Vector3D p1 = new Vector3D();
		public Vector3D p2 = new Vector3D();

		public Line3D()
		{}

		/// <summary>
		/// Copies the components, so later changes to the arguments leave the line untouched.
		/// </summary>
		public Line3D(Vector3D P1, Vector3D P2)
		{
			p1.x = P1.x; p1.y = P1.y; p1.z = P1.z;
			p2.x = P2.x; p2.y = P2.y; p2.z = P2.z;
		}

		/// <summary>
		/// Finds where the segment meets the triangle's plane as a fraction T0 of the way from p1
		/// to p2. It rejects segments parallel to the plane and fractions outside 0 to 1, then
		/// accepts the point only if it lies on the inner side of all three edges.
		/// </summary>
		public bool intersectsTriangle(Triangle3D T)
		{
			VectorMath math = new VectorMath();
			Vector3D vt21 = math.SUB(T.p2, T.p1);
			Vector3D vt31 = math.SUB(T.p3, T.p1);
			Vector3D vNormT = math.CROSS(vt21,vt31);
			double D0 = math.DOT(vNormT, math.SUB(T.p1, p1));
			double D1 = math.DOT(vNormT, math.SUB(p2,p1));
			if(D1 == 0)
				return false;
			double T0 = D0/D1;
			if(0 <= T0 && T0 <= 1)
			{
				Vector3D I = math.ADD(p1, math.MULT(math.SUB(p2,p1),T0));
				if(check_same_clock_dir(T.p1,T.p2,I, vNormT) && check_same_clock_dir(T.p2,T.p3,I, vNormT) && check_same_clock_dir(T.p3,T.p1,I, vNormT))
				{
					return true;			
				}
			}
			return false;
		}

		private bool check_same_clock_dir(Vector3D P1, Vector3D P2, Vector3D iP, Vector3D Norm)
		{
			VectorMath math = new VectorMath();
			double test;
			Vector3D edge1 = math.SUB(P2,P1);
			Vector3D edge2 = math.SUB(iP,P1);
			Vector3D edge3 = math.CROSS(edge1, edge2);
			test = math.DOT(edge3, Norm);
			// A zero dot product counts as inside, so a point on an edge is a hit.
			if(test < 0)
				return false;
			return true;
		}
	}
}
