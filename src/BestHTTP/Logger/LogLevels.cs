namespace BestHTTP.Logger
{
    /// <summary>
    /// Enum of the verbosity of the loggings.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// Every kind of messages are logged.
        /// </summary>
        All,

        /// <summary>
        /// Informations, warnings, errors and exceptions are logged.
        /// </summary>
        Information,

        /// <summary>
        /// Only warnings, errors and exceptions are logged.
        /// </summary>
        Warning,

        /// <summary>
        /// Only errors and exceptions are logged.
        /// </summary>
        Error,

        /// <summary>
        /// Only exceptions are logged.
        /// </summary>
        Exception,

        /// <summary>
        /// Everything is turned off.
        /// </summary>
        None
    }
}
