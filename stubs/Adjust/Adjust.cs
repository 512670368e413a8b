// Stand-in for the Adjust analytics SDK (com.adjust.sdk: Adjust, AdjustConfig, AdjustEvent, AdjustEnvironment, AdjustLogLevel): records and sends nothing.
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
        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
        }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
        }
    }

    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig)
        {
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
        }
    }
}
