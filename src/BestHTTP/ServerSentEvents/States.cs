/*
 * Six states, Initial to Closed, which OnStateChangedDelegate reports as old and new pairs.
 */
namespace BestHTTP.ServerSentEvents
{
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
