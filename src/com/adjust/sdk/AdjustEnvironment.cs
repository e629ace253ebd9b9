/*
 * Adjust SDK environment choice; Sandbox is 0 and so the default.
 */
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}
