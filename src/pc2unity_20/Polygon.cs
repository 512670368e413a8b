/*
 * Represents one mesh face as an ordered list of deduplicated corners with a smoothing group. It
 * computes a unit face normal and fan-triangulates the corners into index triples.
 */
using UnityEngine;
using System.Collections.Generic;

namespace pc2unity_20
{
	[System.Serializable]
	public class Polygon
	{
		public int SmoothingGroup;
		public List<UMeshVertex> corners = new List<UMeshVertex>();
		public List<Face> AttachedTris = new List<Face>();
		public Vector3 Normal;
		public float AO;

		public Polygon ()
		{
			
		}
		
		// adds the face to AttachedTris when all three of its vertices are corners of this polygon
		public bool IsContainFace(Face face)
		{
			int pointC = 0;
			for(int i=0; i<corners.Count; i++)
			{
				if( corners[i].Equals(face.Va) 
				   || corners[i].Equals(face.Vb) 
				   || corners[i].Equals(face.Vc))
					pointC++;
			}
			
			// Three matches are needed, so a face that shares only an edge with this polygon is
			// not attached.
			if(pointC == 3)
			{
				AttachedTris.Add(face);
				return true;
			}
			
			return false;
		}

		public void BuildTriangles(List<int> trisList, bool flipNormals)
		{
			// Fans from corner 0: a quad 0,1,2,3 gives (0,1,2),(0,2,3) here and (2,1,0),(3,2,0)
			// otherwise; fewer than three corners add nothing.
			if(flipNormals)
			{
				for(int i=1; i<corners.Count-1; i++)
				{
					trisList.Add(corners[0].ThisIdx);
					trisList.Add(corners[i].ThisIdx);
					trisList.Add(corners[i+1].ThisIdx);
				}
			}
			else
			{
				for(int i=1; i<corners.Count-1; i++)
				{
					trisList.Add(corners[i+1].ThisIdx);
					trisList.Add(corners[i].ThisIdx);
					trisList.Add(corners[0].ThisIdx); 
				}
			}
		}

		public void CalcNormal(float normalSign)
		{
			if(corners.Count == 3)
			{
				Vector3 va = corners[1].Position.Value - corners[0].Position.Value;
				Vector3 vb = corners[2].Position.Value - corners[0].Position.Value;
				Normal = Vector3.Cross(vb, va);
			}
			else
			{
				// Beyond triangles, the two diagonals are crossed, so only the first four corners
				// count and at least four must exist.
				Vector3 va = corners[2].Position.Value - corners[0].Position.Value;
				Vector3 vb = corners[1].Position.Value - corners[3].Position.Value;
				Normal = Vector3.Cross(va, vb);
			}

			// normalizing
			float len = Vector3.Magnitude(Normal);
			if(len > 0.00001f)
			{
				Normal /= len;
				Normal *= normalSign;
			}
			else
			{
				// A degenerate polygon gets (1,1,1), unnormalized and unaffected by normalSign.
				Normal = Vector3.one;
			}
		}

		public NormalVertex GetNextNormal(NormalVertex nv)
		{
			int idx = -1;
			for(int i=0; i<corners.Count; i++)
			{
				// Reference comparison. If nv is absent, idx stays -1 and corner 0's normal is
				// returned; in a triangle, corner 2 wraps to corner 0.
				if(corners[i].Normal == nv)
				{
					idx = i; 
					break;
				}
			}

			return corners[  (idx+1) % corners.Count  ].Normal;
		}
	}
}
