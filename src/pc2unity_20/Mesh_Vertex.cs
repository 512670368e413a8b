/*
 * Wraps a UV coordinate and a position in classes, so that corners can share them by reference.
 */
using UnityEngine;

namespace pc2unity_20
{
	public class MapVertex
	{
		public Vector2 Value;
		
		public MapVertex (Vector2 uv)
		{
			Value = uv;
		}
	}

	public class PositionVertex
	{
		public Vector3 Value;
		
		public PositionVertex (Vector3 objPosition)
		{
			Value = objPosition;
		}
	}
}
