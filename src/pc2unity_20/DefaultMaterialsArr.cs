/*
 * Collects the materials in the pc2unityDefaultResources resource folder whose names start with
 * Pc2unityDefaultMat_, and hands them out by index, wrapping around.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pc2unity_20
{
	public class DefaultMaterialsArr
	{

		Material[] arr;

		public DefaultMaterialsArr ()
		{
			Object[] objs = Resources.LoadAll("pc2unityDefaultResources");
			List<Material> list = new List<Material>();
			for(int i=0; i<objs.Length; i++)
			{
				if(objs[i].name.StartsWith("Pc2unityDefaultMat_"))
				{
					Material m = (Material)objs[i];
					list.Add(m);
				}
			}

			arr = list.ToArray();
		}

		public int Count
		{
			get{return arr.Length;}
		}

		public Material this[int idx]
		{
			// With three materials, index 4 yields arr[1]; callers need Count above zero, since
			// the modulo cannot wrap an empty array.
			get{return arr[idx % arr.Length];}
		}
	}
}
