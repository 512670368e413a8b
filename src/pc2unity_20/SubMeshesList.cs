/*
 * Groups polygons by material. SetCurrent switches to, or creates, the submesh for a material
 * name. AddPolygon turns a raw polygon into a Polygon whose corners are shared through the
 * object's normal and vertex lists.
 */
using System.Collections.Generic;

namespace pc2unity_20
{
	public class SubMeshesList
	{
		List<SubMesh> items = new List<SubMesh>();
		public SubMesh Current = new SubMesh("Default submesh");
	
		public SubMeshesList ()
		{
		}

		public void SetCurrent(string materialName)
		{
			for(int i=0; i<items.Count; i++)
			{
				if(items[i].MaterialName==materialName)
				{
					Current = items[i];
					return;
				}
			}
			
			SubMesh sm = new SubMesh(materialName);
			items.Add(sm);
			Current = sm;
		}
		
		public int Count
		{
			get 
			{
				// Until SetCurrent runs, the default submesh is reported as the single entry, and
				// the indexer returns it for any index.
				if(items.Count == 0)
					return 1;

				return items.Count;
			}
		}

		public SubMesh this [int idx]
		{
			get 
			{
				if(items.Count == 0)
					return Current;
				return items[idx];
			}
		}

		public void PrintStatistic()
		{
			string str = string.Format("submeshes count: {0} names: ", Count);
			for(int i=0; i<Count; i++)
				str += this[i].MaterialName + ", ";
			UnityEngine.Debug.Log(str);
		}

		public void AddPolygon(ObjData obj, RawPolygon rawPolygon)
		{
			if(Current == null)
				Current = new SubMesh("Default");

			Polygon p = new Polygon();
			// Set before the corner loop, because Normals.Search keys on this smoothing group.
			p.SmoothingGroup = rawPolygon.SmoothingGroup;
			for(int j=0; j<rawPolygon.Count; j++)
			{
				PositionVertex posVertex = obj.Vertices[rawPolygon[j].PosVertIdx];
				// An index of -1 means no UV, so UV stays null in the vertex key.
				MapVertex mapVertex = rawPolygon[j].MapVertIdx != -1 ? obj.MapVertices[rawPolygon[j].MapVertIdx] : null;
				NormalVertex normVertex = obj.Normals.Search(posVertex, p);
				p.corners.Add(obj.UnityVertices.Search(posVertex, mapVertex, normVertex));
			}

			// The polygon goes to the raw polygon's submesh, not to Current.
			rawPolygon.ParentSubmesh.AddPolygon(p); 
			obj.AllPolygons.Add(p);
		}
	}
}
