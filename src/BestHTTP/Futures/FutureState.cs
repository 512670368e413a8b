namespace BestHTTP.Futures
{
    /// <summary>
    /// State of a Future.
    /// </summary>
    public enum FutureState
    {
        /// <summary>
        /// Created, but the background processing is not yet started.
        /// </summary>
        Pending,

        /// <summary>
        /// Background processing started.
        /// </summary>
        Processing,

        /// <summary>
        /// Successfully completed.
        /// </summary>
        Success,

        /// <summary>
        /// Failed.
        /// </summary>
        Error
    }
}
