/*
 * Seven methods: start with a config, track events, pause, resume, and toggle the enabled and
 * offline states.
 */
namespace com.adjust.sdk
{
    public interface IAdjust
    {
        bool isEnabled ();
        void onPause ();
        void onResume ();
        void setEnabled (bool enabled);
        void setOfflineMode (bool enabled);
        void start (AdjustConfig adjustConfig);
        void trackEvent (AdjustEvent adjustEvent);
    }
}
