/*
 * Shared bases: rows carry no members, and lists override SetRow to parse CSV text; the base
 * SetRow does nothing.
 */
using UnityEngine;

public abstract class BaseTableRow {
}

public abstract class BaseTableList {
	public int Index = 0;

	public virtual void SetRow (string line)
	{
	}
}
