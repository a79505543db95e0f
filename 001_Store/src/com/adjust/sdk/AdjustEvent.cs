// Stand-in for the Adjust SDK: one event passed to IAdjust.trackEvent. Nothing implements IAdjust
// or builds an event, so it carries no data.
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
    }
}
