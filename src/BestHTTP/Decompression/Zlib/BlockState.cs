namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        /// <summary>
        /// NeedMore is 0, the default, so an unset state means more is needed.
        /// </summary>
        NeedMore = 0,   // block not completed, need more input or more output
        BlockDone,      // block flush performed
        FinishStarted,  // finish started, need only more output at next deflate
        FinishDone      // finish done, accept no more input or output
    }
}
