/*
 * Internal enum naming three deflate flavors, Store, Fast and Slow, valued 0 to 2.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
