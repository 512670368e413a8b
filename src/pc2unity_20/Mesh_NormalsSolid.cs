/*
 * Builds smoothed vertex normals that polygons share. NormalsList keeps one NormalVertex per
 * position object and smoothing group, and each lookup records the asking polygon as adjacent. A
 * normal is the normalized sum of its adjacent polygons' normals. When that sum cancels out, it
 * falls back on the positions of neighbouring normals.
 */
using UnityEngine;
using System.Collections.Generic;

namespace pc2unity_20
{
	public class NormalVertex
	{
		public Vector3 Value;
		public float AO; // =>no used

		// key
		public int SmoothingGroup;
		public PositionVertex Position;
		
		public List<Polygon> AdjacentPolygons;
		public List<NormalVertex> AdjacentNormals;
		
		public NormalVertex (int smoothingGroup, PositionVertex posVert)
		{
			Value = Vector3.zero;
			SmoothingGroup = smoothingGroup;
			Position = posVert;
			
			AdjacentPolygons = new List<Polygon>();
			AdjacentNormals = new List<NormalVertex>();
		}
		
		public void AddPolygonIfUnique(Polygon p)
		{
			if(AdjacentPolygons.IndexOf(p) >= 0)
				return;
			
			AdjacentPolygons.Add(p);
		}
		
		/// <summary>
		/// For each adjacent polygon, records the normal at the corner after this one; each call
		/// appends again, so it belongs once, before CalcNormal.
		/// </summary>
		public void FillAdjacentNormals()
		{
			for(int i=0; i<AdjacentPolygons.Count; i++)
			{
				AdjacentNormals.Add(AdjacentPolygons[i].GetNextNormal(this));
			}
		}
		
		public void CalcNormal()
		{
			Value = Vector3.zero;
			
			for(int i=0; i<AdjacentPolygons.Count; i++)
			{
				Value += AdjacentPolygons[i].Normal;
			}


			float len = Vector3.Magnitude(Value);
			// Opposite faces, such as (0,0,1) and (0,0,-1), sum to zero; the fallback then points
			// away from the neighbouring corners, and stays zero if FillAdjacentNormals never ran.
			if(len > 0.00001f)
			{
				Value /= len;
			}
			else
			{
				// for floating issues
				for(int i=0; i<AdjacentNormals.Count; i++)
				{
					Value += (Position.Value - AdjacentNormals[i].Position.Value);
				}
				Value.Normalize();
			}
		}

		public override bool Equals (object obj)
		{
			NormalVertex nv = (NormalVertex)obj;
			if(nv == null)
				return false;

			// Position is compared by reference, so two PositionVertex objects at the same
			// coordinates are different keys.
			return (SmoothingGroup == nv.SmoothingGroup) && (Position == nv.Position);
		}
		
		public override int GetHashCode()
		{
			return Position.GetHashCode() ^ SmoothingGroup;
		}
	}
	
	public class NormalsList
	{
		List<NormalVertex> items = new List<NormalVertex>();
		Dictionary<NormalVertex, int> itemsDict = new Dictionary<NormalVertex, int>();
		
		public NormalsList ()
		{
		}

		public NormalVertex Search(PositionVertex posVertex, Polygon polygon)
		{
			// The new vertex acts as the lookup key and is stored only on a miss; a hit just adds
			// the polygon to the stored vertex.
			NormalVertex poly = new NormalVertex(polygon.SmoothingGroup, posVertex);
			int idx = -1;
			if(itemsDict.TryGetValue(poly, out idx))
			{
				items[idx].AddPolygonIfUnique(polygon);
				return items[idx];
			}

			poly.AddPolygonIfUnique(polygon);
			itemsDict.Add(poly, items.Count);
			items.Add(poly);
			
			return poly;
		}

		public int Count
		{
			get{return items.Count;}
		}

		public NormalVertex this[int idx]
		{
			get{return items[idx];}
		}

		public void RecalculateAllNormals()
		{
			for(int i=0; i<items.Count; i++)
			{
				items[i].CalcNormal();
			}
		}
	}

}
