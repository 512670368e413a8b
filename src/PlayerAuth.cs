/*
 * Serializable pair of hash and sign strings, both defaulting to empty.
 */
using System;

[Serializable]
public class PlayerAuth
{
	public string hash = string.Empty;
	public string sign = string.Empty;
}
