/*
 * Holds one triangle as three mesh vertices, plus the polygon it belongs to.
 */
using UnityEngine;

namespace pc2unity_20
{
	public class Face
	{
		public UMeshVertex Va;
		public UMeshVertex Vb;
		public UMeshVertex Vc;

		public Polygon ParentPolygon;
	}
}
