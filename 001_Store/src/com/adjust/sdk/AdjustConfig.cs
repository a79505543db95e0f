// Stand-in for the Adjust SDK: the start settings passed to IAdjust.start. It lives next to the
// SDK's enums (AdjustEnvironment, AdjustLogLevel) it uses.
namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        public string appToken;
        public AdjustEnvironment environment;
        public AdjustLogLevel logLevel;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            this.logLevel = logLevel;
        }
    }
}
