/*
 * Serializable maintenance notice with start and end date strings, a message and an int
 * newsUrlPost.
 */
using System;

[Serializable]
public class Mainternance
{
    public int newsUrlPost;
    public string startDate = string.Empty;
    public string endDate = string.Empty;
    public string message = string.Empty;
}
