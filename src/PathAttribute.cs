/*
 * Attaches a path string to enum members; GetPath reflects on the field named by the value and
 * returns the first attribute's Path, or null if there is none.
 */
using System;
using System.Reflection;

public class PathAttribute : System.Attribute
{
	public readonly string Path;

	public PathAttribute(string path)
	{
		this.Path = path;
	}

	public static string GetPath(System.Enum value)
	{
		FieldInfo fi = value.GetType().GetField(value.ToString());
		PathAttribute[] attributes = fi.GetCustomAttributes(typeof(PathAttribute), false) as PathAttribute[];
		if(attributes != null && attributes.Length > 0)
		{
			return attributes[0].Path;
		}
		return null;
	}
}
