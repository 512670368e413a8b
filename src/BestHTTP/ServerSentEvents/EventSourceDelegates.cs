/*
 * Callback signatures for an EventSource: each receives the source, plus old and new States, a
 * Message or an error string; only the retry callback returns a bool.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnStateChangedDelegate (EventSource eventSource, States oldState, States newState);

    public delegate bool OnRetryDelegate(EventSource eventSource);

    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    public delegate void OnErrorDelegate (EventSource eventSource, string error);
}
