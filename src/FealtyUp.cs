/*
 * Serializable pair of an id and a fealty value.
 */
using System;

[Serializable]
public class FealtyUp
{
	public int id;
	public int fealty;
}
