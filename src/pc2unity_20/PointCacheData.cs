/*
 * Loads a point-cache file into memory. After a fixed header it reads float triples for every
 * vertex of every frame and stores them frame by frame in one flat array. The data can be read per
 * frame and vertex, or copied out one frame at a time.
 */
using UnityEngine;
using System.IO;

namespace pc2unity_20
{
	public class PointCacheData
	{
		Vector3[] arr;
		public int VerticesCount;
		public int FramesCount;

		public PointCacheData(string path)
		{
			FileStream fs = new FileStream(path, FileMode.Open);
			BinaryReader br = new BinaryReader(fs);

			string formatStr = new string(br.ReadChars(12));
			int mayaItched = br.ReadInt32();
			VerticesCount = br.ReadInt32();
			float unkn1 = br.ReadSingle(); // samplerate float
			float unkn2 = br.ReadSingle();
			FramesCount = br.ReadInt32();

			arr = new Vector3[VerticesCount * FramesCount];

			for(int i=0; i<FramesCount; i++)
			{
				for(int j=0; j<VerticesCount; j++)
				{
					Vector3 v = new Vector3();
					v.x = br.ReadSingle();
					v.y = br.ReadSingle();
					v.z = br.ReadSingle();

					this[i,j] = v;
				}
			}

			br.Close();
			fs.Close();
		}

		public Vector3 this[int frame, int vertex]
		{
			get{
				// Frame-major layout: with 100 vertices, frame 2 vertex 5 sits at 205.
				return arr[frame * VerticesCount + vertex];}
			set{
				arr[frame * VerticesCount + vertex] = value;}
		}

		public Vector3[] GetFrame(int idx)
		{
			Vector3[] res = new Vector3[VerticesCount];
			for(int i=0; i<VerticesCount; i++)
			{
				res[i] = this[idx, i];
			}
			return res;
		}
	}
}
