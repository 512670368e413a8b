namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Each value equals its RFC number, for example GZIP is 1952. No member is 0.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        // ZLIB format.  This is a single-member format and is documented in IETF RFC 1950
        ZLIB = 1950,
        // DEFLATE format.  This is documented in IETF RFC 1951
        DEFLATE = 1951,
        // GZIP format.  GZip is defined in IETF RFC 1952, GZIP File Format Specification
        GZIP = 1952
    }
}
