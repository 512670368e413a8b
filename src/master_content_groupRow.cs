/*
 * Plain row type carrying a content group's id, name and integer type, with no parsing of its own.
 */
using UnityEngine;

public class master_content_groupRow : BaseTableRow {
	public int    id;
	public string name;
	public int type;
}
