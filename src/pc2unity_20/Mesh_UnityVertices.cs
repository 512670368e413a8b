/*
 * Deduplicates the final mesh vertices. Each distinct combination of position, UV and normal is
 * stored once and receives the next list index, which polygons later emit as triangle indices.
 */
using System.Collections.Generic;

namespace pc2unity_20
{
	// must be struct
	[System.Serializable]
	public struct UMeshVertex
	{
		/// <summary>
		/// Index into UMeshVerticesList; only the copy kept in items has it set.
		/// </summary>
		public int ThisIdx;
		
		public PositionVertex Position;
		public MapVertex UV;
		public NormalVertex Normal;
	}

	public class UMeshVerticesList
	{
		Dictionary<UMeshVertex, int> itemsDict = new Dictionary<UMeshVertex, int>();
		List<UMeshVertex> items = new List<UMeshVertex>();
		
		public UMeshVerticesList ()
		{
			
		}
		
		public int Count
		{
			get 
			{
				return items.Count;
			}
		}
		
		public UMeshVertex this [int idx]
		{
			get 
			{
				return items[idx];
			}
		}

		public UMeshVertex Search(PositionVertex position, 
		                                   MapVertex mapVertex,
		                                   NormalVertex normalVertex)
		{
			UMeshVertex poly = new UMeshVertex();
			int currentIdx = items.Count;
			poly.Position = position;
			poly.Normal = normalVertex;
			poly.UV = mapVertex;

			int idx = -1;
			// Struct equality compares the fields: the same Position and UV objects, equal
			// NormalVertex keys, and ThisIdx 0. A repeat of the first vertex returns items[0]; a
			// new combination gets index Count.
			if(itemsDict.TryGetValue(poly, out idx))
			{
				return items[idx];
			}

			// The key leaves ThisIdx at 0, so a later probe of the same vertex finds it.
			itemsDict.Add(poly, currentIdx);
			poly.ThisIdx = currentIdx;
			items.Add(poly);

			return poly;
		}
	}
}
