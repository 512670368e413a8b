using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace pc2unity_20
{
	/// <summary>
	/// A Wavefront OBJ model read for point-cache playback. The constructor reads positions ("v"),
	/// UVs ("vt"), faces ("f"), smoothing groups ("s") and materials ("usemtl"); file normals
	/// ("vn") are not read, normals come from the smoothing groups. BuildReferenceMesh links the
	/// faces into polygons, shared normals and Unity vertices, and GetFrame then builds one Mesh for
	/// each set of point-cache positions, given in the order of the "v" lines.
	/// </summary>
	public class ObjData
	{
		public string ObjectName = string.Empty;

		public List<PositionVertex> Vertices = new List<PositionVertex>();
		public List<MapVertex> MapVertices = new List<MapVertex>();
		public List<RawPolygon> RawPolygons = new List<RawPolygon>();

		public SubMeshesList SubMeshes = new SubMeshesList();
		public NormalsList Normals = new NormalsList();
		public UMeshVerticesList UnityVertices = new UMeshVerticesList();
		public List<Polygon> AllPolygons = new List<Polygon>();

		Vector3 pivotOffset;
		float scaleFactor;
		bool flipNormals;
		bool swapYZAxis;

		public ObjData(string path, Vector3 pivotOffset, SmoothingGroupImportModeEnum smoothingGroupImportMode, float scaleFactor, bool flipNormals, bool swapYZAxis)
		{
			// obj_settings is the only import mode: the "s" lines decide the smoothing groups.
			this.pivotOffset = pivotOffset;
			this.scaleFactor = scaleFactor;
			this.flipNormals = flipNormals;
			this.swapYZAxis = swapYZAxis;

			// "s off" and "s 0" turn smoothing off: each polygon then gets a group of its own
			// (negative, so it never meets a group number of the file) and is shaded flat.
			bool smoothOff = true;
			int smoothingGroup = 0;
			int offGroup = 0;

			TextReader tr = File.OpenText(path);
			while(true)
			{
				string line = tr.ReadLine();
				if(line == null)
					break;

				line = line.Trim();
				if(line.StartsWith("# object"))
				{
					ObjectName = line.Remove(0, 8).Trim();
					continue;
				}

				string[] parts = line.Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
				if(parts.Length == 0)
					continue;

				switch(parts[0])
				{
				case "v":
					Vertices.Add(new PositionVertex(ToUnity(new Vector3(parts[1].ToFloat(), parts[2].ToFloat(), parts[3].ToFloat()))));
					break;

				case "vt":
					MapVertices.Add(new MapVertex(new Vector2(parts[1].ToFloat(), parts.Length > 2 ? parts[2].ToFloat() : 0f)));
					break;

				case "s":
					smoothOff = (parts.Length < 2 || parts[1] == "off" || parts[1].ToInt() == 0);
					smoothingGroup = smoothOff ? 0 : parts[1].ToInt();
					break;

				case "usemtl":
					SubMeshes.SetCurrent(line.Remove(0, 7));
					break;

				case "f":
					RawPolygon raw = new RawPolygon(smoothOff ? --offGroup : smoothingGroup, SubMeshes.Current);
					for(int i=1; i<parts.Length; i++)
					{
						// A corner is "v", "v/vt", "v/vt/vn" or "v//vn"; indices count from 1,
						// negative ones from the end of what has been read so far.
						string[] idx = parts[i].Split('/');
						int posIdx = ToIndex(idx[0].ToInt(), Vertices.Count);
						int mapIdx = (idx.Length > 1 && idx[1].Length > 0) ? ToIndex(idx[1].ToInt(), MapVertices.Count) : -1;
						raw.Add(posIdx, mapIdx);
					}
					RawPolygons.Add(raw);
					break;
				}
			}
			tr.Close();
		}

		static int ToIndex(int objIdx, int count)
		{
			return objIdx < 0 ? count + objIdx : objIdx - 1;
		}

		/// <summary>
		/// Swaps Y and Z when asked, then scales and moves by the pivot offset. OBJ positions and
		/// point-cache positions both pass through here.
		/// </summary>
		Vector3 ToUnity(Vector3 v)
		{
			if(swapYZAxis)
			{
				v = new Vector3(v.x, v.z, v.y);
			}
			return v * scaleFactor + pivotOffset;
		}

		/// <summary>
		/// Links every raw polygon into polygons, shared normals and Unity vertices, and works out
		/// the normals for the positions of the OBJ file. Call it once, before GetFrame.
		/// </summary>
		public void BuildReferenceMesh()
		{
			for(int i=0; i<RawPolygons.Count; i++)
			{
				SubMeshes.AddPolygon(this, RawPolygons[i]);
			}

			for(int i=0; i<Normals.Count; i++)
			{
				Normals[i].FillAdjacentNormals();
			}

			RecalculateNormals();
		}

		void RecalculateNormals()
		{
			float normalSign = flipNormals ? -1f : 1f;
			for(int i=0; i<AllPolygons.Count; i++)
			{
				AllPolygons[i].CalcNormal(normalSign);
			}
			Normals.RecalculateAllNormals();
		}

		/// <summary>
		/// Moves the positions to one point-cache frame and builds its Mesh: one Unity vertex per
		/// distinct position, UV and normal, one submesh per material.
		/// </summary>
		public Mesh GetFrame(Vector3[] positions)
		{
			for(int i=0; i<Vertices.Count; i++)
			{
				Vertices[i].Value = ToUnity(positions[i]);
			}
			RecalculateNormals();

			int count = UnityVertices.Count;
			Vector3[] verts = new Vector3[count];
			Vector3[] normals = new Vector3[count];
			Vector2[] uv = new Vector2[count];
			bool hasUV = false;
			for(int i=0; i<count; i++)
			{
				UMeshVertex uVert = UnityVertices[i];
				verts[i] = uVert.Position.Value;
				normals[i] = uVert.Normal.Value;
				if(uVert.UV != null)
				{
					uv[i] = uVert.UV.Value;
					hasUV = true;
				}
			}

			Mesh m = new Mesh();
			m.name = ObjectName;
			m.vertices = verts;
			m.normals = normals;
			if(hasUV)
			{
				m.uv = uv;
			}

			m.subMeshCount = SubMeshes.Count;
			for(int s=0; s<SubMeshes.Count; s++)
			{
				List<int> tris = new List<int>();
				SubMesh sm = SubMeshes[s];
				for(int p=0; p<sm.Polygons.Count; p++)
				{
					sm.Polygons[p].BuildTriangles(tris, flipNormals);
				}
				m.SetTriangles(tris.ToArray(), s);
			}
			m.RecalculateBounds();

			return m;
		}
	}
}
