/*
 * Interface with one method that receives a TimeSpan, for heartbeat updates.
 */
using System;

namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
