/*
 * Serializable header with a maintenance notice, version strings, a code and contents ids.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ResponseHeader
{
    public Mainternance maintenance;
    public string version = string.Empty;
    public string version_android = string.Empty;
	public string version_ios = string.Empty;
    /// <summary>
    /// Starts at -1, so a code that was never set differs from 0.
    /// </summary>
    public int code = -1;
    public List<int> contents;
}
