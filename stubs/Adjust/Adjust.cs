// Stand-in for the Adjust analytics SDK (com.adjust.sdk: Adjust, AdjustConfig, AdjustEvent, AdjustEnvironment, AdjustLogLevel): sends nothing; it only keeps the config it was started with and the events it was given.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose
    }

    public class AdjustConfig
    {
        public string appToken { get; private set; }
        public AdjustEnvironment environment { get; private set; }
        public bool allowSuppressLogLevel { get; private set; }
        public AdjustLogLevel logLevel { get; private set; }

        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            this.appToken = appToken;
            this.environment = environment;
            this.allowSuppressLogLevel = allowSuppressLogLevel;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            this.logLevel = logLevel;
        }
    }

    public class AdjustEvent
    {
        public string eventToken { get; private set; }

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public static class Adjust
    {
        public static AdjustConfig config { get; private set; }

        public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

        public static void start(AdjustConfig adjustConfig)
        {
            config = adjustConfig;
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            trackedEvents.Add(adjustEvent);
        }
    }
}
