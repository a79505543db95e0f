// Stand-in for the Adjust SDK: one event passed to IAdjust.trackEvent, named by its token.
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }
}
