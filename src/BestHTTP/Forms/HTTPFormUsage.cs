namespace BestHTTP.Forms
{
    /// <summary>
    /// Explicitly tells how the form should be encoded. By default it's set to <see cref="BestHTTP.Forms.HTTPFormUsage.Automatic"/>, which means that the plugin will use UrlEncoded, if every field is text, and will switch to Multipart, if there's a binary field.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Default value. Plugin will decide the encoding.
        /// </summary>
        Automatic,

        /// <summary>
        /// Forces the encoding to UrlEncoded.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Forces the encoding to Multipart.
        /// </summary>
        Multipart,

        /// <summary>
        /// Forces the encoding to RawJSon.
        /// </summary>
        RawJSon,

        /// <summary>
        /// Forces the encoding to Unity. Plugin will use Unity's WWWForm class to generate the form.
        /// </summary>
        Unity
    }
}
