// Stand-in for BestHTTP's BestHTTP.ServerSentEvents.EventSource and Message: a Server-Sent Events reader handed on to System.Net.Http (hosts under .example go to GAME_SERVER_URL); its events are raised on the reading thread.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.ServerSentEvents
{
    public class Message
    {
        public string Id { get; internal set; }

        public string Event { get; internal set; }

        public string Data { get; internal set; }

        public override string ToString()
        {
            return string.Format("\"{0}\": \"{1}\"", Event, Data);
        }
    }

    public class EventSource
    {
        private static readonly HttpClient client = new HttpClient() { Timeout = Timeout.InfiniteTimeSpan };

        private CancellationTokenSource cancel;

        public Uri Uri { get; private set; }

        public States State { get; private set; }

        public event OnGeneralEventDelegate OnOpen;
        public event OnMessageDelegate OnMessage;
        public event OnErrorDelegate OnError;
        public event OnGeneralEventDelegate OnClosed;
        public event OnStateChangedDelegate OnStateChanged;

        public EventSource(Uri uri)
        {
            Uri = uri;
            State = States.Initial;
        }

        public void Open()
        {
            if (State != States.Initial && State != States.Closed)
            {
                return;
            }
            SetState(States.Connecting);
            cancel = new CancellationTokenSource();
            CancellationToken token = cancel.Token;
            Task.Run(() => Read(token));
        }

        public void Close()
        {
            if (State == States.Closing || State == States.Closed)
            {
                return;
            }
            SetState(States.Closing);
            if (cancel != null)
            {
                cancel.Cancel();
            }
        }

        private async Task Read(CancellationToken token)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, GameServer.Resolve(Uri));
                request.Headers.TryAddWithoutValidation("Accept", "text/event-stream");
                using (HttpResponseMessage reply = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    reply.EnsureSuccessStatusCode();
                    SetState(States.Open);
                    if (OnOpen != null) OnOpen(this);

                    using (StreamReader reader = new StreamReader(await reply.Content.ReadAsStreamAsync(token)))
                    {
                        Message current = new Message();
                        StringBuilder data = new StringBuilder();
                        string line;
                        while ((line = await reader.ReadLineAsync(token)) != null)
                        {
                            if (line.Length == 0)
                            {
                                // A blank line ends one message; lines with no data send nothing.
                                if (data.Length > 0)
                                {
                                    current.Data = data.ToString();
                                    if (OnMessage != null) OnMessage(this, current);
                                }
                                current = new Message();
                                data.Clear();
                                continue;
                            }
                            if (line.StartsWith(":"))
                            {
                                continue;
                            }
                            int colon = line.IndexOf(':');
                            string field = colon < 0 ? line : line.Substring(0, colon);
                            string value = colon < 0 ? string.Empty : line.Substring(colon + 1);
                            if (value.StartsWith(" "))
                            {
                                value = value.Substring(1);
                            }
                            // Only data, event and id are kept. The SSE "retry" field, which sets
                            // BestHTTP's reconnection delay, is dropped by this stub.
                            switch (field)
                            {
                                case "data":
                                    if (data.Length > 0) data.Append('\n');
                                    data.Append(value);
                                    break;
                                case "event":
                                    current.Event = value;
                                    break;
                                case "id":
                                    current.Id = value;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Any failed connection or read ends in Closed below. BestHTTP's EventSource would
                // instead go to Retrying and reconnect after its reconnection time.
                if (OnError != null) OnError(this, e.Message);
            }
            SetState(States.Closed);
            if (OnClosed != null) OnClosed(this);
        }

        private void SetState(States newState)
        {
            States oldState = State;
            State = newState;
            if (OnStateChanged != null && oldState != newState) OnStateChanged(this, oldState, newState);
        }
    }
}
