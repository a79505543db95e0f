// Stand-in for the Adjust SDK: the start settings passed to IAdjust.start. Nothing implements
// IAdjust or builds a config, so it carries no settings. It lives next to the SDK's enums.
namespace com.adjust.sdk
{
    public class AdjustConfig
    {
    }
}
