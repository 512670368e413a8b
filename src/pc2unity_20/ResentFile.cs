/*
 * Gathers summary text about input files. One class scans an OBJ text file for the object name and
 * counts of vertices, smoothing groups, ungrouped faces and materials. The other reads only the
 * header of a point-cache file for its vertex and frame counts. Each writes the inherited
 * StatisticString and returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace pc2unity_20
{
	[System.Serializable]
	public class ResntObjFile : ResentFile
	{
		public string ObjectName;
		public int VerticesCount;
		public int SmoothingGroupCount;
		public int OffSmothingGroups;
		public string[] Materials;

		public ResntObjFile()
		{
		}
		
		public override bool FillStatistic(string path)
		{
			// Every statistic is reset first, so a reused instance keeps no counts from an earlier
			// file.
			ObjectName = string.Empty;
			VerticesCount = 0;
			SmoothingGroupCount = 0;
			OffSmothingGroups = 0;
			Materials = new string[0];
			
			TextReader tr = File.OpenText(path);
			List<string> smoothgroups = new List<string>();
			List<string> materials = new List<string>();

			bool smoothGroupsOn = false;
			
			while(true)
			{
				string line = tr.ReadLine();
				if(line == null)
					break;
				
				if(line.StartsWith("# object"))
				{
					// Drops the first 8 characters, so any text after the prefix keeps its leading
					// space.
					ObjectName = line.Remove(0, 8);
				}
				else if(line.StartsWith("v "))
				{
					// The trailing space keeps vt and vn lines out of the count.
					VerticesCount++;
				}
				else if(line.StartsWith("s off"))
				{
					// Tested before the general s prefix, which would also match s off.
					smoothGroupsOn = false;
				}
				else if(line.StartsWith("s "))
				{
					smoothGroupsOn = true;
					bool isDuplicate = false;
					// Whole lines are compared, so s 1 and s 01 count as two groups.
					for(int i=0; i<smoothgroups.Count; i++)
					{
						if(smoothgroups[i] == line)
						{
							isDuplicate = true;
							break;
						}
					}
					
					if(!isDuplicate)
					{
						smoothgroups.Add(line);
					}
				}
				// off smoth groups
				else if(smoothGroupsOn == false && line.StartsWith("f "))
				{
					// Faces count here while no group is active, including those before any s
					// line, since the flag starts false.
					OffSmothingGroups++;
				}
				// materials
				else if(line.StartsWith("usemtl"))
				{
					// Removes usemtl and the one character after it; names are deduplicated like
					// smoothing groups.
					string substr = line.Remove(0, 7);
					bool isDuplicate = false;
					for(int i=0; i<materials.Count; i++)
					{
						if(materials[i] == substr)
						{
							isDuplicate = true;
							break;
						}
					}
					if(isDuplicate == false)
					{
						materials.Add(substr);
					}
				}
				
				// Reassigned on every line; only the values after the last line matter.
				Materials = materials.ToArray();
				SmoothingGroupCount = smoothgroups.Count;
			}
			
			tr.Close();
			
			StatisticString = "object:  " + ObjectName;
			StatisticString += "\nvertices:  " + VerticesCount + ""; 
			StatisticString += "\nsmoothing groups:  " + SmoothingGroupCount + ""; 
			StatisticString += "\noff smoothing groups:  " + OffSmothingGroups + ""; 
			StatisticString += "\nmaterials (submeshes):  " + Materials.Length + ""; 
			StatisticString += "\nmodified time :  " + ( new FileInfo(path).LastWriteTime );
			
			return true;
		}
	}
	
	[System.Serializable]
	public class ResentPCfile : ResentFile
	{
		public int VerticesCount;
		public int FramesCount;

		public ResentPCfile()
		{}

		public override bool FillStatistic(string path)
		{
			// Reads the same header as PointCacheData, but no frame data.
			FileStream fs = new FileStream(path, FileMode.Open);
			BinaryReader br = new BinaryReader(fs);
			
			string formatStr = new string(br.ReadChars(12));
			int mayaItched = br.ReadInt32();
			VerticesCount = br.ReadInt32();
			float unkn1 = br.ReadSingle(); // samplerate float
			float unkn2 = br.ReadSingle();
			FramesCount = br.ReadInt32();
			
			fs.Close();
			br.Close();
			
			StatisticString = "Vertices count: " + VerticesCount;
			StatisticString += "\nFrames count:  " + FramesCount + "";
			StatisticString += "\nmodified time :  " + ( new FileInfo(path).LastWriteTime );
			
			return true;
		}
	}
}
