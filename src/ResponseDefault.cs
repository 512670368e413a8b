/*
 * Generic serializable response that adds time, message, a typed body, scenario strings and feed
 * entries to the ResponseHeader fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ResponseDefault<T> : ResponseHeader
{
    public long time;
    public string message = string.Empty;

    /// <summary>
    /// Starts as default(T), which is null for reference types and zero for numeric ones.
    /// </summary>
    public T body = default (T);

    public List<string> scenarios;

    public List<FeedData> feeds;

    [Serializable]
    public class FeedData
    {
        /// <summary>
        /// Each feed entry holds a list of cleared mission strings.
        /// </summary>
        public List<string> clear_missions;
    }
}
