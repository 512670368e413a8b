namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// An enum to specify the compression strategy for Zlib streams.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// These strategies are well documented in libzlib documentation.  Rather than editorialize about
    /// them here, we suggest you review the documentation in the zlib library.  The <see
    /// cref="CompressionStrategy.Default" /> strategy covers general compression and works for nearly all
    /// application of DEFLATE.  The <see cref="CompressionStrategy.Filtered" /> strategy tells the
    /// compressor to use additional lookback when significant data values are detected, as can be
    /// appropriate with applications like image compression.  The <see
    /// cref="CompressionStrategy.HuffmanOnly" /> strategy just uses Huffman compression without a
    /// lookback window, which is appropriate in cases where the data are essentially white noise and
    /// derive compression just from characteristics of the nonuniform frequency curve.
    /// </para>
    /// 
    /// </remarks>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for normal data.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The <c>Filtered</c> strategy is intended for data which tends to have repeating values,
        /// and is appropriate for encoded images.  This strategy is not appropriate for
        /// normal text and most other data types.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// The <c>HuffmanOnly</c> strategy forces Huffman encoding only, without string matching.
        /// </summary>
        HuffmanOnly = 2,
    }
}
