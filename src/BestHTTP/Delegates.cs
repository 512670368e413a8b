using System;

namespace BestHTTP
{
    /// <summary>
    /// An optional delegate that you can assign. With it you can create a custom redirection logic.
    /// Return true if you want the plugin to redirect to the new Uri, or false to finish processing the response.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// Optional delegate to track download progress.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    /// <summary>
    /// Optional delegate to track upload progress.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Optional delegate that called just before the request sent to the server.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    /// <summary>
    /// Optional OnHeaderEnumeration delegate that called when the processing of the Response's headers finished.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, System.Collections.Generic.List<string> values);

    /// <summary>
    /// Delegate type for the OnRequestFinished event.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
