using System.Collections.Generic;

namespace pc2unity_20
{
	/// <summary>
	/// The polygons of one material ("usemtl" in the OBJ file); each SubMesh becomes one submesh of
	/// the built Mesh.
	/// </summary>
	public class SubMesh
	{
		public string MaterialName;
		public List<Polygon> Polygons = new List<Polygon>();

		public SubMesh(string materialName)
		{
			MaterialName = materialName;
		}

		public void AddPolygon(Polygon p)
		{
			Polygons.Add(p);
		}
	}
}
