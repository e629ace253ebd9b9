/*
 * Operations an Adjust implementation provides: start with a config, track events, pause and
 * resume, and switch enabled and offline modes.
 */
namespace com.adjust.sdk
{
    public interface IAdjust
    {
        bool isEnabled();
        void onPause();
        void onResume();
        void setEnabled(bool enabled);
        void setOfflineMode(bool enabled);
        void start(AdjustConfig adjustConfig);
        void trackEvent(AdjustEvent adjustEvent);
    }
}
