using System.Collections.Generic;

namespace pc2unity_20
{
	/// <summary>
	/// One "f" line of the OBJ file as read: zero-based indices into ObjData.Vertices and
	/// ObjData.MapVertices (-1 when the corner has no UV), the smoothing group and the submesh that
	/// was current on that line.
	/// </summary>
	public class RawPolygon
	{
		public struct Corner
		{
			public int PosVertIdx;
			public int MapVertIdx;
		}

		public int SmoothingGroup;
		public SubMesh ParentSubmesh;

		List<Corner> corners = new List<Corner>();

		public RawPolygon(int smoothingGroup, SubMesh parentSubmesh)
		{
			SmoothingGroup = smoothingGroup;
			ParentSubmesh = parentSubmesh;
		}

		public void Add(int posVertIdx, int mapVertIdx)
		{
			Corner c = new Corner();
			c.PosVertIdx = posVertIdx;
			c.MapVertIdx = mapVertIdx;
			corners.Add(c);
		}

		public int Count
		{
			get{return corners.Count;}
		}

		public Corner this[int idx]
		{
			get{return corners[idx];}
		}
	}
}
