namespace BestHTTP.Authentication
{
    /// <summary>
    /// All supported authentication schemes.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Undefined scheme, the plugin won't send the associated header and skip processing the remote's one.
        /// </summary>
        Unknown,

        /// <summary>
        /// https://developer.mozilla.org/en-US/docs/Web/HTTP/Authentication#basic_authentication_scheme
        /// </summary>
        Basic,

        /// <summary>
        /// https://developer.mozilla.org/en-US/docs/Web/HTTP/Authentication#digest_authentication_scheme
        /// </summary>
        Digest
    }
}
