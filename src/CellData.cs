/*
 * Serializable data for a grid world map, held in a ScriptableObject asset: cells with position,
 * tile and object references, plus groups of base object prefabs keyed by int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectData
{
	[SerializeField]
	public GameObject Obj;
}
[Serializable]
public class CellData
{
	[SerializeField]
	public int PosX;

	[SerializeField]
	public int PosY;

	[SerializeField]
	public GameObject TileObj;

	[SerializeField]
	public GameObject LockTileObj;

	[SerializeField]
	public ObjectData ObjectData;

	[SerializeField]
	public ObjectData LockObjectData;

	/// <summary>
	/// Cells start locked unless the serialized value says otherwise.
	/// </summary>
	public bool Lock = true;
}
[Serializable]
public class MapBaseObjectData
{
	[SerializeField]
	public int key;

	[SerializeField]
	public List<GameObject> list;
}

[Serializable]
public class WorldMap : ScriptableObject
{
	public const float CELL_SIZE_MIN = 5.58f;

	public const float CELL_SIZE_MAX = 4.8f;

	[SerializeField]
	public int MapSizeX;

	[SerializeField]
	public int MapSizeY;

	[SerializeField]
	public GameObject TestMesh;

	[SerializeField]
	public GameObject TestLockMesh;

	[SerializeField]
	public GameObject DecoObj;

	[SerializeField]
	public List<MapBaseObjectData> BaseObjectList;

	public CellData[] DataArray;

	/// <summary>
	/// Searches BaseObjectList in order and returns the first entry whose key matches. With no
	/// match, the out list is null and the result is false.
	/// </summary>
	public bool TryGetValue(int key, out List<GameObject> list)
	{
		for (int i = 0; i < BaseObjectList.Count; i++)
		{
			if (BaseObjectList[i].key == key)
			{
				list = BaseObjectList[i].list;
				return true;
			}
		}
		list = null;
		return false;
	}
}
